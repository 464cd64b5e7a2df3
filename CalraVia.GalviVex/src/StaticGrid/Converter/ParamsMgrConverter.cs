/*
 * TypeConverter that translates between a Parameter's stored value and the text the property grid
 * shows, choosing behaviour by the content type of the Parameter found in context.Instance.
 * ConvertTo turns stored values into display text: list item text, a localized tag or string, a
 * plugin description, or a scaled track bar number. ConvertFrom reverses the list, tag list and
 * track bar cases. The standard-values overrides expose each list item's stored Value for List,
 * TagList and NumericList parameters. Both conversion checks accept every type, so the Convert
 * methods alone decide what happens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CalraVia.GalviVex.Model;
using CalraVia.GalviVex.Xml;
using CalraVia.GalviVex.Localization;

namespace CalraVia.GalviVex.StaticGrid.Converter
{
    public class ParamsMgrConverter : TypeConverter
    {
        /// <summary>
        /// Implements CanConvertFrom method of the inherited class TypeConverter
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return true;
        }

        /// <summary>
        /// Implements ConvertFrom method of the inherited class TypeConverter
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Requires context.Instance to be a Parameter; unlike ConvertTo, there is no null
            // check before par.Content is read.
            Parameter par = context.Instance as Parameter;

            object obj = value;

            // Display text back to stored value: strip "%" for percentages, parse as float, divide
            // by TrackBarTextValueRatio and truncate. For example, "50%" with a ratio of 10 gives
            // 50 / 10 = 5, returned as "5".
            if (par.Content.Type == ModelEntityType.TrackBar)
            {
                Console.WriteLine("[ParamsMgrConverter][ConvertFrom] IN  = {0}", obj);
                TrackBarContent tbc = par.Content as TrackBarContent;

                if (tbc.TrackBarIsPercentage)
                    obj = obj.ToString().Replace("%", "");
                
                
                // float.Parse uses the current culture. The int cast truncates toward zero, so
                // "55" with a ratio of 10 gives 5.5 and then "5".
                obj = ((int)(((float.Parse(obj.ToString()))) / tbc.TrackBarTextValueRatio)).ToString();
                
                Console.WriteLine("[ParamsMgrConverter][ConvertFrom] OUT = {0}", obj);
            }
            else if (par.Content.Type == ModelEntityType.TagList)
            {
                // The displayed label is compared with each item's localized Tag. The first match
                // yields that item's Value; with no match, the input is returned unchanged.
                string label = value.ToString();
                ListContent lc = par.Content as ListContent;
                foreach (ListItem li in lc.List)
                {
                    if (label.Equals(Localize.GetString(li.Tag)))
                    {
                        obj = li.Value;
                        break;
                    }
                }
            }
            else if (par.Content.Type == ModelEntityType.NumericList
                     || par.Content.Type == ModelEntityType.List)
            {
                // Converting from Text to Value depends on the selected Text and the association with its Value
                ListContent listContent = par.Content as ListContent;
                // Matches the item Text exactly; the first match wins, otherwise the input passes
                // through unchanged.
                foreach (ListItem listItem in listContent.List)
                {
                    if (value.ToString().Equals(listItem.Text))
                    {
                        obj = listItem.Value;
                        break;
                    }
                }
            }

            // Content types not handled above return the incoming value untouched.
            return obj		;
        }

        /// <summary>
        /// Implements CanConvertTo method of the inherited class TypeConverter
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return true;
        }

        /// <summary>
        /// Implements ConvertTo method of the inherited class TypeConverter
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // A null value becomes the empty string for the plain types and for the fallback
            // return.
            string val = string.Empty;
            if (value != null)
                val = value.ToString();

            // Recupero l'istanza del parametro
            Parameter par = context.Instance as Parameter;

            // Without a Parameter instance there is no content type to go by, so only the plain
            // string form is returned.
            if (par == null)
                return val;

            switch (par.Content.Type)
            {
                case ModelEntityType.Undefined:
                case ModelEntityType.Int:
                case ModelEntityType.Float:
                case ModelEntityType.String:
                case ModelEntityType.Date:
                case ModelEntityType.Time:
                case ModelEntityType.DateTime:
                case ModelEntityType.PwdOpen:
                case ModelEntityType.NumericRange:
                {
                        return val;
                    }
                // Localized only when the value equals the content's fixed default; any other
                // value breaks out and is shown as its own string.
                case ModelEntityType.ResString:
                    {
                        if (par.Content.GetFixedDefaultValue().Equals(val))
                        {
                            return Localize.GetString(val);
                        }
                        break;
                    }
                // Matches the stored value against each item Value and shows the localized Tag. A
                // value with no matching item is shown as its own string.
                case ModelEntityType.TagList:
                {
                    // Converting from Value to Text depends on the Value associated Text
                    ListContent listContent = par.Content as ListContent;
                    foreach (ListItem listItem in listContent.List)
                    {
                        if (value.ToString().Equals(listItem.Value))
                        {
                            val = Localize.GetString(listItem.Tag);
                            break;
                        }
                    }
                    return val;
                }
                    
                // Same matching as TagList, but the display text is the item's Text, which is not
                // localized.
                case ModelEntityType.List:
                case ModelEntityType.NumericList:
                {
                    // Converting from Value to Text depends on the Value associated Text
                    ListContent listContent = par.Content as ListContent;
                    foreach (ListItem listItem in listContent.List)
                    {
                        if (value.ToString().Equals(listItem.Value))
                        {
                            val = listItem.Text;
                            break;
                        }
                    }
                    return val;
                }
                // Shows the plugin's description, or an empty string when none is set. Content
                // that is not a PluginContent falls through to the plain string.
                case ModelEntityType.Plugin:
                    {
                        if (par.Content is PluginContent)
                        {
                            if ((par.Content as PluginContent).Plugin != null)
                                return (par.Content as PluginContent).Plugin.GetDescription();
                            else
                                return string.Empty;
                        }
                        break;
                        
                    }
                case ModelEntityType.EditorScenari:
                {
                    return Localize.GetString(val);
                }

                case ModelEntityType.TrackBar:
                {
                    Console.WriteLine("[ParamsMgrConverter][ConvertTo] IN  = {0}", val);
                    string ret = string.Empty;
                    // The inverse of ConvertFrom: stored "5" with a ratio of 10 and the percentage
                    // flag gives 50 and then "50%", which ConvertFrom turns back into "5".
                    int value2Convert = (int)(float.Parse(val) * (par.Content as TrackBarContent).TrackBarTextValueRatio);
                        
                    if ((par.Content as TrackBarContent).TrackBarIsPercentage)
                    {
                        ret = string.Format("{0}%", value2Convert);
                    }
                    else
                        ret = value2Convert.ToString();
                    
                    Console.WriteLine("[ParamsMgrConverter][ConvertTo] OUT = {0}", ret);
                    return ret;
                }
            }

            // Reached by content types without a case, and by the ResString and Plugin branches
            // that break out.
            return val;
        }

        /// <summary>
        /// Implements GetStandardValuesSupported method of the inherited class TypeConverter
        /// </summary>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Returns false when there is no instance. Otherwise only the three list types report
            // standard values; every other type, listed or not, returns false.
            if (context.Instance == null)
                return false;
            
            Parameter par = context.Instance as Parameter;

            switch (par.Content.Type)
            {
                case ModelEntityType.Int:
                case ModelEntityType.Float:
                case ModelEntityType.String:
                case ModelEntityType.Date:
                case ModelEntityType.Time:
                case ModelEntityType.DateTime:
                case ModelEntityType.PwdOpen:
                case ModelEntityType.Plugin:
                case ModelEntityType.NumericRange:
                case ModelEntityType.TrackBar:
                    return false;
                case ModelEntityType.List:
                case ModelEntityType.TagList:
                case ModelEntityType.NumericList:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Implements GetStandardValues method of the inherited class TypeConverter
        /// </summary>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Returns the stored Values in list order, not their display texts; ConvertTo maps
            // each one back to its text. Returns null for a missing instance and for non-list
            // types.
            if (context.Instance == null)
                return null;

            Parameter par = context.Instance as Parameter;

            // Only ComboBox e RadioBox usually have a list.
            switch (par.Content.Type)
            {
                case ModelEntityType.List:
                case ModelEntityType.TagList:
                case ModelEntityType.NumericList:
                    {
                        List<object> defValues = new List<object>();
                        foreach (ListItem li in (par.Content as ListContent).List)
                        {
                            defValues.Add(li.Value);
                        }
                        return new StandardValuesCollection(defValues.ToArray());
                    }
            }

            return null;
        }
    }       // End class ParamsMgrConverter
}
