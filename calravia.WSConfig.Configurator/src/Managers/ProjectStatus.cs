/*
 * Project states as bit flags, so values such as Saved and Modified can combine; Undefined is
 * zero.
 */
using System;

namespace calravia.WSConfig.Configurator.Managers
{
    [Flags]
    internal enum ProjectStatus
    {
        Undefined = 0,
        NotSaved = 1,
        Saved = 2,
        Modified = 4,
    }
}
