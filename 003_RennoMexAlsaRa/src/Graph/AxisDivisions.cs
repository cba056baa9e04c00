/*
 * Picks tick spacing for graph axes by snapping a raw step to a round value. CalcRoundedDelta
 * takes the base-10 logarithm of a plain number, keeps its integer part and snaps the fractional
 * part down to the logarithm of 1, 2, 2.5 or 5. CalcRoundDateTimeDelta does the same for time
 * steps in milliseconds: it picks a unit by size and uses a set of round values for that unit. In
 * most truncation modes it instead takes the next entry above the step from one of the Round
 * tables. The logarithmic paths report a spacing factor of 2.0 or 2.5 through a ref parameter.
 */
using System;

namespace RennoMex.AlsaRa.Graph
{
	/// <summary>
	///  Class to aid in calcualation of the tick positions on the graph axes
	/// </summary>
	public class AxisDivisions
	{
		// used for HH:MM:SS, MM:SS, SS and MMM
		public static long [] RoundHour = new long [] {1,2,3,4,5,6,10,12,15,20,30};
		/// <summary>
		/// RoundDay, RoundMonth and RoundYear hold the allowed step counts for Hour truncation (in
		/// hours), Month truncation (in days) and Year truncation (in months). For example, 5 hours
		/// becomes 6.
		/// </summary>
		public static long [] RoundDay = new long [] {1,2,3,4,6,12};
		public static long [] RoundMonth = new long [] {1,2,3,4,5,6,8,10};
		public static long [] RoundYear = new long[] {1,2,3,4,6};

		private const double Ln10 = 2.30258509299;

		// some values that are used for scaleing
		private const double Log1 = 0;
		/// <summary>
		/// These are base-10 logarithms of the mantissas that steps snap to: Log12 is log10(1.2),
		/// Log15 is log10(1.5), and so on up to Log8. Comparing a log fraction against them chooses
		/// the mantissa, and Ln10 turns a power of ten back into a value through Math.Exp.
		/// </summary>
		private const double Log12 = 0.0791812460476;
		private const double Log15 = 0.176091259056;
		private const double Log2 = 0.301029995664;
		private const double Log25 = 0.397940008672;
		private const double Log3 = 0.47712125472;
		private const double Log4 = 0.602059991328;
		private const double Log5 = 0.698970004336;
		private const double Log6 = 0.778151250384;
		private const double Log8 = 0.903089986992;

		/// <summary>
		/// Round the value according to thousands of the category 0-999, k
		/// </summary>
		/// <param name="Value">Value to be rounded</param>
		/// <returns>Multiplier factor depending on the value to multiply with</returns>
		public static double GetThousandRoundedFactor (double Value)
		{
			// Returns 1, 1000, 1e6 or 1e9 by magnitude, so 2500 gives 1000 and 3e9 gives 1e9.
			// Negative values fall into the first case and give 1.
			double factor = 1.0;
			if (Value < 1000)
			{
				factor = 1;
			}
			else if (Value < 1000*1000)
			{
				factor = 1000;
			}
			else if (Value < 1000* 1000 * 1000)
			{
				factor = 1000*1000.0;
			}
			else
			{
				factor = 1000*1000.0*1000;
			}
			return factor;
		}

		/// <summary>
		/// Returns the first entry strictly greater than Value, or the last entry if none is
		/// greater. With RoundHour, 4 gives 5, 5 gives 6 and 45 gives 30. An empty list makes the
		/// final index -1 and throws.
		/// </summary>
		private static long GetNextValidDivision (long Value, long[] ValueList)
		{
			foreach (long item in ValueList)
			{
				if (Value < item)
				{
					return (item);
				}
			}
			return ValueList[ValueList.Length-1];
		}

