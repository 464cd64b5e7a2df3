using System;
using System.Drawing;
using System.Windows.Forms;

using Janus.Windows.GridEX;

using CalraVia.Core.Validation;
using CalraVia.Core.Exceptions;
using CalraVia.Configurators.Common.Entities.WebPages;

using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using GGridEXes = CalraVia.GUI.CommonComponents.Grids.GridEXes;

using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;
using calravia.WSConfig.Configurator.Project;
using calravia.WSConfig.Configurator.StaticManagers;

namespace calravia.WSConfig.Configurator.Nodes
{
    #region Graphic Objects

    /// <summary>
    /// The specialised GridEx to edit the node model.
    /// </summary>
    class WebPagesHomePageGridEx : WSGridEx
    {
        // The entity displayed in the grid.
        private System.Collections.Generic.List<Detector> _nodeValue;

        // flag temporarly set to avoid that the formatting code runs during the draw
        private bool _lockDraw;

        /// <summary>
        /// Constructor.
        /// Initializes a WebPagesHomePageGridEx.
        /// </summary>
        /// <param name="nodeName">the name of this node</param>
        /// <param name="imageList"></param>
        internal WebPagesHomePageGridEx(string nodeName, ImageList imageList)
            : base(nodeName, imageList)
        {
        }

        /// <summary>
        /// Override of the method on specific grid-ex.
        /// </summary>
        public override void SetData(object data)
        {
            try
            {
                // The as cast yields null instead of throwing for any other type; Draw then clears
                // the grid.
                this._nodeValue = data as System.Collections.Generic.List<Detector>;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesHomePageGridEx][SetData]");
                throw new BTException((int)ErrorCodes.unableToSetValueNode);
            }
        }

        /// <summary>
        /// Draws the grid.
        /// </summary>
        /// <param name="nodeLabel">the node label of the tree node</param>
        public override void Draw(string nodeLabel)
        {
            try
            {
                // The flag is raised before binding because binding raises OnFormattingRow for
                // each row while the Type column does not exist yet; the finally block always
                // clears it, even when drawing fails.
                this._lockDraw = true;

                if (this._nodeValue != null)
                {
                    this.SetDataBinding(this._nodeValue, "");
                    this.RetrieveStructure();
                    this.FormatGrid();
                    this.RootTable.Caption = nodeLabel;
                    this.RootTable.ImageIndex = 0;
                }
                else
                {
                    this.ClearStructure();
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesHomePageGridEx][Draw]");
                throw new BTException((int)ErrorCodes.unableToDrawView);
            }
            finally
            {
                // reset the "lock" flag
                this._lockDraw = false;
                // Refresh runs after the flag is cleared, so rows are formatted and their type
                // icons assigned on this repaint.
                this.Refresh();
            }
        }

        /// <summary>
        /// Formats the grid to the specified layout.
        /// </summary>
        private void FormatGrid()
        {
            // Type is not a property of Detector; it is an unbound column that only shows an icon
            // chosen per row in OnFormattingRow.
            GridEXColumn columnType = new GridEXColumn("Type");

            // Make the needed columns visible

            RootTable.Columns["Description"].Visible = true;
            RootTable.Columns["Address"].Visible = true;

            // Up to now hide all unuseful columns (it's an alternative to remove-add columns from a collection)
            // remove the hiding if new columns are added to a class
            RootTable.Columns["Id"].Visible = false;

            // Add others columns
            RootTable.Columns.AddRange(new GridEXColumn[] { columnType });

            // Define the headers

            RootTable.Columns["Type"].Caption                        = Lang.genericText_type;
            RootTable.Columns["Description"].Caption                 = Lang.genericText_description;
            RootTable.Columns["Address"].Caption                     = Lang.genericText_address;

            // Define the headers sizes

            RootTable.Columns["Type"].Width                          = 5;
            RootTable.Columns["Description"].Width                   = 30;
            RootTable.Columns["Address"].Width                       = 30;

            // Define the order of the columns

            RootTable.Columns["Type"].Position = 0;
            RootTable.Columns["Description"].Position = 1;
            RootTable.Columns["Address"].Position = 2;

            // define the editability of the columns

            RootTable.Columns["Type"].EditType                      = EditType.NoEdit;
            RootTable.Columns["Description"].EditType               = EditType.TextBox;
            RootTable.Columns["Description"].MaxLength = 25;
            RootTable.Columns["Address"].EditType = EditType.TextBox;
            // Digits only, at most 8, with a space as prompt, so the Address cell always holds a
            // non-negative integer that int.Parse can read.
            RootTable.Columns["Address"].InputMask = "99999999";
            RootTable.Columns["Address"].MaskPrompt = ' ';
            RootTable.Columns["Address"].MaxLength = 8;
        }

