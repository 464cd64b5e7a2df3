/*
 * Declares an internal subclass of OpenBlockNode that adds no members and keeps all inherited
 * behaviour.
 */
using CalraVia.GUI.CommonComponents.Grids;
using calravia.WSConfig.Configurator.Utilities;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Project;

namespace calravia.WSConfig.Configurator.Nodes
{
    internal class OpenBlockOmzNode : OpenBlockNode
    { }
}
