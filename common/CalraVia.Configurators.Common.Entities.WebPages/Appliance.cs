/*
 * Holds one appliance's description as a plain settable text.
 */
namespace CalraVia.Configurators.Common.Entities.WebPages
{
    public class Appliance
    {
        public string Description { get; set; }
    }
}
