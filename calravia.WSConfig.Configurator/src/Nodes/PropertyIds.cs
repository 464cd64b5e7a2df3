namespace calravia.WSConfig.Configurator.Nodes
{
    // Property ids of the node grids (the root category is -1).

    internal enum AddressGrid
    {
        InternalUnit = 1
    }

    /// <summary>In the order of the rows; SafeCameraPwd is 9 (AuthenticationPropertyGrid.Draw).</summary>
    internal enum AuthenticationGrid
    {
        UsersGroup,
        UserLogin,
        UserPassword,
        AdminLogin,
        AdminPassword,
        AutoLogin,
        OpenPwd,
        SafeCamerasGroup,
        SafeCameraEnabling,
        SafeCameraPwd
    }

    /// <summary>The ids RemoteAccessPropertyGrid.Draw gives its rows (1 and 4 are the headers).</summary>
    internal enum RemoteAccessPgId
    {
        RemAcSenseEnable = 2,
        RemAcSenseValue = 3,
        RemAcSignEnable = 5,
        RemAcSignValue = 6
    }

    internal enum LanguagePgId
    {
        Language = 1
    }
}
