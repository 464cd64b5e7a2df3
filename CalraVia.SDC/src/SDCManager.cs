/*
 * Reads the device's SDC XML into steps of columns, then, once InitComponents is called, builds
 * each column's components by reflection from the type names in that XML and shows them in a view.
 * The constructor only parses the XML, so hosts can subscribe to the events,
 * GetDataForControlEvent above all, before InitComponents creates and initialises components. Host
 * calls fan out over _components to the components that implement the matching interface.
 * Component events come back through private handlers that either forward to the host events or
 * pass the event on between linked components. Dispose unhooks and disposes everything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Xml;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Logging;
using CalraVia.Core.Resources;
using CalraVia.Core.SDCCore;
using CalraVia.Core.Validation.ProjectsValidity;
using CalraVia.GUI.Template.v2;
using CalraVia.SDC.Gui;
using CalraVia.SDC.Localization;
using CalraVia.SDC.Manager;
using CalraVia.SDC.Model;
using CalraVia.SDC.Utility;
using CalraVia.SdcComponent;
using CalraVia.SdcComponent.Interfaces;

namespace CalraVia.SDC
{
    /// <summary>
    /// The SDC of one device. It reads the device's SDC XML into steps of columns, creates the
    /// components the XML names, shows them in an SDCControl (one step at a time, with tabs or a
    /// wizard bar to move between steps) and passes the host's project, language, validation
    /// and data on to them; their events come back to the host through its own events.
    /// </summary>
    public class SDCManager
    {
        /// <summary>
        /// Steps in SDC XML order; each step's Index equals its position here.
        /// </summary>
        private readonly List<Step> _steps = new List<Step>();
        /// <summary>
        /// Every created component, step by step and column by column in XML order; most host calls
        /// fan out over this list in that order.
        /// </summary>
        private readonly List<SDCComponent> _components = new List<SDCComponent>();
        private readonly BTThemeParser _themeParser;
        private readonly string _brand;
        private readonly string _applicationName;
        private readonly string _basePath;
        private readonly bool _textId;
        private readonly int _logLevel;
        private readonly Logger _logger;
        private string _workingFolder;
        private string _language;
        /// <summary>
        /// Kept so that components created later still receive the strings set earlier.
        /// </summary>
        private List<string> _localizationStrings;
        private SDCStyle _style;
        private SDCView _view;
        /// <summary>
        /// The last project document handed over, read by Component_RidRequired to find the row ids
        /// already in use.
        /// </summary>
        private XmlDocument _projectXml;
        /// <summary>
        /// Highest row id handed out or seen so far; it only grows.
        /// </summary>
        private int _lastRid;

        /// <summary>
        /// Reads basePath\sdcXmlFileName; a width that is neither "Npx" nor "N%" throws a
        /// BTException.
        /// </summary>
        public SDCManager(BTThemeParser themeParser, string brand, string applicationName, string basePath, string workingFolder,
                          string sdcXmlFileName, TxtResourceManager deviceResourceManager, string language, bool textId, int logLevel,
                          Logger logger)
        {
            _themeParser = themeParser;
            _brand = brand;
            _applicationName = applicationName;
            _basePath = basePath;
            _workingFolder = workingFolder;
            _language = language;
            _textId = textId;
            _logLevel = logLevel;
            _logger = logger;
            // Static, so the theme parser is shared with everything else that uses SDCUtility.
            SDCUtility.Tp = themeParser;
            SetDictionaries(language, deviceResourceManager);
            ReadSdcXml(Path.Combine(basePath, sdcXmlFileName));
        }

        /// <summary>
        /// Raised for each error a component reports, with that component as sender.
        /// </summary>
        public event ErrorCollectedEventHandler ErrorCollected;
        public event ProjectModifiedEventHandler ProjectModified;
        public event TrySaveRequiredEventHandler TrySavingRequired;
        public event GetDataForControlEventHandler GetDataForControlEvent;
        public event EventHandler SdcClosed;

        /// <summary>
        /// The SDC's control for a Windows Forms window, built by InitComponents.
        /// </summary>
        public System.Windows.Forms.Control Sdc
        {
            // _view is null before InitComponents and after Dispose, so this property is only
            // usable between the two.
            get { return _view.Host; }
        }

        /// <summary>
        /// The localizator regular expressions, passed on to the ILocalizable components.
        /// </summary>
        public List<string> LocalizationStrings
        {
            // Stored and pushed to existing components; if set before InitComponents,
            // CreateComponent hands the stored value to each new ILocalizable component.
            set
            {
                _localizationStrings = value;
                foreach (ILocalizable component in _components.OfType<ILocalizable>())
                    component.SetLocalizationString(value);
            }
        }

        internal List<SDCComponent> Components
        {
            get { return _components; }
        }

        /// <summary>
        /// Creates the components and the SDC's control, and shows the first step.
        /// </summary>
        public void InitComponents()
        {
            // Components must exist before the view is built, since the view lays out the
            // components held by the columns.
            CreateComponents();
            _view = new SDCView(_style, _steps);
            _view.Sdc.Closed += Sdc_Closed;
            _view.GoToStep(0);
        }

        public IEnumerable<int> GetSDCComponentsId()
        {
            return _components.Select(component => component.Id);
        }

        public void GoToStep(int index)
        {
            _view.GoToStep(index);
        }

        public void ReDraw()
        {
            // Redraws every component, in the order of _components.
            _components.ForEach(component => component.Redraw());
        }

        public void SetWorkingFolder(string workingFolder)
        {
            _workingFolder = workingFolder;
            _components.ForEach(component => component.SetWorkingFolder(workingFolder));
        }

        public void SetProjectXml(XmlDocument projectXml, SetProjectXmlAction action)
        {
            HandOverProjectXml(projectXml, null, action);
        }

        /// <summary>
        /// The project changed by the component managerId: that component is refreshed with it.
        /// </summary>
        public void SetProjectXml(XmlDocument projectXml, int managerId, SetProjectXmlAction action)
        {
            HandOverProjectXml(projectXml, managerId, action);
        }

        public void ChangeLanguage(string language, TxtResourceManager deviceResourceManager)
        {
            // Dictionaries are replaced first, so components changing language already find the
            // new ones in Localize.
            _language = language;
            SetDictionaries(language, deviceResourceManager);
            foreach (ILanguageChangeable component in _components.OfType<ILanguageChangeable>())
                component.ChangeLanguage(language, deviceResourceManager);
        }

        /// <summary>
        /// Every component's leaf descriptions in one table; descriptions of the same leaf are
        /// joined.
        /// </summary>
        public Hashtable GetLeafDescriptionMapping()
        {
            Hashtable mapping = new Hashtable();
            // Merged in component order; MergeLeafDescriptionHashtable returns the table used for
            // the next component.
            foreach (IManageProject component in _components.OfType<IManageProject>())
                mapping = SDCUtility.MergeLeafDescriptionHashtable(mapping, component.GetLeafDescription());
            return mapping;
        }

        public List<ProjectValidity> GetCustomErrors()
        {
            // One entry per validation-managing component whose result is not null; components
            // returning null add nothing.
            return SDCUtility.GetComponentsThatManageValidation(_components)
                .Select(component => component.GetCustomErrors())
                .Where(errors => errors != null)
                .ToList();
        }

        public void ProjectValidated(ProjectValidityGroup projectValidityGroup)
        {
            foreach (IManageValidationResult component in SDCUtility.GetComponentsThatManageValidation(_components))
                component.ValidationPerformed(projectValidityGroup, true);
        }

        /// <summary>
        /// Shows the step of the first component that manages the item, and lets it show the item.
        /// </summary>
        public void ValidityItemDoubleClick(ValidityItem item)
        {
            foreach (IManageValidationResult component in SDCUtility.GetComponentsThatManageValidation(_components))
            {
                object nodeId;
                // nodeId is filled by the component but not used here.
                if (!component.DoesManageValidityItem(item, out nodeId))
                    continue;
                // The step is found by the column holding this component, and that step is shown
                // before the component gets the item, so it can act on its now visible control.
                GoToStep(_steps.First(step => step.Columns.Any(column => column.Components.Contains((SDCComponent)component))).Index);
                component.ValidityItemDoubleClicked(item);
                return;
            }
        }

        public void UpdateValues(Hashtable values)
        {
            // Components whose IsUpdatable returns false are skipped and never see the values.
            foreach (IUpdatable component in _components.OfType<IUpdatable>().Where(component => component.IsUpdatable()))
                component.Update(values, true);
        }

        public void SetGuiItemsStatus(List<GUIItemStatus> itemsStatus)
        {
            foreach (SDCComponent component in _components)
            {
                IFilterable filterable = component as IFilterable;
                // Filter is called only for filterable components, and only a true result triggers
                // a Redraw.
                if (filterable != null && filterable.IsFilterable() && filterable.Filter(itemsStatus))
                    component.Redraw();
            }
        }

        public void ExportCSV(string folder)
        {
            foreach (IExportCsv component in _components.OfType<IExportCsv>())
                component.ExportCSV(folder);
        }

        public void Set61KOSysAddress(string sysAddress)
        {
            foreach (IBabelFishManager component in _components.OfType<IBabelFishManager>())
                component.Set61KOSysAddress(sysAddress);
        }

        public void Reset61KOSysAddress()
        {
            foreach (IBabelFishManager component in _components.OfType<IBabelFishManager>())
                component.Reset61KOSysAddress();
        }

        /// <summary>
        /// Tells every component to give its nodes back their default style (no validity marks).
        /// </summary>
        public void ResetNodeStyleToDefault()
        {
            // Sent through the same ManageEvent entry point that linked components use, with an
            // empty parameter set.
            _components.ForEach(component => component.ManageEvent("ResetNodeStyleToDefault", new Dictionary<string, object>()));
        }

        public void Dispose()
        {
            // Handlers are removed before each Dispose so a disposing component cannot call back
            // into this manager.
            foreach (SDCComponent component in _components)
            {
                UnassignComponentEvents(component);
                component.Dispose();
            }
            // A second Dispose, or one before InitComponents, finds no components and a null _view
            // and does nothing.
            _components.Clear();
            if (_view != null)
            {
                _view.Sdc.Closed -= Sdc_Closed;
                _view.Dispose();
                _view = null;
            }
        }

        /// <summary>
        /// Creates and initialises the components of every step, in the order of the SDC XML.
        /// </summary>
        internal void CreateComponents()
        {
            // First pass: every component is created and placed in its column and in _components
            // before any of them is initialised.
            foreach (Column column in _steps.SelectMany(step => step.Columns))
            {
                foreach (SDCComponentConfiguration configuration in column.Configurations)
                {
                    SDCComponent component = CreateComponent(configuration);
                    column.Components.Add(component);
                    _components.Add(component);
                }
            }
            // Second pass: Init, then project data from the host. SetData runs only when
            // GetDataForControlEvent has a subscriber at this time; otherwise components get no
            // data.
            foreach (SDCComponent component in _components)
            {
                component.Init();
                IManageProject project = component as IManageProject;
                if (project != null && GetDataForControlEvent != null)
                    project.SetData(GetDataForControlEvent(component.Id));
            }
        }

        private void ReadSdcXml(string sdcXmlPath)
        {
            XmlDocument sdcXml = new XmlDocument();
            sdcXml.Load(sdcXmlPath);
            // The root's type attribute sets the style; SingleStep when it is missing or does not
            // parse.
            _style = ReadEnum(sdcXml.DocumentElement, SDCStyle.SingleStep);
            foreach (XmlElement stepElement in sdcXml.DocumentElement.SelectNodes(SDCConstants.SDC_XML_STEP))
            {
                // _steps.Count before the Add is the new step's position, so Index runs 0, 1, 2 in
                // XML order.
                Step step = new Step(_steps.Count, stepElement.GetAttribute(SDCConstants.SDC_XML_STEP_NAME));
                foreach (XmlElement columnElement in stepElement.SelectNodes(SDCConstants.SDC_XML_COLUMN))
                    step.Columns.Add(ReadColumn(columnElement));
                _steps.Add(step);
            }
        }

        private static Column ReadColumn(XmlElement columnElement)
        {
            Column column = new Column();
            column.Type = ReadEnum(columnElement, ColumnType.Normal);
            int width;
            column.WidthType = SDCUtility.GetWidthAndType(columnElement.GetAttribute(SDCConstants.SDC_XML_WIDTH), out width);
            column.Width = width;
            // MinSize and StartWidth are 0 when the attribute is missing or not an integer.
            column.MinSize = ReadInt(columnElement, SDCConstants.SDC_XML_MINSIZE);
            column.StartWidth = ReadInt(columnElement, SDCConstants.SDC_XML_STARTWIDTH);
            foreach (XmlElement componentElement in columnElement.SelectNodes(SDCConstants.SDC_XML_COMPONENT))
            {
                // Each component element's attributes become its configuration, keyed by attribute
                // name; the type attribute among them is read later by CreateComponent.
                column.Configurations.Add(new SDCComponentConfiguration(
                    componentElement.Attributes.Cast<XmlAttribute>().ToDictionary(attribute => attribute.Name, attribute => attribute.Value)));
            }
            return column;
        }

        /// <summary>
        /// The element's type attribute; fallback when it is missing or names no member.
        /// </summary>
        private static T ReadEnum<T>(XmlElement element, T fallback) where T : struct
        {
            T value;
            // Enum.TryParse here is case-sensitive, so "splitter" does not match Splitter and
            // gives the fallback.
            return Enum.TryParse(element.GetAttribute(SDCConstants.SDC_XML_TYPE), out value) ? value : fallback;
        }

        private static int ReadInt(XmlElement element, string attribute)
        {
            int value;
            // GetAttribute returns an empty string for a missing attribute, which fails TryParse
            // and gives 0.
            return int.TryParse(element.GetAttribute(attribute), out value) ? value : 0;
        }

        /// <summary>
        /// Creates the component of the type its type attribute names (assembly-qualified, e.g.
        /// "CalraVia.GalviVex.GalviVexManager, CalraVia.GalviVex") with the SDCComponent
        /// constructor, and gives it the SDC's custom properties and localization strings.
        /// </summary>
        private SDCComponent CreateComponent(SDCComponentConfiguration configuration)
        {
            string typeName = configuration.Attributes[SDCConstants.SDC_XML_TYPE];
            // Type.GetType needs the assembly-qualified name unless the type lives in this
            // assembly or mscorlib; null covers both a missing type and an unloadable one.
            Type type = Type.GetType(typeName);
            if (type == null || !typeof(SDCComponent).IsAssignableFrom(type))
                throw new BTException(string.Format(Localize.GetString("err.ComponentTypeNotFound"), typeName));
            SDCComponent component = null;
            try
            {
                // The arguments must match a constructor of the concrete type in this order; a
                // component without such a constructor makes CreateInstance throw
                // MissingMethodException, which is not caught here.
                component = (SDCComponent)Activator.CreateInstance(type, _applicationName, configuration, _language, _basePath,
                    _workingFolder, _textId, _themeParser, _logger, Localize.Master);
            }
            catch (TargetInvocationException ex)
            {
                // Rethrows the constructor's own exception with its original stack trace, so
                // callers see it rather than the reflection wrapper.
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
            SetCustomProperties(component);
            ILocalizable localizable = component as ILocalizable;
            if (localizable != null)
                localizable.SetLocalizationString(_localizationStrings);
            // Each handler added here is removed by UnassignComponentEvents in Dispose; the two
            // lists must stay in step.
            component.ErrorCollected += Component_ErrorCollected;
            component.ProjectModified += Component_ProjectModified;
            component.ComponentEvent += Component_ComponentEvent;
            component.RidRequired += Component_RidRequired;
            return component;
        }

        /// <summary>
        /// Sets each custom property that the component has, writable and of the value's type.
        /// </summary>
        private void SetCustomProperties(SDCComponent component)
        {
            // Debug mode is true for any log level above 0, e.g. 0 gives false and 2 gives true.
            Dictionary<string, object> values = new Dictionary<string, object>
            {
                { SDCConstants.sdcComponentCustomPropertyBrand, _brand },
                { SDCConstants.sdcComponentCustomPropertyTmpPath, Path.GetTempPath() },
                { SDCConstants.sdcComponentCustomPropertyDocumentFolder, Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments) },
                { SDCConstants.sdcComponentCustomPropertyDebugMode, _logLevel > 0 }
            };
            foreach (KeyValuePair<string, object> value in values)
            {
                // Looked up on the runtime type, so properties declared only by the concrete
                // component class are found; a missing or mismatched property is silently skipped.
                PropertyInfo property = component.GetType().GetProperty(value.Key);
                if (property != null && property.CanWrite && property.PropertyType.IsInstanceOfType(value.Value))
                    property.SetValue(component, value.Value, null);
            }
        }

        private void UnassignComponentEvents(SDCComponent component)
        {
            component.ErrorCollected -= Component_ErrorCollected;
            component.ProjectModified -= Component_ProjectModified;
            component.ComponentEvent -= Component_ComponentEvent;
            component.RidRequired -= Component_RidRequired;
        }

        /// <summary>
        /// Components take Init as OpenProjectAction (the project is opened) and any other action
        /// as it is. The component skipId, if any, already holds the document and is skipped.
        /// </summary>
        private void HandOverProjectXml(XmlDocument projectXml, int? onlyId, SetProjectXmlAction action)
        {
            // Stored even when only one component receives it, since row ids are counted from the
            // latest project.
            _projectXml = projectXml;
            // E.g. Init reaches the components as OpenProjectAction, while any other action such
            // as OpenProjectAction passes through unchanged.
            SetProjectXmlAction componentAction = action == SetProjectXmlAction.Init ? SetProjectXmlAction.OpenProjectAction : action;
            // With onlyId null every component receives the document; with an id, only components
            // with that Id receive it.
            foreach (SDCComponent component in _components.Where(component => onlyId == null || component.Id == onlyId))
            {
                IManageProject project = component as IManageProject;
                if (project != null)
                    project.SetProjectXml(projectXml, componentAction);
            }
        }

        private void SetDictionaries(string language, TxtResourceManager deviceResourceManager)
        {
            Localize.Master = deviceResourceManager;
            // Localize is static, so these dictionaries are shared by all code that uses it,
            // across manager instances.
            Localize.SdcResourceManager = SDCUtility.GetResourceManager(language);
            ((BTResourceManager)Localize.SdcResourceManager).TextID = _textId;
        }

        private static int? GetLinkedId(SDCComponent component)
        {
            ILinkable linkable = component as ILinkable;
            // Null for components that are not ILinkable; a null never equals an Id in the
            // comparisons that use this.
            return linkable == null ? null : linkable.GetLinkedComponentId();
        }

        private void Component_ErrorCollected(object sender, Exception exception)
        {
            if (ErrorCollected != null)
                ErrorCollected(sender, exception);
        }

        private void Component_ProjectModified(object sender, int managerId, XmlDocument projectXml)
        {
            if (ProjectModified != null)
                ProjectModified(sender, managerId, projectXml);
        }

        /// <summary>
        /// A component's event goes to the components linked to it and to the one it is linked to.
        /// </summary>
        private void Component_ComponentEvent(object sender, string eventType, Dictionary<string, object> parameters)
        {
            SDCComponent source = (SDCComponent)sender;
            // Iterates over a copy, so a ManageEvent handler that changes _components does not
            // break the loop.
            foreach (SDCComponent component in _components.ToList())
            {
                // Example: A (Id 1) and B (Id 3) are both linked to C (Id 2). An event from A
                // reaches C only; one from C reaches A and B; A and B never reach each other
                // directly.
                if (component != source && (GetLinkedId(component) == source.Id || GetLinkedId(source) == component.Id))
                    component.ManageEvent(eventType, parameters);
            }
        }

        /// <summary>
        /// A numeric row id above those of the project's items and those given before.
        /// </summary>
        private string Component_RidRequired()
        {
            // Every call rescans the project. Example: with used rids "3", "7" and "x", and
            // _lastRid at 5, "x" is skipped, 7 raises _lastRid to 7, and "8" is returned.
            foreach (string rid in SDCUtility.RetrieveUsedRids(_projectXml))
            {
                int used;
                if (int.TryParse(rid, out used) && used > _lastRid)
                    _lastRid = used;
            }
            // Incrementing after the scan keeps the new id above every numeric rid in the project
            // and every id returned earlier.
            _lastRid++;
            return _lastRid.ToString();
        }

        private void Sdc_Closed(object sender, EventArgs e)
        {
            // SdcClosed is raised only if it has subscribers and either no save handler is
            // attached or that handler returns true; with a false result the close is not
            // reported.
            if (SdcClosed != null && (TrySavingRequired == null || TrySavingRequired()))
                SdcClosed(this, e);
        }
    }
}
