/*
 * Shows a list of control units in a read-only grid. SetData stores the list, and Draw binds it,
 * rebuilds the columns from it and captions the table. FormatGrid then hides Id and adds an
 * unbound Description column, which OnFormattingRow fills per row with a label and image chosen by
 * unit type. _lockDraw is raised for the whole rebinding and cleared in Draw's finally block
 * before Refresh, so row formatting runs only once the structure is complete. CheckValidity makes
 * no checks.
 */
using System;
using System.Collections.Generic;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Configurator.Resources.Languages;
using System.Drawing;
using CalraVia.Core;
using CalraVia.Core.Validation;
using CalraVia.Configurators.Common.Entities.WebPages;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.NodeListValidation;
using Janus.Windows.GridEX;

namespace calravia.WSConfig.Configurator.Nodes
{
    /// <summary>
    /// Read-only list of control units with one computed description column.
    /// </summary>
    class WebPagesTempControlUnitsGridEx : WSGridEx
    {
        /// <summary>
        /// Null after SetData gets anything but a List&lt;ControlUnit&gt;; Draw then clears the
        /// grid.
        /// </summary>
        private List<ControlUnit> _nodeValue;
        /// <summary>
        /// Raised only inside Draw; OnFormattingRow does nothing while it is true.
        /// </summary>
        private bool _lockDraw;
        internal WebPagesTempControlUnitsGridEx(string nodeName, System.Windows.Forms.ImageList imageList)
            : base(nodeName, imageList)
        {
        }
        public override void SetData(object data)
        {
            try
            {
                // Any data that is not a List<ControlUnit> becomes null, so Draw clears the grid.
                _nodeValue = data as List<ControlUnit>;

            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesTempControlUnitsGridEx][SetData]");
                // The original exception is logged, then replaced by a bare error code for the
                // caller.
                throw new BTException((int)StaticManagers.ErrorCodes.unableToSetValueNode);
            }
        }
        public override void Draw(string nodeLabel)
        {
            try
            {
                _lockDraw = true;
                if (_nodeValue != null)
                {
                    SetDataBinding(_nodeValue, "");
                    // RetrieveStructure rebuilds the columns from the bound list, so FormatGrid
                    // must run after it on every draw to hide Id and add Description again.
                    RetrieveStructure();
                    FormatGrid();
                    RootTable.Caption = nodeLabel;
                    RootTable.ImageIndex = 0;
                }
                else
                {
                    ClearStructure();
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesTempControlUnitsGridEx][Draw]");
                throw new BTException((int)StaticManagers.ErrorCodes.unableToDrawView);
            }
            finally
            {
                // Cleared in finally, so a failed draw cannot leave row formatting switched off;
                // the Refresh then runs with the flag down.
                _lockDraw = false; 
                Refresh();
            }
        }
        #region Grid Look customizations
        private void FormatGrid()
        {
            RootTable.Columns["Id"].Visible = false;
            // "Description" is unbound; its text and image are filled per row in OnFormattingRow.
            GridEXColumn descriptionColumn = new GridEXColumn("Description");
            RootTable.Columns.AddRange(new GridEXColumn[] { descriptionColumn });
            RootTable.Columns["Description"].Caption = Lang.genericText_description;
            RootTable.Columns["Description"].EditType = EditType.NoEdit;
        }
        protected override void OnFormattingRow(RowLoadEventArgs e)
        {
            base.OnFormattingRow(e);
            // Skipped while Draw rebinds, since the added column may not exist yet.
            if (_lockDraw) return;

            // A 99-zone unit gets a fixed label with no number. Every other row is cast to
            // ControlUnit, so each bound row must be one.
            if (e.Row.DataRow is ControlUnit99Zones)
            {
                e.Row.Cells["Description"].Text = Lang.genericText_controlUnit99Zones;
                e.Row.Cells["Description"].Image = TreeViewRes.controlUnit99;
            }
            else
            {
                // Ids are shown one-based, for example Id 0 is labelled with 1.
                e.Row.Cells["Description"].Text = Lang.genericText_controlUnit4ZonesFormat(((ControlUnit) e.Row.DataRow).Id + 1);
                e.Row.Cells["Description"].Image = TreeViewRes.controlUnit4;
            }
        }
        #endregion

        /// <summary>
        /// No checks are made; this only resets the status flags and always returns true.
        /// </summary>
        public override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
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
    }
}
