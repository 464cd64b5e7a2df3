/*
 * Declares callbacks that start, report and stop progress; starting and reporting each pass an
 * integer value.
 */
namespace calravia.WSConfig.Configurator.Managers
{
    //File Saving Spinner events
    internal delegate void StartProgressEventHandler(int value);
    internal delegate void ReportProgressEventHandler(int value);
    internal delegate void StopProgressEventHandler();
}
