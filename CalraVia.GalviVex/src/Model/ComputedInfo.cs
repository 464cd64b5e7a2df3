using System;
using System.Collections.Generic;
using System.Linq;

namespace CalraVia.GalviVex.Model
{
    internal enum ComputedOperatorType
    {
        concat,
        sum,
        diff
    }

    /// <summary>
    /// How a computed parameter is made from others (Parameters holds their ids): joined as text,
    /// summed, or the first less the others.
    /// </summary>
    internal class ComputedInfo
    {
        internal ComputedOperatorType ComputedOperator { get; set; }
        internal string Prefix { get; set; }
        internal string Suffix { get; set; }
        internal string ConcatenationString { get; set; }
        internal string[] Parameters { get; set; }

        internal static ComputedOperatorType ConvertOperatorType(string operatorName)
        {
            return (ComputedOperatorType)Enum.Parse(typeof(ComputedOperatorType), operatorName);
        }

        /// <summary>
        /// A copy whose parameter ids are those of the copied parameters where they have one.
        /// </summary>
        internal ComputedInfo Clone(Dictionary<string, string> oldNewPid)
        {
            ComputedInfo clone = (ComputedInfo)MemberwiseClone();
            clone.Parameters = Parameters.Select(pid => Node.GetClonedExpression(pid, oldNewPid, true)).ToArray();
            return clone;
        }
    }
}
