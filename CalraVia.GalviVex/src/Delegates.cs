/*
 * Declares the delegate types through which the component's parts and its host call each other.
 * Those carrying Janus GridEX rows, columns or event args belong to the grid layer, and
 * PMGridManager raises several of them. The rest pass model objects such as nodes, entities, cells
 * and NodeEvent values. Delegates with out parameters need every handler to assign them before
 * returning.
 */
using System;
using System.Collections.Generic;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.GalviVex.Model;
using Janus.Windows.GridEX;

namespace CalraVia.GalviVex
{
    internal delegate string GetProjectLeafValEventHandler(string xpath);

    /// <summary>
    /// Shape of DynamicGridUtility.NextRidRequired: the handler returns the new row id as a string,
    /// and GetNextRid throws when no handler is attached.
    /// </summary>
    internal delegate string NextRidRequiredEventHandler();

    internal delegate void ParameterModEvStaticHandler(int componentId, Node node, NodeEvent nodeEvent, Parameter parameter, string displayedText);

    internal delegate void ExecuteModActionsCallback(Node node, ModelEntity entity, GridEntity row);

    internal delegate void GridCellEntityModEvStaticHandler(int componentId, DynamicNode node, NodeEvent nodeEvent, GridCellEntity cell, string displayedText);

    internal delegate void SaveDynamicNodeCallback(DynamicNode node, WriteDynAction action, GridEntity row);

    internal delegate void DynamicNodeCountChangedEventHandlerCallback(string nodeId, int count, bool isModified);

    internal delegate void GridEntityAddedCallback(DynamicNode node, GridEntity row);

    internal delegate void PropertyModifiedCallback(DynamicNode node, GridCellEntity cell, List<NodeEvent> nodeEvents);

    /// <summary>
    /// The bool result comes from the handler alone, and the handler must fill in item on every
    /// path, as out parameters require.
    /// </summary>
    internal delegate bool FormalCheckRequiredCallback(ModelEntity entity, object value, out ValidityItem item, bool setEntityStatus);

    internal delegate void LogRequiredEventHandler(object sender, string message);

    internal delegate void LogExceptionRequiredEventHandler(object sender, string sourceDescription, Exception ex);

    internal delegate void TemplatedNodeAddRequestedCallback(DynamicNode node, NodeEvent nodeEvent, string entityId);

    internal delegate void TemplatedNodeRemovedRequestedCallback(DynamicNode node, NodeEvent nodeEvent, List<int> entityIds);

    /// <summary>
    /// Returns a success flag and hands back both the value and its description through out
    /// parameters.
    /// </summary>
    internal delegate bool PluginCallRequiredCallback(ModelEntity entity, out string value, out string description);

    internal delegate void AddItemToExternalEntityCallback(DynamicNode node, NodeEvent nodeEvent, GridEntity row);

    internal delegate void LinkedNodeRemoveRequestedCallback(DynamicNode node, NodeEvent nodeEvent, List<int> entityIds);

    internal delegate void EntitiesRemovedCallback(DynamicNode node, List<int> entityIds);

    internal delegate GridEntity GridEntityCreationRequestedCallback(DynamicNode node, bool showMsg, int? tabId);

    internal delegate void ParameterModifiedCallback(Node node, Parameter parameter, string displayedText);

    internal delegate void ErrorCollectedCallback(object sender, Exception exception);

    internal delegate void EditorScenarioCallback(Parameter parameter);

    /// <summary>
    /// PMGridManager passes up as true when the first selected row is not the top row, and down as
    /// true when the last selected row is not the bottom row.
    /// </summary>
    internal delegate void ArrowEnabledChangedEventHandler(bool up, bool down);

    internal delegate void CellActionEventHandler(GridEXRow row, GridEXColumn column);

    internal delegate void CellUpdatedEventHandler(string columnKey, GridEntity row, string value);

    internal delegate void CellDoubleClickActionEventHandler(GridEntity row, GridCellEntity cell);

    /// <summary>
    /// PMGridManager accepts the update when no handler is attached, leaving errorDescription null.
    /// </summary>
    internal delegate bool UpdatingTheCellEventHandler(GridCellEntity cell, object value, out string errorDescription);

    internal delegate void SelectedRowsChangedEventHandler(List<GridEXRow> rows);

    internal delegate void ColumnActionEventHandler(GridEXColumn column);

    internal delegate void RowFormattingEventHandler(RowLoadEventArgs e);

    internal delegate void GridManagerEditingCellEventHandler(EditingCellEventArgs e, GridEXRow row);
}
