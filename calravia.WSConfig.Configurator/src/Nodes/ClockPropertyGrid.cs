/*
 * Property grid for the clock node, editing the time zone, mode and frequency of a
 * WSConfigProject.ClockNode as three drop-down list properties with ids 1, 2 and 3. SetData stores
 * the node, Draw builds the rows from its current values, and OnDisplayedValuesNeeded supplies
 * each list's entries. OnPropertyChanged writes the selected list index back into the node and
 * ties the frequency row's enabled state to the mode. It also reports each change for undo/redo
 * and modification tracking. CheckValidity only resets the node status and always succeeds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using VisualHint.SmartPropertyGrid;

using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation;


using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;

using calravia.WSConfig.Common.StaticManagers;

using calravia.WSConfig.Configurator.Project;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Configurator.Utilities;
using WSConfigProject = calravia.WSConfig.Configurator.Project.WSConfigProject;

namespace calravia.WSConfig.Configurator.Nodes
{
    internal class ClockPropertyGrid : WSPropertyGrid
    {
        #region Fields

        /// <summary>
        /// Clock data being edited; it is set by SetData and read by Draw and OnPropertyChanged.
        /// </summary>
        private WSConfigProject.ClockNode _nodeValue;
        #endregion

        #region CTor

        /// <summary>
        /// One image list is created and loaded with the not-locked icon and then the locked icon.
        /// Draw attaches this list to the Mode row's values.
        /// </summary>
        public ClockPropertyGrid(string nodeName, ImageList imageList)
            :
            base(nodeName, imageList)
        {
            //
            // Icons
            //
            this.ImageListValues = new ImageList[1];
            for (int i = 0; i < this.ImageListValues.Length; i++)
                this.ImageListValues[i] = new ImageList();

            this.FillValuesIcons(GenericRes.notLocked, 0, 1);
            this.FillValuesIcons(GenericRes.locked, 0, 1);
        }
        #endregion

        #region Overrides

        #region Public

        /// <summary>
        /// The as cast yields null instead of throwing when data is not a ClockNode. Draw would
        /// then fail on the null node and report unableToDrawView.
        /// </summary>
        public override void SetData(object data)
        {
            try
            {
                _nodeValue = data as WSConfigProject.ClockNode;
            }
            catch (System.Exception ex)
            {
                LogManager.LogException(ex, "[ClockPropertyGrid][SetData]");
                throw new BTException((int)ErrorCodes.unableToSetValueNode);
            }
        }

        /// <summary>
        /// The base draw runs first, then a root category is appended and the three rows are added
        /// under it. The Id field is set to each row's id before that row is appended.
        /// </summary>
        public override void Draw(string nodeLabel)
        {
            try
            {
                base.Draw(nodeLabel);

                #region Root
                RootEnum                 = this.AppendRootCategory(-1, nodeLabel);
                RootEnum.Property.Comment= Lang.prpGrid_clock_comment;
                RootEnum.Property.ImageIndex = 0;
                #endregion

                PropertyEnumerator pe;
                Id              = 1;
                #region Time Zone
                {
                    // Rows are typed as string and start from the node's stored values converted
                    // to display text.
                    pe          = this.AppendManagedProperty(RootEnum,
                                                             Id,
                                                             Lang.prpGrid_clock_timeZone_title,
                                                             typeof(string),
                                                             _nodeValue.FromXmlTimeZone(),
                                                             Lang.prpGrid_clock_timeZone_comment);
                    pe.Property.Tag = PropertyStatusTags.PropertyNormal;
                    pe.Property.Feel= this.GetRegisteredFeel("list");
                }
                Id              = 2;
                #endregion

                #region Mode
                {
                    pe              = this.AppendManagedProperty(RootEnum,
                                                                 Id,
                                                                 Lang.prpGrid_clock_mode_title,
                                                                 typeof(string),
                                                                 _nodeValue.FromXmlClockMode(),
                                                                 Lang.prpGrid_clock_mode_comment);
                    pe.Property.Tag = PropertyStatusTags.PropertyNormal;

                    // Mode is the only row given 16x16 value images, taken from the icon list
                    // built in the constructor.
                    pe.Property.Value.ImageSize = new System.Drawing.Size(16, 16);
                    pe.Property.Feel            = this.GetRegisteredFeel("list");
                    pe.Property.Value.ImageList = this.ImageListValues[0];
                }
                Id              = 3;
                #endregion

                #region Frequence
                {
                    pe              = this.AppendManagedProperty(RootEnum,
                                                                 Id,
                                                                 Lang.prpGrid_clock_frequence_title,
                                                                 typeof(string),
                                                                 _nodeValue.FromXmlFrequence(),
                                                                 Lang.prpGrid_clock_frequence_comment);
                    pe.Property.Tag = PropertyStatusTags.PropertyNormal;
                    pe.Property.Feel= this.GetRegisteredFeel("list");
                }
                #endregion
                // Id still holds 3 here, so this enables the Frequence row only when the node's
                // Master is not "0".
                this.EnableProperty(this.FindProperty(Id), _nodeValue.Master != "0");
            }
            catch (System.Exception ex)
            {
                LogManager.LogException(ex, "[ClockPropertyGrid][Draw]");
                throw new BTException((int)ErrorCodes.unableToDrawView);
            }
        }
        #endregion

        #region Protected
        protected override void OnDisplayedValuesNeeded(DisplayedValuesNeededEventArgs e)
        {
            try
            {
                base.OnDisplayedValuesNeeded(e);

                // Ids not listed in the switch leave disp null.
                int id = e.PropertyEnum.Property.Id;
                string[] disp = null;

                switch (id)
                {
                    case 1: // Time Zone
                        // Offsets -12 to +12 fill 25 slots at index offset+12. For example, -12
                        // lands at index 0, 0 at index 12 without a sign, and 3 at index 15 as
                        // "+3".
                        disp = new string[25];
                        for (int i = -12; i <= 12; i++)
                        {
                            disp[i + 12] = Lang.prpGrid_clock_timeZone_listFormat(i > 0 ? string.Format("+{0}", i) : i.ToString());
                        }
                        break;

                    case 2: // Mode
                        disp    = new string[2];
                        disp[0] = Lang.prpGrid_clock_mode_list_index0;
                        disp[1] = Lang.prpGrid_clock_mode_list_index1;
                        break;

                    case 3: // Frequence
                        disp    = new string[5];
                        disp[0] = Lang.prpGrid_clock_frequence_list_index0;
                        disp[1] = Lang.prpGrid_clock_frequence_list_index1;
                        disp[2] = Lang.prpGrid_clock_frequence_list_index2;
                        disp[3] = Lang.prpGrid_clock_frequence_list_index3;
                        disp[4] = Lang.prpGrid_clock_frequence_list_index4;
                        break;
                }

                // Displayed values
                e.DisplayedValues = disp;
            }
            catch (BTException btex)
            {
                // Reached only for a BTException; other exception types pass through this handler
                // untouched.
                LogManager.LogException(btex, "[ClockPropertyGrid][OnDisplayedValuesNeeded]");
                throw new BTException((int)ErrorCodes.unableToDrawView);
            }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            try
            {
                base.OnPropertyChanged(e);

                int                 id   = e.PropertyEnum.Property.Id;
                string              disp = e.PropertyEnum.Property.Value.GetValue() as string;
                bool                flag = false;
                bool                ko   = false;

                // Nothing is written unless the displayed text differs from PreviousValue, which
                // is updated only after a write below.
                if (disp != PreviousValue)
                {
                    // The error tag is read before the node is changed. If the row was in error,
                    // the node is redrawn at the end.
                    if (e.PropertyEnum.Property.Tag.ToString() == "PropertyError") ko = true;

                    // The selected index of the in-place list is what gets stored. It follows the
                    // order of the lists built in OnDisplayedValuesNeeded, so time zone index 15
                    // means +3.
                    PropInPlaceList inPlaceList = this.InPlaceControl as PropInPlaceList;

                    switch (id)
                    {
                        case 1: // Time Zone
                            _nodeValue.ToXmlTimeZone(inPlaceList.SelectedIndex);
                            flag = true;
                            break;

                        case 2: // Mode
                            _nodeValue.ToXmlClockMode(inPlaceList.SelectedIndex);

                            //
                            // Enable or not frequence property
                            //
                            {
                                PropertyEnumerator  pe  = this.FindProperty(3);
                                // Frequence is enabled only for the first mode entry, and its
                                // shown value is then reset to the first frequency entry. For any
                                // other mode the row is disabled and its value cleared to an empty
                                // string.
                                bool                enb = inPlaceList.SelectedIndex == 0;

                                this.EnableProperty(pe, enb);

                                this.FindProperty(3).Property.Value.SetValue(inPlaceList.SelectedIndex == 0 ? Lang.prpGrid_clock_frequence_list_index0 : string.Empty);
                            }
                            flag = true;
                            break;

                        case 3: // Frequence
                            _nodeValue.ToXmlFrequence(inPlaceList.SelectedIndex);
                            flag = true;
                            break;
                    }
                }

                // flag is set only for ids 1 to 3, so changes to other rows are neither recorded
                // nor reported.
                if (flag)
                {
                    this.PreviousValue = disp;

                    // Report changed property for undo/redo operations
                    AppHelper.TreeManager.SelectedNode.ChangedPropertyId = id;

                    // Report modifications
                    AppHelper.GetProject().ReportModifications();

                    // Redraws the whole selected node only when the row had been in error and the
                    // grid has focus.
                    if (ko && this.GridContainsFocus) AppHelper.TreeManager.SelectedNode.DrawNode();
                }
            }
            catch (System.Exception)
            {
                // Any failure here is handed to ExceptionManager instead of propagating to the
                // grid's event caller.
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToChangeValueNode), "[ClockPropertyGrid][OnPropertyChanged]");
            }
        }
        #endregion

        #region Interfaces

        public override bool CheckValidity(ValidityCheckModes validityCheckMode, 
                                           out CalraVia.Core.Validation.NodeListValidation.NodeStatus nodeStatus)
        {
            // Works on the grid's current status object. All mode resets every entry, other modes
            // reset only the dependent ones, and the check always reports valid.
            nodeStatus = this.CurrentNodeStatus;

            if (validityCheckMode == ValidityCheckModes.All)
                nodeStatus.ResetAll();
            else
                nodeStatus.ResetDependent();

            return (true);
        }
        #endregion

        #endregion
    }
}
