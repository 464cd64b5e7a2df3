using System.Collections.Generic;
using CalraVia.GalviVex.Model;

namespace CalraVia.GalviVex.Events
{
    /// <summary>
    /// Resolves which model entities an event acts on, so its condition can be rechecked for each
    /// of them.
    /// </summary>
    class EventConditionCheck
    {
        /// <summary>
        /// Without EntityID the result holds at most one Parameter, and is empty if the target is
        /// unknown. With EntityID it holds every cell in that dynamic node whose key matches the
        /// target.
        /// </summary>
        internal static List<ModelEntity> GetAffectedTargets( Entities model, Event e )
        {
            List<ModelEntity> targets = new List<ModelEntity>();
            if ( string.IsNullOrEmpty( e.EntityID ) ) // if EntityID is not specified in the Event, then the target hasn't the Column prefix, and it's a Parameter so i have to recheck the condition for multiline parameters
            {
                Parameter param = model.GetParameter( e.Target );
                if ( param != null )
                {
                    targets.Add((ModelEntity) param);
                } 
            }
            else // if EntityID is specified in the Event, then the target should have the Column prefix, and it's a GridCellEntity so i have to recheck the condition for multiline GridCellEntities
            {
                DynamicNode node = model.GetDynamicNodeByEntityModelId( e.EntityID );
                List<GridCellEntity> targetCells = node.GetGridCellEntitiesByKey( e.Target );
                targetCells.ForEach( targets.Add );
            }
            return targets;
        }
    }
}