		/// <summary>
		/// Computes 10 to the power Number, rounded to one decimal place. For example, 0.69897
		/// gives 5.0 and 2.30103 gives 200.0. Powers below 0.05 round to 0.
		/// </summary>
		public static double CalcRoundedExponent (double Number)
		{
			double retVal = Math.Exp(Number * Ln10);
			retVal = Math.Round (retVal * 10.0); // round the data to one post place
			retVal /=  10.0;
			return retVal;
		}

	
		/// <summary>
		/// Snaps a positive step down to 1, 2, 2.5 or 5 times a power of ten. ResultingSpaceFactor
		/// becomes 2.5 only when 2.5 is chosen and is 2.0 otherwise. For example, 37 has log 1.568;
		/// the fraction 0.568 lies between Log25 and Log5, so the result is 25 with factor 2.5.
		/// </summary>
		public static double CalcRoundedDelta (double deltaValue, ref double ResultingSpaceFactor)
		{
			ResultingSpaceFactor = 2.0;

			double startlog = Math.Log10(deltaValue);
			// Truncate rounds toward zero, so for steps below 1 Abs yields the magnitude of the
			// negative fraction.
			double log = Math.Truncate (startlog);
			double log_fraction = Math.Abs (startlog - log);

			// this determines, the exponent 
			if (log_fraction >= Log5)
			{
				log_fraction = Log5;
			}
			else if (log_fraction >= Log25)
			{
				log_fraction=Log25;
				ResultingSpaceFactor = 2.5;
			}
			else if (log_fraction >= Log2)
			{
				log_fraction = Log2;
			}
			else if (log_fraction >= Log1)
			{
				log_fraction = Log1;
			}
			else
			{
				log_fraction = Log1;
			}
			// Restores the sign for steps below 1. For example, 0.37 has log -0.432; it snaps to
			// -0.398 and gives 0.4.
			if (startlog < 0)
			{
				log_fraction = -log_fraction;
			}
			deltaValue = (double)(float)Math.Exp( (log + log_fraction) * Ln10);
			// A zero step gives log10 of negative infinity and a NaN fraction that falls to Log1.
			// Exp of negative infinity is then 0, which is replaced with 1.
			if (deltaValue == 0)
			{
				deltaValue = 1;
			}
			return deltaValue;
		}


