/*
 * Shows the cameras of a CamerasNode as an editable property grid and writes each edit back into
 * that node's Camera objects. SetData stores the node; Draw then builds one sub-category per
 * camera with nine properties under it. Each property Id is the camera's index plus one of the Bit
 * constants, so OnDisplayedValuesNeeded, OnPropertyChanged and GetSelectedItemIndex mask the Id to
 * find both the field and the camera. An edit that gives a camera an address already in use is
 * refused and the old value is put back. An accepted edit updates PreviousValue, marks the changed
 * property on the selected tree node and reports a modification to the project.
 */
namespace calravia.WSConfig.Configurator.Nodes
{
    using CalraVia.Configurators.Common.Entities.WebPages;
    using CalraVia.Core;
    using CalraVia.Core.Exceptions;
    using CalraVia.Core.Utils;
    using CalraVia.Core.Validation.NodeListValidation;
    using CalraVia.GUI.CommonComponents.Grids;
    using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;
    using calravia.WSConfig.Common.StaticManagers;
    using calravia.WSConfig.Configurator.Project;
    using static calravia.WSConfig.Configurator.Project.WSConfigProject;
    using calravia.WSConfig.Configurator.Resources;
    using calravia.WSConfig.Configurator.Resources.Languages;
    using calravia.WSConfig.Configurator.StaticManagers;
    using calravia.WSConfig.Configurator.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using VisualHint.SmartPropertyGrid;

    /// <summary>
    /// Property grid whose field-to-camera mapping rests only on the Id arithmetic between the Bit
    /// constants and the camera index.
    /// </summary>
    internal class WebPagesCamerasPropertyGrid : WSPropertyGrid
    {
        #region Fields

        /// <summary>
        /// Each Bit flag is a single power of two at 128 or above and marks which camera field a
        /// property edits. Adding the camera index keeps the index in the low seven bits, so
        /// indexes must stay below 128; a camera at index 128 would carry the BitDescription bit
        /// and be read as a description.
        /// </summary>
        internal const int BitDescription = 128;
        internal const int BitAddress = 256;
        internal const int BitBrightness = 512;
        internal const int BitContrast = 1024;
        internal const int BitColor = 2048;
        internal const int BitQuality = 4096;
        internal const int BitStaircaseLight = 8192;
        internal const int BitOpenGate = 16384;
        internal const int BitLevel = 32768;

        /// <summary>
        /// Node whose cameras are drawn and edited; stays null until SetData gets a CamerasNode.
        /// </summary>
        private CamerasNode _nodeValue;
        /// <summary>
        /// The Bit flags in the order GetSelectedItemIndex tests them. The first flag set in an Id
        /// is subtracted to get the camera index.
        /// </summary>
        private readonly List<int> _bitArray = new List<int>();

        #endregion Fields

        #region Constructors

        public WebPagesCamerasPropertyGrid(string nodeName, ImageList imageList)
            : base(nodeName, imageList)
        {
            // A single image list; index 0 is the one given to the yes/no list properties in Draw.
            this.ImageListValues = new ImageList[1];

            for (int i = 0; i < this.ImageListValues.Length; i++)
            {
                this.ImageListValues[i] = new ImageList();
            }

            // Fills image list 0 with the disabled icon and then the enabled icon. The rows these
            // icons go with are set by the helper, not here.
            this.FillValuesIcons(GenericRes.disabled, 0, 1);
            this.FillValuesIcons(GenericRes.enabled, 0, 1);

            // The list order matters only when an Id carries more than one flag, which the Ids
            // built in Draw never do.
            this._bitArray.Add(BitDescription);
            this._bitArray.Add(BitAddress);
            this._bitArray.Add(BitBrightness);
            this._bitArray.Add(BitContrast);
            this._bitArray.Add(BitColor);
            this._bitArray.Add(BitQuality);
            this._bitArray.Add(BitStaircaseLight);
            this._bitArray.Add(BitOpenGate);
            this._bitArray.Add(BitLevel);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Keeps the node to draw; the grid does not copy it, so every edit in OnPropertyChanged
        /// changes this node's cameras directly.
        /// </summary>
        public override void SetData(object data)
        {
            try
            {
                // The "as" cast gives null for data of any other type instead of throwing. Draw
                // then fails on the null node and reports unableToDrawView.
                this._nodeValue = data as CamerasNode;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesCamerasPropertyGrid][SetData]");
                throw new BTException((int)ErrorCodes.unableToSetValueNode);
            }
        }

