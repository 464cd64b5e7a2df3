namespace calravia.WSConfig.Common.StaticManagers
{
    /// <summary>
    /// Settings fixed at start-up and read across the application.
    /// </summary>
    public static class GlobalProperties
    {
        private static CheckModes _checkMode = CheckModes.Normal;

        /// <summary>
        /// The log level handed to the device-operation components (0: no log).
        /// </summary>
        public static int BtESUlog { get; set; }

        /// <summary>Device operations run in debug mode while they are logged.</summary>
        public static bool GetDebugMode()
        {
            return BtESUlog > 0;
        }

        public static CheckModes GetCheckMode()
        {
            return _checkMode;
        }

        public static void SetCheckMode(CheckModes checkMode)
        {
            _checkMode = checkMode;
        }
    }
}
