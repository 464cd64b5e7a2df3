using System.Globalization;
using System.Linq;
using CalraVia.GalviVex.Model;

namespace CalraVia.GalviVex.Managers
{
    internal static class ComputedParametersUtils
    {
        /// <summary>
        /// Sets every computed parameter from its parameters' values: concat joins their displayed
        /// texts (prefix + "a" + separator + "b" + suffix); sum and diff take them as numbers
        /// (missing or empty values count 0), diff being the first less the others.
        /// </summary>
        internal static void FillComputedParameters(Entities model)
        {
            foreach (Parameter p in model.GetAllParameters().Where(p => p.IsComputed))
            {
                ComputedInfo info = p.ComputedInfo;
                string[] texts = info.Parameters.Select(pid => model.GetParameter(pid)).Select(s => s == null ? string.Empty : s.GetContentDisplayedText()).ToArray();
                if (info.ComputedOperator == ComputedOperatorType.concat)
                {
                    p.Value = info.Prefix + string.Join(info.ConcatenationString, texts) + info.Suffix;
                    continue;
                }
                double[] numbers = info.Parameters.Select(pid => model.GetParameter(pid)).Select(s => s == null || s.Value.Trim() == string.Empty ? 0 : double.Parse(s.Value, CultureInfo.InvariantCulture)).ToArray();
                double result = info.ComputedOperator == ComputedOperatorType.sum ? numbers.Sum() : numbers.First() - numbers.Skip(1).Sum();
                p.Value = result.ToString(CultureInfo.InvariantCulture);
            }
        }
    }
}
