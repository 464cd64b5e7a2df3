using System.Collections.Generic;
using CalraVia.GalviVex.Localization;
using CalraVia.GalviVex.Model;
using CalraVia.GUI.Plugins.Common;
using CalraVia.GUI.Plugins.Common.Reflection;

namespace CalraVia.GalviVex
{
    /// <summary>
    /// A plain value (numbers, texts, dates, passwords, localized texts); Encrypt marks a value
    /// kept encrypted.
    /// </summary>
    internal class GenericContent : Content
    {
        internal GenericContent(ModelEntityType type)
            : base(type)
        {
        }

        internal bool Encrypt { get; set; }
    }

    /// <summary>
    /// A value chosen from a list. TagList items show the localized text of their tag.
    /// </summary>
    internal class ListContent : Content
    {
        internal ListContent(ModelEntityType type)
            : base(type)
        {
            List = new List<ListItem>();
        }

        internal List<ListItem> List { get; set; }

        internal void ChangeLanguage()
        {
            foreach (ListItem item in List)
            {
                if (item.IsTag)
                {
                    item.Text = Localize.GetString(item.Tag);
                }
            }
        }

        /// <summary>
        /// The text of the item holding the value, or the value itself when no item holds it.
        /// </summary>
        internal string GetTextFromValue(string value)
        {
            ListItem item = List.Find(li => li.Value == value);
            return item == null ? value : item.Text;
        }
    }

    internal class PluginContent : Content
    {
        internal PluginContent()
            : base(ModelEntityType.Plugin)
        {
        }

        internal PluginManagerBase Plugin { get; set; }
        internal PluginInstance PluginInstance { get; set; }
        internal string PluginTypeString { get; set; }
    }

    internal class RangeContent : Content
    {
        internal RangeContent()
            : base(ModelEntityType.NumericRange)
        {
        }

        internal int Min { get; private set; }
        internal int Max { get; private set; }

        internal void SetRange(int min, int max)
        {
            Min = min;
            Max = max;
        }
    }

    internal class EditorScenarioContent : Content
    {
        internal EditorScenarioContent()
            : base(ModelEntityType.EditorScenari)
        {
        }

        internal EditorScenarioInfo EditorScenario { get; set; }
    }

    /// <summary>
    /// A number set with a slider. The text shown is the value times TrackBarTextValueRatio, with
    /// "%" when TrackBarIsPercentage.
    /// </summary>
    internal class TrackBarContent : Content
    {
        internal TrackBarContent()
            : base(ModelEntityType.TrackBar)
        {
        }

        internal int TrackBarMin { get; set; }
        internal int TrackBarMax { get; set; }
        internal int TrackBarStep { get; set; }
        internal float TrackBarTextValueRatio { get; set; }
        internal bool TrackBarIsPercentage { get; set; }
    }
}
