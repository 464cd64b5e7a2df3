/*
 * Names the two brands the configurator tells apart.
 */
namespace calravia.WSConfig.Configurator
{
    internal enum Brands
    {
        Calravia,
        Calberix,
    }
}
