using System;
using System.Collections.Generic;
using System.Xml;
using CalraVia.GalviVex.Model;
using System.Linq;
using CalraVia.Core.Exceptions;
using CalraVia.GalviVex.Managers;
using CalraVia.GalviVex.Localization;

namespace CalraVia.GalviVex.Events
{
    /// <summary>
    /// Runs events on init and at runtime. Any non-BTException thrown while an event runs is
    /// wrapped in a BTException that names the event.
    /// </summary>
    internal class EventsManager
    {
        /// <summary>
        /// Makes repeated passes over the init events, because one event's effect can satisfy
        /// another event's condition. Passes stop once a pass fires nothing or leaves the project
        /// as it was (a rule whose condition still holds fires again, and the next pass would only
        /// repeat this one), or after maxCycle passes. A maxCycle of zero or less means there is
        /// no limit.
        /// </summary>
        internal static void ExecAllInit( int componentId, int maxCycle, Entities model, XmlDocument projectXml )
        {
            int execCount = 0;
            do
            {
                execCount++;
                var runAgain = false;
                string projectBefore = projectXml.OuterXml;
                // The list is fetched again on every pass, so each pass works from the model's
                // current list.
                List<Event> eventsToRunOnInit = model.GetEventsToRunOnInit();
                Action<Event> allInit = ev =>
                                            {
                                                try
                                                {
                                                    bool execAgain = ExecInit( componentId, ev, model, projectXml );
                                                    // Uses OR so that a single firing in the pass is
                                                    // enough to trigger another pass.
                                                    runAgain |= execAgain;
                                                }
                                                catch ( Exception ex )
                                                {
                                                    if ( ex is BTException ) throw;
                                                    throw new BTException( String.Format( "Unable to run event '{0}'", ev.Id ) );
                                                }
                                            };
                eventsToRunOnInit.ForEach( allInit );
                if ( !runAgain || projectXml.OuterXml == projectBefore ) break;
            } while ( maxCycle <= 0 || execCount < maxCycle );
        }

        /// <summary>
        /// With no publisher, the first target is taken. An empty target list throws here and is
        /// reported as TargetValueNotFound. With a publisher, the match is the cell whose EntityId
        /// equals the publisher's Id, and First throws when no cell matches.
        /// </summary>
        private static ModelEntity GetTargetEntity( Entities model, GridEntity publisher, Event e )
        {
            try
            {
                List<ModelEntity> targets = EventConditionCheck.GetAffectedTargets( model, e );

                if ( publisher == null )
                    return targets[0];
                else
                {
                    IEnumerable<GridCellEntity> enumEntityCell = targets.Where( dep => dep is GridCellEntity ).Select( dep => dep as GridCellEntity );
                    List<GridCellEntity> targetList = enumEntityCell.ToList();
                    return targetList.Where( targetCell => targetCell.EntityId == publisher.Id ).First();
                }
            }
            catch ( Exception ex )
            {
                if ( ex is BTException ) throw;
                throw new BTException( Localize.GetString( "err.Events.TargetValueNotFound", e.Id ) );
            }
        }

