/*
 * Holds configuration data only. A base type carries a list of extra item definitions. One
 * subclass adds a project XML directory. Another pairs an operation type with messages shown
 * before and after it and a resources setting.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using System.Xml.Schema;
using CalraVia.Core.FileManagement;
using System.Windows;
using CalraVia.Protocol.ProtocolManager.Common.Model;
using CalraVia.GUIDirector.Model;

namespace CalraVia.GUIDirector.Protocol
{
    internal abstract class ExtraListDefinitionBase
    {
        internal List<ExtraItemDefinition> ExtraDefinitions { get; set; }
    }

    internal class ProjectFileDefinition : ExtraListDefinitionBase
    {
        internal string ProjectXmlDir { get; set; }
    }

    internal class ProtocolOperationDefinition : ExtraListDefinitionBase
    {
        internal OperationType OperationType { get; set; }
        internal List<UserMessage> PreMessages { get; set; }
        internal List<UserMessage> PostMessages { get; set; }
        internal string SetResources { get; set; }
    }
}
