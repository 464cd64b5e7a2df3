using System.Windows.Forms;
using CalraVia.Core.Validation.NodeListValidation;
using Janus.Windows.GridEX;

namespace CalraVia.GUI.CommonComponents.Grids.GridEXes
{
    /// <summary>
    /// The grid of a tree node: its rows are the node's list. It keeps the node's status between
    /// checks; sorting on a header click is left to the subclasses (SwitchSortOrder).
    /// </summary>
    public class BTGridEx : GridEX, IBTView
    {
        public BTGridEx()
        {
            Dock = DockStyle.Fill;
            CurrentNodeStatus = new NodeStatus();
        }

        public BTGridEx(string nodeName, ImageList imageList)
            : this()
        {
            Name = nodeName;
            ImageList = imageList;
        }

        /// <summary>The node's status, kept between checks.</summary>
        public NodeStatus CurrentNodeStatus { get; private set; }

        /// <summary>Binds the grid to the list.</summary>
        public virtual void SetData(object data)
        {
            SetDataBinding(data, string.Empty);
        }

        /// <summary>Shows one column per property of the bound items, under the node's label.</summary>
        public virtual void Draw(string nodeLabel)
        {
            RetrieveStructure();
            RootTable.Caption = nodeLabel;
        }

        /// <summary>A grid with no rules of its own: a full check clears the status, any other its dependent errors.</summary>
        public virtual bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            nodeStatus = CurrentNodeStatus;
            if (validityCheckMode == ValidityCheckModes.All) nodeStatus.ResetAll();
            else nodeStatus.ResetDependent();
            return true;
        }

        public virtual bool CheckValidity()
        {
            NodeStatus nodeStatus;
            return CheckValidity(ValidityCheckModes.All, out nodeStatus);
        }

        /// <summary>The next order of a column sorted by clicks: ascending first, then alternating.</summary>
        public SortOrder SwitchSortOrder(SortOrder sortOrder)
        {
            return sortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
        }
    }
}
