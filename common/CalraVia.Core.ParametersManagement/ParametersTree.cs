using System.Collections;
using System.Collections.Generic;

namespace CalraVia.Core.ParametersManagement
{
    /// <summary>
    /// Parameter values read from a device, by the path of the parameter in the project.
    /// </summary>
    public class ParametersTree : Dictionary<string, object>
    {
        public Hashtable ToHashtable()
        {
            return new Hashtable(this);
        }
    }
}
