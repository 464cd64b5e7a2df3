namespace calravia.WSConfig.Configurator.StaticManagers
{
    /// <summary>
    /// Values in the 1000 range are project errors and values in the 1100 range are tree and node
    /// errors.
    /// </summary>
    internal enum ErrorCodes
    {
        undefined = -1,
        noError = 0,
        internalError = 1000,
        unableToSaveProject = 1001,
        idDuplicated = 1002,
        xmlResourcesNotValid = 1003,
        unableToSetValueNode = 1004,
        unableToFindDefaultConf = 1005,
        noProjectInstance = 1006,
        thinConsistentProject = 1007,
        corruptedProject = 1008,
        unableToOpenProjectNotAlterated = 1009,
        unableToOpenProject = 1010,
        unableToInitTreeStructure = 1100,
        unableToBuildTreeStructure = 1101,
        unableToInitNode = 1102,
        unableToBuildNode = 1103,
        unableToDrawView = 1104,
        unableToDrawNode = 1105,
        unableToCheckNode = 1106,
        unableToChangeValueNode = 1107,
        noMoreFreeAddress = 1108,
    }
}
