/*
 * Property grid that shows only a root category, captioned with the node label and a fixed
 * comment, with no properties, no data and no validation errors. Draw builds that single row, and
 * SetData ignores its input. CheckValidity only resets the node status and reports success.
 */
using System;
using System.Windows.Forms;
using VisualHint.SmartPropertyGrid;

using CalraVia.Core;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.NodeListValidation;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;

using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;

namespace calravia.WSConfig.Configurator.Nodes
{
    /// <summary>
    /// GenericPropertyGrid class
    /// </summary>
    internal class GenericPropertyGrid : WSPropertyGrid
    {
        #region fields

        /// <summary>
        /// Set once by the constructor and shown as the root category comment on every Draw.
        /// </summary>
        private readonly string _nodeComment;

        internal GenericPropertyGrid(string nodeName, string nodeComment, ImageList imageList)
            : base(nodeName, imageList)
        {
            // remove the left part in which buttons are drawn
            base.LeftColumnWidth = 0;
            _nodeComment = nodeComment;
        }

        #endregion fields

        #region GenericPropertyGrid members

        public override void SetData(object data)
        {
            // No data backs this grid, so the argument, null included, is ignored.
            return;
        }

        public override void Draw(string nodeLabel)
        {
            try
            {
                base.Draw(nodeLabel);
                //create a root category tagged as generic
                RootEnum = AppendRootCategory(-1, nodeLabel);
                // The root uses id -1 and the first image of the list passed to the constructor.
                RootEnum.Property.ImageIndex = 0;
                RootEnum.Property.Comment = _nodeComment;
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception, "[GenericPropertyGrid][Draw]");
                // Any failure in Draw is logged and rethrown as unableToDrawView.
                throw new BTException((int)StaticManagers.ErrorCodes.unableToDrawView);
            }
        }

        #endregion GenericPropertyGrid members

        #region IValidationHandler members

        /// <summary>
        /// Verify values themselves and coexist consistency
        /// </summary>
        /// <param name="validityCheckMode">validity check mode</param>
        /// <param name="nodeStatus">output parameter containing the node integrity, if error or warning.</param>
        /// <returns>true if everything is ok</returns>
        public override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            // Full mode clears every entry of the node status and other modes only the dependent
            // ones; nothing is added, so the result is always true.
            nodeStatus = CurrentNodeStatus;
            if (validityCheckMode == ValidityCheckModes.All)
            {
                nodeStatus.ResetAll();
            }
            else
            {
                nodeStatus.ResetDependent();
            }
            return true;
        }

        #endregion IValidationHandler members
    }
}
