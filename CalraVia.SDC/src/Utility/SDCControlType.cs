/*
 * Enumerates the kinds of SDC components, with Unknown as the default value.
 */
namespace CalraVia.SDC.Utility
{
    public enum SDCControlType
    {
        Unknown,
        BTCurveRendering,
        AddressBook,
        RingTones,
        AddressBookTg
    }
}
