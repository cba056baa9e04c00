using System;
using System.Drawing.Design;
using System.Xml.Serialization;

namespace RennoMex.CommonLib
{
    /// <summary>
    /// Class representing a DateTimeRange, containing a start and end value. It overloads
    /// equal operator.
    /// </summary>
    public class DateTimeRange : IEquatable<DateTimeRange>
    {
        /// <summary>
        /// Class field for constructing property Start.
        /// </summary>
        private DateTime start;

        /// <summary>
        /// Class field for constructing property End.
        /// </summary>
        private DateTime end;

        /// <summary>
        /// Getting and setting start date and time.
        /// </summary>
        public DateTime Start
        {

            get { return start; }

            set { start = value; }

        }

        /// <summary>
        /// Getting and setting end date and time.
        /// </summary>
        public DateTime End
        {

            get { return end; }

            set { end = value; }

        }

        /// <summary>
        /// Compare both members and return true, if start and end are the same.
        /// </summary>
        /// <param name="range1">first member of comparison.</param>
        /// <param name="range2">second member of comparison.</param>
        /// <returns>return true, if they are equal.</returns>
        public static bool operator ==(DateTimeRange range1, DateTimeRange range2)
        {
            // The same reference counts as equal, and so do two nulls. This check must come before
            // the null check below, or null == null would return false.
            if (ReferenceEquals(range1, range2))
            {
                return true;
            }
            // Only range1 needs a null check here. A null range2 reaches Equals(DateTimeRange),
            // which returns false.
            if (ReferenceEquals(range1, null))
            {
                return false;
            }
            return range1.Equals(range2);
        }

        /// <summary>
        /// Compare both members and return true, if start or end differs.
        /// </summary>
        /// <param name="range1">first member of comparison.</param>
        /// <param name="range2">second member of comparison.</param>
        /// <returns>return true, if they are NOT equal.</returns>
        public static bool operator !=(DateTimeRange range1, DateTimeRange range2)
        {
            // This is defined through == so that the two operators can never disagree.
            return !(range1 == range2);
        }

        /// <summary>
        /// Are both objects equal?
        /// </summary>
        /// <param name="obj">object to compare.</param>
        /// <returns>bool, comparison result of both objects.</returns>
        public override bool Equals(object obj)
        {

            DateTimeRange self = obj as DateTimeRange;

            // This uses the overloaded ==. A null self gives false here, because obj was null or
            // was not a DateTimeRange.
            if (self == null)
            {
                return false;
            }
            else
            {
                // ask that method as well
                return (Equals(self));
            }

        }


        /// <summary>
        /// Implementing method Equals of Interface <see cref="IEquatable{T}"/>.
        /// </summary>
        /// <param name="other">range to compare.</param>
        /// <returns>bool, returns comparison of both objects, true if equal, else false.</returns>
        public bool Equals(DateTimeRange other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            // DateTime != compares ticks only, so a Local and a Utc value with the same ticks
            // count as equal.
            if (this.Start != other.Start)
            {
                return false;
            }
            if (this.End != other.End)
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Get the hashcode of the object.
        /// </summary>
        /// <returns>Returns a hashcode of the object.</returns>
        public override int GetHashCode()
        {
            // This is built from the same two values that Equals compares, so equal ranges get
            // equal hashes. unchecked lets the multiplication by 397 wrap instead of throwing.
            unchecked { return (start.GetHashCode() * 397) ^ end.GetHashCode(); }
        }

    }
}
