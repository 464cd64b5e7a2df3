/*
 * Describes a kind of grid row: its tag, data sources, node id and the list of column models from
 * which GridEntity rows are built. It provides a localized description and comment, lookup of
 * column models by tag or by width type, and the image ids of list columns. Its Clone gives the
 * copy a new id from a generator while keeping the same column model list.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalraVia.GalviVex.Localization;
using CalraVia.Core.Misc;

#endregion

namespace CalraVia.GalviVex.Model
{
    /// <summary>A GridEntity models a row model of a PropertyGridEx scope.</summary>
    class GridEntityModel
    {
        internal string Id { get; set; }
        internal string Tag { get; set; }
        internal string TagCom { get; set; }
        internal List<GridCellEntityModel> ColumnList { get; set; }
        internal string DataSource { get; set; }
        internal string FatherDataSource { get; set; }
        /*data sources are node's based but we need to distinguish index*/
        internal string NodeId { get; set; }
        internal bool AreColumnWidthInited { get; set; }

        internal GridEntityModel()
        {
            Id = null;
            Tag = null;
            DataSource = null;
            NodeId = null;
            ColumnList = new List<GridCellEntityModel>();
            TagCom = null;
            AreColumnWidthInited = false;
        }

        /// <summary>
        /// Image ids are gathered from each list-content column in column order, and duplicates are
        /// kept.
        /// </summary>
        internal List<string> GetImagesId()
        {
            var listImages = new List<string>();
            /*for each column look for a list content with images and added 
             * images id to list*/
            foreach (GridCellEntityModel column in ColumnList)
            {
                if (column.Content is ListContent)
                {
                    listImages.AddRange((column.Content as ListContent).IdImgList);
                }
            }

            return listImages;
        }

        internal string GetDescription()
        {
            if (Tag != null)
            {
                return Localize.GetString(Tag);
            }
            return null;
        }

        internal string GetComment()
        {
            if (TagCom != null)
            {
                return Localize.GetString(TagCom);
            }
            return null;
        }
        internal GridCellEntityModel GetColumnModel(string tag)
        {
            GridCellEntityModel rval = null;
            // ForEach does not stop early, so if several columns share the tag the last one is
            // returned; null is returned when none match.
            ColumnList.ForEach(column =>
            {
                if (column.Content.Tag.Equals(tag))
                {
                    rval = column;
                }
            });
            return rval;
        }

        internal void ChangeLanguage()
        {
            if (ColumnList == null)
            {
                return;
            }

            foreach (GridCellEntityModel entityModel in ColumnList)
            {
                if (entityModel.Content is ListContent)
                {
                    (entityModel.Content as ListContent).ChangeLanguage();
                }
            }
        }

        /// <summary>
        /// The clone gets a new id from the generator but shares this model's ColumnList, so the
        /// loop below also sets FatherDataSource on the original's columns.
        /// </summary>
        internal GridEntityModel Clone(IDGenerator eidGenerator, string nodeId, string fatherDataSource)
        {
            var cloned = new GridEntityModel();
            cloned.Id = eidGenerator.GetNextId(Id);
            cloned.NodeId = nodeId;
            cloned.Tag = Tag;
            cloned.TagCom = TagCom;
            cloned.DataSource = DataSource;
            cloned.FatherDataSource = fatherDataSource;
            cloned.ColumnList = ColumnList;
            foreach (var column in cloned.ColumnList)
            {
                column.FatherDataSource = fatherDataSource;
            }
            cloned.AreColumnWidthInited = AreColumnWidthInited;
            return cloned;
        }

        /// <summary>
        /// A column matches when all bits of its WidthType lie inside the given mask, so passing
        /// A|B returns columns typed A, B or A|B, and a column whose WidthType is the zero value
        /// matches any mask.
        /// </summary>
        internal List<GridCellEntityModel> GetCellModelByWidthType(ColumnWidthType widthType)
        {
            return ColumnList.Where(cellModel => (cellModel.WidthType & widthType) == cellModel.WidthType).ToList();
        }
    }
}
