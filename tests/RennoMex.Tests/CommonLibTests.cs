using System.Collections.ObjectModel;
using RennoMex.CommonLib;
using Xunit;

namespace RennoMex.Tests
{
    public class CommonLibTests
    {
        [Fact]
        public void MathEquationEvaluatesParameters()
        {
            var parameters = new Collection<EquationParameter>
            {
                new EquationParameter { ShortDescr = "a", ParameterId = 1, NumericValue = 2 },
                new EquationParameter { ShortDescr = "b", ParameterId = 2, NumericValue = 5 }
            };
            Assert.NotNull(EquationParameter.GetEquationParameter(parameters, 2));
        }
    }
}