        /// <summary>
        /// Rebuilds the grid from _nodeValue. Id is used as a running counter: -1 for the root,
        /// then 0, 1, 2 and so on for the cameras, in the order GetCameras yields them.
        /// </summary>
        public override void Draw(string nodeLabel)
        {
            try
            {
                base.Draw(nodeLabel);

                // The root gets Id -1, which GetSelectedItemIndex treats as meaning that no camera
                // is selected.
                this.RootEnum = this.AppendRootCategory(this.Id = -1, nodeLabel);
                this.RootEnum.Property.Comment = string.Empty;
                this.RootEnum.Property.ImageIndex = 0;

                foreach (Camera camera in this._nodeValue.GetCameras)
                {
                    // The counter is raised before use, so the first camera gets Id 0. Its header
                    // is formatted with Id + 1, so it reads as camera 1.
                    this.Id += 1;
                    PropertyEnumerator subEnum = this.AppendSubCategory(this.RootEnum, this.Id,
                                                                       string.Format(Lang.prpGrid_cameras_header,
                                                                                     this.Id + 1));
                    subEnum.Property.Tag = PropertyStatusTags.PropertyNormal;
                    subEnum.Property.ImageIndex = 1;

                    // For camera 2 the description Id is 2 + 128 = 130 and its address Id is 2 +
                    // 256 = 258.
                    int propertyId = this.Id + BitDescription;
                    PropertyEnumerator enumerator = this.AppendManagedProperty(subEnum,
                                                                              propertyId,
                                                                              Lang.prpGrid_cameras_description_title,
                                                                              typeof(String),
                                                                              camera.Description,
                                                                              Lang.
                                                                                  prpGrid_cameras_description_comment);
                    enumerator.Property.Tag = PropertyStatusTags.PropertyNormal;
                    enumerator.Property.Feel = GetRegisteredFeel("maskededit");
                    // Mask of 15 'C' characters with a space prompt, which limits the description
                    // to 15 characters.
                    enumerator.Property.Value.Look = new PropertyMaskedEditLook("CCCCCCCCCCCCCCC", ' ');
                    enumerator.Property.Value.Validator = new BTPropertyValidatorDescription(false);

                    propertyId = this.Id + BitAddress;
                    enumerator = this.AppendManagedProperty(subEnum,
                                                            propertyId,
                                                            Lang.prpGrid_cameras_address_title,
                                                            typeof(String),
                                                            camera.Address,
                                                            Lang.prpGrid_cameras_address_comment);
                    enumerator.Property.Tag = PropertyStatusTags.PropertyNormal;
                    enumerator.Property.Feel = GetRegisteredFeel("maskededit");
                    // Two-digit mask. The validator keeps the address between 0 and 95;
                    // OnPropertyChanged also checks it for clashes and pads it to two digits.
                    enumerator.Property.Value.Look = new PropertyMaskedEditLook("99", ' ');
                    enumerator.Property.Value.Validator = new BTPropertyValidatorAddress(enumerator, 00, 95);

                    propertyId = this.Id + BitBrightness;
                    // Brightness, contrast, color and quality are shown after BTUtil.RoundValue
                    // with 10 as trackbars limited to 0..100. OnPropertyChanged passes the same 10
                    // to the trackbar handler.
                    enumerator = this.AppendManagedProperty(subEnum,
                                                            propertyId,
                                                            Lang.prpGrid_cameras_brightness_title,
                                                            typeof(Int32),
                                                            BTUtil.RoundValue(camera.Brightness, 10),
                                                            Lang.
                                                                prpGrid_cameras_brightness_comment);
                    enumerator.Property.Tag = PropertyStatusTags.PropertyNormal;
                    enumerator.Property.Feel = GetRegisteredFeel("trackbar");
                    enumerator.Property.Value.Validator = new PropertyValidatorMinMax(enumerator, 00, 100);

                    propertyId = this.Id + BitContrast;
                    enumerator = this.AppendManagedProperty(subEnum,
                                                            propertyId,
                                                            Lang.prpGrid_cameras_contrast_title,
                                                            typeof(Int32),
                                                            BTUtil.RoundValue(camera.Contrast, 10),
                                                            Lang.
                                                                prpGrid_cameras_contrast_comment);
                    enumerator.Property.Tag = PropertyStatusTags.PropertyNormal;
                    enumerator.Property.Feel = GetRegisteredFeel("trackbar");
                    enumerator.Property.Value.Validator = new PropertyValidatorMinMax(enumerator, 00, 100);

                    propertyId = this.Id + BitColor;
                    enumerator = this.AppendManagedProperty(subEnum,
                                                            propertyId,
                                                            Lang.prpGrid_cameras_color_title,
                                                            typeof(Int32),
                                                            BTUtil.RoundValue(camera.Color, 10),
                                                            Lang.
                                                                prpGrid_cameras_color_comment);
                    enumerator.Property.Tag = PropertyStatusTags.PropertyNormal;
                    enumerator.Property.Feel = GetRegisteredFeel("trackbar");
                    enumerator.Property.Value.Validator = new PropertyValidatorMinMax(enumerator, 00, 100);

                    propertyId = this.Id + BitQuality;
                    enumerator = this.AppendManagedProperty(subEnum,
                                                            propertyId,
                                                            Lang.prpGrid_cameras_quality_title,
                                                            typeof(Int32),
                                                            BTUtil.RoundValue(camera.Quality, 10),
                                                            Lang.
                                                                prpGrid_cameras_quality_comment);
                    enumerator.Property.Tag = PropertyStatusTags.PropertyNormal;
                    enumerator.Property.Feel = GetRegisteredFeel("trackbar");
                    enumerator.Property.Value.Validator = new PropertyValidatorMinMax(enumerator, 00, 100);

                    propertyId = this.Id + BitStaircaseLight;
                    // Stored "0" shows "no" and any other value shows "yes". This matches
                    // OnPropertyChanged, which stores the list index, so "0" for no and "1" for
                    // yes.
                    enumerator = this.AppendManagedProperty(subEnum,
                                                            propertyId,
                                                            Lang.
                                                                prpGrid_cameras_staircaseLight_title,
                                                            typeof(String),
                                                            camera.
                                                                                             StaircaseLightPresence ==
                                                            "0"
                                                                ? Lang.genericText_no
                                                                : Lang.genericText_yes,
                                                            Lang.
                                                                prpGrid_cameras_staircaseLight_comment);
                    enumerator.Property.Tag = PropertyStatusTags.PropertyNormal;
                    enumerator.Property.Value.ImageList = this.ImageListValues[0];
                    enumerator.Property.Value.ImageSize = new Size(16, 16);
                    enumerator.Property.Feel = GetRegisteredFeel("list");

                    propertyId = this.Id + BitOpenGate;
                    // Uses the same "0" means no rule and the same icons as the staircase light
                    // property.
                    enumerator = this.AppendManagedProperty(subEnum,
                                                            propertyId,
                                                            Lang.
                                                                prpGrid_cameras_openGate_title,
                                                            typeof(String),
                                                            camera.
                                                                                             OpenGate ==
                                                            "0"
                                                                ? Lang.genericText_no
                                                                : Lang.genericText_yes,
                                                            Lang.
                                                                prpGrid_cameras_openGate_comment);
                    enumerator.Property.Tag = PropertyStatusTags.PropertyNormal;
                    enumerator.Property.Value.ImageList = this.ImageListValues[0];
                    enumerator.Property.Value.ImageSize = new Size(16, 16);
                    enumerator.Property.Feel = GetRegisteredFeel("list");

                    propertyId = this.Id + BitLevel;
                    // An empty level shows private riser and any other value shows public riser.
                    // OnPropertyChanged stores "2" for public and "" for private.
                    enumerator = this.AppendManagedProperty(subEnum,
                                                            propertyId,
                                                            Lang.prpGrid_cameras_level_title,
                                                            typeof(String),
                                                            camera.
                                                                                    Level ==
                                                            ""
                                                                ? Lang.
                                                                      genericText_privateRiser
                                                                : Lang.genericText_publicRiser,
                                                            Lang.prpGrid_cameras_level_comment);
                    enumerator.Property.Tag = PropertyStatusTags.PropertyNormal;
                    // Unlike the yes/no rows, this list row is given no image list, only an image
                    // size.
                    enumerator.Property.Value.ImageSize = new Size(16, 16);
                    enumerator.Property.Feel = GetRegisteredFeel("list");
                }
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[WebPagesCamerasPropertyGrid][Draw]");
                throw new BTException((int)ErrorCodes.unableToDrawView);
            }
        }

