/*
 * Static helpers used while building an SDC from its XML definition. A width string becomes a
 * WidthType plus a number, and GetSizeType then maps that WidthType to a WinForms SizeType. Other
 * helpers look up steps, load localized strings, merge help tables, pick out validating components
 * and collect used ids from project XML. The only state kept is the Tp theme parser, which callers
 * assign and read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;

using CalraVia.Core.Exceptions;
using CalraVia.Core.Resources;
using CalraVia.GUI.Template.v2;

using CalraVia.SDC.Utility;
using System.Xml;
using CalraVia.SDC.Localization;
using CalraVia.SDC.Model;
using CalraVia.SDC.Manager;
using CalraVia.SdcComponent.Interfaces;
using System.Reflection;
using CalraVia.SdcComponent;

namespace CalraVia.SDC.Utility
{
    class SDCUtility
    {
        private const string _sdcXMLPixel = "px";
        private const string _sdcXMLPercentuage = "%";

        #region SDC Thmeme Parser - Singleton

        /// <summary>
        /// It starts as null, and its one value is shared by every user of this class.
        /// </summary>
        internal static CalraVia.GUI.Template.v2.BTThemeParser Tp { get; set; }
        #endregion

        /// <summary>
        /// The trailing unit picks the type, and the rest of the string must parse as an int.
        /// "120px" gives Fixed with width 120, and "25%" gives Percentage with 25. "50" or "abcpx"
        /// throws a BTException with a localized message, and a null string fails in EndsWith.
        /// </summary>
        internal static WidthType GetWidthAndType(string stringWidth, out int width)
        {
            if (stringWidth.EndsWith(_sdcXMLPixel) && int.TryParse(stringWidth.Replace(_sdcXMLPixel, string.Empty), out width))
                return WidthType.Fixed;
            else if (stringWidth.EndsWith(_sdcXMLPercentuage) && int.TryParse(stringWidth.Replace(_sdcXMLPercentuage, string.Empty), out width))
                return WidthType.Percentage;
            else
                throw new BTException(String.Format(Localize.GetString("err.WidthNotCorrect"), stringWidth));
        }

        /// <summary>
        /// Returns the first step whose Index equals index. When no step matches, steps[0] throws
        /// ArgumentOutOfRangeException, so callers must pass an index that exists.
        /// </summary>
        internal static Step GetStepFromIndex(int index, List<CalraVia.SDC.Model.Step> stepList)
        {
            var stepFound = from step in stepList
                            where step.Index == index
                            select step;
            List<Step> steps = stepFound.ToList();
            return steps[0];
        }

        internal static TxtResourceManager GetResourceManager(string langCode)
        {
            // Resources are looked up next to this assembly's file, not in the process working
            // directory.
            string dllPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

            return LanguageManager.InitLanguage("SDC.Resources", String.Format("SDC.strings.{0}", langCode), langCode, dllPath);
        }

        #region Help Utility

        /// <summary>
        /// ht1 is changed in place and returned, not copied, and a null ht2 returns ht1 unchanged.
        /// For a key found in both tables, ht2's list is appended to ht1's list, so {A:[x]} merged
        /// with {A:[y],B:[z]} gives {A:[x,y],B:[z]}. A new key such as B shares ht2's list object.
        /// Values must be List&lt;string&gt;.
        /// </summary>
        internal static Hashtable MergeLeafDescriptionHashtable(Hashtable ht1, Hashtable ht2)
        {
            Hashtable ht = ht1;
            if (ht2 != null)
            {
                foreach (DictionaryEntry entry in ht2)
                {
                    if (ht.ContainsKey(entry.Key))
                        (ht[entry.Key] as List<string>).AddRange(entry.Value as List<string>);
                    else
                        ht.Add(entry.Key, entry.Value);
                }
            }
            return ht;
        }

        #endregion

        #region Validation Utility

        /// <summary>
        /// This method return the list of components that implement IManageValidtionResult.
        /// </summary>
        /// <param name="startList"></param>
        /// <returns></returns>
        internal static List<IManageValidationResult> GetComponentsThatManageValidation(List<SDCComponent> startList)
        {
            // Keeps only the components that implement IManageValidationResult, in their original
            // order.
            var valMng = from item in startList
                         where item is IManageValidationResult
                         select item as IManageValidationResult;
            return valMng.ToList();
        }

        #endregion

        internal static SizeType GetSizeType(WidthType widthType)
        {
            switch (widthType)
            {
                case WidthType.Percentage:
                    return SizeType.Percent;
                case WidthType.Fixed:
                default:
                    return SizeType.Absolute;
            }
        }

        internal static List<string> RetrieveUsedRids(XmlDocument project)
        {
            List<string> usedRids = new List<string>();
            // A null project yields an empty list rather than an exception.
            if (project == null)
                return usedRids;
            string xpath = string.Format("//item[@{0}]", SDCConstants.SDC_XML_ID);
            XmlNodeList nodes = project.SelectNodes(xpath);
            if (nodes == null)
                return usedRids;
            foreach (XmlNode node in nodes)
            {
                // Each item node with an id adds its value once per occurrence, in document order,
                // so duplicates stay in the list.
                usedRids.Add(node.Attributes[SDCConstants.SDC_XML_ID].Value);
            }
            return usedRids;
        }
    }
}
