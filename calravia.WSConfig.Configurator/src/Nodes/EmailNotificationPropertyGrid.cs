/*
 * Presents an email-notification node and one temperature-control setting as an editable
 * SmartPropertyGrid, and writes the user's edits back into the project model. SetData stores the
 * email node, and Draw reads that node's fields, so SetData has to run before Draw. Draw also
 * reads the temperature-control node passed to the constructor. Draw gives each editable item a
 * numeric id from 1 to 13, and the value-list, change and button handlers all switch on those ids,
 * so the ids must match across every method. An accepted edit updates the node, enables or
 * disables the items that depend on it, asks the controller to recheck validity and marks the
 * project as modified. CheckValidity records errors in the node status under the same ids that
 * Draw reads back to tag those items and change their comments.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using VisualHint.SmartPropertyGrid;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;
using CalraVia.Core;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Utils;
using CalraVia.Core.Validation;
using CalraVia.Core.Validation.NodeListValidation;
using CalraVia.Configurators.Common.Entities.Misc;
using calravia.WSConfig.Configurator.Project;
using CalraVia.GUI.CommonComponents.Grids.PropertyGrids;
using CalraVia.GUI.CommonComponents.Grids;
using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Dialogs;

namespace calravia.WSConfig.Configurator.Nodes
{
	/// <summary>
	/// The EmailNotificationPropertyGrid class.
	/// </summary>
	internal class EmailNotificationPropertyGrid : WSPropertyGrid
	{
		#region Private Member
		/// <summary>
		/// The node value
		/// </summary>
		private WSConfigProject.EmailNode _nodeValue;
		
		/// <summary>
		/// The temperature control node
		/// </summary>
		private readonly WSConfigProject.TempControlNode _tempControlNode;		
		#endregion		

		#region Constructors
		/// <summary>
        /// Initializes a new instance of the <see cref="EmailNotificationPropertyGrid"/> class.
        /// </summary>
        /// <param name="nodeName">The instance name.</param>
        /// <param name="imageList">The image list.</param>
        /// <param name="tempControlNode">The temperature control node.</param>
		internal EmailNotificationPropertyGrid					(						
			string							nodeName				,
			ImageList						imageList				,
			WSConfigProject.TempControlNode tempControlNode
			)
			: base												(						
			                                                    nodeName				,
			                                                    imageList				)
		{
			/// initialize the member
			ImageListValues											= new ImageList[1];
            // The temperature-control node is kept for the whole life of the grid. Property 13
            // reads and writes its diagnostics flag directly, without going through SetData.
            _tempControlNode                                        = tempControlNode;
			// Only one ImageList slot is created. Every list item that shows icons (ids 1, 10, 11
			// and 13) points at ImageListValues[0].
			for (int i = 0; i < ImageListValues.Length; i++) ImageListValues[i] = new ImageList();
			
			// fill the image list
			FillValuesIcons										(						
			                                                    Resources.GenericRes.disabled		,
			                                                    0									,1);
			// The disabled icon is added before the enabled one. This is the same order as the
			// value lists in OnDisplayedValuesNeeded, where the disabled or off entry comes first
			// at index 0.
			FillValuesIcons										(						
			                                                    Resources.GenericRes.enabled		,
			                                                    0									,1);
		}
		#endregion

		#region Overridden
		#region Base
		/// <summary>
		/// Updates the current grid with data ...
		/// </summary>
		///
		/// <param name="data">The data.</param>
		public override void SetData							(object data)
		{
			// try to catch the exception
			try 
			{
				// select the node
				_nodeValue											= data as WSConfigProject.EmailNode;
			}
			catch (Exception exc)
			{
				// log and rethrow
				LogManager.LogException							(						
				                                                    exc												,
				                                                    "[EmailNotificationPropertyGrid][SetData]"		);
				// Any failure while taking the data is logged with this method's tag and raised to
				// the caller as a BTException with the set-value error code. The cast uses as, so
				// passing anything other than an email node leaves _nodeValue null here instead of
				// throwing.
				throw new BTException							(						
				                                                    (int)StaticManagers.ErrorCodes.unableToSetValueNode											);
			}
		}

		/// <summary>
		/// Builds and draws the current root element.
		/// </summary>
		///
		/// <param name="nodeLabel">The root element label.</param>
		public override void Draw								(						
			string												nodeLabel				)
		{
			// try to catch the exception
			try 
			{
				// generic object definition
				base.Draw										(nodeLabel				);
				// The root category gets id -1. This keeps it apart from the category id 0 and
				// from the item ids 1 to 13 that the handlers switch on.
				RootEnum											= AppendRootCategory	(						
				                                                    -1											,
                                                                    nodeLabel                               );
				// The comment and image index 0 on the root describe the node as a whole. The
				// status checks below never change them.
				RootEnum.Property.Comment						= Lang.prpGrid_emailNotification_comment;
				RootEnum.Property.ImageIndex					= 0;

				// enabling header
				Id												= 0;
				// Id is set before each append because the same value is also passed to
				// GetTagFromStatus in the status lookups below. Both category headers use 0, and
				// no handler has a case for 0, so changes or clicks on a header do nothing.
				PropertyEnumerator prpNotEnum = AppendRootCategory(						
				                                                    Id											,
				                                                    Lang.prpGrid_emailNotification_ethernetEnabling_header);
				// Headers are always tagged normal. Only items 2, 3, 4, 5, 7 and 8 take their tag
				// from the node status.
				prpNotEnum.Property.Tag							= PropertyStatusTags.PropertyNormal;

				// > enabling
				Id												= 1;			
				// Enabling is stored as a string. Only "0" shows Disabled; "1" or any other value
				// shows Enabled. The change handler writes the selected list index back as text,
				// so index 0 gives "0" and index 1 gives "1".
				PropertyEnumerator enameaEnum = AppendManagedProperty(	    prpNotEnum									,
				                                                    Id											,
				                                                    Lang.prpGrid_emailNotification_enabling_title,
				                                                    typeof(String)								,
				                                                    _nodeValue.Enabling == "0" ? Lang.genericText_disabled : Lang.genericText_enabled	,
				                                                    Lang.prpGrid_emailNotification_enabling_comment);
				enameaEnum.Property.Tag							= PropertyStatusTags.PropertyNormal;
				enameaEnum.Property.Value.ImageSize				= new Size(						16,16						);
				// This item shares the single icon list created in the constructor with the other
				// on/off items.
				enameaEnum.Property.Value.ImageList				= ImageListValues[0];
				// The list feel works with the Disabled/Enabled values that
				// OnDisplayedValuesNeeded supplies for id 1.
				enameaEnum.Property.Feel						= GetRegisteredFeel(			"list" );

				// > account description
				Id												= 2;
				enameaEnum										=AppendManagedProperty(	    prpNotEnum, 
				                                                    Id											,
					                                                Lang.prpGrid_emailNotification_accountDescription_title,
					                                                typeof(String)								,
					                                                _nodeValue.Notification.AccountDescription,
					                                                Lang.prpGrid_emailNotification_accountDescription_comment);
				// The tag for id 2 comes from the current node status. An error that CheckValidity
				// recorded under "2" therefore shows up on this item the next time the grid is
				// drawn.
				PrpTag											= GridsUtil.GetTagFromStatus(CurrentNodeStatus		,
					                                                Id											);
				enameaEnum.Property.Tag							= PrpTag;
				// When the tag is not normal, its message replaces the item comment, so the help
				// text explains why the value failed. Otherwise the comment given to
				// AppendManagedProperty stays.
				enameaEnum.Property.Comment						= PrpTag.PrpStatus != PropertyStatusTags.PropertyNormal ? PrpTag.Message : enameaEnum.Property.Comment;
				enameaEnum.Property.Feel						= GetRegisteredFeel(			"edit" );
				// This grid validator is attached to the value. CheckValidity also runs its own
				// description check on the stored value.
				enameaEnum.Property.Value.Validator				= new BTPropertyValidatorDescription(					false,1, 15						);

				// > adressers email
				Id												= 3;
				enameaEnum										=AppendManagedProperty(	    prpNotEnum, 
				                                                    Id											,
					                                                Lang.prpGrid_emailNotification_adressersEmail_title	,
					                                                typeof(String)								,
					                                                _nodeValue.AdressersEmail,
					                                                Lang.prpGrid_emailNotification_adressersEmail_comment);
				// This uses the same status-tag pattern as id 2, keyed on id 3. Its errors come
				// from the email check in CheckValidity.
				PrpTag											= GridsUtil.GetTagFromStatus(CurrentNodeStatus		,
					                                                Id											);
				enameaEnum.Property.Tag							= PrpTag;
				enameaEnum.Property.Comment						= PrpTag.PrpStatus != PropertyStatusTags.PropertyNormal ? PrpTag.Message : enameaEnum.Property.Comment;
				enameaEnum.Property.Feel						= GetRegisteredFeel(			"edit" );
				// Both address items use the email validator. The sender item below repeats this
				// setup under id 4.
				enameaEnum.Property.Value.Validator				= new BTPropertyValidatorEmail(			false						);
				
				// > sender's email
				Id												= 4;
				enameaEnum										=AppendManagedProperty(	    prpNotEnum									,
				                                                    Id											,
					                                                Lang.prpGrid_emailNotification_sendersEmail_title	,
					                                                typeof(String)								,
					                                                _nodeValue.Notification.SendersEmail		,
					                                                Lang.prpGrid_emailNotification_sendersEmail_comment);
				// This uses the same status lookup, keyed on id 4.
				PrpTag											= GridsUtil.GetTagFromStatus(CurrentNodeStatus		,
					                                                Id											);
				enameaEnum.Property.Tag							= PrpTag;
				enameaEnum.Property.Comment						= PrpTag.PrpStatus != PropertyStatusTags.PropertyNormal ? PrpTag.Message : enameaEnum.Property.Comment;
				enameaEnum.Property.Feel						= GetRegisteredFeel(			"edit" );
				enameaEnum.Property.Value.Validator				= new BTPropertyValidatorEmail(			false						);

				// > SMT server address
				Id												= 5;
				// The SMTP address has no grid validator. Its button opens ServerAddressForm (see
				// OnPropertyButtonClicked), and its empty and length rules are applied only in
				// CheckValidity.
				enameaEnum										=AppendManagedProperty(	    prpNotEnum									,
				                                                    Id											,
					                                                Lang.prpGrid_emailNotification_smtpServer_title	,
					                                                typeof(String)								,
					                                                _nodeValue.Notification.SMTPServerAddress	,
					                                                Lang.prpGrid_emailNotification_smtpServer_comment);
				// This uses the same status lookup, keyed on id 5.
				PrpTag											= GridsUtil.GetTagFromStatus(CurrentNodeStatus		,
					                                                Id											);
				enameaEnum.Property.Tag							= PrpTag;
				enameaEnum.Property.Comment						= PrpTag.PrpStatus != PropertyStatusTags.PropertyNormal ? PrpTag.Message : enameaEnum.Property.Comment;
				enameaEnum.Property.Feel						= GetRegisteredFeel(			"button" );

				// > authentication type
				Id												= 6;
				// The displayed text comes from FromXmlAuthenticationType. Changes go back through
				// ToXmlAuthenticationType, which receives the selected index (0 to 3) of the
				// four-entry list built for id 6.
				enameaEnum										=AppendManagedProperty(	    prpNotEnum									,
				                                                    Id											,
					                                                Lang.prpGrid_emailNotification_authenticationType_title	,
					                                                typeof(String)								,
					                                                _nodeValue.FromXmlAuthenticationType()		,
					                                                Lang.prpGrid_emailNotification_authenticationType_comment);
				enameaEnum.Property.Tag							= PropertyStatusTags.PropertyNormal;
				enameaEnum.Property.Value.ImageSize				= new Size(						16,16						);
				// Only the image size is set here; unlike the on/off lists, no image list is
				// assigned.
				enameaEnum.Property.Feel						= GetRegisteredFeel(			"list" );

				// > user
				Id												= 7;
				enameaEnum										=AppendManagedProperty(	    prpNotEnum, 
				                                                    Id											,
					                                                Lang.prpGrid_emailNotification_user_title	,
					                                                typeof(String)								,
					                                                _nodeValue.Notification.User				,
					                                                Lang.prpGrid_emailNotification_user_comment);
				// This uses the same status lookup, keyed on id 7. CheckValidity checks the user
				// only when an authentication type other than __Null is set.
				PrpTag											= GridsUtil.GetTagFromStatus(CurrentNodeStatus		,
					                                                Id											);
				enameaEnum.Property.Tag							= PrpTag;
				enameaEnum.Property.Comment						= PrpTag.PrpStatus != PropertyStatusTags.PropertyNormal ? PrpTag.Message : enameaEnum.Property.Comment;
				enameaEnum.Property.Feel						= GetRegisteredFeel(			"edit" );
				// The user name gets its own description validator. The length arguments differ
				// from those of the account description and the password.
				enameaEnum.Property.Value.Validator				= new BTPropertyValidatorDescription(					false,1, 40						);

				// > password
				Id												= 8;
				enameaEnum										=AppendManagedProperty(	    prpNotEnum, 
				                                                    Id											,
					                                                Lang.prpGrid_emailNotification_password_title,
					                                                typeof(String)								,
					                                                _nodeValue.Notification.Password			,
					                                                Lang.prpGrid_emailNotification_password_comment);
				// This uses the same status lookup, keyed on id 8, and it follows the same
				// authentication-only rule in CheckValidity as the user.
				PrpTag											= GridsUtil.GetTagFromStatus(CurrentNodeStatus		,
					                                                Id											);
				enameaEnum.Property.Tag							= PrpTag;
				enameaEnum.Property.Comment						= PrpTag.PrpStatus != PropertyStatusTags.PropertyNormal ? PrpTag.Message : enameaEnum.Property.Comment;
				// The password item uses the registered "editpwd" feel together with a
				// PropertyPasswordLook for display.
				enameaEnum.Property.Feel						= GetRegisteredFeel(			"editpwd" );
				enameaEnum.Property.Value.Validator				= new BTPropertyValidatorDescription(					false,1, 20						);
				enameaEnum.Property.Value.Look					= new PropertyPasswordLook				(						);

				// > port
				Id												= 9;
				// The port stays a string. It is always tagged normal because CheckValidity never
				// records an error for id 9.
				enameaEnum										=AppendManagedProperty(	    prpNotEnum									,
				                                                    Id											,
					                                                Lang.prpGrid_emailNotification_port_title	,
					                                                typeof(String)								,
					                                                _nodeValue.Notification.Port				,
					                                                Lang.prpGrid_emailNotification_port_comment	);
				enameaEnum.Property.Tag							= PropertyStatusTags.PropertyNormal;
				enameaEnum.Property.Feel						= GetRegisteredFeel(			"maskededit" );
				// The masked-edit look with mask "99999" and a space as its second argument shapes
				// how the port is typed. The model stores whatever string the grid returns.
				enameaEnum.Property.Value.Look					= new PropertyMaskedEditLook			(	"99999",' '			);

				// > tls
				Id												= 10;
				// Tls shows Off only for EnablingStates.Off; every other state shows On.
				enameaEnum										= AppendManagedProperty(	    prpNotEnum, 
				                                                    Id											,
					                                                Lang.prpGrid_emailNotification_tls_title	,
					                                                typeof(String)								,
					                                                _nodeValue.Notification.Tls == EmailNotification.EnablingStates.Off ? Lang.genericText_off : Lang.genericText_on,
					                                                Lang.prpGrid_emailNotification_tls_comment	);
				enameaEnum.Property.Tag							= PropertyStatusTags.PropertyNormal;
				enameaEnum.Property.Value.ImageSize				= new Size(						16,16						);
				enameaEnum.Property.Value.ImageList				= ImageListValues[0];
				enameaEnum.Property.Feel						= GetRegisteredFeel(			"list" );

				// > startTls
				Id												= 11;
				// Start-TLS follows the same rule: only EnablingStates.Off shows Off.
				enameaEnum										=AppendManagedProperty(	    prpNotEnum									,
				                                                    Id											,
					                                                Lang.prpGrid_emailNotification_startTls_title	,
					                                                typeof(String)								,
					                                                _nodeValue.Notification.StartTls == EmailNotification.EnablingStates.Off ? Lang.genericText_off : Lang.genericText_on,
					                                                Lang.prpGrid_emailNotification_startTls_comment	);
				enameaEnum.Property.Tag							= PropertyStatusTags.PropertyNormal;
				enameaEnum.Property.Value.ImageSize				= new Size(						16,16						);
				enameaEnum.Property.Value.ImageList				= ImageListValues[0];
				enameaEnum.Property.Feel						= GetRegisteredFeel(			"list" );
				
				// > tls trust file
				Id												= 12;
				// The trust file path is chosen through SelectFileForm behind the button feel. The
				// item is always tagged normal because no validity rule covers id 12.
				enameaEnum										=AppendManagedProperty(	    prpNotEnum, 
				                                                    Id											,
					                                                Lang.prpGrid_emailNotification_tlsTrustFile_title,
					                                                typeof(String)								,
					                                                _nodeValue.Notification.TlsTrustFile		,
					                                                Lang.prpGrid_emailNotification_tlsTrustFile_comment	);
				enameaEnum.Property.Tag							= PropertyStatusTags.PropertyNormal;
				enameaEnum.Property.Feel						= GetRegisteredFeel(			"button" );

				// temperature control diagnostics header
				Id												= 0;
				// A second category holds the diagnostics switch. The enabling loop below stops at
				// 12, so this item is never disabled by the email master switch.
				PropertyEnumerator tcdEnum = AppendRootCategory(						
				                                                    Id											,
				                                                    Lang.prpGrid_emailNotification_temperatureDiagnostics_header);
				tcdEnum.Property.Tag							= PropertyStatusTags.PropertyNormal;

				// > temperature control diagnostics enabling
				Id												= 13;
				// Id 13 reads the temperature-control node, not the email node. "0" shows Off and
				// any other value shows On.
				enameaEnum										= AppendManagedProperty(	    tcdEnum, 
				                                                    Id											,
				                                                    Lang.prpGrid_emailNotification_enabling_title,
				                                                    typeof(String)								,
				                                                    _tempControlNode.TemperatureControlDiagnostics == "0" ? Lang.genericText_off : Lang.genericText_on,
					                                                Lang.prpGrid_emailNotification_enabling_comment);
				enameaEnum.Property.Tag							= PropertyStatusTags.PropertyNormal;
				enameaEnum.Property.Value.ImageSize				= new Size(						16,16						);
				enameaEnum.Property.Value.ImageList				= ImageListValues[0];
				enameaEnum.Property.Feel						= GetRegisteredFeel(			"list" );

				// > enabling details					
				for (int i = 2; i <= 12; i++)
				{
				    // Items 2 to 12 follow the master switch: they are enabled whenever Enabling
				    // is anything other than "0".
				    EnableProperty((FindProperty(i)), _nodeValue.Enabling != "0");   
				}
                // This second pass can only narrow what the first pass enabled, so it runs only
                // when the master switch is on. Example: with email enabled, authentication __Null
                // and Tls On, the user, password and Tls items are disabled, while start-TLS and
                // the trust file stay enabled.
                if (_nodeValue.Enabling != "0")
				{
				    // The credentials and the Tls item apply only when an authentication type
				    // other than __Null is chosen.
				    EnableProperty((FindProperty(7)), _nodeValue.Notification.AuthenticationType != EmailNotification.AuthenticationTypes.__Null);   // user
				    EnableProperty((FindProperty(8)), _nodeValue.Notification.AuthenticationType != EmailNotification.AuthenticationTypes.__Null);   // password
				    EnableProperty((FindProperty(10)), _nodeValue.Notification.AuthenticationType != EmailNotification.AuthenticationTypes.__Null);  // Tls
				    // When drawing, start-TLS and the trust file follow the stored Tls state. A
				    // later change of authentication type in OnPropertyChanged sets them from the
				    // authentication type instead.
				    EnableProperty((FindProperty(11)), _nodeValue.Notification.Tls != EmailNotification.EnablingStates.Off);  // startTls
				    EnableProperty((FindProperty(12)), _nodeValue.Notification.Tls != EmailNotification.EnablingStates.Off);  // tlsTrustFile
				}
			}
            catch (Exception exc)
			{
				// log and rethrow
				LogManager.LogException							(						
				                                                    exc												,
				                                                    "[EmailNotificationPropertyGrid][Draw]"		);
				// Any failure is logged and rethrown as a BTException with the draw error code.
				// This includes a null node left by SetData, which fails at the first field read.
				throw new BTException							(						
				                                                    (int)StaticManagers.ErrorCodes.unableToDrawView											);
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Triggered when property values are needed.
		/// </summary>
		///
		/// <param name="e">
		/// The <see cref="DisplayedValuesNeededEventArgs"/> instance
		/// containing the event data.
		/// </param>
		///
		/// <seealso cref="SetData"/>
		protected override void OnDisplayedValuesNeeded			(						
			DisplayedValuesNeededEventArgs						e						)
		{
			// try to catch the exception
			try 
			{
				// generic object definition
				base.OnDisplayedValuesNeeded					(						e		);
                // Only the list items need value lists; the base call runs first, and this
                // override then supplies the entries by id. Only BTException is caught and
                // rethrown with the draw error code; other exceptions pass through unchanged.
                int pid                                            = e.PropertyEnum.Property.Id;
				switch (pid)
				{
                    // Index 0 is Disabled and index 1 is Enabled. OnPropertyChanged stores the
                    // selected index as "0" or "1", so this order decides what the stored value
                    // means.
                    case 1: // enabling
                        e.DisplayedValues                       = new object[]{         Lang.genericText_disabled                          ,
                                                                                        Lang.genericText_enabled                           };
                        break;
                    // There are four entries, index 0 to 3, and the selected index is passed
                    // straight to ToXmlAuthenticationType.
                    case 6: // authentication type
                        e.DisplayedValues                       = new object[]{         Lang.prpGrid_emailNotification_authenticationType_list_indexM1                          ,
                                                                                        Lang.prpGrid_emailNotification_authenticationType_list_index0                           ,
                                                                                        Lang.prpGrid_emailNotification_authenticationType_list_index1                           ,
                                                                                        Lang.prpGrid_emailNotification_authenticationType_list_index2                           };
				        break;
                    // The three on/off items share one list with Off at index 0. This matches the
                    // SelectedIndex == 0 tests in OnPropertyChanged and the "1" test for id 13.
                    case 10: // tls
                    case 11: // startTls
                    case 13: // temperaturediagnostics
                        e.DisplayedValues                       = new object[]{         Lang.genericText_off                          ,
                                                                                        Lang.genericText_on                           };
				        break;
				    // Every other id, including the edit, button and header items, gets no value
				    // list.
				    default:
				        return;
				}
			}
			catch (BTException exc)
			{
				// log
				LogManager.LogException							(						
				                                                    exc												,
				                                                    "[EmailNotificationPropertyGrid][OnDisplayedValuesNeeded]"	);

				// rethrow
				throw new BTException							(						
				                                                    (int)StaticManagers.ErrorCodes.unableToDrawView											);
			}
		}

		/// <summary>
		/// Triggered when property values changed.
		/// </summary>
		///
		/// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance
		/// containing the event data.</param>
		///
		/// <seealso cref="SetData"/>
		protected override void OnPropertyChanged				(						
			PropertyChangedEventArgs							e						)
		{
            // try to catch the exception
            try
            {
                // generic object definition
                base.OnPropertyChanged(e);
                // The grid value is read as a string. For list items that string is the displayed
                // text, while the model update uses the in-place list's SelectedIndex instead.
                int pid = e.PropertyEnum.Property.Id;
                string pval = (e.PropertyEnum.Property.Value.GetValue()) as string;
                // Each case that accepts the edit sets this flag, and only then does the shared
                // bookkeeping at the end of the method run.
                bool trackPropertyChanged = false;
                // An edit whose text equals PreviousValue does nothing. Selecting the same list
                // entry again therefore neither writes the model nor marks the project as
                // modified.
                if (pval != PreviousValue)
                {
                    // Ids with no case, such as the header id 0, leave the flag false. No
                    // exception leaves this method: any failure goes to ExceptionManager with the
                    // change error code.
                    switch (pid)
                    {
                        case 1: // enabling

                            // InPlaceControl is cast to the in-place list control used by the list
                            // feel of item 1. The selected index becomes "0" for Disabled or "1"
                            // for Enabled.
                            _nodeValue.Enabling = (((PropInPlaceList)InPlaceControl).SelectedIndex).ToString();
                            // Turning email off also sets the project's temperature diagnostics to
                            // "0" and, when an answer service exists, its email-sent setting to
                            // "0".
                            if (_nodeValue.Enabling == "0")
                            {
                                AppHelper.GetProject().TempControl.TemperatureControlDiagnostics = "0";
                                
                                // The project may have no AnswerService, so it is checked for null
                                // before it is written.
                                if (AppHelper.GetProject().AnswerService != null)
                                {
                                  AppHelper.GetProject().AnswerService.EmailSentEthernet = "0";
                                }                                
                            }
                            trackPropertyChanged = true;
                            break;
                        // Text items 2 to 5 copy the typed string straight into the model. Their
                        // rules come from the grid validators and from CheckValidity, not from
                        // this handler.
                        case 2: // account description
                            _nodeValue.Notification.AccountDescription = pval;
                            trackPropertyChanged = true;
                            break;
                        case 3: // adressers email
                            _nodeValue.AdressersEmail = pval;
                            trackPropertyChanged = true;
                            break;
                        case 4: // senders email
                            _nodeValue.Notification.SendersEmail = pval;
                            trackPropertyChanged = true;
                            break;
                        case 5: // SMTP server address
                            _nodeValue.Notification.SMTPServerAddress = pval;
                            trackPropertyChanged = true;
                            break;
                        case 6: // authentication type
                            // The selected index (0 to 3) is converted by ToXmlAuthenticationType,
                            // and the enable calls below read the resulting AuthenticationType.
                            _nodeValue.ToXmlAuthenticationType  (	(((PropInPlaceList)InPlaceControl).SelectedIndex)	);
                            // After an authentication change, the user, password, Tls, start-TLS
                            // and trust file items all follow whether an authentication type is
                            // set.
                            EnableProperty((FindProperty(7)), _nodeValue.Notification.AuthenticationType != EmailNotification.AuthenticationTypes.__Null);  // user
                            EnableProperty((FindProperty(8)), _nodeValue.Notification.AuthenticationType != EmailNotification.AuthenticationTypes.__Null);  // password
                            EnableProperty((FindProperty(10)), _nodeValue.Notification.AuthenticationType != EmailNotification.AuthenticationTypes.__Null);  // Tls
                            EnableProperty((FindProperty(11)), _nodeValue.Notification.AuthenticationType != EmailNotification.AuthenticationTypes.__Null);  // startTls
                            EnableProperty((FindProperty(12)), _nodeValue.Notification.AuthenticationType != EmailNotification.AuthenticationTypes.__Null);  // tlsTrustFile

                            // With no authentication, the model's Tls, StartTls and trust file
                            // path are reset, the grid shows Off or empty for items 7, 8, 10, 11
                            // and 12, and the trust-file buffer folder is emptied.
                            if (_nodeValue.Notification.AuthenticationType == EmailNotification.AuthenticationTypes.__Null)
                            {
                                FindProperty(7).Property.Value.SetValue(string.Empty);  // user
                                FindProperty(8).Property.Value.SetValue(string.Empty);  // password
                                FindProperty(10).Property.Value.SetValue(Lang.genericText_off);  // Tls
                                _nodeValue.Notification.Tls = EmailNotification.EnablingStates.Off;
                                _nodeValue.Notification.StartTls = EmailNotification.EnablingStates.Off;
                                _nodeValue.Notification.TlsTrustFile = string.Empty;
                                // The buffer folder is emptied in the same step that clears the
                                // trust file path, so both end up empty together.
                                AppFolderManager.ClearFolder(FolderTypes.TlsTrustFileBuffer, BTUtil.DeleteOptions.RecursiveFiles);
                                FindProperty(11).Property.Value.SetValue(Lang.genericText_off);  // startTls
                                FindProperty(12).Property.Value.SetValue(string.Empty);  // tlsTrustFile
                            }
                            trackPropertyChanged = true;
                            break;
                        // An empty user name is refused while authentication is set. A message box
                        // is shown, and the method returns before the model, PreviousValue or the
                        // project are changed.
                        case 7: // user
                            if (pval == string.Empty && _nodeValue.Notification.AuthenticationType != EmailNotification.AuthenticationTypes.__Null)
                            {
                                Show();
                                MessageBox.Show(Lang.validator_message_errorEmptyValue, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            _nodeValue.Notification.User = pval;
                            trackPropertyChanged = true;
                            break;
                        // The password follows the same rule as the user name: an empty value with
                        // authentication set is refused and nothing is stored.
                        case 8: // password
                            if (pval == string.Empty && _nodeValue.Notification.AuthenticationType != EmailNotification.AuthenticationTypes.__Null)
                            {
                                Show();
                                MessageBox.Show(Lang.validator_message_errorEmptyValue, AppAttributes.SoftwareFriendlyName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            _nodeValue.Notification.Password = pval;
                            trackPropertyChanged = true;
                            break;
                        // The port is stored exactly as returned by the grid, with no check in
                        // this handler.
                        case 9: // port
                            _nodeValue.Notification.Port = pval;
                            trackPropertyChanged = true;
                            break;
                        case 10: // Tls
                            // List index 0 means Off; any other index means On.
                            _nodeValue.Notification.Tls = ((PropInPlaceList)InPlaceControl).SelectedIndex == 0 ? EmailNotification.EnablingStates.Off : EmailNotification.EnablingStates.On;
                            EnableProperty((FindProperty(11)), _nodeValue.Notification.Tls != EmailNotification.EnablingStates.Off);  // startTls
                            EnableProperty((FindProperty(12)), _nodeValue.Notification.Tls != EmailNotification.EnablingStates.Off);  // tlsTrustFile
                            // Turning TLS off also forces start-TLS off, clears the trust file
                            // path and its buffer folder, and updates both grid items to match.
                            if (_nodeValue.Notification.Tls == EmailNotification.EnablingStates.Off)
                            {
                                _nodeValue.Notification.StartTls = EmailNotification.EnablingStates.Off;
                                _nodeValue.Notification.TlsTrustFile = string.Empty;
                                AppFolderManager.ClearFolder(FolderTypes.TlsTrustFileBuffer, BTUtil.DeleteOptions.RecursiveFiles);
                                FindProperty(11).Property.Value.SetValue(Lang.genericText_off);  // startTls
                                FindProperty(12).Property.Value.SetValue(string.Empty);  // tlsTrustFile
                            }
                            trackPropertyChanged = true;
                            break;
                        case 11: // startTls
                            // Index 0 gives Off and any other index gives On. No dependent items
                            // change.
                            _nodeValue.Notification.StartTls = ((PropInPlaceList)InPlaceControl).SelectedIndex == 0 ? EmailNotification.EnablingStates.Off : EmailNotification.EnablingStates.On;
                            trackPropertyChanged = true;
                            break;

                        // The path text is stored without touching the buffer folder. The file
                        // transfer happens only in the button handler.
                        case 12:    // tlsTrustFile
                            _nodeValue.Notification.TlsTrustFile = pval;
                            trackPropertyChanged = true;
                            break;
                            
                        case 13: // temperature control diagnostics
                            // The index becomes "0" or "1". Choosing On ("1") also sets the
                            // project's email Enabling to "1", so turning diagnostics on switches
                            // email on as well.
                            _tempControlNode.TemperatureControlDiagnostics = (((PropInPlaceList)InPlaceControl).SelectedIndex).ToString();
                            if (_tempControlNode.TemperatureControlDiagnostics == "1")
                            {
                                AppHelper.GetProject().Email.Enabling = "1";
                            }
                            trackPropertyChanged = true;
                            break;
                    }

                }

                // Only accepted edits reach this block. PreviousValue is updated so the same text
                // is ignored next time, validity is rechecked for this grid, the changed id is
                // recorded on the selected tree node, and the project is marked as modified.
                if (trackPropertyChanged)
                {
                    // report changes ...
                    PreviousValue = pval;
                    AppHelper.Controller.CheckProjectValidity(   this   );
                    AppHelper.TreeManager.SelectedNode.ChangedPropertyId = pid;
                    AppHelper.GetProject().ReportModifications();

                }

            }
            catch (Exception)
            {
                // manage as custom message
                StaticManagers.ExceptionManager.Manage(new BTException((int)StaticManagers.ErrorCodes.unableToChangeValueNode), "[EmailNotificationPropertyGrid][OnPropertyChanged]");
            }
		}

        /// <summary>
        /// Called when property button clicked.
        /// </summary>
        /// <param name="e"> The instance containing the event data.</param>
		protected override void OnPropertyButtonClicked			(						
			PropertyButtonClickedEventArgs						e						)
		{
            // try to catch the exception
            try
            {
                // generic object definition
                base.OnPropertyButtonClicked(e);
                // Only the button items 5 and 12 react. Every other id matches no case, and
                // nothing is done.
                int pid = e.PropertyEnum.Property.Id;
                
                switch (pid)
                {
                    
                    case 5:     // SMTP server address

                        // get current value
                        string value = _nodeValue.Notification.SMTPServerAddress;
                        // The dialog opens in IP mode when IsIPAddress accepts the current value,
                        // and in name mode otherwise.
                        ServerAddressValue serverAddressValue = ServerAddressValue.IsIPAddress(value) ? new ServerAddressValue(ServerAddressValue.ServerAddressModes.IP, value) : new ServerAddressValue(ServerAddressValue.ServerAddressModes.Name, value);
                        ServerAddressForm serverAddressForm = new ServerAddressForm(serverAddressValue);
                        serverAddressForm.ShowDialog();
                        // A cancelled dialog, an unchanged value or a null result all leave the
                        // model and the grid as they were.
                        if (serverAddressForm.DialogResult == DialogResult.Cancel) return;
                        if (serverAddressForm.GetServerAddressValue.Value == value || serverAddressForm.GetServerAddressValue.Value == null) return;             


                        // The model is updated first, then the grid value, and e.PropertyChanged
                        // is set to true. Validity is rechecked and the project is marked as
                        // modified, as in OnPropertyChanged.
                        _nodeValue.Notification.SMTPServerAddress = serverAddressForm.GetServerAddressValue.Value;
                        e.PropertyEnum.Property.Value.SetValue(serverAddressForm.GetServerAddressValue.Value);
                        e.PropertyChanged = true;
                        AppHelper.Controller.CheckProjectValidity(this);
                        AppHelper.GetProject().ReportModifications();
                        break;

                    case 12:     // tlsTrustFile
                        // The file dialog opens on the current trust file path.
                        SelectFileForm selectFileForm = new SelectFileForm(_nodeValue.Notification.TlsTrustFile);
                        selectFileForm.ShowDialog();
                        if (selectFileForm.DialogResult == DialogResult.Cancel) return;

                        _nodeValue.Notification.TlsTrustFile = selectFileForm.FileName;
                        // An empty choice empties the buffer folder, and an existing file is
                        // passed to EmailManager.TransferFileToVault. A non-empty path to a file
                        // that does not exist is stored without either step.
                        if (selectFileForm.FileName == string.Empty)
                            AppFolderManager.ClearFolder(FolderTypes.TlsTrustFileBuffer, BTUtil.DeleteOptions.RecursiveFiles);
                        else if (System.IO.File.Exists(selectFileForm.FileName))
                            AppHelper.EmailManager.TransferFileToVault(selectFileForm.FileName);

                        // The grid shows the stored path. Unlike the address case, no validity
                        // recheck is requested here.
                        e.PropertyEnum.Property.Value.SetValue(_nodeValue.Notification.TlsTrustFile);
                        e.PropertyChanged = true;
                        AppHelper.GetProject().ReportModifications();
                        break;
                }
            }
            catch
            {
                // manage as custom message
                StaticManagers.ExceptionManager.Manage(new BTException((int)StaticManagers.ErrorCodes.unableToChangeValueNode), "[EmailNotificationPropertyGrid][OnPropertyButtonClicked]");
                // After the error is reported, the selected tree node is drawn again.
                AppHelper.TreeManager.SelectedNode.DrawNode();
            }
		}

        /// <summary>
        /// Triggered when validity check is requested...
        /// </summary>
		///
        /// <param name="validityCheckMode">The validity check mode.</param>
        /// <param name="nodeStatus">The node status.</param>
        /// <returns>True if node validation successful, otherwise false.We assume here
        /// that current node business validity is based on the whole its property set.
        /// However, the validation for specific properties might be overridden.</returns>
        public override bool CheckValidity					(
			ValidityCheckModes									validityCheckMode		,
            out NodeStatus                                      nodeStatus)
		{
		    // generic object definition
            nodeStatus                                          = CurrentNodeStatus;
            // A full (All) check clears all earlier errors, while any other mode clears only
            // dependent ones, so errors from other checks survive.
            if (validityCheckMode == ValidityCheckModes.All)   nodeStatus.ResetAll();
            else nodeStatus.ResetDependent();

		    // acquire data
		    if (validityCheckMode == ValidityCheckModes.All && _nodeValue.Enabling == "1" )
		    {
		        // fetch & normalize data
		        string value;

                // account description
                string desc                                         = _nodeValue.Notification.AccountDescription;
                // The rules run only for a full check with Enabling exactly "1"; in any other case
                // nodeStatus keeps only what the reset left. Each check looks up its item by id,
                // so every error is keyed by the same id string that Draw passes to
                // GetTagFromStatus. The method returns true in every path, and its findings travel
                // in nodeStatus.
                Property prop                                       = FindProperty(2).Property;
                // A description fails when the generic validator rejects it or when it is only
                // whitespace. For example, "   " trims to empty and is flagged.
                if (!Validator.CheckGenericDescription(desc) || desc.Trim() == string.Empty)
                {
                    value                                           = Lang.validator_message_errorDescription;
                    nodeStatus.AddErrorInternal						(						
                                                                        prop.Id.ToString()              ,
                                                                        value							);
                }
                
                // adressers email
                string adrEmail                                     = _nodeValue.AdressersEmail;
                prop                                                = FindProperty(3).Property;
                // Both email fields use the same check and the same message, each recorded under
                // its own id (3 and 4).
                if (!Validator.CheckEmail(adrEmail))
                {
                    value                                           = Lang.validator_message_errorEmail;
                    nodeStatus.AddErrorInternal						(						
                                                                        prop.Id.ToString()              ,
                                                                        value							);
                }

                // senders email
                string sendEmail                                    = _nodeValue.Notification.SendersEmail;
                prop                                                = FindProperty(4).Property;
                // The sender's address is recorded under id 4 when the email check rejects it.
                if (!Validator.CheckEmail(sendEmail))
                {
                    value                                           = Lang.validator_message_errorEmail;
                    nodeStatus.AddErrorInternal						(						
                                                                        prop.Id.ToString()              ,
                                                                        value							);
                }

                // SMT server address
                string servAdd                                      = _nodeValue.Notification.SMTPServerAddress;
                prop                                                = FindProperty(5).Property;
                // The server address must be non-empty and at most 255 characters, so a
                // 256-character name is flagged.
                if ((servAdd == string.Empty) || (servAdd.Length > 255))
                {
                    value                                           = Lang.validator_message_errorAddress;
                    nodeStatus.AddErrorInternal						(						
                                                                        prop.Id.ToString()              ,
                                                                        value							);
                }

		        // Credentials are checked only when an authentication type is set, the same
		        // condition under which Draw enables items 7 and 8.
		        if (_nodeValue.Notification.AuthenticationType != EmailNotification.AuthenticationTypes.__Null)
		        {
		            // user
		            string userEmail                                = _nodeValue.Notification.User;
		            prop                                            = FindProperty(7).Property;
		            // A user name fails on the description check or when it is blank, and the
		            // empty-value message is recorded under id 7.
		            if (!Validator.CheckGenericDescription(userEmail) || userEmail.Trim() == string.Empty)
		            {
		                value                                       = Lang.validator_message_errorEmptyValue;
		                nodeStatus.AddErrorInternal					(						
		                                                                prop.Id.ToString()              ,
		                                                                value							);
		            }

		            // password
		            string pwd                                      = _nodeValue.Notification.Password;
		            prop                                            = FindProperty(8).Property;
		            // The password follows the same rule, recorded under id 8.
		            if (!Validator.CheckGenericDescription(pwd) || pwd.Trim() == string.Empty)
		            {
		                value                                       = Lang.validator_message_errorEmptyValue;
		                nodeStatus.AddErrorInternal					(						
		                                                                prop.Id.ToString()              ,
		                                                                value							);
		            }
		        }
                
            }
		    
            // .. OK
		    return true;

		}
        #endregion
        #endregion
    }
}
