using System.Collections.Generic;

namespace CalraVia.Core.Validation.NodeListValidation
{
    /// <summary>
    /// The validation results of all the nodes of a project.
    /// </summary>
    public class NodeListStatus
    {
        private readonly List<NodeStatus> _nodeStatuses = new List<NodeStatus>();

        public void AddNodeStatus(NodeStatus nodeStatus)
        {
            _nodeStatuses.Add(nodeStatus);
        }

        public bool HasErrors()
        {
            return _nodeStatuses.Exists(delegate(NodeStatus s) { return s.Errors.Count > 0; });
        }
    }
}
