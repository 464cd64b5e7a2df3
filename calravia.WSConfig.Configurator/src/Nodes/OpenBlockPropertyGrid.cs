/*
 * Edits a node's list of strings through a property grid whose only value entry opens a dialog
 * from a button. Draw shows a root category and one button property holding the text form of the
 * list. Clicking the button opens ManageOpenForm with a copy of the current list. On confirmation,
 * the node's list is replaced, the grid text is refreshed and the project is told it was modified.
 * Cancelling leaves the node untouched. CheckValidity only resets the node status and always
 * reports success.
 */
using System;
using System.Collections;

using System.Windows.Forms;
using VisualHint.SmartPropertyGrid;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;
using CalraVia.GUI.CommonComponents.Grids;
using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;
using static calravia.WSConfig.Configurator.Project.WSConfigProject;
using calravia.WSConfig.Common.StaticManagers;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Resources;
using CalraVia.GUI.CommonComponents.Plugins.AutomationAddress;
using CalraVia.GUI.Plugins.Common;
using CalraVia.Core.Validation.NodeListValidation;

namespace calravia.WSConfig.Configurator.Nodes
{
    class OpenBlockPropertyGrid : WSPropertyGrid
    {
        private Project.WSConfigProject.OpenBlockNode _nodeValue;


        public OpenBlockPropertyGrid(string nodeName, ImageList imageList)
            : base(nodeName, imageList)
        {
            // The constructor prepares the icons before any Draw runs; enabled is added before
            // disabled.
            ImageListValues = new ImageList[1];  // only one combo on route 

            for (int i = 0; i < ImageListValues.Length; i++)
            {
                ImageListValues[i] = new ImageList();
            }
            FillValuesIcons(GenericRes.enabled, 0, 1);
            FillValuesIcons(GenericRes.disabled, 0, 1);
        }


        public override void SetData(Object data)
        {
            try
            {
                _nodeValue = data as Project.WSConfigProject.OpenBlockNode;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[OpenBlockPropertyGrid][SetData]");
                throw new BTException((int)ErrorCodes.unableToSetValueNode);
            }
        }

        public override void Draw(string nodeLabel)
        {
            try
            {
                base.Draw(nodeLabel);
                RootEnum = AppendRootCategory(-1, nodeLabel);
                RootEnum.Property.Comment = Lang.prpGrid_openBlock_comment;
                RootEnum.Property.ImageIndex = 0;

                Id = 1;
                // The displayed text is the node's list rendered by FromXmlOpenBlock; it is never
                // parsed back, because edits go through the button handler.
                PropertyEnumerator propEnum = AppendManagedProperty(RootEnum, Id,
                    Lang.prpGrid_openBlock_value_title, typeof(String),
                        _nodeValue.FromXmlOpenBlock(),
                    Lang.prpGrid_openBlock_value_comment);
                propEnum.Property.Tag = PropertyStatusTags.PropertyNormal;

                // button style set
                propEnum.Property.Feel = GetRegisteredFeel("button");
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[OpenBlockPropertyGrid][Draw]");
                throw new BTException((int)ErrorCodes.unableToDrawView);
            }
        }

        protected override void OnPropertyButtonClicked(PropertyButtonClickedEventArgs e)
        {
            try
            {
                base.OnPropertyButtonClicked(e);

                // The flag tells the form whether the node is the OpenBlockOmzNode variant.
                ManageOpenForm plugin = new ManageOpenForm(_nodeValue is Project.WSConfigProject.OpenBlockOmzNode);
                // The form receives a copy of the list, and the node itself is changed only after
                // the dialog is confirmed.
                ArrayList currentValue = new ArrayList();
                foreach (string Open in _nodeValue.BlockedOpenList)
                {
                    currentValue.Add(Open);
                }
                plugin.SetValue(currentValue);

                plugin.ShowDialog();

                // Cancel returns before anything is written, so both the node and the grid keep
                // their old value.
                if (plugin.DialogResult == DialogResult.Cancel)
                {
                    return;
                }

                ArrayList newValue = plugin.OpenArray;
                if (newValue == null)
                {
                    throw new Exception("newValue is null");
                }

                // The list is replaced whole: it is cleared, then each string from the form is
                // added in the form's order. An empty result leaves the node with no entries, and
                // the grid text is then rebuilt from the updated node.
                _nodeValue.Clear();
                foreach (string Open in newValue)
                {
                    _nodeValue.Add(Open);
                }


                // update property grid value
                e.PropertyEnum.Property.Value.SetValue(_nodeValue.FromXmlOpenBlock());
                // Setting PropertyChanged on the event reports the new text as an edit of this
                // property.
                e.PropertyChanged = true;
                AppHelper.GetProject().ReportModifications();
            }
            catch
            {
                // On any failure, including a null result from the form, the error is reported and
                // the selected node is redrawn, rebuilding the grid from the node's data.
                ExceptionManager.Manage(new BTException(
                    (int)ErrorCodes.unableToChangeValueNode), "[OpenBlockPropertyGrid][OnPropertyButtonClicked]");
                AppHelper.TreeManager.SelectedNode.DrawNode();
            }
        }

        public override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            // Fixed or ReadOnly fields are always OK, but they are tested in case of project only: this reduces the CheckValidity time
            nodeStatus = CurrentNodeStatus;

            // An All check clears every status flag, other modes only the dependent ones, and the
            // method always returns true.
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
    }
}
