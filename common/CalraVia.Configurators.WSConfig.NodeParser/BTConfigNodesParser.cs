using System;
using System.Collections.Generic;
using CalraVia.Core.Utils;

namespace CalraVia.Configurators.WSConfig.NodeParser
{
    /// <summary>
    /// The configurator's enabled tree nodes and project entities, listed in appParams.xml next
    /// to the application:
    /// &lt;appParams&gt;&lt;configurator&gt;
    ///   &lt;nodes&gt;&lt;node key="root"/&gt;...&lt;/nodes&gt;
    ///   &lt;entities&gt;&lt;entity key="general"/&gt;...&lt;/entities&gt;
    /// &lt;/configurator&gt;&lt;/appParams&gt;
    /// A node or entity is enabled when its key is listed.
    /// </summary>
    public class BTConfigNodesParser
    {
        private static BTConfigNodesParser _instance;

        private readonly List<string> _nodes;
        private readonly List<string> _entities;

        private BTConfigNodesParser()
        {
            XmlPropertiesFileParser parser = XmlPropertiesFileParser.GetAppParamsParserInstance(AppDomain.CurrentDomain.BaseDirectory);
            _nodes = parser.GetNodeChildrenAttributeValueList("appParams/configurator/nodes", "key");
            _entities = parser.GetNodeChildrenAttributeValueList("appParams/configurator/entities", "key");
        }

        /// <summary>
        /// Reads the lists on the first call, while appParams.xml is on disk.
        /// </summary>
        public static BTConfigNodesParser GetInstance()
        {
            if (_instance == null)
            {
                _instance = new BTConfigNodesParser();
            }
            return _instance;
        }

        public List<string> GetNodeList()
        {
            return _nodes;
        }

        public List<string> GetEntityList()
        {
            return _entities;
        }
    }
}
