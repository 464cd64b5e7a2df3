using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using CalraVia.GalviVex.Xml;

namespace CalraVia.GalviVex.Model
{
    internal enum EventTypes
    {
        enable_property,
        disable_property,
        hide_property,
        show_property,
        set_property_value,
        reset_to_default,
        run_disable_dynamic_node,
        run_enable_dynamic_node,
        change_regexp,
        changeContent,
        undefined
    }

    [Flags]
    internal enum EventStart
    {
        OnInit = 1,
        Runtime = 2
    }

    internal enum ConditionOperator
    {
        Equal,
        NotEqual,
        GreaterThan,
        LessThan,
        GreaterEqualThan,
        LessEqualThan,
        In,
        ContainsStr,
        StartWith,
        EndWith,
        Undefined
    }

    internal enum E_EvOriginType
    {
        Parameter,
        Leaf
    }

    internal enum E_EvOriginOperator
    {
        Undefined,
        And,
        Or
    }

    /// <summary>
    /// A rule of event-declarations: when its origins pass their conditions, its effect (Type) is
    /// applied to its target, a parameter or, with EntityID, the column Target of each matching
    /// row of that grid.
    /// </summary>
    internal class Event
    {
        static Event()
        {
            MaxCycle = 10;
        }

        internal Event()
        {
            Origins = new List<EventOrigin>();
        }

        /// <summary>
        /// The most passes, or recursion levels, of the rules; 0 or less for no limit.
        /// </summary>
        internal static int MaxCycle { get; set; }

        internal string Id { get; set; }
        internal EventTypes Type { get; set; }
        internal int Priority { get; set; }
        internal bool Recursive { get; set; }
        internal string Target { get; set; }
        internal string TargetValue { get; set; }
        internal bool TargetLocalize { get; set; }
        internal string EntityID { get; set; }
        internal string TemplateId { get; set; }
        internal XmlNode ChangeContentNode { get; set; }
        internal List<EventOrigin> Origins { get; private set; }
        internal EventStart OnlyOnInit { get; set; }
        /// <summary>
        /// For a copy of a template's rule, the node of the template copy it belongs to.
        /// </summary>
        internal string Nid { get; set; }

        /// <summary>
        /// A rule of a template: it runs only through its copies, made for each copy of the
        /// template.
        /// </summary>
        internal bool IsTemplateEvent()
        {
            return !string.IsNullOrEmpty(TemplateId);
        }

        internal bool RunOnInit()
        {
            return (OnlyOnInit & EventStart.OnInit) != 0;
        }

        internal bool RunOnRuntime()
        {
            return (OnlyOnInit & EventStart.Runtime) != 0;
        }

        /// <summary>
        /// Whether the origins pass, chained left to right by their and/or operators (a or b and c
        /// is (a or b) and c). A grid rule is checked on each row (only the row originRowId when
        /// given), and the rows that pass are given back.
        /// </summary>
        internal bool Check(Entities model, out List<GridEntity> matchingRows, string originRowId, XmlDocument projectXml)
        {
            matchingRows = new List<GridEntity>();
            if (string.IsNullOrEmpty(EntityID))
            {
                return CheckOrigins(model, null, projectXml);
            }
            DynamicNode node = model.GetDynamicNodeByEntityModelId(EntityID);
            if (node == null)
            {
                return false;
            }
            foreach (GridEntity row in node.GetGridEntities(true))
            {
                if ((string.IsNullOrEmpty(originRowId) || row.Id.ToString() == originRowId) && CheckOrigins(model, row, projectXml))
                {
                    matchingRows.Add(row);
                }
            }
            return matchingRows.Count > 0;
        }

        internal Event Clone()
        {
            Event clone = (Event)MemberwiseClone();
            clone.Origins = Origins.Select(o => o.Clone()).ToList();
            return clone;
        }

        private bool CheckOrigins(Entities model, GridEntity row, XmlDocument projectXml)
        {
            bool result = false;
            E_EvOriginOperator joint = E_EvOriginOperator.Undefined;
            foreach (EventOrigin origin in Origins)
            {
                bool test = origin.Test(model, row, projectXml);
                result = joint == E_EvOriginOperator.And ? result && test : joint == E_EvOriginOperator.Or ? result || test : test;
                joint = origin.Operator;
            }
            return result;
        }
    }

    /// <summary>
    /// One condition of a rule: the value of a parameter, of a column of the row (dynamic, or any
    /// key of the row), or of a project leaf (XPath), compared with ConditionValue; Operator joins
    /// it to the next condition.
    /// </summary>
    internal class EventOrigin
    {
        internal string Origin { get; set; }
        internal E_EvOriginType OriginType { get; set; }
        internal bool IsDynamic { get; set; }
        internal ConditionOperator ConditionOp { get; set; }
        internal string ConditionValue { get; set; }
        internal E_EvOriginOperator Operator { get; set; }

        /// <summary>
        /// Compares as numbers when both are numbers, else as texts. In takes a list separated by
        /// ';', e.g. "1;3;5".
        /// </summary>
        internal static bool Compare(ConditionOperator op, string value, string conditionValue)
        {
            double number, conditionNumber;
            int order = double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)
                        && double.TryParse(conditionValue, NumberStyles.Float, CultureInfo.InvariantCulture, out conditionNumber)
                ? number.CompareTo(conditionNumber)
                : string.CompareOrdinal(value, conditionValue);
            switch (op)
            {
                case ConditionOperator.Equal:
                    return order == 0;
                case ConditionOperator.NotEqual:
                    return order != 0;
                case ConditionOperator.GreaterThan:
                    return order > 0;
                case ConditionOperator.LessThan:
                    return order < 0;
                case ConditionOperator.GreaterEqualThan:
                    return order >= 0;
                case ConditionOperator.LessEqualThan:
                    return order <= 0;
                case ConditionOperator.In:
                    return conditionValue.Split(';').Any(v => Compare(ConditionOperator.Equal, value, v));
                case ConditionOperator.ContainsStr:
                    return value.Contains(conditionValue);
                case ConditionOperator.StartWith:
                    return value.StartsWith(conditionValue, StringComparison.Ordinal);
                case ConditionOperator.EndWith:
                    return value.EndsWith(conditionValue, StringComparison.Ordinal);
            }
            return false;
        }

        internal EventOrigin Clone()
        {
            return (EventOrigin)MemberwiseClone();
        }

        /// <summary>
        /// False when the value is missing (no such parameter, cell or leaf).
        /// </summary>
        internal bool Test(Entities model, GridEntity row, XmlDocument projectXml)
        {
            string value;
            GridCellEntity cell = row == null ? null : row.GetGridCellEntityByKey(Origin, false);
            if (OriginType == E_EvOriginType.Leaf)
            {
                value = XmlLeafReader.Read(projectXml, Origin);
            }
            else if (cell != null)
            {
                value = cell.Value;
            }
            else
            {
                Parameter parameter = model.GetParameter(Origin);
                value = parameter == null ? null : parameter.Value;
            }
            return value != null && Compare(ConditionOp, value, ConditionValue);
        }
    }
}