        /// <summary>
        /// Supplies the choices for the three list properties. The order of each array fixes the
        /// SelectedIndex that OnPropertyChanged turns into a stored value.
        /// </summary>
        protected override void OnDisplayedValuesNeeded(DisplayedValuesNeededEventArgs e)
        {
            try
            {
                base.OnDisplayedValuesNeeded(e);

                // The local Id shadows the grid's Id counter and holds the Id of the property
                // being shown.
                int Id = e.PropertyEnum.Property.Id;
                string[] displayedValues = null;

                // Draw gives each property exactly one Bit flag, so at most one branch matches.
                if ((Id & BitStaircaseLight)
                    == BitStaircaseLight)
                {
                    // Index 0 is "no" and index 1 is "yes", stored as "0" and "1".
                    displayedValues = new[]
                                                   {
                                                       Lang.genericText_no,
                                                       Lang.genericText_yes
                                                   };
                }
                else if ((Id & BitOpenGate)
                    == BitOpenGate)
                {
                    displayedValues = new[]
                                                   {
                                                       Lang.genericText_no,
                                                       Lang.genericText_yes
                                                   };
                }
                else if ((Id & BitLevel)
                    == BitLevel)
                {
                    // Public riser comes first because index 0 is stored as level "2" and index 1
                    // as "".
                    displayedValues = new[]
                                                   {
                                                       Lang.genericText_publicRiser,
                                                       Lang.genericText_privateRiser
                                                   };
                }
                else
                {
                    // Text and trackbar properties keep whatever displayed values the base call
                    // set.
                    return;
                }

                e.DisplayedValues = displayedValues;

            }
            catch (BTException ex)
            {
                LogManager.LogException(ex, "[WebPagesCamerasPropertyGrid][OnDisplayedValuesNeeded]");
                throw new BTException((int)ErrorCodes.unableToDrawView);
            }
        }