        /// <summary>
        /// Formats each row.
        /// </summary>
        /// <param name="e">bundle of arguments which object handles events coming from rows</param>
        protected override void OnFormattingRow(RowLoadEventArgs e)
        {
            base.OnFormattingRow(e);

            //Format individual node types
            if (this._lockDraw == true)
            {
                // temporary locked, do not perform any operation on the grid
                return;
            }

            // A new style object is created for each row so the image can be centred in the Type
            // cell.
            GridEXFormatStyle formatNodeType = new GridEXFormatStyle() { ImageHorizontalAlignment = ImageHorizontalAlignment.Center };
            e.Row.Cells["Type"].FormatStyle = formatNodeType;

            // Any detector that is not a WindDetector gets the lux-level icon, so a new detector
            // kind would show as lux level.
            if (e.Row.DataRow is WindDetector)
            {
                e.Row.Cells["Type"].Image = calravia.WSConfig.Configurator.Resources.GenericRes.windDetector;
            }
            else
            {
                e.Row.Cells["Type"].Image = calravia.WSConfig.Configurator.Resources.GenericRes.luxLevelDetector;
            }
        }

        /// <summary>
        /// Updates specific columns of the entity data when its param are changed.
        /// </summary>
        /// <param name="e">data about cell under editing</param>
        protected override void OnUpdatingCell(UpdatingCellEventArgs e)
        {
            base.OnUpdatingCell(e);

            if (object.Equals(e.Value, e.InitialValue))
            {
                // nothing here to change
                return;
            }

            // Check if new value is valid
            if (e.Column == RootTable.Columns["Description"])
            {
                // A description made only of spaces is rejected here even when the generic
                // description check accepts it.
                if (!Validator.CheckGenericDescription(e.Value.ToString()) || e.Value.ToString().Trim() == string.Empty)
                {
                    MessageBox.Show(Lang.genericText_message_descriptionNotValid, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Restoring the initial value cancels the edit, and the early return skips
                    // ReportModifications so the project is not marked as changed.
                    e.Value = e.InitialValue;
                    return;
                }
            }

            if (e.Column == RootTable.Columns["Address"])
            {
                // The address mask admits at most 8 digits, so the parse cannot overflow; 16777215
                // is the largest value that fits in 24 bits (2^24 - 1), e.g. 16777216 is rejected
                // and the old value restored.
                int omzNumber;
                if (!int.TryParse(e.Value.ToString(), out omzNumber) || omzNumber > NumericTextBox.UpperLimit3ByteUnsigned)
                {
                    MessageBox.Show(Lang.validator_message_errorFormalAddressFormat(NumericTextBox.LowerLimit3ByteUnsigned, NumericTextBox.UpperLimit3ByteUnsigned), AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Value = e.InitialValue;
                    return;
                }

                
                    // The new address is compared against every address already used by the
                    // project's web pages, so two detectors can never share a LocalPlant address.
                    if (AppHelper.GetProject().WebPages.CheckIfOmzAddressUsed(e.Value.ToString(), OmzAddressTypes.Point))
                    {
                        if (!object.Equals(e.Value, e.InitialValue))
                        {
                            MessageBox.Show(Lang.mainForm_message_addressAlreadyUsed, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            e.Value = e.InitialValue;
                            return;
                        }
                    }
                
            }

            // This is reached only when every check above has passed, so the project is marked
            // modified only for accepted edits.
            AppHelper.GetProject().ReportModifications();
        }

        /// <summary>
        /// Checks the validity of the node.
        /// </summary>
        /// <param name="validityCheckMode"></param>
        /// <param name="nodeStatus">status of the node upon check</param>
        /// <returns>TRUE if the node is valid, FALSE if invalid</returns>
        public override bool CheckValidity(ValidityCheckModes validityCheckMode, out CalraVia.Core.Validation.NodeListValidation.NodeStatus nodeStatus)
        {
            // No rules are checked here: the status is only reset and the node is always reported
            // as valid.
            nodeStatus = this.CurrentNodeStatus;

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
    #endregion

    #region Node Factory

    /// <summary>
    /// Creator of all kind of WebPagesHomePage node.
    /// </summary>
    class WebPagesHomePageNode : BTTreeNode
    {
        // All the WebPagesHomePage node properties and attributes
        private const string _name         = "homePage";
        private const string _imageKey     = "homePage";

        private readonly int _maxWindDetectorNumber;
        private readonly int _maxBrightnessDetectorNumber;

        /// <summary>
        /// Others general attribute to the Node.
        /// </summary>
        BTItemManager _itemManager;

        private WSConfigProject.HomePageNode _data;

        internal WebPagesHomePageNode()
            : base(_name, Lang.treeView_homePage, _imageKey, AppHelper.TreeManager.GetTreeImage(_imageKey))
        {
            _maxWindDetectorNumber = AppAttributes.MaxWindDetector;
            _maxBrightnessDetectorNumber = AppAttributes.MaxLuxLevelDetector;
                        
        }

        internal override IBTView View
        {
            get { return _view; }
        }

        internal override NodeAttributes GetNodeAttributes()
        {
            return this._nodeAtt;
        }

        internal override void InitNode()
        {
            try
            {
                // InitNode must run before BuildNode, which reads the detector list from this
                // field.
                this._data = AppHelper.GetProject().HomePage;
                
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesHomePageNode][InitNode]");
                throw new BTException((int)ErrorCodes.unableToInitNode);
            }
        }

        internal override void BuildNode()
        {
            try
            {
                _view = new WebPagesHomePageGridEx(_name, _imageList);
                // The grid is bound directly to the project's detector list, so grid edits and
                // deletions change the project data.
                _view.SetData(this._data.Detectors);

                _itemManager = new BTItemManager(BTItemManager.VisibleButtons.AddButton | BTItemManager.VisibleButtons.AddItem2 | BTItemManager.VisibleButtons.RemoveButton | BTItemManager.VisibleButtons.RemoveAllButton);
                _itemManager.SetToolTipTexts(Lang.itemManager_homePage_add_toolTip, 
                                             Lang.itemManager_homePage_add2_toolTip,
                                             Lang.itemManager_homePage_remove_toolTip, Lang.itemManager_homePage_removeAll_toolTip,
                                             string.Empty, string.Empty, string.Empty, string.Empty);

                // The tree label shows the detector count and is updated after every add or
                // remove.
                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_homePage, _data.Detectors.Count);
                // Buttons are set before the first draw so the limits hold from the moment the
                // node opens.
                UpdateItemManager();

                AssignEventhandlers();

                _view.Draw(_nodeAtt.Label);
            }
            catch
            {
                // Build errors are passed to the exception manager instead of being thrown, so a
                // failed build does not stop the tree.
                StaticManagers.ExceptionManager.Manage(
                    new BTException((int)ErrorCodes.unableToBuildNode), "[WebPagesHomePageNode][BuildNode]");
            }
        }

        private void AssignEventhandlers()
        {
            _itemManager.AddClick += _itemManager_AddClick;
            _itemManager.Add2Click        += _itemManager_Add2Click;

            _itemManager.RemoveClick     += _itemManager_RemoveClick;
            _itemManager.RemoveAllClick  += _itemManager_RemoveAllClick;
        }

        private void _itemManager_AddClick(object sender, EventArgs e)
        {
            // The detector is added to the model first; Refetch then reloads the grid from that
            // same list.
            this._data.AddWindDetector();

            ((GGridEXes.BTGridEx)_view).Refetch();            
            
            AppHelper.GetProject().ReportModifications();

            // Button state and the tree counter are refreshed after every change so they follow
            // the current detector count.
            UpdateItemManager();
            AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_homePage, _data.Detectors.Count);
        }

        private void _itemManager_Add2Click(object sender, EventArgs e)
        {
            this._data.AddLuxLevelDetector();

            ((GGridEXes.BTGridEx)_view).Refetch();

            AppHelper.GetProject().ReportModifications();

            UpdateItemManager();
            AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_homePage, _data.Detectors.Count);
        }

        private void _itemManager_RemoveClick(object sender, EventArgs e)
        {
            try
            {
                ((GGridEXes.BTGridEx)_view).AllowDelete = InheritableBoolean.True;

                ((GGridEXes.BTGridEx)_view).Delete();

                AppHelper.GetProject().ReportModifications();

                UpdateItemManager();
                AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_homePage, _data.Detectors.Count);
            }
            finally
            {
                ((GGridEXes.BTGridEx)_view).AllowDelete = InheritableBoolean.False;
            }
        }

