/*
 * Describes one column of a grid row: its content, keys, data sources and width settings.
 * GridCellEntity instances are built from it, and GridCellEntity.GetModel copies a cell's data
 * back into a new one.
 */
namespace CalraVia.GalviVex.Model
{
    /// <summary>A GridCellEntity models a column model of a PropertyGridEx scope.</summary>
    class GridCellEntityModel
    {
        internal Content Content { get; set; }
        internal int Order { get; set; }
        internal string Key { get; set; }
        internal string NodeId { get; set; }
        internal string EntityTypeId { get; set; }
        internal string DataSource { get; set; }
        internal string FatherDataSource { get; set; }
        internal string ColumnTag { get; set; }
        internal bool Enabled { get; set; }
        internal bool ResEnum { get; set; }
        internal int ColumnWidth { get; set; }
        internal int DefaultColumnWidth { get; set; }
        internal ColumnWidthType WidthType { get; set; }
        internal bool IsContentDynamic { get; set; }
        /// <summary>
        /// Determines whether this grid cell is visible.
        /// </summary>
        internal bool Visible { get; set; }
        /// <summary>
        /// Full leaf path, e.g. DataSource "ds" and relative leaf "a" give "ds/a".
        /// </summary>
        internal string Leaf
        {
            get
            {
                return string.Format("{0}/{1}", DataSource, Content.RelativeLeaf);
            }
        }


        /// <summary>
        /// Description and comment both come from the column's Content.
        /// </summary>
        internal string GetDescription()
        {
            return Content.GetDescription();
        }

        internal string GetComment()
        {
            return Content.GetComment();
        }

        /// <summary>
        /// New columns start enabled, visible and auto-width, with static content and no resource
        /// enumeration.
        /// </summary>
        internal GridCellEntityModel()
        {
            NodeId = string.Empty;
            EntityTypeId = string.Empty;
            WidthType = ColumnWidthType.Auto;
            Enabled = true;
            Visible = true;
            IsContentDynamic = false;
            ResEnum = false;
        }
    }
}