        /// <summary>
        /// Writes one edited property back to its camera. The Id picks the field, and subtracting
        /// the Bit gives the camera index. Any failure is passed to ExceptionManager as
        /// unableToChangeValueNode and is not rethrown.
        /// </summary>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            try
            {
                // Trackbar handling runs first with step 10 and the trimmed display text, before
                // the new value is read.
                this.OnPropertyChangedForTrackbar(e, 10, e.PropertyEnum.Property.Value
                                                         .DisplayStringWithoutLook.Trim());

                //get the currently changed ID and its new value
                int Id = e.PropertyEnum.Property.Id;

                // The raw value is used for text and trackbar fields. The list fields read the
                // in-place list's SelectedIndex instead.
                string newValue = e.PropertyEnum.Property.Value
                    .GetValue().ToString();

                //hold on if something was really changed
                bool isChanged = false, isTagChanged = false;
                // PreviousValue holds the last accepted value. If the new text equals it, nothing
                // is written and no modification is reported.
                if (newValue != this.PreviousValue)
                {
                    // A property that was tagged as an error and is now being changed triggers a
                    // node redraw further down, so its displayed status can update.
                    if ((PropertyStatusTags)e.PropertyEnum.Property.Tag == PropertyStatusTags.PropertyError)
                    {
                        isTagChanged = true;
                    }

                    if ((Id & BitDescription)
                        == BitDescription)
                    {
                        // For example Id 130 minus 128 gives camera index 2.
                        int index = Id - BitDescription;
                        this._nodeValue.GetCameras[index].Description = newValue;
                        isChanged = true;
                    }
                    if ((Id & BitAddress)
                        == BitAddress)
                    {
                        int index = Id - BitAddress;

                        // The address clash test uses the camera's current level. A non-numeric
                        // value throws in Int32.Parse and ends in the catch at the bottom.
                        if (_nodeValue.CheckIfCameraAddressUsed(Int32.Parse(newValue), _nodeValue.GetCameras[index].Level))
                        {
                            Show();
                            MessageBox.Show(Lang.mainForm_message_addressAlreadyUsed,
                                            AppAttributes.SoftwareFriendlyName,
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Hand);

                            // Puts the last accepted value back in the grid and leaves before the
                            // model changes or a modification is reported.
                            e.PropertyEnum.Property.Value.SetValue(PreviousValue);
                            return;
                        }

                        // Trims and pads to two digits, so "5 " is stored and shown as "05". The
                        // padded text is written back so the grid matches the model.
                        this._nodeValue.GetCameras[index].Address = newValue.Trim().PadLeft(2, '0');
                        e.PropertyEnum.Property.Value.SetValue(newValue.Trim().PadLeft(2, '0'));
                        isChanged = true;
                    }
                    if ((Id & BitBrightness)
                        == BitBrightness)
                    {
                        int index = Id - BitBrightness;
                        this._nodeValue.GetCameras[index].Brightness = newValue;
                        isChanged = true;
                    }
                    if ((Id & BitContrast)
                        == BitContrast)
                    {
                        int index = Id - BitContrast;
                        this._nodeValue.GetCameras[index].Contrast = newValue;
                        isChanged = true;
                    }
                    if ((Id & BitColor)
                        == BitColor)
                    {
                        int index = Id - BitColor;
                        this._nodeValue.GetCameras[index].Color = newValue;
                        isChanged = true;
                    }
                    if ((Id & BitQuality)
                        == BitQuality)
                    {
                        int index = Id - BitQuality;
                        this._nodeValue.GetCameras[index].Quality = newValue;
                        isChanged = true;
                    }
                    if ((Id & BitStaircaseLight)
                        == BitStaircaseLight)
                    {
                        int index = Id - BitStaircaseLight;
                        // The list index is stored as text: 0 ("no") becomes "0" and 1 ("yes")
                        // becomes "1", the values Draw decodes.
                        this._nodeValue.GetCameras[index].StaircaseLightPresence =
                            ((PropInPlaceList)this.InPlaceControl).SelectedIndex.ToString();
                        isChanged = true;
                    }

                    if ((Id & BitOpenGate)
                        == BitOpenGate)
                    {
                        int index = Id - BitOpenGate;
                        this._nodeValue.GetCameras[index].OpenGate =
                            ((PropInPlaceList)this.InPlaceControl).SelectedIndex.ToString();
                        isChanged = true;
                    }

                    if ((Id & BitLevel)
                        == BitLevel)
                    {
                        int index = Id - BitLevel;
                        // Index 0 (public riser) becomes "2" and index 1 (private riser) becomes
                        // "". The level is worked out first so the clash check can test it before
                        // anything is stored.
                        String level = ((PropInPlaceList)this.InPlaceControl).SelectedIndex == 0 ? "2" : "";

                        // Checks whether the camera's unchanged address is taken under the new
                        // level, because a level change alone can cause a clash.
                        if (_nodeValue.CheckIfCameraAddressUsed(Int32.Parse(_nodeValue.GetCameras[index].Address), level))
                        {
                            Show();
                            MessageBox.Show(Lang.mainForm_message_addressAlreadyUsed,
                                            AppAttributes.SoftwareFriendlyName,
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Hand);

                            e.PropertyEnum.Property.Value.SetValue(PreviousValue);
                            return;
                        }

                        this._nodeValue.GetCameras[index].Level = ((PropInPlaceList)this.InPlaceControl).SelectedIndex == 0 ? "2" : "";
                        isChanged = true;
                    }
                }

                // Only an accepted write reaches this block; the refused address and level edits
                // have already returned.
                if (isChanged)
                {
                    // Becomes the value that later edits are compared against.
                    this.PreviousValue = newValue;
                    AppHelper.TreeManager.SelectedNode.ChangedPropertyId = Id;
                    AppHelper.GetProject().ReportModifications();

                    // The tree node is redrawn only when the edit cleared an error tag and the
                    // grid has focus.
                    if (isTagChanged && GridContainsFocus)
                    {
                        AppHelper.TreeManager.SelectedNode.DrawNode();
                    }

                }
            }
            catch (Exception)
            {
                // The exception is reported through ExceptionManager and not thrown further, so a
                // failed edit does not leave this handler.
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToChangeValueNode),
                                        "[WebPagesCamerasPropertyGrid][OnPropertyChanged]");
            }
        }

        /// <summary>
        /// Returns the item which was selected by the user.
        /// </summary>
        /// <returns></returns>
        internal int? GetSelectedItemIndex()
        {
            // Get selected item index.
            int Id = this.SelectedPropertyEnumerator.Property.Id;

            // This test must come before the loop. In two's complement -1 has every bit set, so it
            // would match BitDescription and return -129.
            if (Id == -1)
            {
                //the user has selected the root node
                return null;
            }

            // Calculate position in bit arrays order bits.
            foreach (int iBit in this._bitArray)
            {
                // For a property Id such as 3 + 1024 = 1027, the flags 128, 256 and 512 are clear
                // and 1024 is set, so the result is 3.
                if ((Id & iBit) == iBit)
                {
                    return Id - iBit;
                }
            }

            // Index of selected item.
            return Id;
        }

        /// <summary>
        /// Resets the stored node status, all of it or only the dependent part depending on the
        /// mode, and does not inspect the cameras.
        /// </summary>
        public override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            nodeStatus = this.CurrentNodeStatus;

            if (validityCheckMode == ValidityCheckModes.All)
            {
                // The All mode clears every status entry. Any other mode clears only the dependent
                // ones.
                nodeStatus.ResetAll();
            }
            else
            {
                nodeStatus.ResetDependent();
            }
            // The result is true in every mode; this method never reports the node as invalid.
            return true;
        }

        #endregion Methods
    }

}
