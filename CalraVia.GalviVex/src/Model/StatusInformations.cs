using System.Collections.Generic;

namespace CalraVia.GalviVex.Model
{
    /// <summary>
    /// What the user last had in view or selected in a node, kept while other nodes are shown.
    /// </summary>
    internal abstract class StatusInformations
    {
        internal abstract void Reset();
    }

    internal class PgStatusInformation : StatusInformations
    {
        internal PgStatusInformation()
        {
            Reset();
        }

        /// <summary>
        /// The id of the property at the top of the grid; -1 for none.
        /// </summary>
        internal int FirstVisiblePropertyId { get; set; }

        internal override void Reset()
        {
            FirstVisiblePropertyId = -1;
        }
    }

    internal class GridStatusInformation : StatusInformations
    {
        internal GridStatusInformation()
        {
            Reset();
        }

        internal List<GridEntity> SelectedItems { get; set; }
        internal GridCellEntity FocusedEntity { get; set; }

        internal override void Reset()
        {
            SelectedItems = new List<GridEntity>();
            FocusedEntity = null;
        }
    }
}
