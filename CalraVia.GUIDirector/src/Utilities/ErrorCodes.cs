namespace CalraVia.GUIDirector.Utilities
{
    /// <summary>
    /// The codes of the application's BTExceptions; the dictionaries give each code's text as
    /// "err_" + its name.
    /// </summary>
    internal enum ErrorCodes
    {
        UnknownDeviceType = 1,
        ProjectFileNotValid = 2,
        PlantFileNotValid = 3
    }
}