		/// <summary>
		/// Calculates the division deltas for a date time axis, based on the delta of the
		/// displayed values. The returned values are in multiples of milliseconds
		/// </summary>
		/// <param name="DeltaValue">Screen Delta in millisconds</param>
		/// <param name="spacefactor">division</param>
		/// <param name="graphformat"></param>
		/// <returns>The calculated DeltaValue in milliseconds</returns>
		public static double CalcRoundDateTimeDelta (double DeltaValue, ref double spacefactor, GraphDateTimeFormat graphformat)
		{
			// This is added before every Log10 so that a zero count gives log10(0.1) = -1 instead
			// of negative infinity.
			double minval = 0.1;
			float MsecPerUnit = 1000;
			long PosDeltaInMSec = (long)DeltaValue;
			long PosDeltaInMSec_orig = (long)(DeltaValue * 1000);
			long PosDeltaInSec;

			double returnvalue;

			// Every truncation mode except Day converts the step to a whole count of the mode's
			// sub-unit, takes the next table entry above it and converts back to milliseconds. It
			// returns at once and leaves spacefactor untouched. For Minute, 420000 ms is 7
			// minutes, RoundHour gives 10, and the result is 600000 ms.
			switch (graphformat.TruncateMode)
			{
				case CommonLib.TimeSpanType.Month:
					returnvalue = (long)DeltaValue / CommonLib.EnhancedDateTime.MilliSecPerDay;
					returnvalue = GetNextValidDivision ((long)returnvalue, RoundMonth);
					returnvalue *= CommonLib.EnhancedDateTime.MilliSecPerDay;
					return returnvalue;
				case CommonLib.TimeSpanType.Year:
					returnvalue = (long)DeltaValue / CommonLib.EnhancedDateTime.MilliSecPerMonth;
					returnvalue = GetNextValidDivision ((long)returnvalue, RoundYear);
					returnvalue *= CommonLib.EnhancedDateTime.MilliSecPerMonth;
					return returnvalue;
				case CommonLib.TimeSpanType.Second:
					returnvalue = (long)DeltaValue / 1000;
					returnvalue = GetNextValidDivision ((long)returnvalue, RoundHour);
					returnvalue *= 1000;
					return returnvalue;
				case CommonLib.TimeSpanType.Minute:
					returnvalue = (long)DeltaValue / CommonLib.EnhancedDateTime.MilliSecPerMin;
					returnvalue = GetNextValidDivision ((long)returnvalue, RoundHour);
					returnvalue *= CommonLib.EnhancedDateTime.MilliSecPerMin;
					return returnvalue;
				case CommonLib.TimeSpanType.Hour:
					returnvalue = (long)DeltaValue / CommonLib.EnhancedDateTime.MilliSecPerHour;
					returnvalue = GetNextValidDivision ((long)returnvalue, RoundDay);
					returnvalue *= CommonLib.EnhancedDateTime.MilliSecPerHour;
					return returnvalue;
				// Day truncation only cuts the step to whole days and then falls through to the
				// logarithmic choice. For example, 2.5 days becomes 2 days, which the day branch
				// snaps to 2 days with factor 2.5.
				case CommonLib.TimeSpanType.Day:
					returnvalue = (long)DeltaValue / CommonLib.EnhancedDateTime.MilliSecPerDay;
					returnvalue *= CommonLib.EnhancedDateTime.MilliSecPerDay;
					PosDeltaInSec = (long)(returnvalue / MsecPerUnit);
					break;
				default:
					PosDeltaInSec = (long)(DeltaValue / MsecPerUnit);
					break;
			}
			// go to seconds

			long PosDeltaInMin = PosDeltaInSec / 60;
			long PosDeltaInHour = PosDeltaInMin / 60;
			long PosDeltaInDay = PosDeltaInHour / 24;

			// The branches below raise the factor to 2.5 when they snap to 2, except the hour
			// branch, which never changes it.
			spacefactor = 2.0;

			double value;
			// Branches run from the smallest unit up and take the first whose count is still below
			// its rollover. Under 1 ms the microsecond count is snapped and divided back to
			// milliseconds: 0.3 ms is 300 µs, its fraction 0.477 snaps to Log2, and the result is
			// 0.2 ms with factor 2.5.
			if (PosDeltaInMSec < 1)
			{
				value = Math.Log10 (PosDeltaInMSec_orig + minval);
				double log = Math.Truncate (value);
				double log_fraction = Math.Abs (value - log);
				// this determines, the exponent 
				if (log_fraction >= Log5)
				{
					log_fraction = Log5;
				}
				else if (log_fraction >= Log2)
				{
					log_fraction = Log2;
					spacefactor = 2.5;
				}
				else if (log_fraction >= Log1)
				{
					log_fraction = Log1;
				}
				else
				{
					log_fraction = Log1;
				}
				if (value < 0)
				{
					log_fraction = -log_fraction;
				}
				returnvalue = (double) CalcRoundedExponent(log + log_fraction);
				returnvalue = (double)returnvalue/1000.0;
			}
			else if (PosDeltaInSec < 1)
			{
				value = Math.Log10 (PosDeltaInMSec + minval);
				double log = Math.Truncate (value);
				double log_fraction = Math.Abs (value - log);
				// this determines, the exponent 
				if (log_fraction >= Log5)
				{
					log_fraction = Log5;
				}
				else if (log_fraction >= Log2)
				{
					log_fraction = Log2;
					spacefactor = 2.5;
				}
				else if (log_fraction >= Log1)
				{
					log_fraction = Log1;
				}
				else
				{
					log_fraction = Log1;
				}
				if (value < 0)
				{
					log_fraction = -log_fraction;
				}
				returnvalue = CalcRoundedExponent(log + log_fraction);
			}
			else if (PosDeltaInSec < 60)
			{ 
				value = Math.Log10 (PosDeltaInSec + minval);
				double log = Math.Truncate (value);
				double log_fraction = Math.Abs (value - log);
				// this determines, the exponent 
				if (log_fraction >= Log6)
				{
					log_fraction = Log6;
				}
				else if (log_fraction >= Log5 && PosDeltaInSec < 50)
				{
					log_fraction = Log5;
				}
				else if (log_fraction >= Log3 && PosDeltaInSec >10)
				{
					log_fraction = Log3;
				}
				else if (log_fraction >= Log2)
				{
					log_fraction = Log2;
					spacefactor = 2.5;
				}
				else if (log_fraction >= Log15 && PosDeltaInSec >10)
				{
					log_fraction = Log15;
				}
				else if (log_fraction >= Log1)
				{
					log_fraction = Log1;
				}
				else
				{
					log_fraction = Log1;
				}
				if (value < 0)
				{
					log_fraction = -log_fraction;
				}
				returnvalue = CalcRoundedExponent(log + log_fraction);
				returnvalue *= MsecPerUnit;
			}
			else if (PosDeltaInMin < 60)
			{
				value = Math.Log10 (PosDeltaInMin + minval);
				double log = Math.Truncate (value);
				double log_fraction = Math.Abs (value - log);
				// this determines, the exponent 
				if (log_fraction >= Log6)
				{
					log_fraction = Log6;
				}
				else if (log_fraction >= Log5 && PosDeltaInMin< 50)
				{
					log_fraction = Log5;
				}
				else if (log_fraction >= Log3)
				{
					log_fraction = Log3;
				}
				else if (log_fraction >= Log2)
				{
					log_fraction = Log2;
					spacefactor = 2.5;
				}
				else if (log_fraction >= Log15 && PosDeltaInMin >10)
				{
					log_fraction = Log15;
				}
				else if (log_fraction >= Log1)
				{
					log_fraction = Log1;
				}
				else
				{
					log_fraction = Log1;
				}
				if (value < 0)
				{
					log_fraction = -log_fraction;
				}
				returnvalue = CalcRoundedExponent(log + log_fraction);
				returnvalue = returnvalue * MsecPerUnit * 60.0;
			}
			else if (PosDeltaInHour < 24)
			{
				value = Math.Log10 (PosDeltaInHour + minval);
				double log = Math.Truncate (value);
				double log_fraction = Math.Abs (value - log);
				// this determines, the exponent 
				if (log_fraction >= Log8)
				{
					log_fraction = Log8;
				}
				else if (log_fraction >= Log6)
				{
					log_fraction = Log6;
				}
				else if (log_fraction >= Log4)
				{
					log_fraction = Log4;
				}
				else if (log_fraction >= Log2 && PosDeltaInHour < 10)
				{
					log_fraction = Log2;
				}
				else if (log_fraction >= Log12 && PosDeltaInHour > 2)
				{
					log_fraction = Log12;
				}
				else if (log_fraction >= Log1)
				{
					log_fraction = Log1;
				}
				else
				{
					log_fraction = Log1;
				}
				if (value < 0)
				{
					log_fraction = -log_fraction;
				}
				returnvalue = CalcRoundedExponent(log + log_fraction);
				returnvalue = returnvalue * MsecPerUnit * 3600.0;
			}
			else
			{
				value = Math.Log10 (PosDeltaInDay + minval);
				double log = Math.Truncate (value);
				double log_fraction = Math.Abs (value - log);
				// this determines, the exponent 
				if (log_fraction >= Log5)
				{
					log_fraction = Log5;
				}
				else if (log_fraction >= Log2)
				{
					log_fraction = Log2;
					spacefactor = 2.5;
				}
				else if (log_fraction >= Log1)
				{
					log_fraction = Log1;
				}
				else
				{
					log_fraction = Log1;
				}
				if (value < 0)
				{
					log_fraction = -log_fraction;
				}
				returnvalue = CalcRoundedExponent(log + log_fraction);
				returnvalue = returnvalue * MsecPerUnit * 3600.0 * 24.0;
			}
			// Any non-positive result is replaced with one second.
			if (returnvalue <= 0)
			{
				returnvalue = MsecPerUnit;
			}
			return returnvalue;
		}
	}
}
