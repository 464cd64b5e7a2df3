/*
 * Property grid listing the IP enabling ranges, one subcategory per range with a single value row
 * edited through a range dialog. Draw numbers the subcategories 0, 1, 2 and so on, and gives each
 * value row the same number plus BitRangeValue, so either row id maps back to the range position.
 * The button handler and GetSelectedRangeIndex rely on this numbering. SetData must supply the
 * collection before Draw, and CheckValidity never reports errors.
 */
using System;
using System.Windows.Forms;
using VisualHint.SmartPropertyGrid;

using CalraVia.Core;
using CalraVia.Core.Exceptions;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;

using calravia.WSConfig.Common.StaticManagers;
using static calravia.WSConfig.Configurator.Project.WSConfigProject;
using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;

namespace calravia.WSConfig.Configurator.Nodes
{
    /// <summary>
    /// IPEnablingPropertyGrid class
    /// </summary>
    internal class IPEnablingPropertyGrid : WSPropertyGrid
    {
        #region fields

        /// <summary>
        /// 0x100 (256) is added to a range's position to form its value row id; for example, the
        /// third range has subcategory id 2 and value id 258. Subcategory ids stay clear of that
        /// bit only while there are fewer than 256 ranges.
        /// </summary>
        internal const int BitRangeValue = 0x100;

        /// <summary>
        /// Collection passed by SetData; the button handler writes edits straight into it.
        /// </summary>
        private IpEnablingNode _nodeValue;

        #endregion fields

        #region constructors

        public IPEnablingPropertyGrid(string nodeName, ImageList imageList)
            : base(nodeName, imageList)
        {
            ImageListValues = new ImageList[1];
            for (int valueIndex = 0; valueIndex < ImageListValues.Length; valueIndex++)
            {
                ImageListValues[valueIndex] = new ImageList();
            }
            // fill the boolean elements of the enumerator 
            FillValuesIcons(GenericRes.enabled, 0, 1);
            FillValuesIcons(GenericRes.disabled, 0, 1);
        }

        #endregion constructors

        #region IPropertyGrid members

        public override void SetData(object data)
        {
            try
            {
                // "as" gives null instead of throwing for another type, so a wrong argument shows
                // up only when Draw reads Count and reports unableToDrawView.
                _nodeValue = (data as IpEnablingNode);
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception, "[IPEnablingPropertyGrid][SetData]");
                throw new BTException((int)ErrorCodes.unableToSetValueNode);
            }
        }

        public override void Draw(string nodeLabel)
        {
            try
            {
                base.Draw(nodeLabel);

                //create a root category tagged as generic
                RootEnum = AppendRootCategory(Id = -1, nodeLabel);
                RootEnum.Property.Comment = Lang.prpGrid_ipEnabling_comment;
                RootEnum.Property.ImageIndex = 0;
                PropertyEnumerator propertyEnumerator, subCategoryEnumerator;
                // Id starts at -1 from the root and is raised before each range, so range i gets
                // subcategory id i; with two ranges the ids are -1, 0, 256, 1, 257.
                for (int i = 0; i < _nodeValue.Count; i++)
                {
                    Id += 1;
                    // The header shows a 1-based number, so range 0 is titled with 1.
                    subCategoryEnumerator = AppendSubCategory(RootEnum, Id, String.Format(Lang.prpGrid_ipenabling_range_header, (i + 1)));
                    subCategoryEnumerator.Property.Tag = PropertyStatusTags.PropertyNormal;
                    subCategoryEnumerator.Property.ImageIndex = 1;
                    int rangeId = Id + BitRangeValue;
                    // Only value rows get the button feel, so the button handler only sees ids of
                    // BitRangeValue and above.
                    propertyEnumerator = AppendManagedProperty(subCategoryEnumerator, rangeId, Lang.prpGrid_ipenabling_rangeValue_title, typeof(string), _nodeValue[i], Lang.prpGrid_ipenabling_rangeValue_comment);
                    propertyEnumerator.Property.Tag = PropertyStatusTags.PropertyNormal;
                    // set the button feel
                    propertyEnumerator.Property.Feel = GetRegisteredFeel("button");
                }
            }
            catch (Exception exception)
            {
                LogManager.LogException(exception, "[IPEnablingPropertyGrid][Draw]");
                throw new BTException((int)ErrorCodes.unableToDrawView);
            }
        }

        protected override void OnPropertyButtonClicked(PropertyButtonClickedEventArgs e)
        {
            try
            {
                base.OnPropertyButtonClicked(e);
                int id = e.PropertyEnum.Property.Id;
                // Turns the value row id back into the range position; for example, 257 gives 1.
                int rangeIndex = id - IPEnablingPropertyGrid.BitRangeValue;

                IPAddressRangeForm ipAddressRange = new IPAddressRangeForm();
                ipAddressRange.SetValue(_nodeValue[rangeIndex]);
                ipAddressRange.ShowDialog();
                // Cancel leaves the range and the cell unchanged.
                if (ipAddressRange.DialogResult == DialogResult.Cancel)
                {
                    return;
                }
                string newValue = ipAddressRange.AddressRange;
                if (newValue == null)
                {
                    throw new Exception("newValue is null");
                }

                // The collection is updated before the cell, and the project is then flagged as
                // modified; no validity check runs here.
                _nodeValue[rangeIndex] = newValue;
                e.PropertyEnum.Property.Value.SetValue(newValue);
                e.PropertyChanged = true;
                AppHelper.GetProject().ReportModifications();
            }
            catch
            {
                // Every failure is reported and not rethrown, and the selected tree node is then
                // redrawn.
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToChangeValueNode), "[IPEnablingPropertyGrid][OnPropertyButtonClicked]");
                AppHelper.TreeManager.SelectedNode.DrawNode();
            }
        }

        #endregion IPropertyGrid members

        #region IValidationHandler members

        /// <summary>
        /// Verify values themselves and coexist consistency
        /// </summary>
        /// <param name="validityCheckMode">validity check mode</param>
        /// <param name="nodeStatus">output parameter containing the node integrity, if error or warning.</param>
        /// <returns>true if everything is ok</returns>
        public override bool CheckValidity(ValidityCheckModes validityCheckMode, out CalraVia.Core.Validation.NodeListValidation.NodeStatus nodeStatus)
        {
            // Resets the node status (all entries in full mode, dependent ones otherwise) and
            // returns true without adding errors.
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

        internal int? GetSelectedRangeIndex()
        {
            int id = SelectedPropertyEnumerator.Property.Id;
            // This check must come before the bit test: -1 has every bit set, so -1 & 0x100 equals
            // 0x100 and would otherwise give -257.
            if (id == -1)
            {
                return null;
            }
            // A value row id such as 258 gives range 2; a subcategory id is already the range
            // position and is returned unchanged.
            if ((id & IPEnablingPropertyGrid.BitRangeValue) == IPEnablingPropertyGrid.BitRangeValue)
            {
                return id - IPEnablingPropertyGrid.BitRangeValue;
            }
            return id;
        }
    }
}
