using System.Collections.Generic;
using CalraVia.Core.Exceptions;
using CalraVia.GalviVex.Model;
using Janus.Windows.GridEX;

namespace CalraVia.GalviVex.Gui.DynamicGrid
{
    internal static class DynamicGridUtility
    {
        /// <summary>
        /// The hidden column whose cell holds the row's GridEntity.
        /// </summary>
        internal const string DynamicEntityColumn = "dynamic_entity";

        /// <summary>
        /// Asks the host for a new row id, unique in the whole project.
        /// </summary>
        internal static event NextRidRequiredEventHandler NextRidRequired;

        internal static int GetNumHandlerNextRidEv()
        {
            return NextRidRequired == null ? 0 : NextRidRequired.GetInvocationList().Length;
        }

        internal static string GetNextRid()
        {
            if (NextRidRequired == null)
            {
                throw new BTException("No row id provider");
            }
            return NextRidRequired();
        }

        /// <summary>
        /// The GridEntity a grid row shows; false for no row, or a row without one.
        /// </summary>
        internal static bool GetGridEntity(GridEXRow row, out GridEntity entity)
        {
            entity = row == null || row.Cells[DynamicEntityColumn] == null ? null : row.Cells[DynamicEntityColumn].Value as GridEntity;
            return entity != null;
        }

        internal static bool TryGetGridEntityId(GridEXRow row, out int id)
        {
            GridEntity entity;
            bool found = GetGridEntity(row, out entity);
            id = found ? entity.Id : -1;
            return found;
        }

        internal static List<GridEntity> GetEntitiesFromRows(List<GridEXRow> rows)
        {
            List<GridEntity> entities = new List<GridEntity>();
            foreach (GridEXRow row in rows)
            {
                GridEntity entity;
                if (GetGridEntity(row, out entity))
                {
                    entities.Add(entity);
                }
            }
            return entities;
        }

        /// <summary>
        /// The cell of the row's GridEntity shown in the column (columns are keyed by column tag).
        /// </summary>
        internal static GridCellEntity GetCellEntity(GridEXRow row, GridEXColumn column)
        {
            GridEntity entity;
            return GetGridEntity(row, out entity) ? entity.GetEntityByColumnTag(column.Key) : null;
        }

        /// <summary>
        /// List cells take the next value of their list on a double click.
        /// </summary>
        internal static bool DoesEditTypeManageDoubleClick(EditType editType)
        {
            return editType == EditType.DropDownList || editType == EditType.ComboBox;
        }
    }
}
