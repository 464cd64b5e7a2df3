/*
 * Groups the controls, input files, output file and rules definition for one managed file.
 */
namespace CalraVia.GUIDirector.Model.Conversion
{
    internal class ManageFile
    {
        internal ConversionControls ConversionControls{ get; set; }
        internal InputFiles InputFiles { get; set; }
        internal OutputFile OutputFile { get; set; }
        internal ConversionDefinition ConversionDefinition { get; set; }
    }
}
