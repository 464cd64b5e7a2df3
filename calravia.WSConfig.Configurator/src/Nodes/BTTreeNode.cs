using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalraVia.Core.Validation.NodeListValidation;
using CalraVia.GUI.CommonComponents.Grids;

namespace calravia.WSConfig.Configurator.Nodes
{
    /// <summary>
    /// A node of the project tree. InitNode takes the node's project data, BuildNode creates its
    /// view, DrawNode shows the view in the data area and CheckValidity checks it. The view is
    /// built on first display (View is null until then).
    /// </summary>
    internal abstract class BTTreeNode
    {
        protected IBTView _view;
        protected NodeAttributes _nodeAtt;
        /// <summary>The images the node's view shows: the node's icon at index 0.</summary>
        protected ImageList _imageList = new ImageList();
        /// <summary>The nodes whose validity depends on this node's data.</summary>
        protected List<BTTreeNode> _depNodes = new List<BTTreeNode>();

        protected BTTreeNode(string name, string label, string imageKey, Image image)
        {
            _nodeAtt = new NodeAttributes { Name = name, Label = label, ImageKey = imageKey };
            _imageList.Images.Add(image);
        }

        internal abstract IBTView View { get; }

        internal List<BTTreeNode> DepNodes
        {
            get { return _depNodes; }
        }

        /// <summary>Whether the tree shows the label in bold (the node holds elements).</summary>
        internal bool IsBold { get; set; }

        /// <summary>The id of the property last changed in the node's view.</summary>
        internal int ChangedPropertyId { get; set; }

        internal abstract NodeAttributes GetNodeAttributes();

        internal abstract void InitNode();

        internal abstract void BuildNode();

        internal abstract void DrawNode();

        internal abstract bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus);

        internal abstract void DefineNodeDependencies();
    }
}
