/*
 * Abstract base for conversion controls, giving each control a string Id used for lookup.
 */
namespace CalraVia.GUIDirector.Model.Conversion
{
    internal abstract class ConversionControl
    {
        internal string Id { get; set; }
    }
}
