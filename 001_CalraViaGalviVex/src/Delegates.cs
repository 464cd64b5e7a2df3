using CalraVia.GalviVex.Model;

namespace CalraVia.GalviVex
{
    internal delegate string GetProjectLeafValEventHandler(string xpath);

    internal delegate string NextRidRequiredEventHandler();

    internal delegate void ParameterModEvStaticHandler(int componentId, Node node, NodeEvent nodeEvent, Parameter parameter, string displayedText);

    internal delegate void ExecuteModActionsCallback(Node node, ModelEntity entity, GridEntity row);

    internal delegate void GridCellEntityModEvStaticHandler(int componentId, DynamicNode node, NodeEvent nodeEvent, GridCellEntity cell, string displayedText);
}