        private void _itemManager_RemoveAllClick(object sender, EventArgs e)
        {
            // Clearing the list asks for confirmation; answering No leaves the list and the
            // modified state untouched.
            if (MessageBox.Show(Lang.mainForm_message_confirmCancel, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                try
                {
                    ((GGridEXes.BTGridEx)_view).AllowDelete = InheritableBoolean.True;

                    // Every visible row is selected so that the single Delete call below removes
                    // all detectors.
                    foreach (GridEXRow row in ((GGridEXes.BTGridEx)_view).GetRows())
                    {
                        ((GGridEXes.BTGridEx)_view).SelectedItems.Add(row.Position);
                    }

                    ((GGridEXes.BTGridEx)_view).Delete();

                    AppHelper.GetProject().ReportModifications();

                    UpdateItemManager();
                    AppHelper.TreeManager.SetTreeNodeElementNumber(this, Lang.treeView_homePage, _data.Detectors.Count);

                }
                finally
                {
                    ((GGridEXes.BTGridEx)_view).AllowDelete = InheritableBoolean.False;
                }
            }
        }

        internal override void DrawNode()
        {
            try
            {
                _view.Draw(_nodeAtt.Label);
                // The grid is placed in column 0, row 0 spanning 2, and the button bar in column
                // 0, row 1.
                AppHelper.AreaManager.DrawGrid(_view, 0, 0, 2);
                AppHelper.AreaManager.DrawItemManager(_itemManager, 0, 1, 1);
                
            }
            catch
            {
                StaticManagers.ExceptionManager.Manage(
                    new BTException((int)ErrorCodes.unableToDrawNode), "[WebPagesHomePageNode][DrawNode]");
            }
        }

        /// <summary>
        /// Enable/disable the buttons depending on the configured detectors number.
        /// </summary>
        private void UpdateItemManager()
        {

            //Set "Add" button enabled
            this._itemManager.SetAddButtonEnabling(true);
            this._itemManager.SetAdd2ButtonEnabling(true);
            this._itemManager.SetRemoveButtonsEnabling(true);

            // With no detectors the remove buttons are disabled; both add buttons stay enabled.
            if (this._data.Detectors.Count == 0)
            {
                // There are not wind and lux detecors configured.

                this._itemManager.SetAddButtonEnabling(true);
                this._itemManager.SetAdd2ButtonEnabling(true);

                this._itemManager.SetRemoveButtonsEnabling(false);
            }


            // The check is for equality with the limit, so the Add button is disabled only when
            // the count lands exactly on the maximum.
            if (this._data.Detectors.FindAll(delegate(Detector d) { return d is WindDetector; }).Count == this._maxWindDetectorNumber)
            {
                // There are no wind detectors free, disable the "Add" button.

                this._itemManager.SetAddButtonEnabling(false);

                // Reaching a limit implies at least one detector, so removing stays possible.
                this._itemManager.SetRemoveButtonsEnabling(true);
            }

            if (this._data.Detectors.FindAll(delegate(Detector d) { return d is LuxLevelDetector; }).Count == this._maxBrightnessDetectorNumber)
            {
                // There are no brightness detectors free, disable the "Add" button.

                this._itemManager.SetAdd2ButtonEnabling(false);

                this._itemManager.SetRemoveButtonsEnabling(true);
            }
        }

        /// <summary>
        /// Check the validity of the node and a portion of its subtree.
        /// </summary>
        /// <param name="nodeStatus">The current status of the node</param>
        /// <returns>TRUE if the hierarchy is valid, FALSE if invalid</returns>
        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out CalraVia.Core.Validation.NodeListValidation.NodeStatus nodeStatus)
        {
            try
            {
                // Wrapped so any failure is logged and turned into an application exception with
                // its own code.
                return _view.CheckValidity(validityCheckMode, out nodeStatus);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesHomePageNode][DoCrossChecks]");
                throw new BTException((int)ErrorCodes.unableToCheckNode);
            }
        }

        internal override void DefineNodeDependencies()
        {
        }
    }
    #endregion
}
