/*
 * Hosts a configurable parameter editor inside a larger application and keeps an in-memory model,
 * a project XML document and the on-screen grids in step. The constructor loads the configuration
 * XML and sets shared static settings. Init then builds the model and the two grid managers and
 * subscribes to their events, and SetProjectXml loads a project into the model, creating template
 * and dynamic nodes and running init events. User edits come back through the event handlers,
 * which write values into the project XML, run the configured events through ManageNodeEvents, and
 * raise named events with parameter dictionaries to the host. The model, the project document and
 * the selected node id are shared by almost every method, so Init must run before any method that
 * touches the model or the grids.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using CalraVia.GalviVex.Gui;
using CalraVia.GalviVex.Model;
using CalraVia.GalviVex.Utility;
using CalraVia.GalviVex.Managers;
using CalraVia.GalviVex.Parser;
using CalraVia.GalviVex.Events;
using CalraVia.GalviVex.Localization;
using CalraVia.GalviVex.Gui.DynamicGrid;
using CalraVia.Core.Logging;
using CalraVia.Core.Exceptions;
using CalraVia.Core.XML;
using CalraVia.Core.Resources;
using CalraVia.Core.SDCCore;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.SdcComponent;
using CalraVia.SdcComponent.Interfaces;
using CalraVia.GUI.Template.v2;
using Action = CalraVia.GalviVex.Model.Action;

namespace CalraVia.GalviVex
{
	/// <summary>
	/// Talks to the host only through the base class: RaiseEvent carries a string event name plus a
	/// dictionary whose keys form the contract, and ManageEvent receives events the other way.
	/// Several collaborators are static and shared by every instance (GalviVexUtility,
	/// EventsRunner, DynamicGridUtility, Content), so instances can affect one another through
	/// them.
	/// </summary>
	public sealed class GalviVexManager : SDCComponent, ILocalizable, IFilterable, IUpdatable, ILanguageChangeable, ILinkable, IManageProject,
													 IWaiting, IManageValidationResult, IExportCsv, IBabelFishManager, IManageScTemplates
	{

		#region Constants and Fields

		/// <summary>
		/// Used as the prefix of the per-instance image directory name built in the constructor.
		/// </summary>
		private const string _componentName = "GalviVex";
		/// <summary>
		/// Key of the component configuration attribute that holds the configuration XML file name,
		/// resolved against basePath.
		/// </summary>
		private const string _confFileAttributeName = "xmlfilename";
		/// <summary>
		/// Created by InitModel during Init and set to null by Dispose; most public methods
		/// dereference it without a check, so they require Init to have succeeded.
		/// </summary>
		private Entities _modelInstance;
		private readonly PGImagesContainer _imageContainer;
		/// <summary>
		/// Root user control, created in Init and exposed through TheControl; it stays null until
		/// Init runs and becomes null again after Dispose.
		/// </summary>
		private Gui.GalviVex _paramMgrInstance;
		private DynamicNodeGridManager _dynamicGridManager;
		private PropertyGridManager _propertyGridManager;
		private EditorScenarioManager _editorScenarioManager;
		/// <summary>
		/// Entity the property grid should keep focused when it is redrawn; it is cleared whenever
		/// the node changes or a full Draw or Update happens, and set by a parameter edit.
		/// </summary>
		private ModelEntity _selectedEntity;
		/// <summary>
		/// Id of the node on screen. It starts from the configuration root, is replaced by
		/// SetSelectedObject and ChangeSelectedNode, and is forced to "1" when a project is opened.
		/// </summary>
		private string _selectedNode;
		private readonly XmlDocument _configurationXml;
		/// <summary>
		/// A null value means no project is loaded; ExistsProject and the XML write paths test it.
		/// </summary>
		private XmlDocument _projectXml;
		private bool _linkedToBTTree;
		private bool _localizeTag;
		private string _mhzPath;
		private bool _showHelp;
		private bool _canReorderTabs;
		private bool _applyStyle;
		private bool _filterable;
		private bool _updatable;
		private readonly Logger _myLogger;
		private string _tmpMhzPath;
		private List<string> _localizationStrings;
		/// <summary>
		/// Toggled only through ManageEvent. While it is true, SetProjectXml stores the new
		/// document and skips all model work.
		/// </summary>
		private bool _disableSetProjectXmlUpd;
		/// <summary>
		/// Backing field of the ExecuteModActions event. Code in this class invokes it directly
		/// without a null check, so it relies on AssignEventHandlers having added
		/// ExecuteModeActionsHandler.
		/// </summary>
		private ExecuteModActionsCallback _executeModActions;
		/// <summary>
		/// Passed to every PluginManager call that creates or initializes plugins.
		/// </summary>
		private string _tmpFolder = string.Empty;

		#endregion

		#region Properties

		/// <summary>
		/// Returns the root control, which is null before Init and after Dispose.
		/// </summary>
		public override UserControl TheControl
		{
			get
			{
				return _paramMgrInstance;
			}
		}

		#endregion

		#region Implementation of IBabelFish

		public string Brand { get; set; }

		#endregion

		#region Paths

		public string TmpMhzPath
		{
			set
			{
				_tmpMhzPath = value;
			}
		}

		/// <summary>
		/// Also copies the value into the static GalviVexUtility.TmpFolder, so the last instance to
		/// set it decides the value for all code that reads the utility.
		/// </summary>
		public string TmpFolder
		{
			set
			{
				_tmpFolder = value;
				GalviVexUtility.TmpFolder = _tmpFolder;
			}
		}

		/// <summary>
		/// Only stores the path; SetMHZFile stores it too and also forwards it to the editor
		/// scenario manager.
		/// </summary>
		public string MhzPath
		{
			set
			{
				_mhzPath = value;
			}
		}

		#endregion


		#region Constructor and Initializer

		/// <summary>
		/// Constructor for GalviVexManager
		/// </summary>
		public GalviVexManager(string applicationName,
		                                  SDCComponentConfiguration configuration,
		                                  string language,
										  string basePath,
		                                  string workingFolder,
		                                  bool textId,
		                                  BTThemeParser themeParser,
		                                  Logger logger,
		                                  TxtResourceManager callerResourceManager)
			: base(applicationName, configuration, language, basePath, workingFolder, textId, themeParser, logger, callerResourceManager)
		{
			// NextRidRequired is static, so the handler is added only when no handler exists; the
			// first manager that subscribes answers row-id requests for every grid until
			// UnAssignEventHandlers removes it.
			if (DynamicGridUtility.GetNumHandlerNextRidEv() == 0)
			{
				DynamicGridUtility.NextRidRequired += DynamicGridUtility_NextRidRequired;
			}

			// These statics are process-wide, so a later instance overwrites the values set by an
			// earlier one.
			GalviVexUtility.LangCode = language;
			GalviVexUtility.TextId = textId;
			GalviVexUtility.LogLevel = logger.GetLevel();
			GalviVexUtility.ApplicationName = applicationName;
			GalviVexUtility.ThemeParser = themeParser;
			GalviVexUtility.BasePath = basePath;
			GalviVexUtility.WorkingFolder = workingFolder;

			// some plugins need the themeparser in the plugin base class, but before plugin initialization,
			// so I must set the static field BEFORE plugin instancitation
			bool staticThemeParserIsSet = true;
			// Any exception while reading the static field counts as "not set", and the field is
			// then assigned from this constructor's theme parser.
			try
			{
				if (CalraVia.GUI.Plugins.Common.PluginManagerBase.ThemeParser == null)
				{
					staticThemeParserIsSet = false;
				}
			}
			catch		// static field CalraVia.GUI.Plugins.Common.PluginManagerBase.ThemeParser doesn't exists
			{
				staticThemeParserIsSet = false;
			}
			if (!staticThemeParserIsSet)
				CalraVia.GUI.Plugins.Common.PluginManagerBase.ThemeParser = themeParser;

			_myLogger = logger;

			//Dizionario localizzato
			Localize.Master = callerResourceManager;
			// The returned manager is cast to BTResourceManager on the next line so the text-id
			// mode can be applied, so CreateResourceManager must return that type.
			Localize.GalviVexResourceManager = GalviVexUtility.CreateResourceManager(language);
			((BTResourceManager)Localize.GalviVexResourceManager).TextID = GalviVexUtility.TextId;

			// A missing file and a file that fails to load are both reported as BTException with
			// localized text; the original load exception is not kept.
			string configFile = Path.Combine(basePath, base.Configuration.Attributes[_confFileAttributeName]);
			if (!File.Exists(configFile))
				throw new BTException(Localize.GetString("err.ConfXmlNotFound", configFile));
			try
			{
				_configurationXml = new XmlDocument();
				_configurationXml.Load(configFile);
			}
			catch
			{
				throw new BTException(Localize.GetString("err.ConfXmlNotValid", configFile));
			}

			// The random suffix gives each instance its own image directory name in most cases;
			// the container removes that directory on Dispose.
			string dir = string.Format("{0}_{1}", _componentName, new Random().Next());
			_imageContainer = new PGImagesContainer(dir, base.BasePath);

		}

		/// <summary>
		/// Add and remove lock on this instance, but code in this class reads the backing field
		/// directly without taking the lock.
		/// </summary>
		internal event ExecuteModActionsCallback ExecuteModActions
		{
			add
			{
				lock (this)
				{
					_executeModActions += value;
				}
			}
			remove
			{
				lock (this)
				{
					_executeModActions -= value;
				}
			}
		}

		/// <summary>
		/// The order is required: the root parameters must be read before the grid managers are
		/// built because they take the show-help, reorder and style flags, InitModel must run
		/// before PropertyGridManager because that manager receives _modelInstance, and the
		/// handlers are attached last. Failures are not rethrown: a BTException is passed to the
		/// host as it is, and any other exception is replaced by a generic localized BTException
		/// after logging.
		/// </summary>
		public override void Init()
		{
			try
			{
				Log(string.Format("[GalviVexManager - {0}][Init] Start", base.Id));

				//Configurazione
				bool filterable;
				bool updatable;
				// Fills five fields directly through out parameters; filterable and updatable go
				// through their setters below.
				XMLParametersParser.InitRootNodeParameters(_configurationXml,
				                                           out filterable,
				                                           out updatable,
				                                           out _selectedNode,
				                                           out _localizeTag,
				                                           out _linkedToBTTree,
				                                           out _canReorderTabs,
				                                           out _showHelp,
														   out _applyStyle);

				SetFilterable(filterable);
				SetUpdatable(updatable);

				//Model
				InitModel();

				//Gui
				_paramMgrInstance = new Gui.GalviVex();
				_dynamicGridManager = new DynamicNodeGridManager(_imageContainer, _showHelp, _canReorderTabs);
				_propertyGridManager = new PropertyGridManager(_modelInstance, _imageContainer, _showHelp, _applyStyle);
				_paramMgrInstance.AddControl(_dynamicGridManager.GetControl());
				_paramMgrInstance.AddControl(_propertyGridManager.GetControl());

				// The theme is optional; without a parser the control keeps its default look.
				if (GalviVexUtility.ThemeParser != null)
				{
					GalviVexUtility.ThemeParser.ApplyTheme(_paramMgrInstance);
				}

				//Event handlers
				AssignEventHandlers();

				Log(string.Format("[GalviVexManager - {0}][Init] End (No Exception Raised)", base.Id));
			}
			catch (Exception ex)
			{
				LogException(string.Format("[GalviVexManager - {0}][Init]", base.Id), ex);
				if (ex is BTException)
					CollectException(ex);
				else
					CollectException(new BTException(Localize.GetString("err.UnableInitParametersManager")));
			}
		}

		#endregion

		#region ISDCComponent methods

		/// <summary>
		/// The editor scenario manager, when one exists, also receives the new folder so both use
		/// the same path.
		/// </summary>
		public override void SetWorkingFolder(string workingFolder)
		{
			base.WorkingFolder = workingFolder;
			if (_editorScenarioManager != null)
			{
				_editorScenarioManager.SetWorkingFolder(base.WorkingFolder);
			}
		}

		/// <summary>
		/// Has no effect on the editor beyond storing the path when the configuration declares no
		/// editor scenario parameter.
		/// </summary>
		public override void SetMHZFile(string mhzFullPath)
		{
			_mhzPath = mhzFullPath;
			if (_editorScenarioManager != null)
			{
				_editorScenarioManager.SetMHZFile(_mhzPath);
			}
		}

		/// <summary>
		/// Clears the focused entity first, so the property grid is drawn without a preselected
		/// property; Redraw keeps it.
		/// </summary>
		public override void Draw()
		{
			_selectedEntity = null;
			Draw(_selectedNode, false);
		}

		public override void Redraw()
		{
			base.Redraw();
			Draw(_selectedNode, false);
		}

		/// <summary>
		/// Handlers are detached first so that no manager calls back into an object that is being
		/// torn down, then the UI, the grid managers, the editor, the model and the image directory
		/// are released in that order.
		/// </summary>
		public override void Dispose()
		{
			UnAssignEventHandlers();

			SafeDisposeParMgrInstance();

			if (_propertyGridManager != null)
			{
				_propertyGridManager.Dispose();
				_propertyGridManager = null;
			}

			if (_dynamicGridManager != null)
			{
				_dynamicGridManager.Dispose();
				_dynamicGridManager = null;
			}

			DisposeEditorScenarioManager();

			DisposeModel();

			_imageContainer.Dispose();                  // deletes tmp folder

			System.GC.Collect();
		}

		/// <summary>
		/// If called from a worker thread it re-enters itself on the control's UI thread through
		/// Invoke, where InvokeRequired is false and the control is disposed.
		/// </summary>
		private void SafeDisposeParMgrInstance()
		{
			if (_paramMgrInstance != null && _paramMgrInstance.InvokeRequired)
			{
				SafeDisposeCallback cb = SafeDisposeParMgrInstance;
				_paramMgrInstance.Invoke(cb, new object[] { });
			}
			else
			{
				if (_paramMgrInstance != null)
				{
					_paramMgrInstance.Dispose();
					_paramMgrInstance = null;
				}
			}
		}

		private void DisposeModel()
		{
			if (_modelInstance != null)
			{
				_modelInstance.Dispose();
				_modelInstance = null;
			}
		}

		/// <summary>
		/// Event names not listed are ignored and the result is always null. Each case reads its
		/// keys with the dictionary indexer, so a missing key throws KeyNotFoundException.
		/// </summary>
		public override object ManageEvent(string eventType, Dictionary<string, object> parameters)
		{
			switch (eventType)
			{
				case "NodeClicked":
					{
						string selectedNode = (string)parameters["selectedNode"];
						SetNode(selectedNode);

						break;
					}
				case "LinkedNodeTextChanged":
					{
						string category = (string)parameters["category"];
						string value = (string)parameters["value"];
						SetCategoryText(category, value);

						break;
					}
				// The host acknowledges a tree node removal; the model then drops that node and
				// its descendants.
				case "AckRemoveNode":
					{
						string nodeId = (string)parameters["nodeId"];
						ManageAckRemoveNode(nodeId, parameters);

						break;
					}
				case "DisableSetProjectXmlUpd":
					{
						_disableSetProjectXmlUpd = true;
						break;
					}
				case "EnableSetProjectXmlUpd":
					{
						_disableSetProjectXmlUpd = false;
						break;
					}
			}

			return null;
		}

		#endregion

		#region IEditorScenarioOpener Members

		/// <summary>
		/// Does nothing when the configuration declares no editor scenario parameter.
		/// </summary>
		public void Set61KOSysAddress(string sysAddress)
		{
			if (_editorScenarioManager != null)
			{
				_editorScenarioManager.Set61KoSysAddress(sysAddress);
			}
		}

		public void Reset61KOSysAddress()
		{
			if (_editorScenarioManager != null)
			{
				_editorScenarioManager.Reset61KoSysAddress();
			}
		}

		#endregion

		#region ILocalizable Members
		/// <summary>
		/// Returns null until SetLocalizationString has been called.
		/// </summary>
		public List<string> GetLocalizationString()
		{
			return _localizationStrings;
		}

		/// <summary>
		/// When called before Init, the list is still used because InitModel passes
		/// _localizationStrings to the new model.
		/// </summary>
		public void SetLocalizationString(List<string> locStrings)
		{
			_localizationStrings = locStrings;
			if (_modelInstance != null)
			{
				_modelInstance.LocalizationStrings = locStrings;
			}

		}
		#endregion

		#region IFilterable Members

		/// <summary>
		/// Restituisce lo stato della proprietà filterable
		/// </summary>
		/// <returns></returns>
		public bool IsFilterable()
		{
			return _filterable;
		}

		/// <summary>
		/// setta la proprietà filterable
		/// </summary>
		/// <param name="filterable"></param>
		public void SetFilterable(bool filterable)
		{
			_filterable = filterable;
		}

		/// <summary>
		/// Rende visibile o meno il parametro in funzione del set di nodi passato
		/// </summary>
		/// <param name="itemStatus"></param>
		public bool Filter(List<GUIItemStatus> itemStatus)
		{
			// Returns the model's answer, computed against the currently selected node.
			return SetEntityVisibility(itemStatus);
		}
		#endregion

		#region IExportCsv Members

		/// <summary>
		///	Genera un CSV del mhz editato.
		/// </summary>
		/// <param name="defaultPath"></param>
		public void ExportCSV(string defaultPath)
		{
			// Does nothing when no editor scenario manager exists.
			if (_editorScenarioManager != null)
			{
				_editorScenarioManager.MakeCSV(defaultPath);
			}
		}
		#endregion

		#region IUpdatable Methods

		public void SetUpdatable(bool updatable)
		{
			_updatable = updatable;
		}

		public bool IsUpdatable()
		{
			return _updatable;
		}

		/// <summary>
		/// The model reports whether any value changed; the grid is redrawn only when it did and
		/// the caller asked for it. The focused entity is cleared either way.
		/// </summary>
		public void Update(Hashtable values, bool needRedraw)
		{
			_selectedEntity = null;
			if (_modelInstance.ParameterValuesUpdate(values, _selectedNode))
			{
				if (needRedraw)
				{
					Draw(_selectedNode, false);
				}
			}
		}
		#endregion

		#region ILanguageChangeable Methods

		/// <summary>
		/// The theme is reapplied only when the language really changes and either the new or the
		/// old code is "ar" (compared case-insensitively); other switches reuse the current layout.
		/// The model, the grid texts, the leaf descriptions and the plugins are refreshed before
		/// the final Draw.
		/// </summary>
		public void ChangeLanguage(string langCode, TxtResourceManager newMasterRes)
		{
			bool changeThemeParser = false;
			if (!string.IsNullOrEmpty(langCode) && !langCode.Equals(GalviVexUtility.LangCode))
			{
				if (langCode.ToLower().Equals("ar") || GalviVexUtility.LangCode.ToLower().Equals("ar"))
					changeThemeParser = true;
			}
			GalviVexUtility.LangCode = langCode;
			Localize.GalviVexResourceManager = GalviVexUtility.CreateResourceManager(langCode);
			Localize.Master = newMasterRes;
			_modelInstance.ChangeLanguage();
			_dynamicGridManager.ChangeLanguage();
			_modelInstance.FillLeafParametersDescriptionDict();

			ChangePluginLanguage();

			if (changeThemeParser)
			{
				GalviVexUtility.ThemeParser.ApplyTheme(_paramMgrInstance);
			}

			Draw();
		}
		#endregion

		#region ILinkable Members

		/// <summary>
		/// Restituisce l'id del nodo a cui deve essere linkato il parametro
		/// </summary>
		/// <returns>Restituisce l'id del nodo a cui deve essere linkato il parametro o null se il parametro non è collegato</returns>
		public int? GetLinkedComponentId()
		{
			// Example: a "linkedTo" attribute of "12" gives 12; a missing attribute or a
			// non-numeric value such as "x" gives null.
			int? linkedToId = null;
			int r;
			if (Configuration.Attributes.ContainsKey("linkedTo"))
				if (int.TryParse(Configuration.Attributes["linkedTo"], out r))
					linkedToId = r;
			return linkedToId;
		}
		#endregion

		#region IManageProject Members

		public object GetData()
		{
			// Returns a new Hashtable holding the model's leaf-node id mapping.
			return GetLeafNodeIdsMapping();
		}


		public void SetData(object data)
		{
		}

		/// <summary>
		/// Values that are not strings, including null, leave the selection unchanged.
		/// </summary>
		public void SetSelectedObject(object obj)
		{
			string strSelectedObject = obj as string;

			if (strSelectedObject == null)
				return;

			_selectedNode = strSelectedObject;
		}

		#endregion

		#region IManageProject Members


		public bool ExistsProject()
		{
			return _projectXml != null;
		}

		#endregion

		#region ISignalInterface Members

		public Hashtable GetLeafDescription()
		{
			// The Hashtable constructor copies the entries, so callers cannot change the model's
			// dictionary through the result.
			return new Hashtable(_modelInstance.DictLeafParametersDescription);
		}

		/// <summary>
		/// Loads a project document into the model. The steps run in this order: drop the old
		/// dynamic nodes, read the new nodes and parameters, create the select-case template nodes,
		/// run the modification and init events, then refresh plugins, checks, computed values and
		/// the screen. Exceptions are passed to the host instead of being thrown.
		/// </summary>
		public void SetProjectXml(XmlDocument projectXml, SetProjectXmlAction action)
		{
			try
			{
				Log(string.Format("[GalviVexManager - {0}][SetProjectXml] Start", base.Id));
				// When updates are disabled, the static ProjectXml in GalviVexUtility
				// keeps pointing at the previous document.
				if (_disableSetProjectXmlUpd)
				{
					_projectXml = projectXml;
					return;
				}

				// Old dynamic nodes are cleared before the new document is read so that nodes from
				// the previous project do not remain.
				_modelInstance.ClearDynamicNodes();
				// For every action except opening a project, the host is asked to remove the tree
				// nodes linked to the previous dynamic node values before the associations are
				// cleared.
				if (action != SetProjectXmlAction.OpenProjectAction)
				{
					List<string> removedNodeIds = _modelInstance.GetAllEntityDynamicNodeValues();
					foreach (string item in removedNodeIds)
					{
						RaiseRemoveNodeEvent(item);
					}
				}

				_modelInstance.ClearEntityDynamicNodeAssociation();

				//Leggo il nuovo prj in memoria

				_projectXml = projectXml;

				GalviVexUtility.ProjectXml = _projectXml;

				if (ExistsProject())
				{
					//Load dynamic nodes
					List<OnItemAddEventArg> onItemAddEventArgs;
					// Reading the project yields a list of node-add requests;
					// AddDynamicNodesRecursively turns them into model nodes, and each new node
					// may queue further requests.
					XMLConfParser.ReadProjectXml(_modelInstance, _projectXml, out onItemAddEventArgs);
					AddDynamicNodesRecursively(onItemAddEventArgs);

					bool raiseModificationEvent = false;
					//Load Parameters
					var strEntities = _modelInstance.SetResStringEntitiesValue();
					foreach (ModelEntity item in strEntities)
					{
						raiseModificationEvent = true;
						if (item is Parameter)
							XMLConfParser.WriteParameterValueToXml(_projectXml, item as Parameter);
					}

					// if action is OpenProjectAction or NewProjectAction, i create sc nodes
					// otherwise i create sctpl nodes when ascn ois recved
					bool raiseModificationEvent_createModificationsAndInit = true;
					// Opening or creating a project runs the modification actions in bulk further
					// down, so template creation does not raise them per node.
					if (action == SetProjectXmlAction.OpenProjectAction || action == SetProjectXmlAction.NewProjectAction)
					{
						raiseModificationEvent_createModificationsAndInit = false;
					}

					CreateAndWriteScTplInstances(_modelInstance, _projectXml, action, raiseModificationEvent_createModificationsAndInit);

					if (action == SetProjectXmlAction.OpenProjectAction || action == SetProjectXmlAction.NewProjectAction)
					{
						// called only when initializing
						foreach (var item in _modelInstance.GetNodes())
						{
							if (item.Mode == NodeViewMode.PropertyGrid)
							{
								// No origin entity or row is passed, so the handler applies the
								// modification actions to every parameter or cell of the node.
								_executeModActions(item, null, null);
							}
						}
						foreach (var item in _modelInstance.GetAllDynamicNodes())
						{
							_executeModActions(item, null, null);
						}
					}

					// Refreshes the editor scenario parameter from the value held by the editor
					// manager.
					if (_editorScenarioManager != null)
					{
						_modelInstance.UpdateEditorScenarioParameterValue(_editorScenarioManager.GetEditorScenarioValue);
					}

					// called only when initializing
					if (action == SetProjectXmlAction.OpenProjectAction || action == SetProjectXmlAction.NewProjectAction)
						EventsManager.ExecAllInit(base.Id, Event.MaxCycle, _modelInstance, _projectXml);

					// For every action other than open and new, each dynamic node is written back
					// into the project document.
					switch (action)
					{
						case SetProjectXmlAction.OpenProjectAction:
						case SetProjectXmlAction.NewProjectAction:
							break;
						default:
							var dynNodes = _modelInstance.GetAllDynamicNodes();
							dynNodes.ForEach(delegate(DynamicNode node)
							                 	{
							                 		XMLConfParser.WriteDynamicNodeToXml(_projectXml, node, _modelInstance);
							                 	});
							break;

					}
					if (raiseModificationEvent)
						RaiseProjectModified();
				}

				// These calls run even when projectXml is null; the plugins, checks, computed
				// values, column counts and linked values all reflect the current model.
				PluginManager.InitPluginsUtility(_modelInstance, _projectXml, base.BasePath, base.WorkingFolder, _tmpFolder);
				ValidatorManager.DoFormalChecks(_modelInstance);
				ComputedParametersUtils.FillComputedParameters(_modelInstance);
				ForceDynamicNodeCount();

				UpdateLinkedValues();

				// Opening a project always starts with node "1" selected.
				if (action == SetProjectXmlAction.OpenProjectAction)
				{
					_selectedNode = "1";	// metto in alto il servizio energetico una volta apro il prj
				}
				// The load-only open variant fills the model without redrawing the screen.
				if (action != SetProjectXmlAction.OpenProjectAction_loadOnly)
				{
					Redraw();
				}

				Log(string.Format("[GalviVexManager - {0}][SetProjectXml] End", base.Id));
			}
			catch (Exception ex)
			{
				CollectException(ex);
			}
		}

		/// <summary>
		/// Writes every select-case node into the given document; the model must already exist.
		/// </summary>
		public void WriteScNodes(XmlDocument projectXml)
		{
			if (_modelInstance == null)
				throw new BTException("Internal error on WriteScNodes method - _modelInstance == null");

			_modelInstance.GetAllScNodes().ForEach(node => XMLConfParser.WritePropTplInstance(projectXml, node, _modelInstance));
		}

		internal void CreateAndWriteScTplInstances(Entities modelInstance, XmlDocument projectXml, SetProjectXmlAction action, bool raiseModificationEvent)
		{
			CreateAndWriteScTplInstances(modelInstance, projectXml, null, null, action, raiseModificationEvent);
		}

		/// <summary>
		/// For each select-case template this selects the project items at DataSource + "/item" and
		/// adds one templated node for every item whose LeafSC child text equals ValueSC, using the
		/// item id as the entity id. Example: with DataSource "a/b", an item with id "7" whose
		/// LeafSC child matches gets a node linked to entity "7". The loop runs only when
		/// newDynNode is null, which is what the shorter overload passes.
		/// </summary>
		internal void CreateAndWriteScTplInstances(Entities modelInstance, XmlDocument projectXml, DynamicNode newDynNode, string newEntityId, SetProjectXmlAction action,
			bool raiseModificationEvent)
		{
			foreach (Template template in modelInstance.GetAllTemplates())
			{
				//Per ogni template che ha un nodo sc, per quel template creo le istanze
				//il primo controllo su isSCTemplate non è superfluo: il secondo template casca e genera errore nella ricerca del dataSource
				//se il template è di tipo SCTemplate, ha sicuramente un dataSource ed un leafSC

				bool scTemplate = false;
				if (template.Node.IsSCTemplate && !scTemplate && newDynNode == null)
				{

					string dataSource = template.Node.DataSource + "/item";
					dataSource = XMLParser.FormatXPath(dataSource);
					XmlNodeList nodes = projectXml.SelectNodes(dataSource);
					for (int i = 0; i < nodes.Count; i++)
					{
						XmlNode item = nodes[i];
						string itemId = item.Attributes["id"].Value;
						XmlNode valSelector = item.SelectSingleNode(template.Node.LeafSC);
						if (valSelector != null && valSelector.InnerText == template.Node.ValueSC)
						{
							// A one-action AddNode event is built here so that the select-case
							// node goes through the same ManageNodeEvents path as nodes added from
							// configuration.
							NodeEvent newNodeEvent = new NodeEvent();
							AddNodeAction actionTpl = new AddNodeAction();
							actionTpl.TemplateId = template.Tid;
							newNodeEvent.AddAction(actionTpl);
							ManageNodeEvents(null, newNodeEvent, raiseModificationEvent, itemId, AddNodeReason.CreateSelectCaseTpl);
							scTemplate = true;
						}
					}
				}
			}
		}


		/// <summary>
		/// The recursion is indirect: the ReadProjectXml reason makes ManageAddNodeEvent read the
		/// new node's content and call back here with its own child requests. A null or empty list
		/// ends the recursion.
		/// </summary>
		private void AddDynamicNodesRecursively(List<OnItemAddEventArg> onItemAddEventArgs)
		{
			if (onItemAddEventArgs == null || onItemAddEventArgs.Count == 0)
				return;

			foreach (OnItemAddEventArg item in onItemAddEventArgs)
			{
				ManageNodeEvents(item.TheNode, item.NodeEvent, false, item.EntityId, AddNodeReason.ReadProjectXml);
			}
		}
		#endregion

		#region IManageValidationResult Members

		/// <summary>
		/// Looks up the node by the item's absolute path first and then by data source, which is
		/// how dynamic nodes are found. It returns false for null input or when no model exists.
		/// </summary>
		public bool DoesManageValidityItem(ValidityItem vItem, out object nodeId)
		{
			nodeId = null;
			if (vItem == null || vItem.AbsolutePath == null || _modelInstance == null)
				return false;

			Node node = _modelInstance.GetNodeByAbsPathModelEntity(vItem.AbsolutePath);
			if (node == null)	// forse il nodo è un nodo dinamico
				node = _modelInstance.GetNodeByDataSource(vItem.AbsolutePath);

			if (node == null)
				return false;

			nodeId = node.Nid;
			return true;
		}

		public ProjectValidity GetCustomErrors()
		{
			// Formal errors are grouped under this component's id.
			return _modelInstance.GetAllFormalErrors(base.Id);
		}

		#endregion

		#region IWaiting Members

		/// <summary>
		/// Requires Init, since both the root control and the property grid manager are used
		/// without a check.
		/// </summary>
		public void StartWait()
		{
			_paramMgrInstance.UseWaitCursor = true;
			_propertyGridManager.StartWait();
		}

		public void StopWait()
		{
			_paramMgrInstance.UseWaitCursor = false;
			_propertyGridManager.EndWait();
		}
		#endregion

		#region IReceiveCorrectorActions Members
		public object ValidityItemDoubleClicked(ValidityItem item)
		{
			return RedrawFromValidityItem(item);
		}
		#endregion

		#region IReceiveCorrectorActions Members

		/// <summary>
		/// The model statuses are always refreshed; repainting is optional and goes through the
		/// UI-thread check.
		/// </summary>
		public void ValidationPerformed(ProjectValidityGroup projectValidityGroup, bool updateGraphic)
		{
			Log(string.Format("[GalviVexManager - {0}][ValidationPerformed] Start", base.Id));
			UpdateModel(projectValidityGroup);
			if (updateGraphic)
			{
				SafeUpdateParametersManagerGraphic(projectValidityGroup);
			}
			Log(string.Format("[GalviVexManager - {0}][ValidationPerformed] End", base.Id));
		}

		#endregion

		#region ITreeNodeSelectable Members

		public void TreeNodeSelected(string nodeId, TreeViewEventArgs e)
		{
			ChangeSelectedNode(nodeId);
		}

		#endregion

		#region IChangeNode Members

		public void SetNode(string nodeId)
		{
			ChangeSelectedNode(nodeId);
		}

		#endregion

		#region IReceiveObject Members


		/// <summary>
		/// Moves the view to the entity named by a validity item and returns its node id, or an
		/// empty string when no node matches. For a dynamic node the tab page holding the entity is
		/// selected when the path also resolved an internal id; otherwise the matching parameter
		/// gets focus in the property grid.
		/// </summary>
		public string RedrawFromValidityItem(ValidityItem item)
		{
			int internalId = -1;
			Node node = _modelInstance.GetNodeByAbsPathModelEntity(item.AbsolutePath, out internalId);
			if (node == null)
			{
				node = _modelInstance.GetNodeByDataSource(item.AbsolutePath);
			}
			if (node == null)
			{
				return string.Empty;
			}

			if (node is DynamicNode)
			{
				DynamicNode dynNode = node as DynamicNode;
				PMTabPage pmTabPage = null;
				if (internalId != -1)
				{
					pmTabPage = dynNode.GetTabPageFromEntityId(internalId);
				}

				// ChangeSelectedNode redraws only when the node differs, so the tab or property
				// focus is applied after it.
				ChangeSelectedNode(node.Nid);

				if (pmTabPage != null)
				{
					_dynamicGridManager.SetTabPageSelected(pmTabPage);
				}

				return node.Nid;

			}
			else
			{
				Parameter par = _modelInstance.GetParByAbsPathModelEntity(item.AbsolutePath);
				ChangeSelectedNode(node.Nid);
				_propertyGridManager.SetFocusOnAPropertyOfPropertyGrid(par.Pid);
				return node.Nid;
			}
		}

		#endregion

		#region Miscellanea methods

		public bool SetEntityVisibility(List<GUIItemStatus> nodes)
		{
			// Visibility is updated against the selected node, whose result the method returns.
			return _modelInstance.UpdateEntityVisibility(nodes, _selectedNode);
		}

		public Hashtable GetLeafNodeIdsMapping()
		{
			return new Hashtable(_modelInstance.DictLeafNodeIds);
		}
		#endregion

		#region Methods

		/// <summary>
		/// The model is parsed from the configuration before the optional editor is created. The
		/// editor scenario manager exists only when the configuration declares an editor scenario
		/// parameter, and it reads Brand here, so Brand must be set before Init.
		/// </summary>
		private void InitModel()
		{
			Log(string.Format("[GalviVexManager - {0}][InitModel] Start", base.Id));

			_modelInstance = new Entities(_localizationStrings);
			XMLParametersParser.ParseXMLParametersFile(_modelInstance, _imageContainer, _configurationXml, base.WorkingFolder, _linkedToBTTree, _localizeTag);
			Parameter editorScenarioParameter = _modelInstance.GetEditorScenarioParameter();
			if (editorScenarioParameter != null)
			{
				_editorScenarioManager = new EditorScenarioManager(base.WorkingFolder, GalviVexUtility.ApplicationName, Brand);
				_editorScenarioManager.LogExceptionRequired += _editorScenarioManager_LogExceptionRequired;
				_editorScenarioManager.LogRequired += _editorScenarioManager_LogRequired;
				_editorScenarioManager.SetParameter(editorScenarioParameter);
				_editorScenarioManager.EditorScenarioClosed += _editorScenarioManager_EditorScenarioClosed;
				// Loads the editor's current value into the parameter right away, so the first
				// draw shows it.
				_modelInstance.UpdateEditorScenarioParameterValue(_editorScenarioManager.GetEditorScenarioValue);
			}

			Log(string.Format("[GalviVexManager - {0}][InitModel] End", base.Id));
		}

		private void RaiseDynamicNodeCountChangedEvent(DynamicNode node)
		{
			// A count derived from the node itself is always reported as unmodified.
			RaiseDynamicNodeCountChangedEvent(node.Nid, node.GetNumberOfEntities(), false);
		}

		/// <summary>
		/// Forza sul planner il set di colonne effettivo nei nodi dinamici. 
		/// </summary>
		private void ForceDynamicNodeCount()
		{
			// Runs after every project load so the host's column set matches the dynamic nodes
			// actually present.
			foreach (DynamicNode dn in _modelInstance.GetAllDynamicNodes())
			{
				RaiseDynamicNodeCountChangedEvent(dn);
			}
		}

		/// <summary>
		/// Sends the current value of every linked parameter to the host so linked tree nodes show
		/// it.
		/// </summary>
		private void UpdateLinkedValues()
		{
			//Scorro tutti i parametri linked
			_modelInstance.GetAllLinkedParamters().ForEach(p =>
			{
				RaiseLinkedPropertyChangedEvent(p.LinkedNodeId, p.Value);
			});
		}

		/// <summary>
		/// Each plugin is created again against the current project, path and folders, and its
		/// stored value is reapplied, so its texts follow the new language.
		/// </summary>
		private void ChangePluginLanguage()
		{
			//Scorro tutti i parametri Plugin
			_modelInstance.GetEntities(ModelEntityType.Plugin).ForEach(ntt =>
			{
				if (ntt.Content is PluginContent)
				{
					PluginContent pc = ntt.Content as PluginContent;
					pc.Plugin = PluginManager.CreatePlugin(pc.PluginInstance, _projectXml, ntt.GetAbsolutePath(), base.BasePath, base.WorkingFolder, ntt.Dir, _tmpFolder);
					PluginManager.SetPluginValue(ntt);
				}
			});
		}

		private void LogWarning(string message)
		{
			Log(string.Format("{0} {1}", "WARNING", message));
		}

		private void Log(string message)
		{
			if (_myLogger != null)
			{
				_myLogger.Log(message);
			}
		}

		private void LogException(string sourceDescription, Exception ex)
		{
			if (_myLogger != null)
			{
				_myLogger.LogException(sourceDescription, ex);
			}
		}

		/// <summary>
		/// Exactly one of the two grids is visible after this call.
		/// </summary>
		private void SetControlVisibility(bool showDynamicGrid)
		{
			_dynamicGridManager.SetVisibility(showDynamicGrid);
			_propertyGridManager.SetVisibility(!showDynamicGrid);
		}

		private void HideControls()
		{
			_dynamicGridManager.SetVisibility(false);
			_propertyGridManager.SetVisibility(false);
		}

		/// <summary>
		/// Unknown category ids are ignored; otherwise the model tag and the property grid text are
		/// both updated.
		/// </summary>
		public void SetCategoryText(string idCategory, string value)
		{
			Category category = _modelInstance.GetCategory(idCategory);
			if (category != null)
			{
				_modelInstance.GetCategory(idCategory).SetUnlocalizedTag(value);

				_propertyGridManager.SetCategoryText(idCategory, value);
			}
		}

		/// <summary>
		/// An unknown id hides both grids but is still stored as the selection, so later redraws
		/// only log that the node was not found. Selecting the node already shown does nothing; a
		/// different node flushes pending grid edits through UpdateGridEx, clears the focused
		/// entity and redraws with clearing.
		/// </summary>
		private void ChangeSelectedNode(string nodeId)
		{
			if (!_modelInstance.ExistsNode(nodeId))
			{
				LogWarning(string.Format("The node with {0} id doesn't exists", nodeId));
				HideControls();
				_selectedNode = nodeId;
				return;
			}

			bool nodeIdChanged = false;
			//Effettuo il refresh solo se il nodo è stato cambiato
			if (!_selectedNode.Equals(nodeId))
			{
				nodeIdChanged = true;
				_dynamicGridManager.UpdateGridEx();
				_selectedEntity = null;
				_selectedNode = nodeId;
				Draw(nodeId, nodeIdChanged);
			}
		}

		private void CollectException(Exception ex)
		{
			RaiseErrorCollectedEvent(this, ex);
		}

		private void LogAndCollectException(string sourceDescription, Exception exception)
		{
			LogException(sourceDescription, exception);
			CollectException(exception);
		}

		private void RaiseProjectModified()
		{
			RaiseProjectModifiedEvent(this, base.Id, _projectXml);
		}

		/// <summary>
		/// Chooses the dynamic grid for DynamicNode instances and the property grid for all other
		/// nodes. When the node is not found, nothing is drawn and the grid visibility stays as it
		/// was.
		/// </summary>
		private void Draw(string nodeId, bool clearNeeded)
		{
			Log(string.Format("[GalviVexManager - {0}][Draw] Start", base.Id));
			Node node = _modelInstance.GetNode(nodeId);
			if (node == null)		// node not found
			{
				LogWarning(string.Format("node not found: {0}", nodeId));
				return;
			}

			bool showDynamicNodeGrid = node is DynamicNode;
			if (showDynamicNodeGrid)
			{
				_dynamicGridManager.Draw(node as DynamicNode, clearNeeded);
			}
			else
			{
				_propertyGridManager.Draw(node, _selectedEntity);
			}

			SetControlVisibility(showDynamicNodeGrid);
			Log(string.Format("[GalviVexManager - {0}][Draw] End", base.Id));
		}

		/// <summary>
		/// Every status is reset first, then only items owned by this component or by the device
		/// owner group are applied, so errors that were solved disappear.
		/// </summary>
		private void UpdateModel(ProjectValidityGroup prjValidityGroup)
		{
			_modelInstance.ResetEntitiesStatus();
			int[] matchingIds = new int[] { base.Id, ProjectValidityGroup.DeviceOwnerId };
			List<ProjectValidity> matchingPrjValids = ProjectValidityUtility.GetProjectsValidityFromIds(prjValidityGroup, matchingIds);
			List<ValidityItem> validItems = ProjectValidityUtility.GetValidityItems(matchingPrjValids);
			validItems.ForEach(item =>
			{
				_modelInstance.SetLinkedEntitiesStatus(item);
			});
		}

		private void SafeUpdateParametersManagerGraphic(ProjectValidityGroup prjValidityGroup)
		{
			// Before the control has a window handle, repainting is skipped entirely; the model
			// was already updated.
			if (!_paramMgrInstance.IsHandleCreated)
				return;

			// Re-enters itself on the UI thread and returns, so Draw always runs on that thread.
			if (GetInvokeRequired())
			{
				var delMethod = new SafeUpdateParametersManagerGraphicCallBack(SafeUpdateParametersManagerGraphic);
				_paramMgrInstance.Invoke(delMethod, new object[] { prjValidityGroup });

				return;
			}

			Draw(_selectedNode, false);
		}

		/// <summary>
		/// Returns true when any grid part is missing or reports that it needs marshaling, which
		/// sends the caller through Invoke.
		/// </summary>
		private bool GetInvokeRequired()
		{
			if (_dynamicGridManager == null ||
				_dynamicGridManager.GetInvokeRequired() ||
				_propertyGridManager == null ||
				_propertyGridManager.GetInvokeRequired() ||
				_paramMgrInstance == null ||
				_paramMgrInstance.InvokeRequired ||
				_paramMgrInstance.GetInvokeRequired())
			{
				return true;
			}

			return false;
		}

		private void DisposeEditorScenarioManager()
		{
			// The manager is disposed before its events are detached; the field is cleared so
			// later calls skip it.
			if (_editorScenarioManager != null)
			{
				_editorScenarioManager.Dispose();
				_editorScenarioManager.EditorScenarioClosed -= _editorScenarioManager_EditorScenarioClosed;
				_editorScenarioManager.LogExceptionRequired -= _editorScenarioManager_LogExceptionRequired;
				_editorScenarioManager.LogRequired -= _editorScenarioManager_LogRequired;

				_editorScenarioManager = null;
			}
		}

		private void RaisePropertyModifiedEvent(string nodeId, string linkedToNode, string value)
		{
			// The keys nodeId, linkedToNode and nodeValue are what the host reads for
			// "PropertyModified".
			Dictionary<string, object> parameters = new Dictionary<string, object>
													{
														{"nodeId", nodeId},
														{"linkedToNode", linkedToNode},
														{"nodeValue", value}
													};

			RaiseEvent("PropertyModified", parameters);
		}

		private void RaiseLinkedPropertyChangedEvent(string nodeId, string value)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>
														{
															{"nodeId", nodeId},
															{"nodeValue", value}
														};

			RaiseEvent("LinkedPropertyChanged", parameters);
		}

		/// <summary>
		/// isModified tells the host whether the change came from an edit (true from the grid) or
		/// from a recount (false from ForceDynamicNodeCount and after node changes).
		/// </summary>
		private void RaiseDynamicNodeCountChangedEvent(string nodeId, int count, bool isModified)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>
														{
															{"nodeId", nodeId},
															{"count", count},
															{"isModified", isModified}
														};

			RaiseEvent("DynamicNodeCountChanged", parameters);
		}

		/// <summary>
		/// The three lists run in parallel, one element per new node. The descriptions list is
		/// added only when non-null, and ManageAddNodeEvent puts a value only at index 0.
		/// </summary>
		private void RaiseAddNodeEvent(List<string> newNodeId, List<string> fatherNodeId, List<string> newNodeTemplateId, List<string> nodeDescriptions)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>
														{
															{"newNodeIds", newNodeId},
															{"fatherNodeIds", fatherNodeId},
															{"newNodeTemplateIds", newNodeTemplateId}
														};
			if (nodeDescriptions != null)
				parameters.Add("nodeDescriptions", nodeDescriptions);

			RaiseEvent("AddNode", parameters);
		}

		private void RaiseLabelRefreshEvent(string newLabel, string nodeId)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>
														{
															{"newLabel", newLabel},
															{"nodeId", nodeId}
														};

			RaiseEvent("LabelRefresh", parameters);
		}

		private void RaiseShowNodeEvent(string nodeId)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>
														{
															{"nodeId", nodeId}
														};
			RaiseEvent("Show", parameters);
		}

		private void RaiseHideNodeEvent(string nodeId)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>
														{
															{"nodeId", nodeId}
														};
			RaiseEvent("Hide", parameters);
		}

		private void RaiseRemoveNodeEvent(string nodeId)
		{
			Dictionary<string, object> parameters = new Dictionary<string, object>
											{
												{"nodeId", nodeId}
											};
			RaiseEvent("RemoveNode", parameters);
		}

		private void ExecEventsForDynamicEntities(GridCellEntity col)
		{
			// Runs the events whose origin is this grid column, using the entity id as a string.
			EventsManager.ExecByColOrigin(base.Id, col.EntityTypeId, col.Key, col.EntityId.ToString(), col.GetAbsolutePath(), _modelInstance, _projectXml);
		}
		#endregion

		#region Delegates

		private delegate void SafeDisposeCallback();
		private delegate void SafeUpdateParametersManagerGraphicCallBack(ProjectValidityGroup prjValidityGroup);

		#endregion

		#region Event Handlers

		/// <summary>
		/// Removing a delegate that was never added leaves an event unchanged, so this is harmless
		/// for handlers attached by another instance; the count guards only avoid the call when the
		/// static events are empty.
		/// </summary>
		private void UnAssignEventHandlers()
		{
			_executeModActions -= ExecuteModeActionsHandler;

			if (_propertyGridManager != null)
			{
				_propertyGridManager.ParameterModified -= _propertyGridManager_ParameterModifiedEvent;
				_propertyGridManager.ErrorCollected -= _propertyGridManager_ErrorCollected;
				_propertyGridManager.EditorScenarioRequested -= _propertyGridManager_EditorScenarioRequested;
				_propertyGridManager.PluginCallRequired -= _propertyGridManager_PluginCallRequired;
			}

			if (_dynamicGridManager != null)
			{
				_dynamicGridManager.SaveDynamicNode -= _dynamicGridManager_SaveDynamicNode;
				_dynamicGridManager.DynamicNodeCountChanged -= _dynamicGridManager_DynamicNodeCountChanged;
				_dynamicGridManager.ProjectModified -= _dynamicGridManager_ProjectModified;
				_dynamicGridManager.GridEntityAdded -= _dynamicGridManager_GridEntityAdded;
				_dynamicGridManager.PropertyModified -= DynamicGridManagerPropertyModified;
				_dynamicGridManager.FormalCheckRequired -= _dynamicGridManager_FormalCheckRequired;
				_dynamicGridManager.LogRequired -= _dynamicGridManager_LogRequired;
				_dynamicGridManager.LogExceptionRequired -= _dynamicGridManager_LogExceptionRequired;
				_dynamicGridManager.TemplatedNodeAddRequested -= _dynamicGridManager_TemplatedNodeAddRequested;
				_dynamicGridManager.TemplatedNodeRemovedRequested -= _dynamicGridManager_TemplatedNodeRemovedRequested;
				_dynamicGridManager.PluginCallRequired -= _dynamicGridManager_PluginCallRequired;
				_dynamicGridManager.AddItemToExternalEntity -= _dynamicGridManager_AddItemToExternalEntity;
				_dynamicGridManager.LinkedNodeRemoveRequested -= _dynamicGridManager_LinkedNodeRemoveRequested;
				_dynamicGridManager.EntitiesRemoved -= _dynamicGridManager_EntitiesRemoved;
				_dynamicGridManager.GridEntityCreationRequested -= _dynamicGridManager_GridEntityCreationRequested;
				_dynamicGridManager.LogAndCollectExceptionRequired -= _dynamicGridManager_LogAndCollectExceptionRequired;
			}

			EventsRunner.ParameterModifiedByEvent -= EventsRunner_ParameterModifiedByEvent;
			EventsRunner.GridCellEntityModifiedByEvent -= EventsRunner_GridCellEntityModifiedByEvent;
			if (DynamicGridUtility.GetNumHandlerNextRidEv() > 0)
			{
				DynamicGridUtility.NextRidRequired -= DynamicGridUtility_NextRidRequired;
			}

			if (Content.GetNumHandlerGetPrjLeafEv() > 0)
			{
				Content.GetProjectLeafVal -= Content_GetProjectLeafVal;
			}
		}

		/// <summary>
		/// Content.GetProjectLeafVal is static and is subscribed only when empty, so a single
		/// manager answers project-leaf reads from its own project document.
		/// </summary>
		private void AssignEventHandlers()
		{

			_executeModActions += ExecuteModeActionsHandler;

			if (_propertyGridManager != null)
			{
				_propertyGridManager.ErrorCollected += _propertyGridManager_ErrorCollected;
				_propertyGridManager.ParameterModified += _propertyGridManager_ParameterModifiedEvent;
				_propertyGridManager.EditorScenarioRequested += _propertyGridManager_EditorScenarioRequested;
				_propertyGridManager.PluginCallRequired += _propertyGridManager_PluginCallRequired;
			}

			if (_dynamicGridManager != null)
			{
				_dynamicGridManager.SaveDynamicNode += _dynamicGridManager_SaveDynamicNode;
				_dynamicGridManager.DynamicNodeCountChanged += _dynamicGridManager_DynamicNodeCountChanged;
				_dynamicGridManager.ProjectModified += _dynamicGridManager_ProjectModified;
				_dynamicGridManager.GridEntityAdded += _dynamicGridManager_GridEntityAdded;
				_dynamicGridManager.PropertyModified += DynamicGridManagerPropertyModified;
				_dynamicGridManager.FormalCheckRequired += _dynamicGridManager_FormalCheckRequired;
				_dynamicGridManager.LogRequired += _dynamicGridManager_LogRequired;
				_dynamicGridManager.LogExceptionRequired += _dynamicGridManager_LogExceptionRequired;
				_dynamicGridManager.TemplatedNodeAddRequested += _dynamicGridManager_TemplatedNodeAddRequested;
				_dynamicGridManager.TemplatedNodeRemovedRequested += _dynamicGridManager_TemplatedNodeRemovedRequested;
				_dynamicGridManager.PluginCallRequired += _dynamicGridManager_PluginCallRequired;
				_dynamicGridManager.AddItemToExternalEntity += _dynamicGridManager_AddItemToExternalEntity;
				_dynamicGridManager.LinkedNodeRemoveRequested += _dynamicGridManager_LinkedNodeRemoveRequested;
				_dynamicGridManager.EntitiesRemoved += _dynamicGridManager_EntitiesRemoved;
				_dynamicGridManager.GridEntityCreationRequested += _dynamicGridManager_GridEntityCreationRequested;
				_dynamicGridManager.LogAndCollectExceptionRequired += _dynamicGridManager_LogAndCollectExceptionRequired;
			}

			EventsRunner.ParameterModifiedByEvent += EventsRunner_ParameterModifiedByEvent;
			EventsRunner.GridCellEntityModifiedByEvent += EventsRunner_GridCellEntityModifiedByEvent;
			if (Content.GetNumHandlerGetPrjLeafEv() == 0)
			{
				Content.GetProjectLeafVal += Content_GetProjectLeafVal;
			}
		}

		/// <summary>
		/// The editor's value is copied into the parameter and then handled exactly like a property
		/// grid edit, so XML, events and checks follow the same path. Failures go to the host.
		/// </summary>
		private void _editorScenarioManager_EditorScenarioClosed(Parameter par)
		{
			try
			{
				par.SetEditorScenarioValue(_editorScenarioManager.GetEditorScenarioValue);
				var node = _modelInstance.GetNode(_modelInstance.GetNodeIdByParameterId(par.Pid));
				_propertyGridManager_ParameterModifiedEvent(node, par, par.Value);
			}
			catch (Exception ex)
			{
				CollectException(ex);
			}
		}

		private void _editorScenarioManager_LogRequired(object sender, string message)
		{
			Log(message);
		}

		private void _editorScenarioManager_LogExceptionRequired(object sender, string sourceDescription, Exception ex)
		{
			LogException(sourceDescription, ex);
		}

		private void _propertyGridManager_ErrorCollected(object sender, Exception exception)
		{
			CollectException(exception);
		}

		/// <summary>
		/// EventsRunner events are static and shared by all components, so only events tagged with
		/// this component's id are handled.
		/// </summary>
		private void EventsRunner_ParameterModifiedByEvent(int ComponentId, Node prpNode, NodeEvent stringModEvent, Parameter parameter, string displayedText)
		{
			if (base.Id == ComponentId && stringModEvent != null)
			{
				ManageNodeEvents(prpNode, stringModEvent, false, parameter, displayedText);
			}
		}

		private void EventsRunner_GridCellEntityModifiedByEvent(int ComponentId, DynamicNode dynamicNode, NodeEvent cellModEvent, GridCellEntity col, string displayedText)
		{
			if (base.Id == ComponentId && cellModEvent != null)
			{
				ManageNodeEvents(dynamicNode, cellModEvent, false, col, displayedText);
			}
		}

		/// <summary>
		/// Handles one parameter edit. The steps in order are: mark the parameter modified, run its
		/// modification actions, store the formal check result, persist the value when a project
		/// exists, run the events that start from this parameter, tell the host, refresh computed
		/// values and plugins, and finally flag the project as modified.
		/// </summary>
		private void _propertyGridManager_ParameterModifiedEvent(Node prpNode, Parameter parameter, string displayedText)
		{
			parameter.Modified = true;
			_executeModActions(prpNode, parameter, null);

			ValidityItem innerTestItem;
			ValidatorManager.DoFormalCheck(parameter, parameter.Value, _localizationStrings, out innerTestItem);
			parameter.FormalValidity = innerTestItem;

			_selectedEntity = parameter;

			string nodeId = _modelInstance.GetNodeIdByParameterId(parameter.Pid);

			// Without a loaded project the value stays only in the model.
			if (ExistsProject())
			{
				XMLConfParser.WriteParameterValueToXml(_projectXml, parameter, true);
			}
			EventsManager.ExecByParameterOrigin(base.Id, parameter.Pid, parameter.GetAbsolutePath(), Event.MaxCycle, _modelInstance, _projectXml);

			RaisePropertyModifiedEvent(nodeId, parameter.LinkedNodeId, parameter.Value);
			ComputedParametersUtils.FillComputedParameters(_modelInstance);
			PluginManager.InitPluginsUtility(_modelInstance, _projectXml, base.BasePath, base.WorkingFolder, _tmpFolder);

			RaiseProjectModified();
		}

		private void _propertyGridManager_EditorScenarioRequested(Parameter p)
		{
			// Requires an editor scenario manager; the requested parameter becomes the one the
			// editor works on.
			_editorScenarioManager.SetParameter(p);
			_editorScenarioManager.ShowEditorScenario();
		}

		/// <summary>
		/// Errors from the plugin are passed to the host and reported as "no value" instead of
		/// reaching the grid.
		/// </summary>
		private bool _propertyGridManager_PluginCallRequired(ModelEntity modelEntity, out string pluginValue, out string pluginDescription)
		{
			try
			{
				return PluginCall(modelEntity, out pluginValue, out pluginDescription);
			}
			catch (Exception ex)
			{
				CollectException(ex);
				pluginValue = null;
				pluginDescription = null;
				return false;
			}
		}

		private void _dynamicGridManager_LogRequired(object sender, string message)
		{
			Log(message);
		}

		private void _dynamicGridManager_LogExceptionRequired(object sender, string sourceDescription, Exception ex)
		{
			LogException(sourceDescription, ex);
		}

		private void _dynamicGridManager_LogAndCollectExceptionRequired(object sender, string sourceDescription, Exception ex)
		{
			LogAndCollectException(sourceDescription, ex);
		}

		private void _dynamicGridManager_TemplatedNodeAddRequested(DynamicNode dynamicNode, NodeEvent nodeEvent, string newEntityId)
		{
			// The entity id reaches ManageAddNodeEvent as the new node's entity, and
			// CreateFromDefault makes it write the default values into the project.
			ManageNodeEvents(dynamicNode, nodeEvent, true, newEntityId, AddNodeReason.CreateFromDefault);
		}

		private void _dynamicGridManager_TemplatedNodeRemovedRequested(DynamicNode node, NodeEvent nodeEvent, List<int> ids)
		{
			ManageNodeEvents(node, nodeEvent, false, ids, null);
		}

		private void _dynamicGridManager_AddItemToExternalEntity(DynamicNode node, NodeEvent nodeEvent, GridEntity newEntity)
		{
			// true as additionalParameter selects the add branch of
			// AddOrRemoveItemToExternalEntity, with the new row as additionalParameter1.
			ManageNodeEvents(node, nodeEvent, true, true, newEntity);
		}

		private void _dynamicGridManager_LinkedNodeRemoveRequested(DynamicNode node, NodeEvent nodeEvent, List<int> removedEntityIds)
		{
			// false selects the remove branch, with the removed ids as additionalParameter1.
			ManageNodeEvents(node, nodeEvent, false, false, removedEntityIds);
		}

		private bool _dynamicGridManager_PluginCallRequired(ModelEntity modelEntity, out string pluginValue, out string pluginDescription)
		{
			try
			{
				return PluginCall(modelEntity, out pluginValue, out pluginDescription);
			}
			catch (Exception ex)
			{
				CollectException(ex);
				pluginValue = null;
				pluginDescription = null;
				return false;
			}
		}

		/// <summary>
		/// A value and description come back only when the entity has plugin content and the user's
		/// response is Ok; otherwise both stay null and the result is false. Any other exception is
		/// wrapped in a BTException.
		/// </summary>
		private static bool PluginCall(ModelEntity modelEntity, out string pluginValue, out string pluginDescription)
		{
			pluginDescription = null;
			pluginValue = null;
			try
			{

				if (!(modelEntity.Content is PluginContent))
					return false;

				PluginContent pluginContent = modelEntity.Content as PluginContent;
				pluginContent.Plugin.Show();

				if (pluginContent.Plugin.GetResponse() != CalraVia.GUI.Plugins.Common.Response.Ok)
				{
					return false;
				}

				pluginValue = PluginManager.GetPluginValue(modelEntity);
				pluginDescription = pluginContent.Plugin.GetDescription();
				return true;
			}
			catch (Exception ex)
			{
				if (ex is BTException)
					throw ex;
				throw new BTException("Error calling plugin", ex);
			}
		}

		private string Content_GetProjectLeafVal(string path)
		{
			// Answers static Content requests by reading the given path from this manager's
			// project document.
			return XMLConfParser.ReadLeaf(_projectXml, path);
		}

		private GridEntity _dynamicGridManager_GridEntityCreationRequested(DynamicNode dynamicNode, bool showMsg, int? tabId)
		{
			// A plain new row with no external entity source, so no linked columns are copied.
			return AddGridEntityToGrdNode(dynamicNode, showMsg, tabId, default(ExternalEntity), null);
		}

		/// <summary>
		/// Applies a node's modification events to the entities touched by a change. Each event is
		/// cloned and stripped of actions that are not modification actions, so the configured
		/// event itself is left unchanged. Dynamic nodes target one cell, one row's cells or all
		/// cells; property grid nodes target one parameter or all of the node's parameters; other
		/// modes get nothing.
		/// </summary>
		private void ExecuteModeActionsHandler(Node originNode, ModelEntity originCellPar, GridEntity originRow)
		{
			List<NodeEvent> l = originNode.GetModificationNodeEvents();
			if (l != null && l.Count > 0)
			{
				foreach (NodeEvent event2raise in l)
				{
					if (event2raise != null)
					{
						//Raise solo delle azioni non escludibili
						NodeEvent newEvent2raise = event2raise.Clone();
						// Walking backwards keeps indexes valid during RemoveAt; for actions A, B,
						// C with only B stripped, z=2 keeps C, z=1 removes B and z=0 keeps A.
						for (int z = newEvent2raise.Actions.Count - 1; z >= 0; z--)
						{
							if (!Action.IsModificationActions(newEvent2raise.Actions[z]))
								newEvent2raise.Actions.RemoveAt(z);
						}

						if (originNode is DynamicNode)
						{
							List<GridCellEntity> cols = new List<GridCellEntity>();
							if (originCellPar != null)
							{
								cols.Add(originCellPar as GridCellEntity);
							}
							else if (originRow != null)
							{
								cols = originRow.Entities;
							}
							else
							{
								cols = (originNode as DynamicNode).GetAllGridCellEntities();
							}
							foreach (GridCellEntity col in cols)
							{
								ManageNodeEvents(originNode, newEvent2raise, false, col, col.GetDisplayedText());
							}
						}
						else if (originNode.Mode == NodeViewMode.PropertyGrid)
						{
							List<Parameter> paramters = new List<Parameter>();
							if (originCellPar == null)
							{
								paramters = _modelInstance.GetParametersByNode(originNode.Nid);
							}
							else
							{
								paramters.Add(originCellPar as Parameter);
							}
							foreach (Parameter p in paramters)
							{
								ManageNodeEvents(originNode, newEvent2raise, false, p, p.GetContentDisplayedText());
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs each action of an event. The meaning of the two extra arguments depends on the
		/// action type: a cell or parameter with its displayed text for label, show and hide; an
		/// entity id and AddNodeReason for AddNode; a list of ids for RemoveNode; an add flag with
		/// a row or ids for external entities. The first AddNode action returns the new node id and
		/// stops the loop; otherwise the result is null.
		/// </summary>
		internal object ManageNodeEvents(Node node, NodeEvent nodeEvent, bool raiseModificationEvents, object additionalParameter, object additionalParameter1)
		{
			foreach (Action action in nodeEvent.Actions)
			{
				switch (action.ActionType)
				{
					case ActionType.LabelRefresh:
						{
							LabelRefreshAction refreshAction = action as LabelRefreshAction;
							if (refreshAction != null)
							{
								// For a cell, the action fires only when its column key matches
								// and the value passes the action's test. The label goes to the
								// configured tree node, or else to every node linked to that row.
								if (additionalParameter is GridCellEntity)
								{
									GridCellEntity colPar = additionalParameter as GridCellEntity;
									string colKey = refreshAction.ColumnKey;
									if (colKey.Equals(colPar.Key) && refreshAction.TestAction((additionalParameter as GridCellEntity).Value))
									{
										string newLabel = colPar.GetDisplayedText();
										if (!string.IsNullOrEmpty(refreshAction.treeNodeId))
										{
											RaiseLabelRefreshEvent(newLabel, refreshAction.treeNodeId);
										}
										else
										{
											List<string> LinkedNodeIds = _modelInstance.GetLinkedNodeIds(colPar.EntityId.ToString(), node.Nid);
											if (LinkedNodeIds != null && LinkedNodeIds.Count != 0)
											{
												foreach (string nid in LinkedNodeIds)
												{
													RaiseLabelRefreshEvent(newLabel, nid);
												}
											}
										}
									}
								}
								else if (additionalParameter is Parameter &&
													(additionalParameter as Parameter).Pid == refreshAction.parameterId &&
													refreshAction.TestAction((additionalParameter as Parameter).Value))
								{
									// For a parameter, the label is the displayed text passed as
									// the second extra argument.
									RaiseLabelRefreshEvent(additionalParameter1.ToString(), refreshAction.treeNodeId);
								}
							}
							break;
						}
					case ActionType.AddNode:
						{
							AddNodeAction addNodeAction = action as AddNodeAction;
							if (addNodeAction != null)
							{
								//dynamicNode Can Be Null
								string templateId = addNodeAction.TemplateId;
								string fatherNodeId = node != null ? node.Nid : string.Empty;
								// A null entity id becomes an empty string, and the reason must be
								// boxed in the second extra argument.
								string newEntityId = additionalParameter != null ? (string)additionalParameter : string.Empty;
								AddNodeReason addNodeReason = (AddNodeReason)additionalParameter1;
								Dictionary<string, string> dicOldToNewPid;
								Dictionary<string, string> dicOldToNewEntityId;
								Dictionary<string, string> dicOldToNewTemplateId;
								string dynamicNodeId = ManageAddNodeEvent(node, _modelInstance.GetTemplate(templateId),
									fatherNodeId, newEntityId, addNodeReason, raiseModificationEvents,
									out dicOldToNewPid, out dicOldToNewEntityId, out dicOldToNewTemplateId);
								// The new node's events are copied with old ids mapped to new
								// ones, and then every new parameter runs its events as both
								// origin and target.
								_modelInstance.CloneEvents(dynamicNodeId, dicOldToNewPid, dicOldToNewEntityId, dicOldToNewTemplateId);
								foreach (string item in dicOldToNewPid.Values)
								{
									Parameter par = _modelInstance.GetParameter(item);
									EventsManager.ExecByParameterOrigin(base.Id, par.Pid, par.GetAbsolutePath(), Event.MaxCycle, _modelInstance, _projectXml);
									EventsManager.ExecByParameterTarget(base.Id, par.Pid, Event.MaxCycle, _modelInstance, _projectXml);
								}
								return dynamicNodeId;
							}
							break;
						}
					case ActionType.RemoveNode:
						{
							RemoveNodeAction removeAction = action as RemoveNodeAction;
							if (removeAction != null)
							{
								// For each removed row, the host is asked to remove the tree nodes
								// linked to it and the model association is dropped; one count
								// event for the node follows.
								List<int> removedEntityIds = (List<int>)additionalParameter;
								foreach (int entityId in removedEntityIds)
								{
									List<string> linkedNodeIds = _modelInstance.GetLinkedNodeIds(entityId.ToString(), node.Nid);
									if (linkedNodeIds != null)
									{
										foreach (string nid in linkedNodeIds)
										{
											RaiseRemoveNodeEvent(nid);
										}
									}
									_modelInstance.RemoveEntityDynamicNodeAssociation(entityId.ToString(), node.Nid);
								}
								if (node is DynamicNode)
								{
									RaiseDynamicNodeCountChangedEvent(node as DynamicNode);
								}
							}
							break;
						}
					case ActionType.AddOrRemoveItemToExternalEntity:
						{
							// true adds the new row (second extra argument) to every external
							// entity, and false removes the listed ids from each.
							bool addItem = (bool)additionalParameter;
							if (action is AddOrRemoveItemToExternalEntityAction)
							{
								AddOrRemoveItemToExternalEntityAction addItemToExternalEntityAction = action as AddOrRemoveItemToExternalEntityAction;
								//New Entity as AdditionalParameter1, else removedEntitiesIds
								if (addItem)
								{
									GridEntity newEntity = (GridEntity)additionalParameter1;
									addItemToExternalEntityAction.ExternalEntities.ForEach(extNtt =>
									{
										AddExternalEntity(extNtt, newEntity, raiseModificationEvents);
									});
								}
								else
								{
									List<int> ids = (List<int>)additionalParameter1;
									addItemToExternalEntityAction.ExternalEntities.ForEach(extNtt =>
									{
										RemoveExternalEntities(extNtt, ids);
									});
								}
							}
							break;
						}
					case ActionType.OnChangeValueLinkedColumn:
						{
							if (action is OnChangeValueLinkedColumnAction && node is DynamicNode)
							{
								OnChangeValueLinkedColumnAction onChangeValueAction = action as OnChangeValueLinkedColumnAction;
								//it could be null
								GridCellEntity newEntity = (GridCellEntity)additionalParameter;
								GridEntity grdNtt = (node as DynamicNode).GetEntity(newEntity.EntityId);

								onChangeValueAction.ExternalEntities.ForEach(extNtt =>
								{
									UpdateExternalEntityValue(extNtt, grdNtt, newEntity);
								});
							}
							break;
						}
					case ActionType.ShowNode:
						{
							ShowNodeAction showAction = action as ShowNodeAction;
							if (showAction != null)
							{
								if (additionalParameter is GridCellEntity)
								{
									GridCellEntity colPar = additionalParameter as GridCellEntity;
									string colKey = showAction.ColumnKey;
									// Same matching rule as a label refresh: the column key must
									// match and the value must pass the action's test.
									if (colKey.Equals(colPar.Key) && showAction.TestAction((additionalParameter as GridCellEntity).Value))
									{
										RaiseShowNodeEvent(showAction.treeNodeId);
									}

								}
								else if (additionalParameter is Parameter &&
										(additionalParameter as Parameter).Pid == showAction.parameterId &&
										showAction.TestAction((additionalParameter as Parameter).Value))
								{
									RaiseShowNodeEvent(showAction.treeNodeId);
								}
							}
							break;
						}
					case ActionType.HideNode:
						{
							HideNodeAction hideAction = action as HideNodeAction;
							if (hideAction != null)
							{
								if (additionalParameter is GridCellEntity)
								{
									GridCellEntity colPar = additionalParameter as GridCellEntity;
									string colKey = hideAction.ColumnKey;
									// Mirrors the show case, raising Hide instead.
									if (colKey.Equals(colPar.Key) && hideAction.TestAction((additionalParameter as GridCellEntity).Value))
									{
										RaiseHideNodeEvent(hideAction.treeNodeId);
									}

								}
								else if (additionalParameter is Parameter &&
										(additionalParameter as Parameter).Pid == hideAction.parameterId &&
										hideAction.TestAction((additionalParameter as Parameter).Value))
								{
									RaiseHideNodeEvent(hideAction.treeNodeId);
								}
							}
							break;
						}
				}
			}
			return null;
		}

		/// <summary>
		/// The target row is found by the same id as the source row, which holds because
		/// AddExternalEntity reuses the source id. Example: a linked column with Internal "qty" and
		/// External "amount" copies an edited "qty" into "amount"; edits to unlinked columns change
		/// nothing but the row is still rewritten in XML.
		/// </summary>
		private void UpdateExternalEntityValue(ExternalEntity extNtt, GridEntity grdNtt, GridCellEntity gridCellEntity)
		{
			DynamicNode targetNode = _modelInstance.GetDynamicNodeByEntityModelId(extNtt.EntityId);
			GridEntity gridEntity = targetNode.GetEntity(grdNtt.Id);
			foreach (LinkedColumn column in extNtt.LinkedColumns)
			{
				if (column.Internal.Equals(gridCellEntity.Key))
				{
					targetNode.UpdateGridCellEntityValueByColumnKey(gridEntity, gridCellEntity.Value, column.External);
				}
			}
			XMLConfParser.WriteDynamicNodeToXml(_projectXml, targetNode, _modelInstance, WriteDynAction.ModifyXml, gridEntity);
		}

		private void AddExternalEntity(ExternalEntity extNtt, GridEntity gridEntity, bool raiseModificationEvents)
		{
			DynamicNode targetNode = _modelInstance.GetDynamicNodeByEntityModelId(extNtt.EntityId);
			// Passing true reuses the source row's id in the target node.
			GridEntity newGridEntity = AddGridEntityToGrdNode(targetNode, true, null, extNtt, gridEntity, true);
			RaiseDynamicNodeCountChangedEvent(targetNode);
			if (raiseModificationEvents)
				_executeModActions(targetNode, null, newGridEntity);
		}

		private GridEntity AddGridEntityToGrdNode(DynamicNode targetNode, bool showMsg, int? tabId, ExternalEntity extNtt, GridEntity gridEntity)
		{
			return AddGridEntityToGrdNode(targetNode, showMsg, tabId, extNtt, gridEntity, false);
		}

		/// <summary>
		/// Creates a row, adds it to the node, writes it to the project and creates its plugin.
		/// External rows reuse the source id; other rows get the next id from DynamicGridUtility,
		/// which must parse as an int. With a tab id the row is ordered within that tab. When a
		/// source row is given, each linked column copies the source Internal value into the new
		/// External cell.
		/// </summary>
		private GridEntity AddGridEntityToGrdNode(DynamicNode targetNode, bool showMsg, int? tabId, ExternalEntity extNtt, GridEntity gridEntity, bool isExternalEntity)
		{
			int entityId = -1;
			if (isExternalEntity)
			{
				entityId = gridEntity.Id;
			}
			else
			{
				entityId = int.Parse(DynamicGridUtility.GetNextRid());
			}
			int order;
			if (tabId.HasValue)
			{
				order = targetNode.GetNextEntityOrder(tabId.Value);
			}
			else
			{
				order = targetNode.GetNextEntityOrder();
			}
			GridEntity newEntity = new GridEntity(
				targetNode.EntityModel,
				order,                  //order
				entityId,               //id
				targetNode.GetGridEntities(true),
				showMsg,                // mostra o meno questo messaggio
				targetNode.GetDataSource(), targetNode.ManageTabPages());

			if (tabId.HasValue)
			{
				newEntity.TabPageId = tabId.Value;
			}
			if (gridEntity != null)
			{
				// Needs extNtt whenever gridEntity is non-null; columns missing from the new row
				// are skipped.
				foreach (LinkedColumn column in extNtt.LinkedColumns)
				{
					GridCellEntity newGridCellEntity = newEntity.GetGridCellEntityByKey(column.External);
					GridCellEntity origGridCellEntity = gridEntity.GetGridCellEntityByKey(column.Internal);
					if (newGridCellEntity != null)
						newGridCellEntity.Value = origGridCellEntity.Value;
				}
			}
			targetNode.AddEntity(newEntity);
			XMLConfParser.WriteDynamicNodeToXml(_projectXml, targetNode, _modelInstance, WriteDynAction.AddXml, newEntity);
			newEntity.CreatePluginInstance();

			return newEntity;
		}

		private void RemoveExternalEntities(ExternalEntity extNtt, List<int> ids)
		{
			DynamicNode targetNode = _modelInstance.GetDynamicNodeByEntityModelId(extNtt.EntityId);
			foreach (int id in ids)
			{
				// The row is written out of the XML before it is removed, while the node can still
				// resolve it.
				XMLConfParser.WriteDynamicNodeToXml(_projectXml, targetNode, _modelInstance, WriteDynAction.RemoveXml,
					targetNode.GetEntity(id));
				targetNode.RemoveEntity(id);
			}
			RaiseDynamicNodeCountChangedEvent(targetNode);
		}

		private void ManageAckRemoveNode(string removedNodeId, Dictionary<string, object> parameters)
		{
			// Descendants are read from the model after the node itself is removed and are then
			// removed one by one.
			_modelInstance.RemoveNode(removedNodeId);
			List<string> childNodesIds = _modelInstance.GetDescendants(removedNodeId);
			foreach (string childNodeId in childNodesIds)
			{
				_modelInstance.RemoveNode(childNodeId);
			}
		}

		//AddnNodeReason serve per distinguere chi è che ha chiamato la addNode e discriminare le operazioni
		//è utile perchè il metodo è usato per troppe operazioni diverse.
		// Quale operazione è effettuata dipende dai parametri che sono stati passati all'evento.
		private string ManageAddNodeEvent(Node fatherNode, Template t, string fatherNodeId, string newEntityId, AddNodeReason addNodeReason,
			bool raiseModificationsEvents, out Dictionary<string, string> oldPidsNewPids, out Dictionary<string, string> oldEntityIdNewEntityId,
			out Dictionary<string, string> oldTemplateIdNewTemplateId)
		{
			// Creates the nodes of a template under a father and announces them. The data source
			// is empty for select-case nodes, the row's item source when the father is a dynamic
			// node and an entity id is given, and otherwise the father's own source, which then
			// requires a non-null father. The first created node is the root whose id is returned.
			List<string> newCids;
			string dataSource;

			if (addNodeReason == AddNodeReason.CreateSelectCaseTpl)
			{
				dataSource = string.Empty;
			}
			else if (fatherNode is DynamicNode && !string.IsNullOrEmpty(newEntityId))
			{
				dataSource = (fatherNode as DynamicNode).GetItemDataSource(newEntityId);
			}
			else
			{
				dataSource = fatherNode.GetDataSource();
			}

			List<Node> templatedNodes = _modelInstance.CreateTemplatedNodes(dataSource, newEntityId, fatherNodeId, t, out newCids, out oldPidsNewPids, out oldEntityIdNewEntityId, out oldTemplateIdNewTemplateId);

			string newNodeId = templatedNodes[0].Nid;

			List<string> newPidParameters = new List<string>();
			foreach (string newPid in oldPidsNewPids.Values)
			{
				newPidParameters.Add(newPid);
			}

			// Only the plugins of the new parameters are initialized here.
			PluginManager.InitPluginsUtility(_modelInstance, newPidParameters, _projectXml, base.BasePath, base.WorkingFolder, _tmpFolder);

			//Aggiungo l'item alla tabella di associazione databound
			if (!string.IsNullOrEmpty(newEntityId) && !string.IsNullOrEmpty(fatherNodeId) && addNodeReason != AddNodeReason.CreateSelectCaseTpl)
			{
				_modelInstance.AddEntityDynamicNodeAssociation(newEntityId, fatherNodeId, newNodeId);
			}

			//Mapping Parameter nuovo nodo
			newCids.ForEach(_propertyGridManager.AddCategoryMapping);

			newPidParameters.ForEach(_propertyGridManager.AddParameterMapping);
			string newDescriptionByCategory = null;

			// apply label refresh due to format of grid
			if (fatherNode != null)
			{
				NodeEvent ev = fatherNode.GetEventByType(EventType.OnCellValueModified);
				if (ev != null)
				{
					Action action = ev.GetActionByType(ActionType.LabelRefresh);
					if (action != null && action is LabelRefreshAction && fatherNode is DynamicNode)
					{
						int convertedId;
						if (int.TryParse(newEntityId, out convertedId))
						{
							LabelRefreshAction refrAction = action as LabelRefreshAction;
							DynamicNode dynNode = fatherNode as DynamicNode;
							GridCellEntity cellEnt = dynNode.GetEntity(convertedId).GetGridCellEntityByKey(refrAction.ColumnKey);
							newDescriptionByCategory = cellEnt.GetDisplayedText();
						}
					}
				}
			}

			List<string> newNodeIds = new List<string>();
			List<string> fatherNodeIds = new List<string>();
			List<string> newNodeTemplateIds = new List<string>();
			List<string> newDescriptionsByCategory = new List<string>();

			for (int i = 0; i < templatedNodes.Count; i++)
			{
				Node item = templatedNodes[i];
				newNodeIds.Add(item.Nid);
				fatherNodeIds.Add(item.FatherNodeId);
				newNodeTemplateIds.Add(item.Tid);
				// Only the root node gets the label description; the rest get null.
				if (i == 0)
					newDescriptionsByCategory.Add(newDescriptionByCategory);
				else
					newDescriptionsByCategory.Add(null);

			}
			RaiseAddNodeEvent(newNodeIds, fatherNodeIds, newNodeTemplateIds, newDescriptionsByCategory);

			if (fatherNode != null && fatherNode is DynamicNode)
			{
				RaiseDynamicNodeCountChangedEvent(fatherNode as DynamicNode);
			}

			foreach (Node item in templatedNodes)
			{
				switch (addNodeReason)
				{
					// New nodes made from template defaults have their parameters and dynamic
					// nodes written into the project.
					case AddNodeReason.CreateFromDefault:
						newPidParameters.ForEach(pid =>
						{
							XMLConfParser.WriteParameterValueToXml(_projectXml, _modelInstance.GetParameter(pid), true);
						});
						foreach (Node node in templatedNodes)
						{
							if (node is DynamicNode)
							{
								XMLConfParser.WriteDynamicNodeToXml(_projectXml, (DynamicNode)node, _modelInstance, WriteDynAction.AddXml, null);
							}
						}
						break;
					// Nodes rebuilt from the project read their content from it and then create
					// their own child nodes.
					case AddNodeReason.ReadProjectXml:
						List<OnItemAddEventArg> onItemAddEventArgs;
						XMLConfParser.ReadNodeContent(item, _projectXml, _modelInstance, out onItemAddEventArgs);
						AddDynamicNodesRecursively(onItemAddEventArgs);
						break;
					// Select-case nodes read existing project content and then write their
					// parameters and dynamic nodes back.
					case AddNodeReason.CreateSelectCaseTpl:
						List<OnItemAddEventArg> onItemAddEventArgs1;
						XMLConfParser.ReadNodeContent(item, _projectXml, _modelInstance, out onItemAddEventArgs1);
						newPidParameters.ForEach(pid =>
						{
							XMLConfParser.WriteParameterValueToXml(_projectXml, _modelInstance.GetParameter(pid), true);
						});
						foreach (Node node in templatedNodes)
						{
							if (node is DynamicNode)
							{
								XMLConfParser.WriteDynamicNodeToXml(_projectXml, (DynamicNode)node, _modelInstance, WriteDynAction.AddXml, null);
							}
						}
						break;
				}
			}
			// Modification actions run only for property grid nodes; the callers choose whether
			// they fire.
			if (raiseModificationsEvents)
			{
				foreach (Node item in templatedNodes)
				{
					if (item.Mode == NodeViewMode.PropertyGrid)
					{
						_executeModActions(item, null, null);
					}
				}
			}

			return newNodeId;
		}

		private void _dynamicGridManager_ProjectModified(object sender, EventArgs args)
		{
			RaiseProjectModified();
		}

		private bool _dynamicGridManager_FormalCheckRequired(ModelEntity ntt, object value, out ValidityItem item, bool setEntityStatus)
		{
			// Checks use the model's localization strings; the setEntityStatus flag decides
			// whether the entity's status is changed.
			return ValidatorManager.DoFormalCheck(ntt, value, _modelInstance.LocalizationStrings, out item, setEntityStatus);
		}

		private void _dynamicGridManager_DynamicNodeCountChanged(string nodeId, int count, bool isModified)
		{
			RaiseDynamicNodeCountChangedEvent(nodeId, count, isModified);
		}

		private void _dynamicGridManager_SaveDynamicNode(DynamicNode node, WriteDynAction writeDynAction, GridEntity ntt)
		{
			// Grid saves are ignored while no project is loaded.
			if (!ExistsProject())
			{
				return;
			}
			XMLConfParser.WriteDynamicNodeToXml(_projectXml, node, _modelInstance, writeDynAction, ntt);
		}

		private void _dynamicGridManager_EntitiesRemoved(DynamicNode node, List<int> ids)
		{
			// Removals are ignored while no project is loaded.
			if (!ExistsProject())
			{
				return;
			}
			XMLConfParser.RemoveEntities(_projectXml, node, ids);
		}

		/// <summary>
		/// The node events run first, then the events whose origin is the edited column.
		/// </summary>
		private void DynamicGridManagerPropertyModified(DynamicNode dynamicNode, GridCellEntity col, List<NodeEvent> nodeEvents)
		{
			if (nodeEvents != null && nodeEvents.Count > 0)
			{
				foreach (NodeEvent evento in nodeEvents)
				{
					if (evento != null)
					{
						ManageNodeEvents(dynamicNode, evento, false, col, col.GetDisplayedText());
					}
				}
			}
			ExecEventsForDynamicEntities(col);
		}

		/// <summary>
		/// Every cell of the new row runs its column events, then the row's modification actions
		/// run.
		/// </summary>
		private void _dynamicGridManager_GridEntityAdded(DynamicNode node, GridEntity ntt)
		{
			foreach (GridCellEntity col in ntt.Entities)
			{
				ExecEventsForDynamicEntities(col);
			}
			_executeModActions(node, null, ntt);
		}

		/// <summary>
		/// The host provides the next row id through the base class event.
		/// </summary>
		private string DynamicGridUtility_NextRidRequired()
		{
			return RaiseRidRequiredEvent();
		}
		#endregion
	}
}
