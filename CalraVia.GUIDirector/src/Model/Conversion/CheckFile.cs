/*
 * Holds a set of input files together with a set of conversion controls.
 */
namespace CalraVia.GUIDirector.Model.Conversion
{
    internal class CheckFile
    {
        internal InputFiles InputFiles { get; set; }
        internal ConversionControls ConversionControls { get; set; }
    }
}
