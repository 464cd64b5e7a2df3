using System;
using System.Collections.Generic;
using System.Xml;

namespace CalraVia.SdcComponent
{
    public delegate void ErrorCollectedEventHandler(object sender, Exception exception);

    /// <summary>
    /// The component with id managerId has changed the project XML.
    /// </summary>
    public delegate void ProjectModifiedEventHandler(object sender, int managerId, XmlDocument projectXml);

    /// <summary>
    /// A named event with its parameters ("AddNode", "NodeClicked", ...), passed between linked
    /// components.
    /// </summary>
    public delegate void ComponentEventHandler(object sender, string eventType, Dictionary<string, object> parameters);

    /// <summary>
    /// Returns a row id that no item of the project uses yet.
    /// </summary>
    public delegate string RidRequiredEventHandler();
}
