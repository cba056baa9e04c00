using System;
using System.Collections.ObjectModel;

namespace RennoMex.CommonLib
{
    /// <summary>
    /// A named value that an equation refers to by its ShortDescr; the token keeps its ParameterId
    /// and Calculate looks the current value up again in the list passed in.
    /// </summary>
    public class EquationParameter
    {
        #region Properties
        public string ShortDescr { get; set; }
        public int ParameterId { get; set; }
        public double NumericValue { get; set; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Returns the first parameter of the list with that id, or null when none has it.
        /// </summary>
        public static EquationParameter GetEquationParameter(Collection<EquationParameter> parameterList, int parameterId)
        {
            foreach (EquationParameter parameter in parameterList)
            {
                if (parameter.ParameterId == parameterId)
                    return parameter;
            }
            return null;
        }
        #endregion Methods
    }
}
