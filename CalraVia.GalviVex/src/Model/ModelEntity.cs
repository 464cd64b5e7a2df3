/*
 * Base class for model entities that pair a Content definition with a string Value and display
 * flags. The Value setter normalizes input according to Content.Type, so Content has to be set
 * before any value is assigned. Helper methods cycle list values, localize tag list items, and
 * build an absolute path from FatherDataSource, DataSource and the content's relative leaf.
 */
#region UsingDirectives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using CalraVia.GalviVex.Localization;
using CalraVia.GalviVex.StaticGrid.Converter;
using CalraVia.GalviVex.Utility;
using CalraVia.Core.Validation.ProjectsValidity;

#endregion

namespace CalraVia.GalviVex.Model
{
    /// <summary>
    /// Abstract class to model entities
    ///</summary>
    internal abstract class ModelEntity
    {
        private string _value = string.Empty;

        /// <summary>
        /// New entities are editable, optional, unmodified, enabled and visible, with status Ok and
        /// no data sources.
        /// </summary>
        internal ModelEntity()
        {
            ReadOnly = false;
            Mandatory = false;
            Modified = false;
            Enabled = true;
            Visible = true;
            ParameterStatus = EntityStatus.Ok;
            Dir = null;
            DataSource = null;
            FatherDataSource = null;
        }

        internal Content Content { get; set; }
        internal string Dir { get; set; }
        internal string Pid { get; set; }
        internal string DataSource { get; set; }
        internal string RelativeLeaf { get; set; }
        internal string FatherDataSource { get; set; }
        internal int Order { get; set; }
        internal bool ReadOnly { get; set; }
        internal bool Mandatory { get; set; }
        internal bool Modified { get; set; }
        internal bool Enabled { get; set; }
        internal bool Visible { get; set; }
        internal EntityStatus ParameterStatus { get; set; }
        internal ValidityItem FormalValidity { get; set; }

        internal bool IsPlugin()
        {
            return (Content != null) && (Content.Type == ModelEntityType.Plugin);
        }
        internal string GetDescription()
        {
            return Content.GetDescription();
        }
        internal string GetComment()
        {
            return Content.GetComment();
        }
        /// <summary>
        /// Only plain String content is flagged for localization.
        /// </summary>
        internal bool HasToBeLocalizad()
        {
            return Content.Type == ModelEntityType.String;
        }

        internal void SetEditorScenarioValue(string value)
        {
            // The value is taken only for editor-scenario content that has an EditorScenario;
            // otherwise the call has no effect.
            if (Content.Type == ModelEntityType.EditorScenari && this.Content is EditorScenarioContent)
            {
                if ((this.Content as EditorScenarioContent).EditorScenario != null)
                {
                    this.Value = value;
                }
            }
        }
        /// <summary>
        /// Advances Value to the next list item and wraps around, e.g. with values a, b, c a
        /// current value of c becomes a. Returns false when there is no list content, the list is
        /// empty, the current value is not in it, or any exception occurs.
        /// </summary>
        internal bool IncrementValue()
        {
            try
            {
                var listEntity = Content as ListContent;
                if (listEntity == null || listEntity.List == null || listEntity.List.Count == 0)
                {
                    return false;
                }
                var currentValue = Value;
                string newValue = null;
                var counter = listEntity.List.Count;
                for (var i = 0; i < counter; i++)
                {
                    if (listEntity.List[i].Value.Equals(currentValue))
                    {
                        if (i != counter - 1)
                        {
                            newValue = listEntity.List[i + 1].Value;
                        }
                        else
                        {
                            newValue = listEntity.List[0].Value;
                        }
                        break;
                    }
                }
                if (newValue == null)
                {
                    return false;
                }
                this.Value = newValue;
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// For tag-list content, replaces each item's Text with the localized string of its Tag.
        /// </summary>
        internal void TranslateTagItems()
        {
            if (Content.Type != ModelEntityType.TagList || !(Content is ListContent))
            {
                return;
            }
            var listContent = Content as ListContent;
            for (var i = 0; i < listContent.List.Count; i++)
            {
                listContent.List[i].Text = Localize.GetString(listContent.List[i].Tag);
            }
        }

        /// <summary>
        /// Joins whichever data sources are set in front of the relative leaf: father "F", source
        /// "D" and leaf "L" give "F/D/L", only "D" gives "D/L", and neither gives "L".
        /// </summary>
        internal virtual string GetAbsolutePath()
        {
            if (string.IsNullOrEmpty(FatherDataSource) && string.IsNullOrEmpty(DataSource))
            {
                return Content.RelativeLeaf;
            }
            if (string.IsNullOrEmpty(FatherDataSource))
            {
                return string.Format("{0}/{1}", DataSource, Content.RelativeLeaf);
            }
            if (string.IsNullOrEmpty(DataSource))
            {
                return string.Format("{0}/{1}", FatherDataSource, Content.RelativeLeaf);
            }
            return string.Format("{0}/{1}/{2}", FatherDataSource, DataSource, Content.RelativeLeaf);
        }

        /// <summary>
        /// Writes the field directly, bypassing the setter's normalization, so the number is
        /// appended as-is after a space.
        /// </summary>
        internal void AddResEnumToValue(int enumValue)
        {
            _value = _value + " " + enumValue.ToString();
        }
        #region properties
        /// <summary>
        /// The TypeConverter attribute makes component-model editors convert this value through
        /// ParamsMgrConverter.
        /// </summary>
        [TypeConverter(typeof(ParamsMgrConverter))]
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Blank input on an optional entity is stored unchanged, while blank input on a
                // mandatory one goes through the type-specific handling below.
                if (value.Trim().Equals("") && !Mandatory)
                {
                    _value = value;
                    return;
                }

                var tmpValue = value;
                /*if value is an integer trim it*/
                int intValue;
                switch (Content.Type)
                {
                    // Integer text is normalized by parsing it, e.g. "007" becomes "7"; text that
                    // does not parse is kept as given.
                    case ModelEntityType.Int:
                        /*removing 0 in the beginning of number*/
                        tmpValue = int.TryParse(value, out intValue) ? intValue.ToString() : value;
                        break;
                    /*if value is a
                         * NumericRange remove zero in the beginning
                         */
                    case ModelEntityType.NumericRange:
                        tmpValue = int.TryParse(value, out intValue) ? intValue.ToString() : value;
                        break;
                    /*if value is defaulted localize entity*/
                    case ModelEntityType.ResString:
                        // A resource string equal to the fixed default is stored in its localized
                        // form.
                        if (value == Content.GetFixedDefaultValue())
                        {
                            tmpValue = Localize.GetString(value);
                        }
                        
                        break;
                }

                _value = tmpValue;
            }
        }
        #endregion
    }
}
