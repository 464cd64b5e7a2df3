/*
 * Separates a single address from a lower or an upper bound; Single is zero, the default value.
 */
using System;

namespace calravia.WSConfig.Configurator.Nodes
{
    public enum AddressBound
    {
        Single = 0,
        Lower,
        Upper
    }
}