        /// <summary>
        /// Returns true only when the condition holds and the event runs on init. The caller's
        /// extra passes rely on this value.
        /// </summary>
        private static bool ExecInit( int componentId, Event e, Entities model, XmlDocument projectXml )
        {
            List<GridEntity> checkPublishers;
            if ( e.Check( model, out checkPublishers, null, projectXml ) )
            {
                if ( e.RunOnInit() )
                {
                    if ( string.IsNullOrEmpty( e.EntityID ) ) // if EntityID is not specified in the Event, then the target hasn't the Column prefix, and it's a Parameter so i have to recheck the condition for multiline parameters
                    {
                        ModelEntity target = GetTargetEntity( model, null, e );
                        EventsRunner.Run( componentId, model, e, projectXml, target, true );
                    }
                    else // if EntityID is specified in the Event, then the target should have the Column prefix, and it's a GridCellEntity so i have to recheck the condition for multiline GridCellEntities
                    {
                        // Runs once for each grid row that satisfied the condition, each time on
                        // that row's matching cell.
                        foreach ( GridEntity publisher in checkPublishers )
                        {
                            ModelEntity target = GetTargetEntity( model, publisher, e );
                            EventsRunner.Run( componentId, model, e, projectXml, target, true );
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        internal static void ExecByParameterOrigin( int componentId, string origin, string xmlLeaf, int maxCycle, Entities model, XmlDocument projectXml )
        {
            ExecByParameterOrigin( componentId, origin, xmlLeaf, maxCycle, 0, model, projectXml );
        }

        //Read columns cell modifications (by EntityId, Key) 
        internal static void ExecByColOrigin( int componentId, string originEntityId, string originKey, string originId, string xmlLeaf, Entities model, XmlDocument projectXml )
        {
            // Also receives originId, so the condition check can narrow to the grid row that
            // changed.
            List<Event> eventsFilteredByOriginKey = model.GetEventsByOrigin( originEntityId, originKey, xmlLeaf ); // passo quella "normale" della colonna (es: COL5) perchè è quella mappata e grazie alla quale viene modificata la leaf
            foreach ( var ev in eventsFilteredByOriginKey ) // eseguo tutti gli eventi filtrati
            {
                try
                {
                    Exec( componentId, ev, model, projectXml, originId );
                }
                catch ( Exception ex ) //  Cached exception can contain unhandled internal Exception, so I need to cover the case
                {
                    if ( ex is BTException ) throw;
                    throw new BTException( string.Format( "Unable to run event '{0}'", ev.Id ) );
                }
            }
        }

        /// <summary>
        /// Read a parameter value and execute all events with it as target if available. Check events conditions and
        /// invokes the internal events architecture
        /// </summary>
        /// <param name="componentId">The instance descriptor</param>
        /// <param name="target">The target parameter to check for cyclic dependancies</param>
        /// <param name="maxCycle"> The maximum number of allowed cycles</param>
        /// <param name="model">The plugin entities model</param>
        /// <param name="projectXml">The global project xml </param>
        internal static void ExecByParameterTarget( int componentId, string target, int maxCycle, Entities model, XmlDocument projectXml )
        {
            ExecByParameterTarget( componentId, target, maxCycle, 0, model, projectXml );
        }

        /// <summary>
        /// numCycle counts recursion depth along a chain of recursive events. Depth grows only
        /// through ExecByParameter. With maxCycle 3, calls at depth 4 return without doing
        /// anything. A maxCycle of zero or less means no limit.
        /// </summary>
        private static void ExecByParameterOrigin( int componentId, string origin, string xmlLeaf, int maxCycle, int numCycle, Entities model, XmlDocument projectXml )
        {
            numCycle++;
            if ( maxCycle > 0 && numCycle > maxCycle ) return;

            // & check if the parameter read was an origin of some other events & exec all events with Origin == parameterId 
            model.GetEventsByOrigin( origin, xmlLeaf ). // get the events with the origin label we already found
                ForEach(
                        // for each of them we check if the conditions are verified and we fire the valid ones. 
                        e => ExecByParameter( e, componentId, maxCycle, numCycle, model, projectXml ) );
        }

        private static void ExecByParameterTarget( int componentId, string targetPid, int maxCycle, int numCycle, Entities model, XmlDocument projectXml )
        {
            numCycle++;
            if ( maxCycle > 0 && numCycle > maxCycle ) return;

            // & exec all events with Target == targetPid 
            model.GetEventsByParameterTarget( targetPid ). // get the events with the given target parameter
                ForEach( // for each of them we check if the conditions are verified and we fire the valid ones. 
                        e => ExecByParameter( e, componentId, maxCycle, numCycle, model, projectXml ) );
        }

        /// <summary>
        /// Recursion continues only if the event fired and is marked Recursive. Its target is then
        /// treated as a new origin, at one level deeper.
        /// </summary>
        private static void ExecByParameter( Event e, int componentId, int maxCycle, int numCycle, Entities model, XmlDocument projectXml )
        {
            bool hasFired = Exec( componentId, e, model, projectXml );
            if ( hasFired && e.Recursive )
            {
                try
                {
                    // An empty path is passed on when the target is not a resolvable parameter,
                    // for example when it is a grid column key.
                    string targetAbsolutePath = string.Empty;
                    try
                    {
                        Parameter targetParam = model.GetParameter( e.Target, false );
                        if ( targetParam != null )
                        {
                            targetAbsolutePath = targetParam.GetAbsolutePath();
                        }
                    }
                    catch ( Exception )
                    {
                    }
                    ExecByParameterOrigin( componentId, e.Target, targetAbsolutePath, maxCycle, numCycle, model, projectXml );
                }
                catch ( Exception ex ) //  Cached exception can contain unhandled internal Exception, so I need to cover the case
                {
                    if ( ex is BTException ) throw;
                    throw new BTException( string.Format( "Unable to run event '{0}'", e.Id ) );
                }
            }
        }

        private static bool Exec( int componentId, Event e, Entities model, XmlDocument projectXml )
        {
            return Exec( componentId, e, model, projectXml, null );
        }

        /// <summary>
        /// Works like ExecInit, but is gated by RunOnRuntime, and runs with init set to false.
        /// </summary>
        private static bool Exec( int componentId, Event e, Entities model, XmlDocument projectXml, string originId )
        {
            List<GridEntity> checkPublishers;

            if ( e.Check( model, out checkPublishers, originId, projectXml ) )
            {
                if ( e.RunOnRuntime() )
                {
                    if ( string.IsNullOrEmpty( e.EntityID ) ) // if EntityID is not specified in the Event, then the target hasn't the Column prefix, and it's a Parameter so i have to recheck the condition for multiline parameters
                    {
                        ModelEntity target = GetTargetEntity( model, null, e );
                        EventsRunner.Run( componentId, model, e, projectXml, target, false );
                    }
                    else // if EntityID is specified in the Event, then the target should have the Column prefix, and it's a GridCellEntity so i have to recheck the condition for multiline GridCellEntities
                    {
                        foreach ( GridEntity publisher in checkPublishers )
                        {
                            ModelEntity target = GetTargetEntity( model, publisher, e );
                            EventsRunner.Run( componentId, model, e, projectXml, target, false );
                        }
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
