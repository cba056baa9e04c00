namespace RennoMex.Data
{
    /// <summary>
    /// Defines an interface to label, unit, values a a chartled unit
    /// </summary>
    public interface IValueList
    {
        /// <summary>
        /// Gets and sets the label (on the diagram).
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Gets and sets the label/unit (on the diagram).
        /// </summary>
        string Unit { get; set; }
        /// <summary>
        /// Gets and sets the interval.
        /// </summary>
        double Interval { get; set; }
        /// <summary>
        /// Gets and sets the values.
        /// </summary>
        object Utcs { get; set; }
        /// <summary>
        /// Gets and sets the values.
        /// </summary>
        object Values { get; set; }
        /// <summary>
        /// Gets and sets the descriptions.
        /// </summary>
        object Descriptions { get; set; }
    }
}
