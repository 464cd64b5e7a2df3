/*
 * Pairs a conversion type with a rules file string.
 */
namespace CalraVia.GUIDirector.Model.Conversion
{
    internal class ConversionDefinition
    {
        internal ConversionDefinitionType ConversionType { get; set; }
        internal string RulesFile { get; set; }
    }
}
