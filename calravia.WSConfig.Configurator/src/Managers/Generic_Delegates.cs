/*
 * Declares the delegate signatures for a tree node being selected and for a parameterless tree
 * view update callback.
 */
using calravia.WSConfig.Configurator.Nodes;
using CalraVia.Core.Validation.NodeListValidation;

namespace calravia.WSConfig.Configurator.Managers
{
    internal delegate void TreeViewAfterSelectedEventHandler(BTTreeNode node);

    internal delegate void SafeUpdateTreeview();
}
