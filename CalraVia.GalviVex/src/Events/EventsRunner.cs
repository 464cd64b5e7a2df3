/*
 * Applies the effect of an event whose condition already holds, either to one resolved target (a
 * parameter or a grid cell) or to a dynamic node named by the event. Run picks the action from the
 * event type and reports whether it was applied. Value changes are written into the project XML
 * before they are announced through the two static events, so listeners see the updated XML. The
 * init flag is used only by the content change, where it decides whether the cell keeps the value
 * saved in the XML or takes its new default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using CalraVia.GalviVex.Localization;
using CalraVia.GalviVex.Managers;
using CalraVia.GalviVex.Model;
using CalraVia.GalviVex.Parser;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation;

namespace CalraVia.GalviVex.Events
{
    class EventsRunner
    {
        /// <summary>
        /// Raised after an event writes a parameter value. It is invoked with no null check, so a
        /// handler must be attached before a reset or value change reaches a parameter.
        /// </summary>
        internal static event ParameterModEvStaticHandler ParameterModifiedByEvent;
        /// <summary>
        /// Raised after a reset or value change on a grid cell, and it likewise needs an attached
        /// handler.
        /// </summary>
        internal static event GridCellEntityModEvStaticHandler GridCellEntityModifiedByEvent;

        /// <summary>
        /// Returns false for a type not listed below, and for a content change whose target is not
        /// a grid cell. Each listed type that acts on a property first requires affectedEntity, and
        /// throws the localized target-not-found error when it is null.
        /// </summary>
        internal static bool Run( int componentId, Entities model, Event e, XmlDocument projectXml, ModelEntity affectedEntity, bool init )
        {
            bool executedSuccessfully = false;

            switch ( e.Type )
            {
                case EventTypes.disable_property: // disables a property 
                    if(affectedEntity == null)
                    {
                        throw new BTException( Localize.GetString( "err.Events.TargetValueNotFound", e.Id ) );
                    }
                    executedSuccessfully = RunSetPropertyEnabled(model, e, false, affectedEntity );
                    break;
                case EventTypes.enable_property:// enables a property 
                    if ( affectedEntity == null )
                    {
                        throw new BTException( Localize.GetString( "err.Events.TargetValueNotFound", e.Id ) );
                    }
                    executedSuccessfully = RunSetPropertyEnabled( model, e, true, affectedEntity );
                    break;
                case EventTypes.hide_property:// hides a property 
                    if ( affectedEntity == null )
                    {
                        throw new BTException( Localize.GetString( "err.Events.TargetValueNotFound", e.Id ) );
                    }
                    executedSuccessfully = RunSetPropertyVisibility( model, e, false, affectedEntity );
                    break;
                case EventTypes.show_property:// shows a property 
                    if ( affectedEntity == null )
                    {
                        throw new BTException( Localize.GetString( "err.Events.TargetValueNotFound", e.Id ) );
                    }
                    executedSuccessfully = RunSetPropertyVisibility( model, e, true, affectedEntity );
                    break;
                case EventTypes.reset_to_default:// resets the target value to the default value of the property
                    if ( affectedEntity == null )
                    {
                        throw new BTException( Localize.GetString( "err.Events.TargetValueNotFound", e.Id ) );
                    }
                    executedSuccessfully = RunResetToDefault( componentId, model, e, projectXml, affectedEntity );
                    break;
                case EventTypes.set_property_value:// sets the target value of the property
                    if ( affectedEntity == null )
                    {
                        throw new BTException( Localize.GetString( "err.Events.TargetValueNotFound", e.Id ) );
                    }
                    executedSuccessfully = RunSetPropertyValue( componentId, model, e, projectXml, affectedEntity );
                    break;
                // The dynamic node cases ignore affectedEntity and look the node up by the event's
                // Target, so they run even when no target was resolved.
                case EventTypes.run_disable_dynamic_node: // disables a DynamicNode 
                    executedSuccessfully = RunSetEnabledDynamicNode( model, e, false );
                    break;
                case EventTypes.run_enable_dynamic_node: // enables a DynamicNode 
                    executedSuccessfully = RunSetEnabledDynamicNode( model, e, true );
                    break;
                case EventTypes.change_regexp:// modifies the regular expression of a property
                    if ( affectedEntity == null )
                    {
                        throw new BTException( Localize.GetString( "err.Events.TargetValueNotFound", e.Id ) );
                    }
                    executedSuccessfully = RunChangeRegExp( model, e, projectXml, affectedEntity );
                    break;
                // There is no null check here because RunChangeContent returns false for anything
                // that is not a grid cell, including null.
                case EventTypes.changeContent:
                    executedSuccessfully = RunChangeContent( model, e, projectXml, affectedEntity, init );
                    break;
            }

            return executedSuccessfully;
        }

        private static bool RunSetEnabledDynamicNode( Entities model, Event e, bool enabled )
        {
            DynamicNode node = model.GetDynamicNode( e.Target );
            node.Enabled = enabled;
            return true;
        }

        private static bool RunSetPropertyVisibility( Entities model, Event e, bool visible, ModelEntity affectedEntity )
        {
            // Only the flag changes: nothing is written to the project XML and no modification
            // event is raised.
            affectedEntity.Visible = visible;

            return true;
        }

        private static bool RunSetPropertyEnabled( Entities model, Event e, bool enable, ModelEntity affectedEntity )
        {
            // As with visibility, the enabled flag stays in the model only.
            affectedEntity.Enabled = enable;

            return true;
        }

        private static bool RunResetToDefault( int componentId, Entities model, Event e, XmlDocument projectXml, ModelEntity affectedEntity )
        {
            if ( affectedEntity is Parameter ) // if it's a target otherwise I mustn't touch the XML & fire the event for OnChangeXms (which reads from the session)
            {
                var paramTarget = affectedEntity as Parameter;

                // The default is applied to the model first, so the XML write and both
                // notifications carry the reset value.
                paramTarget.ResetToDefaultParameter();
                XMLConfParser.WriteParameterValueToXml( projectXml, paramTarget );

                // The owning node is found through the parameter's Pid. Its OnStringValueModified
                // and OnSetParamValue handlers are raised in that order, each with the displayed
                // text of the new value.
                Node node = model.GetNode( model.GetNodeIdByParameterId( paramTarget.Pid ) );
                ParameterModifiedByEvent( componentId, node, node.GetEventByType( EventType.OnStringValueModified ), paramTarget, paramTarget.GetContentDisplayedText() );
                ParameterModifiedByEvent( componentId, node, node.GetEventByType( EventType.OnSetParamValue ), paramTarget, paramTarget.GetContentDisplayedText() );
            }
            else if ( affectedEntity is GridCellEntity ) // if it's a target otherwise I mustn't touch the XML 
            {
                var cellTarget = affectedEntity as GridCellEntity;
                DynamicNode dyn = model.GetDynamicNode( cellTarget.NodeId );

                // The reset is given all of the node's grid entities, but only the row holding
                // this cell, found by EntityTypeId and EntityId, is rewritten in the XML.
                cellTarget.ResetToDefaultGridCell( projectXml, dyn.GetGridEntities( true ) );
                XMLConfParser.WriteDynamicNodeToXml( projectXml, dyn, model, WriteDynAction.ModifyXml, model.GetGridEntity( cellTarget.EntityTypeId, cellTarget.EntityId ) );

                // A cell raises only OnCellValueModified, and no displayed text is passed.
                GridCellEntityModifiedByEvent( componentId, dyn, dyn.GetEventByType( EventType.OnCellValueModified ), cellTarget, null );
            }
            // Returns true even when the target is neither a parameter nor a grid cell and nothing
            // was reset.
            return true;
        }

        private static bool RunChangeRegExp( Entities model, Event e, XmlDocument projectXml, ModelEntity affectedEntity )
        {
            // The new pattern comes from the event's TargetValue and is checked at once against
            // the current value, so FormalValidity reflects it without waiting for the next edit.
            // FormalValidity ends up as the check's output whatever the check returns.
            affectedEntity.Content.RegExp = e.TargetValue;
            CalraVia.Core.Validation.ProjectsValidity.ValidityItem chk;
            if ( !ValidatorManager.DoRegExpCheckOnly( affectedEntity, affectedEntity.Value, out chk, true ) )
                affectedEntity.FormalValidity = chk;
            affectedEntity.FormalValidity = chk;

            return true;
        }

        private static bool RunSetPropertyValue( int componentId, Entities model, Event e, XmlDocument projectXml, ModelEntity affectedEntity )
        {
            string entityId = null;
            // For a cell, its row id is passed on, so bracketed keys in the expression resolve to
            // cells of the same row. For a parameter the id stays null, and keys resolve to
            // parameters.
            if ( affectedEntity is GridCellEntity ) // if i'm changing a cell
            {
                var cell = affectedEntity as GridCellEntity;
                entityId = cell.EntityId.ToString();
            }

            var newValue = ExpressionParser.EvaluateExpression( model, e.TargetValue, entityId, e.EntityID );
            // With TargetLocalize set, the evaluated text is used as a localization key and the
            // translated string becomes the value. Example: TargetValue "{[P1]*2}" with P1 holding
            // "4" evaluates to "8".
            affectedEntity.Value = !e.TargetLocalize ? newValue : Localize.GetString( newValue );

            // A plugin-backed entity has the new value pushed to its plugin before the XML is
            // written.
            if ( affectedEntity.IsPlugin() )
            {
                PluginManager.SetPluginValue( affectedEntity );
            }

            if ( affectedEntity is Parameter ) // if it's a target otherwise I mustn't touch the XML & fire the event for OnChangeXms (which reads from the session)
            {
                var paramTarget = affectedEntity as Parameter;

                // The XML write and the two notifications follow the same order as in
                // RunResetToDefault.
                XMLConfParser.WriteParameterValueToXml( projectXml, paramTarget );

                Node node = model.GetNode( model.GetNodeIdByParameterId( paramTarget.Pid ) );
                ParameterModifiedByEvent( componentId, node, node.GetEventByType( EventType.OnStringValueModified ), paramTarget, paramTarget.GetContentDisplayedText() );
                ParameterModifiedByEvent( componentId, node, node.GetEventByType( EventType.OnSetParamValue ), paramTarget, paramTarget.GetContentDisplayedText() );
            }
            else if ( affectedEntity is GridCellEntity ) // if it's a target otherwise I mustn't touch the XML 
            {
                var cellTarget = affectedEntity as GridCellEntity;
                DynamicNode dyn = model.GetDynamicNode( cellTarget.NodeId );
                // Only the row containing the changed cell is rewritten, then OnCellValueModified
                // is raised for that cell.
                XMLConfParser.WriteDynamicNodeToXml( projectXml, dyn, model, WriteDynAction.ModifyXml, model.GetGridEntity( cellTarget.EntityTypeId, cellTarget.EntityId ) );

                GridCellEntityModifiedByEvent( componentId, dyn, dyn.GetEventByType( EventType.OnCellValueModified ), cellTarget, null );
            }
            return true;
        }

        private static bool RunChangeContent( Entities model, Event e, XmlDocument projectXml, ModelEntity affectedEntity, bool init )
        {
            var cellTarget = affectedEntity as GridCellEntity;
            if ( cellTarget == null ) // If cellTarget is null then Return false as cannot procees to operate event
            {
                return false;
            }
            DynamicNode dyn = model.GetDynamicNode( cellTarget.NodeId );

            // Every grid entity of the cell's entity type, not just this row, records the cell's
            // relative leaf as non-mergeable before the content is replaced.
            List<GridEntity> mergeableNodes = model.GetGridEntitiesByEntityTypeId( cellTarget.EntityTypeId );
            foreach ( GridEntity mergeableNode in mergeableNodes )
            {
                mergeableNode.AddNonMergeableNode( cellTarget.Content.RelativeLeaf );
            }

            // The event's ChangeContentNode is parsed against the cell's current model, and only
            // the Content of the result is kept on the cell.
            var colModel = XMLParametersParser.ParseEntityColumnModel( e.ChangeContentNode, cellTarget.GetModel() ); // Parse the new column model
            cellTarget.SetContent( colModel.Content ); // & set it
            // During init, the value already saved at the cell's absolute path is read back, so a
            // stored value survives. At runtime the cell is reset to the default of its new
            // content instead.
            if ( init )
            {
                // Init read leaf value
                cellTarget.Value = XMLConfParser.ReadLeaf( projectXml, cellTarget.GetAbsolutePath() );
            }
            else
            {
                cellTarget.ResetToDefaultGridCell( projectXml, dyn.GetGridEntities( true ) ); // Reset the cell to the new leaf default
            }
            // A plugin instance is created for the new content before the row is written back to
            // the XML.
            cellTarget.CreatePluginInstance();
            XMLConfParser.WriteDynamicNodeToXml( projectXml, dyn, model, WriteDynAction.ModifyXml, model.GetGridEntity( cellTarget.EntityTypeId, cellTarget.EntityId ) );

            return true;
        }
    }
}
