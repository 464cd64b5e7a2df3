/*
 * Declares the callback that receives a recalculated node list validity status.
 */
using CalraVia.Core.Validation.NodeListValidation;

namespace calravia.WSConfig.Configurator.Managers
{
    internal delegate void PrjValidityRecalculatedEventHandler(NodeListStatus nodeListStatus);
}
