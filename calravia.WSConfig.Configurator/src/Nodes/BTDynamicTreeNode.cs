using System.Collections.Generic;
using System.Drawing;

namespace calravia.WSConfig.Configurator.Nodes
{
    /// <summary>
    /// A tree node whose sub-nodes are made from its data (one per item). The tree manager
    /// listens to SubNodeBorn and SubNodeDead to add them to the tree and take them out.
    /// A node with an id (0 or more) is named after it, and a sub-node after its father, so that
    /// every node name in the tree is unique (e.g. "controlUnits.tempControlUnit2.zones").
    /// </summary>
    internal abstract class BTDynamicTreeNode : BTTreeNode
    {
        protected List<BTTreeNode> _subNodes;

        protected BTDynamicTreeNode(int id, string name, string label, string imageKey, Image image)
            : base(id < 0 ? name : name + id, label, imageKey, image)
        {
            Id = id;
        }

        internal event SubNodeLifeHandler SubNodeBorn;

        internal event SubNodeLifeHandler SubNodeDead;

        internal int Id { get; private set; }

        internal int SubNodeNumber()
        {
            return _subNodes == null ? 0 : _subNodes.Count;
        }

        /// <summary>
        /// Puts child (already in _subNodes) into the tree under father, then lets it take its
        /// data: its InitNode needs its place in the tree.
        /// </summary>
        protected void SubNodeAdded(BTTreeNode father, BTTreeNode child, bool expand)
        {
            child.GetNodeAttributes().Name = father.GetNodeAttributes().Name + "." + child.GetNodeAttributes().Name;
            if (SubNodeBorn != null)
                SubNodeBorn(father, child, expand);
            child.InitNode();
        }

        /// <summary>Takes the sub-nodes, and theirs, out of the tree; InitNode makes them again.</summary>
        internal void RemoveSubNodes()
        {
            RemoveSubNodes(SubNodeDead);
        }

        private void RemoveSubNodes(SubNodeLifeHandler subNodeDead)
        {
            if (_subNodes == null)
                return;
            foreach (BTTreeNode child in _subNodes)
            {
                if (child is BTDynamicTreeNode)
                    ((BTDynamicTreeNode)child).RemoveSubNodes(subNodeDead);
                if (subNodeDead != null)
                    subNodeDead(this, child, false);
            }
            _subNodes.Clear();
        }
    }
}
