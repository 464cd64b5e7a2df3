namespace CalraVia.GUIDirector.Model.Conversion
{
    /// <summary>How a project file is converted: by a rules file of CalraVia.Converters.XmlToXml.</summary>
    internal enum ConversionDefinitionType
    {
        XmlToXml
    }
}
