/*
 * Shows and edits the project's access credentials in a property grid. These are the web or app
 * user and administrator logins, the automatic-access password and, when the project has one, a
 * safe-camera section. AuthenticationNode packs three project objects into a list in a fixed
 * order, and AuthenticationPropertyGrid.SetData unpacks them by position before Draw builds the
 * rows from them. Each accepted edit is copied back to those same objects, the project's validity
 * is rechecked and the modification is reported. The validity check records an error only for an
 * empty safe-camera password, and only in All mode.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CalraVia.Configurators.Common;
using CalraVia.Configurators.Common.Entities;
using CalraVia.Core;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.NodeListValidation;

using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;
using CalraVia.GUI.Plugins.Common;

using VisualHint.SmartPropertyGrid;

using calravia.WSConfig.Common.StaticManagers;

using calravia.WSConfig.Configurator.Project;
using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;
using calravia.WSConfig.Configurator.StaticManagers;


using Janus.Windows.GridEX;

namespace calravia.WSConfig.Configurator.Nodes
{
    #region Class AuthenticationNode

    /// <summary>
    /// Tree node for the authentication settings; only BuildNode assigns the view used by DrawNode
    /// and CheckValidity, so it must run first.
    /// </summary>
    class AuthenticationNode : BTTreeNode
    {
        #region Members

        private const string _name = "authentication";
        private const string _imageKey = "authentication";

        #endregion Members

        #region CTors

        /// <summary>
        /// The label comes from the language resources and the image is looked up by key through
        /// AppHelper.TreeManager.
        /// </summary>
        internal AuthenticationNode()
            : base(_name, Lang.treeView_authentication, _imageKey, AppHelper.TreeManager.GetTreeImage(_imageKey))
        { }
        #endregion CTors

        #region Properties

        internal override IBTView View
        {
            get { return _view; }
        }

        #endregion Properties

        #region Methods

        internal override NodeAttributes GetNodeAttributes()
        {
            return _nodeAtt;
        }

        /// <summary>
        /// Qui si può fare un aggiornamento del nodo
        /// </summary>
        internal override void InitNode()
        {
        }

        /// <summary>
        /// Crea la grid del nodo, la popola con i dati presenti nella classe dell'xml di configurazione e la disegna nell'apposita area
        /// </summary>
        internal override void BuildNode()
        {
            try
            {
                _view = new AuthenticationPropertyGrid(_name, _imageList);
                // The order Users, PasswordOpen, SafeCamera is fixed because SetData reads the
                // list by index 0, 1 and 2. SafeCamera may be null; the safe-camera rows are then
                // left out.
                List<object> data = new List<object>();
                data.Add(AppHelper.GetProject().Users);
                data.Add(AppHelper.GetProject().PasswordOpen);
                data.Add(AppHelper.GetProject().SafeCamera);
                _view.SetData(data);
                _view.Draw(_nodeAtt.Label);
            }
            catch
            {
                // Build failures go to ExceptionManager and are not rethrown.
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToBuildNode),
                                         "[AuthenticationNode][BuildNode]");
            }
        }

        /// <summary>
        /// Disegna il nodo nell'area dedicata.
        /// Il refresh dei dati presenti nell'object model deve essere fatto prima di richiamare questo metodo
        /// </summary>
        internal override void DrawNode()
        {
            try
            {
                // Draw rebuilds every row from the model objects, so changes made to them
                // elsewhere appear only when this runs.
                _view.Draw(_nodeAtt.Label);
                AppHelper.AreaManager.DrawGrid(_view, 0, 0, (int)ImageManager.TreeImages.Still);
            }
            catch
            {
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToDrawNode),
                                         "[AuthenticationNode][DrawNode]");
            }

        }

        /// <summary>
        /// Verifica la presenza di eventuali stati di errore sui valori inseriti nel nodo.
        /// </summary>
        /// <param name="validityCheckMode">Definisce lo scope di chiamata per il check di validità</param>
        /// <param name="nodeStatus">Lista degli errori che vengono popolati dalla funzione</param>
        internal override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            try
            {
                // Any exception from the grid check is logged and replaced by unableToCheckNode,
                // which propagates to the caller.
                return _view.CheckValidity(validityCheckMode, out nodeStatus);
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex, "[AuthenticationNode][DoCrossChecks]");
                throw new BTException((int)ErrorCodes.unableToCheckNode);
            }
        }

        /// <summary>
        /// No dependencies for this node
        /// </summary>
        internal override void DefineNodeDependencies() { }

        #endregion Methods
    }

    #endregion Class AuthenticationNode

    #region Class AuthenticationPropertyGrid

    /// <summary>
    /// Grid over three project objects. Draw and CheckValidity test the safe-camera object for
    /// null. The edit cases that use it come only from rows that Draw adds when that object is
    /// present.
    /// </summary>
    class AuthenticationPropertyGrid : WSPropertyGrid
    {
        #region Members

        /// <summary>
        /// Assigned by SetData. Edits are written through these references, so they change the
        /// project objects themselves.
        /// </summary>
        private WSConfigProject.UsersNode _usersNodeNodeValue = null;
        private WSConfigProject.PasswordOpenNode _passwordOpenNodeValue = null;
        /// <summary>
        /// Stays null when the project supplies no safe-camera data, which hides that section.
        /// </summary>
        private WSConfigProject.SafeCamerasNode _safeCamerasNode = null;

        #endregion Members

        #region Enums

        #endregion Enums

        #region CTors

        internal AuthenticationPropertyGrid(string nodeName, ImageList imageList)
            : base(nodeName, imageList)
        {
            // A single image list, at index 0, serves the safe-camera enabling row.
            ImageListValues = new ImageList[1];
            for (int i = 0; i < ImageListValues.Length; i++)
            {
                ImageListValues[i] = new ImageList();
            }
            // Both calls target list 0, disabled first and enabled second, in the same order as
            // the two values OnDisplayedValuesNeeded offers.
            FillValuesIcons(Resources.GenericRes.disabled, 0, (int)SmartPropertyGridElementSizes.SPG_DEFAULT_IMAGE_SIZE);
            FillValuesIcons(Resources.GenericRes.enabled,  0, (int)SmartPropertyGridElementSizes.SPG_DEFAULT_IMAGE_SIZE);
        }

        #endregion CTors

        #region Methods

        public override void SetData(object data)
        {
            try
            {
                // The argument must be a list with at least three items. A shorter list or another
                // type throws inside the try and is rethrown as unableToSetValueNode.
                _usersNodeNodeValue = ((List<object>)data)[0] as WSConfigProject.UsersNode;
                _passwordOpenNodeValue = ((List<object>)data)[1] as WSConfigProject.PasswordOpenNode;                
                // A null third item leaves _safeCamerasNode as it was, so on a fresh grid it stays
                // null.
                if (((List<object>)data)[2] != null) 
                {
                    _safeCamerasNode = ((List<object>)data)[2] as WSConfigProject.SafeCamerasNode;
                }
                // Only the users and open-password objects are required; a wrong type also shows
                // up as null here because of 'as'.
                if (_usersNodeNodeValue == null || _passwordOpenNodeValue == null) { throw new Exception("nodeValue is null"); }
            }
            catch (Exception e)
            {
                LogManager.LogException(e, "[AuthenticationPropertyGrid][SetData]");
                throw new BTException((int)ErrorCodes.unableToSetValueNode);
            }
        }

        public override void Draw(string nodeLabel)
        {
            try
            {
                // Base drawing runs before any category or row is appended.
                base.Draw(nodeLabel);

                RootEnum = base.AppendRootCategory((int)GridsRootCategoryType.Generic, nodeLabel);
                RootEnum.Property.Comment = Lang.prpGrid_authentication_comment;
                RootEnum.Property.ImageIndex = 0;

                // Accesso via web o app
                Id = (int)AuthenticationGrid.UsersGroup;
                // Category for web or app access; the user rows below are appended under it.
                PropertyEnumerator propEnum  = base.AppendRootCategory(Id, Lang.prpGrid_authentication_webUsers_header);
                propEnum.Property.Tag = PropertyStatusTags.PropertyNormal;
                // Web Login
                Id = (int)AuthenticationGrid.UserLogin;
                PropertyEnumerator propEnumUsers = base.AppendManagedProperty(propEnum, Id,
                                                                             Lang.prpGrid_authentication_userLogin_title, typeof(string),
                                                                             _usersNodeNodeValue.UserLogin,
                                                                             Lang.prpGrid_authentication_userLogin_comment);
                propEnumUsers.Property.Tag = PropertyStatusTags.PropertyNormal;
                propEnumUsers.Property.Feel = base.GetRegisteredFeel("maskededit");
                // User and administrator rows share this ten-character mask built from 'a' and the
                // same validator description with arguments false, 5 and 10.
                propEnumUsers.Property.Value.Look = new PropertyMaskedEditLook(new string('a', 10), ' ');
                propEnumUsers.Property.Value.Validator = new BTPropertyValidatorDescription(false, 5, 10);
                // Password
                Id = (int)AuthenticationGrid.UserPassword;
                propEnumUsers = base.AppendManagedProperty(propEnum, Id,
                                                                             Lang.prpGrid_authentication_userPassword_title, typeof(string),
                                                                             _usersNodeNodeValue.UserPassword,
                                                                             Lang.prpGrid_authentication_userPassword_comment);
                propEnumUsers.Property.Tag = PropertyStatusTags.PropertyNormal;
                propEnumUsers.Property.Feel = base.GetRegisteredFeel("maskededit");
                propEnumUsers.Property.Value.Look = new PropertyMaskedEditLook(new string('a', 10), ' ');
                propEnumUsers.Property.Value.Validator = new BTPropertyValidatorDescription(false, 5, 10);
                // The administrator rows are added only when the entity check for "usersF453"
                // returns false. Without them, the AdminLogin and AdminPassword edit cases cannot
                // occur.
                if (!GenericUtilities.CheckIfEntityEnabled("usersF453"))             
                {
                    // Admin login
                    Id = (int)AuthenticationGrid.AdminLogin;
                    propEnumUsers = base.AppendManagedProperty(propEnum, Id,
                                                                                 Lang.prpGrid_authentication_adminLogin_title, typeof(string),
                                                                                 _usersNodeNodeValue.AdministratorLogin,
                                                                                 Lang.prpGrid_authentication_adminLogin_comment);
                    propEnumUsers.Property.Tag = PropertyStatusTags.PropertyNormal;
                    propEnumUsers.Property.Feel = base.GetRegisteredFeel("maskededit");
                    propEnumUsers.Property.Value.Look = new PropertyMaskedEditLook(new string('a', 10), ' ');
                    propEnumUsers.Property.Value.Validator = new BTPropertyValidatorDescription(false, 5, 10);                    
                    // Admin Password
                    Id = (int)AuthenticationGrid.AdminPassword;
                    propEnumUsers = base.AppendManagedProperty(propEnum, Id,
                                                                                 Lang.prpGrid_authentication_adminPassword_title, typeof(string),
                                                                                 _usersNodeNodeValue.AdministratorPassword,
                                                                                 Lang.prpGrid_authentication_adminPassword_comment);
                    propEnumUsers.Property.Tag = PropertyStatusTags.PropertyNormal;
                    propEnumUsers.Property.Feel = base.GetRegisteredFeel("maskededit");
                    propEnumUsers.Property.Value.Look = new PropertyMaskedEditLook(new string('a', 10), ' ');
                    propEnumUsers.Property.Value.Validator = new BTPropertyValidatorDescription(false, 5, 10);
                }
                // Accesso automatico
                Id = (int)AuthenticationGrid.AutoLogin;
                // A separate category holds the automatic-access password.
                propEnum = base.AppendRootCategory(Id, Lang.prpGrid_authentication_automatic_header);
                propEnum.Property.Tag = PropertyStatusTags.PropertyNormal;                
                // Pwd
                Id = (int)AuthenticationGrid.OpenPwd;
                PropertyEnumerator propEnumPwdOpen = base.AppendManagedProperty(propEnum, Id,
                                                                        Lang.prpGrid_authentication_openPwd_title, typeof(string),
                                                                        _passwordOpenNodeValue.Open,
                                                                        Lang.prpGrid_authentication_openPwd_comment);
                propEnumPwdOpen.Property.Tag = PropertyStatusTags.PropertyNormal;
                propEnumPwdOpen.Property.Feel = base.GetRegisteredFeel("maskededit");
                // Nine-character mask built from '9'; values are also checked by
                // BTPropertyValidatorOpenPwd.
                propEnumPwdOpen.Property.Value.Look = new PropertyMaskedEditLook(new string('9', 9), ' ');
                propEnumPwdOpen.Property.Value.Validator = new BTPropertyValidatorOpenPwd();
                // Abilitazione Safe Camera
                if (_safeCamerasNode != null)
                {
                    // The safe-camera category and its two rows exist only when the project
                    // supplied that object.
                    Id = (int)AuthenticationGrid.SafeCamerasGroup;
                    propEnum = base.AppendRootCategory(Id, Lang.prpGrid_authentication_safeCameras_header);
                    propEnum.Property.Tag = PropertyStatusTags.PropertyNormal;

                    Id = (int)AuthenticationGrid.SafeCameraEnabling;
                    // The row shows Disabled only when Enabling is "0". Any other stored value,
                    // not just "1", shows Enabled.
                    PropertyEnumerator propEnumSafeCameras = base.AppendManagedProperty(propEnum, Id,
                                                                        Lang.prpGrid_authentication_safeCameras_enabling_title, typeof(string),
                                                                        _safeCamerasNode.Enabling == "0" ? Lang.genericText_disabled : Lang.genericText_enabled,
                                                                        Lang.prpGrid_authentication_safeCameras_enabling_comment);
                    // Uses the icon list filled in the constructor.
                    propEnumSafeCameras.Property.Value.ImageList = ImageListValues[0];
                    propEnumSafeCameras.Property.Value.ImageSize = new System.Drawing.Size(16, 16);
                    propEnumSafeCameras.Property.Tag = PropertyStatusTags.PropertyNormal;
                    propEnumSafeCameras.Property.Feel = base.GetRegisteredFeel("list");

                    Id = (int)AuthenticationGrid.SafeCameraPwd;
                    propEnumSafeCameras = base.AppendManagedProperty(propEnum, Id,
                                                                        Lang.prpGrid_authentication_safeCameras_password_title, typeof(string),
                                                                        _safeCamerasNode.Password,
                                                                        Lang.prpGrid_authentication_safeCameras_password_comment);
                    // Tag and comment come from the current node status. An error that
                    // CheckValidity recorded for this id therefore shows on the row the next time
                    // Draw runs, with its message in place of the usual comment.
                    PrpTag = GridsUtil.GetTagFromStatus(CurrentNodeStatus, Id);
                    propEnumSafeCameras.Property.Tag = PrpTag;
                    propEnumSafeCameras.Property.Comment = PrpTag.PrpStatus != PropertyStatusTags.PropertyNormal ? PrpTag.Message : propEnumSafeCameras.Property.Comment;
                    propEnumSafeCameras.Property.Feel = base.GetRegisteredFeel("maskededit");
                    // Thirty-one-character mask built from 'a'.
                    propEnumSafeCameras.Property.Value.Look = new PropertyMaskedEditLook(new string('a', 31), ' ');
                    // The property with id 9 is enabled only while Enabling differs from "0".
                    base.EnableProperty(base.FindProperty(9), _safeCamerasNode.Enabling != "0");
                }
            }
            catch (Exception e)
            {
                // Any drawing failure, including a call made before SetData, is logged and
                // rethrown as unableToDrawView.
                LogManager.LogException(e, "[AuthenticationPropertyGrid][Draw]");
                throw new BTException((int)ErrorCodes.unableToDrawView);
            }
        }

        protected override void OnDisplayedValuesNeeded(DisplayedValuesNeededEventArgs e)
        {
            try
            {
                base.OnDisplayedValuesNeeded(e);

                object[] values = null;
                int id = e.PropertyEnum.Property.Id;
                // Only the enabling row gets a drop-down list; for any other id the method
                // returns, leaving the event as the base handler set it.
                if (id == (int)AuthenticationGrid.SafeCameraEnabling)
                {
                    // Index 0 is disabled and index 1 is enabled. OnPropertyChanged relies on this
                    // order through SelectedIndex.
                    values = new object[2] { Lang.genericText_disabled, Lang.genericText_enabled };
                }
                else
                {
                    return;
                }
                e.DisplayedValues = values;
            }
            catch (BTException ex)
            {
                // Only BTException is caught here; other exceptions leave the handler as they are.
                LogManager.LogException(ex, "[AuthenticationPropertyGrid][OnDisplayedValuesNeeded]");
                throw new BTException((int)ErrorCodes.unableToDrawView);
            }
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            try
            {
                base.OnPropertyChanged(e);

                int propId = e.PropertyEnum.Property.Id;
                // For the enabling row the branch taken depends on the list's selected index, not
                // on this text.
                string propValue = e.PropertyEnum.Property.Value.GetValue() as string;
                bool bReportModifications = false;
                bool bCheckFocus = false;

                // Nothing is written when the value equals the last one seen.
                if (propValue != PreviousValue)
                {
                    if (e.PropertyEnum.Property.Tag.ToString() == "PropertyError")
                    {
                        bCheckFocus = true;
                    }

                    switch ((AuthenticationGrid)e.PropertyEnum.Property.Id)
                    {
                        case AuthenticationGrid.UserLogin:
                            _usersNodeNodeValue.UserLogin = propValue;
                            bReportModifications = true;
                            break;
                        case AuthenticationGrid.UserPassword:
                            _usersNodeNodeValue.UserPassword = propValue;
                            bReportModifications = true;
                            break;
                        case AuthenticationGrid.AdminLogin:
                            _usersNodeNodeValue.AdministratorLogin = propValue;
                            bReportModifications = true;
                            break;
                        case AuthenticationGrid.AdminPassword:
                            _usersNodeNodeValue.AdministratorPassword = propValue;
                            bReportModifications = true;
                            break;
                        case AuthenticationGrid.OpenPwd:
                            _passwordOpenNodeValue.Open = propValue;
                            bReportModifications = true;
                            break;
                        case AuthenticationGrid.SafeCameraEnabling: 
                            // Choosing disabled clears the password both in the grid and in the
                            // model, then locks the row. Re-enabling afterwards shows an empty
                            // password. An All check then flags that empty password until a new
                            // one is typed.
                            if (((PropInPlaceList)InPlaceControl).SelectedIndex == 0)
                            {
                                // The flag is stored as the string "0" or "1".
                                _safeCamerasNode.Enabling = "0";
                                this.FindProperty((int)AuthenticationGrid.SafeCameraPwd).Property.Value.SetValue(string.Empty);
                                _safeCamerasNode.Password = string.Empty;
                                EnableProperty(base.FindProperty((int)AuthenticationGrid.SafeCameraPwd), false);
                            }
                            else
                            {
                                _safeCamerasNode.Enabling = "1";
                                this.FindProperty((int)AuthenticationGrid.SafeCameraPwd).Property.Value.SetValue(_safeCamerasNode.Password);
                                EnableProperty(base.FindProperty((int)AuthenticationGrid.SafeCameraPwd), true);
                            }
                            bReportModifications = true;
                            break;
                        case AuthenticationGrid.SafeCameraPwd:
                                // An empty password is refused only while the section is enabled.
                                // An error box is shown and the method returns before the model,
                                // PreviousValue or the modification report are touched. While the
                                // section is disabled, an empty value is stored.
                                if (propValue == string.Empty && _safeCamerasNode.Enabling == "1")
                                {
                                    Show();
                                    MessageBox.Show(Lang.validator_message_errorEmptyValue, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return;
                                }
                                _safeCamerasNode.Password = propValue;
                                bReportModifications = true;
                            break;
                        default:
                            break;
                    }
                }

                if (bReportModifications)
                {
                    // Remembered so that the same value entered again is ignored.
                    PreviousValue = propValue;
                    // Project validity is rechecked with this grid passed in, before the changed
                    // row is recorded and the modification is reported.
                    AppHelper.Controller.CheckProjectValidity(this);
                    AppHelper.TreeManager.SelectedNode.ChangedPropertyId = propId;
                    AppHelper.GetProject().ReportModifications();
                }
            }
            catch (Exception)
            {
                // Failures go to ExceptionManager and are not rethrown, so the grid event returns
                // normally.
                ExceptionManager.Manage(new BTException((int)ErrorCodes.unableToChangeValueNode),
                                         "[AuthenticationPropertyGrid][OnPropertyChanged]");
            }
        }

        public override bool CheckValidity(ValidityCheckModes validityCheckMode, out NodeStatus nodeStatus)
        {
            // The caller receives the grid's own status object.
            nodeStatus = CurrentNodeStatus;

            // All mode clears every entry; other modes clear only dependent entries.
            if(validityCheckMode == ValidityCheckModes.All){ nodeStatus.ResetAll();}
            else{ nodeStatus.ResetDependent();}

            // The safe-camera password is checked only in All mode, and only when that section
            // exists and is enabled.
            if (validityCheckMode == ValidityCheckModes.All && _safeCamerasNode != null && _safeCamerasNode.Enabling == "1")
            {
                string message;
                string value = _safeCamerasNode.Password;
                // The error is keyed by the string form of the password row's id, the same id that
                // Draw passes to GridsUtil.GetTagFromStatus.
                Property prop = base.FindProperty((int)AuthenticationGrid.SafeCameraPwd).Property;
                // Whitespace counts as empty. For example, "   " trims to "" and records
                // validator_message_errorEmptyValue against that row.
                if (value.Trim() == string.Empty)
                {
                    message = Lang.validator_message_errorEmptyValue;
                    nodeStatus.AddErrorInternal(prop.Id.ToString(), message);
                }
            }
            // Returns true even after an error is recorded; the error reaches the caller only
            // through nodeStatus.
            return true;
        }

        #endregion Methods
    }
    #endregion Class AuthenticationPropertyGrid
}
