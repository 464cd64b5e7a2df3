/*
 * Holds one cell of a grid row. The constructor copies identifying data from a column model,
 * clones its content, derives a Pid and takes the default value; the value is later read back as a
 * description or as display text. The cell's absolute path is built from the row data source
 * handed in at construction. CreatePluginInstance uses that path to create a plugin for
 * plugin-typed content, then pushes the cell value into it through PluginManager.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using CalraVia.GalviVex.Localization;
using CalraVia.GalviVex.Managers;
using CalraVia.GalviVex.StaticGrid;
using CalraVia.GalviVex.Utility;
using CalraVia.Core.Misc;

namespace CalraVia.GalviVex.Model
{
    /// <summary>A GridCellEntity models a column of a PropertyGridEx scope.</summary>
    class GridCellEntity : ModelEntity
    {
        /// <summary>
        /// Data source of the owning row, used by GetAbsolutePath in place of the inherited
        /// DataSource and FatherDataSource.
        /// </summary>
        private readonly string _gridEntityDataSource;

        internal int EntityId { get; set; }
        internal string EntityTypeId { get; set; }
        /*derived dataentity data*/
        internal string Key { get; set; }
        internal string NodeId { get; set; }
        /*derived columnentity data*/
        internal string ColumnTag { get; set; }
        internal bool ResEnum { get; set; }

        internal GridCellEntity(GridCellEntityModel model,
            int entityId,
            List<GridEntity> otherEntities,
            bool showMsg,
            string gridEntityDataSource)
        {
            _gridEntityDataSource = gridEntityDataSource;
            EntityTypeId = model.EntityTypeId;
            Key = model.Key;
            NodeId = model.NodeId;
            ColumnTag = model.ColumnTag;
            DataSource = model.DataSource;
            ResEnum = model.ResEnum;
            EntityId = entityId;
            // Pid joins node id, row id and key, e.g. NodeId "n1", EntityId 4 and Key "k" give
            // "n1.4.k".
            Pid = string.Format("{0}.{1}.{2}", model.NodeId, EntityId.ToString(), model.Key);
            FatherDataSource = model.FatherDataSource;
            // Content must be set before Value is assigned, because the Value setter and the check
            // below both read Content.Type.
            SetContent(model.Content);
            Value = model.Content.GetDefaultValue(otherEntities, showMsg);
            if (Content.Type == ModelEntityType.ResString && ResEnum)
            {
                // For enumerated resource strings the row number is appended, e.g. with two
                // existing rows the value becomes the default followed by a space and 3.
                AddResEnumToValue(otherEntities.Count + 1);
            }
            Order = model.Order;
        }

        internal GridCellEntityModel GetModel()
        {
            var model = new GridCellEntityModel
                            {
                                EntityTypeId = EntityTypeId,
                                Key = Key,
                                ColumnTag = ColumnTag,
                                DataSource = DataSource,
                                NodeId = NodeId,
                                Content = Content,
                                ResEnum = ResEnum
                            };
            return model;
        }
        public override string ToString()
        {
            return GetValueDescription();
        }

        /// <summary>
        /// Plugin cells describe themselves through their plugin, and a resource string still
        /// holding its fixed default is shown localized; any other cell shows its raw value.
        /// </summary>
        internal string GetValueDescription()
        {
            if (Content is PluginContent)
                return ((PluginContent)Content).Plugin.GetDescription();
            /* manage default value discription in datagrid */
            if (Content.Type == CalraVia.GalviVex.ModelEntityType.ResString &&  Value.Equals(Content.GetFixedDefaultValue()))
            {
                return Localize.GetString(Value);
            }
            return Value;
        }

        internal void SetContent(CalraVia.GalviVex.Content content)
        {
            // Stores a clone rather than the column model's own Content object.
            Content = content.Clone();
        }

        internal string GetDisplayedText()
        {
            if (Content is ListContent)
            {
                // List cells store an item value but show the matching item text.
                return ((ListContent)Content).GetTextFromValue(Value);
            }
            return Value;
        }

        internal void ResetToDefaultGridCell(XmlDocument projectXml, List<GridEntity> otherEntities)
        {
            // Unlike the constructor, the default is recomputed with messages enabled, and plugin
            // cells then push the new value to their plugin.
            Value = Content.GetDefaultValue(otherEntities, true);
            if (Content.Type == ModelEntityType.Plugin)
            {
                PluginManager.SetPluginValue(this);
            }

        }
        internal override string GetAbsolutePath()
        {
            // Combines the row data source with the content's relative leaf as "rowSource/leaf".
            return string.Format("{0}/{1}", _gridEntityDataSource, Content.RelativeLeaf);
        }

        internal void CreatePluginInstance()
        {
            if (Content == null)
                return;

            if (Content.Type != CalraVia.GalviVex.ModelEntityType.Plugin)
                return;

            if (!(Content is PluginContent))
                return;

            (Content as PluginContent).Plugin = PluginManager.CreatePlugin
                                        ((Content as PluginContent).PluginInstance,
                                        GalviVexUtility.ProjectXml,
                                        GetAbsolutePath(),
                                        GalviVexUtility.BasePath,
                                        GalviVexUtility.WorkingFolder,
                                        Dir,
                                        GalviVexUtility.TmpFolder
                                        );

            // Runs only after the plugin has been assigned above, so the value is pushed into the
            // newly created instance.
            PluginManager.SetPluginValue(this);
        }
    }
}
