using System.Collections.Generic;
using System.Linq;
using CalraVia.Core.Exceptions;
using CalraVia.GalviVex.Localization;
using CalraVia.GalviVex.Model;

namespace CalraVia.GalviVex
{
    internal enum ModelEntityType
    {
        Undefined,
        Int,
        Float,
        String,
        Date,
        Time,
        DateTime,
        PwdOpen,
        NumericRange,
        ResString,
        TagList,
        List,
        NumericList,
        Plugin,
        EditorScenari,
        TrackBar
    }

    /// <summary>
    /// How a grid column gets the value of a new row: a fixed value, or the first number of a range
    /// that no other row takes yet.
    /// </summary>
    internal enum E_DefValModality
    {
        Value,
        FirstFree
    }

    /// <summary>
    /// A range bound written as a number, or as the XPath of a project leaf holding the number.
    /// </summary>
    internal enum E_DefValRangeType
    {
        Value,
        Leaf
    }

    /// <summary>
    /// How other rows take numbers: the number in one column, or the numbers from a low column to a
    /// high column.
    /// </summary>
    internal enum E_DefValColMode
    {
        Single,
        Range
    }

    internal class ContentDefValRange
    {
        /// <summary>
        /// True when the bounds themselves may be taken.
        /// </summary>
        internal bool In { get; set; }
        /// <summary>
        /// The key of the message refusing a new row once no number is free.
        /// </summary>
        internal string Msg { get; set; }
        internal E_DefValRangeType MinType { get; set; }
        internal E_DefValRangeType MaxType { get; set; }
        internal string MinVal { get; set; }
        internal string MaxVal { get; set; }
    }

    internal class ContentDefValCol
    {
        internal E_DefValColMode Mode { get; set; }
        internal string High_Key { get; set; }
        internal string Low_Key { get; set; }
        internal string Key { get; set; }
    }

    /// <summary>
    /// The kind of value of a parameter or grid column: its type, texts, checks and default.
    /// </summary>
    internal abstract class Content
    {
        internal static event GetProjectLeafValEventHandler GetProjectLeafVal;

        protected Content(ModelEntityType type)
        {
            Type = type;
            IdImgList = new List<string>();
            DefValRange = new ContentDefValRange();
            DefValCols = new List<ContentDefValCol>();
        }

        internal ModelEntityType Type { get; set; }
        internal string Tag { get; set; }
        internal string TagComm { get; set; }
        internal string RegExp { get; set; }
        internal string RegExpMsg { get; set; }
        internal string RelativeLeaf { get; set; }
        internal bool LocalizeTag { get; set; }
        internal List<string> IdImgList { get; set; }
        internal E_DefValModality DefValMode { get; set; }
        internal string DefValFixed { get; set; }
        internal ContentDefValRange DefValRange { get; private set; }
        internal List<ContentDefValCol> DefValCols { get; private set; }

        internal static int GetNumHandlerGetPrjLeafEv()
        {
            return GetProjectLeafVal == null ? 0 : GetProjectLeafVal.GetInvocationList().Length;
        }

        internal string GetDescription()
        {
            return LocalizeTag && Tag != null ? Localize.GetString(Tag) : Tag;
        }

        internal string GetComment()
        {
            return LocalizeTag && TagComm != null ? Localize.GetString(TagComm) : TagComm;
        }

        internal string GetFixedDefaultValue()
        {
            return DefValFixed;
        }

        internal string GetDefaultValue(List<GridEntity> otherEntities)
        {
            return GetDefaultValue(otherEntities, false);
        }

        /// <summary>
        /// The fixed default, or in FirstFree mode the lowest number of the range that none of the
        /// other rows takes, e.g. 3 for the range 1-9 when rows take 1-2 (Range columns) and 4
        /// (Single column). With no free number the new row is refused with the range's message
        /// when showMsg is set; otherwise the lowest bound is given.
        /// </summary>
        internal string GetDefaultValue(List<GridEntity> otherEntities, bool showMsg)
        {
            if (DefValMode == E_DefValModality.Value)
            {
                return DefValFixed;
            }
            int min = GetBound(DefValRange.MinType, DefValRange.MinVal) + (DefValRange.In ? 0 : 1);
            int max = GetBound(DefValRange.MaxType, DefValRange.MaxVal) - (DefValRange.In ? 0 : 1);
            for (int value = min; value <= max; value++)
            {
                if (!otherEntities.Any(row => IsTaken(row, value)))
                {
                    return value.ToString();
                }
            }
            if (showMsg)
            {
                throw new BTException(Localize.GetString(DefValRange.Msg ?? "GalviVex.ValueNotSet"));
            }
            return min.ToString();
        }

        internal virtual Content Clone()
        {
            return (Content)MemberwiseClone();
        }

        private static int GetBound(E_DefValRangeType type, string value)
        {
            return int.Parse(type == E_DefValRangeType.Leaf ? GetProjectLeafVal(value) : value);
        }

        private bool IsTaken(GridEntity row, int value)
        {
            foreach (ContentDefValCol col in DefValCols)
            {
                int low, high;
                bool single = col.Mode == E_DefValColMode.Single;
                if (int.TryParse(GetCellValue(row, single ? col.Key : col.Low_Key), out low)
                    && int.TryParse(GetCellValue(row, single ? col.Key : col.High_Key), out high)
                    && low <= value && value <= high)
                {
                    return true;
                }
            }
            return false;
        }

        private static string GetCellValue(GridEntity row, string key)
        {
            GridCellEntity cell = row.GetGridCellEntityByKey(key, false);
            return cell == null ? null : cell.Value;
        }
    }
}
