using CalraVia.Core.Misc;

namespace CalraVia.GalviVex.Model
{
    /// <summary>
    /// A parameter of a property-grid node, in the category Cid.
    /// </summary>
    internal class Parameter : ModelEntity
    {
        internal string Cid { get; set; }
        /// <summary>
        /// The place among the parameters sharing one project leaf.
        /// </summary>
        internal int Progr { get; set; }
        internal bool IsComputed { get; set; }
        internal ComputedInfo ComputedInfo { get; set; }
        internal string LinkedNodeId { get; set; }
        /// <summary>
        /// True for a parameter of a select-case copy, whose path starts at the project's root.
        /// </summary>
        internal bool IsScNode { get; set; }

        /// <summary>
        /// The value as the user reads it: the text of a list value, the description of a plugin
        /// value.
        /// </summary>
        internal string GetContentDisplayedText()
        {
            if (Content is ListContent)
            {
                return ((ListContent)Content).GetTextFromValue(Value);
            }
            if (Content is PluginContent && ((PluginContent)Content).Plugin != null)
            {
                return ((PluginContent)Content).Plugin.GetDescription();
            }
            return Value;
        }

        internal void ResetToDefaultParameter()
        {
            Value = Content.GetFixedDefaultValue() ?? string.Empty;
        }

        /// <summary>
        /// A copy for a copy of the node's template: a new id, in the category cid, on the node's
        /// data source.
        /// </summary>
        internal Parameter Clone(IDGenerator pidGenerator, string cid, Node node)
        {
            Parameter clone = (Parameter)MemberwiseClone();
            clone.Pid = pidGenerator.GetNextId(Pid);
            clone.Cid = cid;
            clone.Content = Content.Clone();
            clone.DataSource = DataSource == null ? null : node.DataSource;
            clone.FatherDataSource = node.FatherDataSource;
            clone.IsScNode = node.IsSCTemplate;
            return clone;
        }
    }
}
