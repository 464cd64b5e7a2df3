namespace calravia.WSConfig.Configurator.Resources.Languages {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("DMKSoftware.CodeGenerators.Tools.StronglyTypedResourceBuilderEx", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public sealed class Lang {
        /// <summary>
        /// Created lazily on first read of ResXResourceManager and then reused by every getter, so
        /// all lookups share one manager and its loaded resource sets.
        /// </summary>
        private static global::CalraVia.Core.Resources.ResXResourceManager _resXResourceManager;

        /// <summary>
        /// Culture for lookups and formatting. While it is null, lookups fall back to the calling
        /// thread's CurrentUICulture and formatting to the thread's CurrentCulture.
        /// </summary>
        private static global::System.Globalization.CultureInfo _resourceCulture;

        /// <summary>
        /// The private constructor keeps the class from being instantiated; every member is static.
        /// </summary>
        private Lang() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::CalraVia.Core.Resources.ResXResourceManager ResXResourceManager {
            get {
                // The check and the assignment are not locked, so two threads arriving first can
                // each build a manager. The last assignment wins, and either instance resolves the
                // same base name and assembly.
                if (object.ReferenceEquals(_resXResourceManager, null)) {
                    // The base name must match the namespace-qualified name of the embedded Lang
                    // resources. If the class or the resx file is renamed or moved without
                    // updating it, every getter fails at lookup time.
                    global::CalraVia.Core.Resources.ResXResourceManager temp = new global::CalraVia.Core.Resources.ResXResourceManager("calravia.WSConfig.Configurator.Resources.Languages.Lang", typeof(Lang).Assembly);
                    // The temporary is fully built before it is published to the field, so a
                    // reader never sees a half-initialised manager.
                    _resXResourceManager = temp;
                }
                return _resXResourceManager;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return _resourceCulture;
            }
            set {
                // Setting this affects every later getter and every *Format method at once. Set it
                // before forms read their texts, or labels already shown keep the previous
                // language. Setting null restores the thread's UI culture.
                _resourceCulture = value;
            }
        }

        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string alarmsForm_groupBox_text {
            get {
                // This getter and all the ones below pass _resourceCulture through unchanged. The
                // key string must match the resx entry name exactly, including its case. A key
                // missing from the chosen culture falls back to the neutral resources, and a key
                // missing there yields null.
                return ResXResourceManager.GetString("alarmsForm_groupBox_text", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string alarmsForm_help_text {
            get {
                return ResXResourceManager.GetString("alarmsForm_help_text", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string alarmsForm_label_camMode_text {
            get {
                return ResXResourceManager.GetString("alarmsForm_label_camMode_text", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string alarmsForm_label_number_text {
            get {
                return ResXResourceManager.GetString("alarmsForm_label_number_text", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to <span style="color: Blue; font-family: Verdana; font-size: 10pt; font-weight: bold;">Alarm zones ({0})</span>.
        /// </summary>
        public static string description_alarmZones {
            get {
                // The stored text holds HTML markup around a {0} placeholder. It is returned raw
                // here; description_alarmZonesFormat fills it in.
                return ResXResourceManager.GetString("description_alarmZones", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_appliance {
            get {
                return ResXResourceManager.GetString("description_appliance", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_automation {
            get {
                return ResXResourceManager.GetString("description_automation", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_cameras {
            get {
                return ResXResourceManager.GetString("description_cameras", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_controlUnitPrograms {
            get {
                return ResXResourceManager.GetString("description_controlUnitPrograms", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_controlUnitScenario {
            get {
                return ResXResourceManager.GetString("description_controlUnitScenario", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_controlUnitZones {
            get {
                return ResXResourceManager.GetString("description_controlUnitZones", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_detector {
            get {
                return ResXResourceManager.GetString("description_detector", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_lights {
            get {
                return ResXResourceManager.GetString("description_lights", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_scenarios {
            get {
                return ResXResourceManager.GetString("description_scenarios", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_tempControl {
            get {
                return ResXResourceManager.GetString("description_tempControl", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_zones {
            get {
                return ResXResourceManager.GetString("description_zones", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string err_corruptedProject {
            get {
                return ResXResourceManager.GetString("err_corruptedProject", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string err_internalError {
            get {
                // Plain lookup. The placeholder text is filled in by the caller, not here.
                return ResXResourceManager.GetString("err_internalError", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string err_noMoreFreeAddress {
            get {
                return ResXResourceManager.GetString("err_noMoreFreeAddress", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string err_noProjectInstance {
            get {
                return ResXResourceManager.GetString("err_noProjectInstance", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string err_thinConsistentProject {
            get {
                return ResXResourceManager.GetString("err_thinConsistentProject", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string err_unableToBuildNode {
            get {
                return ResXResourceManager.GetString("err_unableToBuildNode", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string err_unableToBuildTreeStructure {
            get {
                return ResXResourceManager.GetString("err_unableToBuildTreeStructure", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string err_unableToChangeValueNode {
            get {
                return ResXResourceManager.GetString("err_unableToChangeValueNode", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string err_unableToCheckNode {
            get {
                return ResXResourceManager.GetString("err_unableToCheckNode", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string err_unableToDrawNode {
            get {
                return ResXResourceManager.GetString("err_unableToDrawNode", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string err_unableToFillNode {
            get {
                return ResXResourceManager.GetString("err_unableToFillNode", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string err_unableToFindDefaultConf {
            get {
                return ResXResourceManager.GetString("err_unableToFindDefaultConf", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string err_unableToGenerateNode {
            get {
                return ResXResourceManager.GetString("err_unableToGenerateNode", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string err_unableToInitTreeStructure {
            get {
                return ResXResourceManager.GetString("err_unableToInitTreeStructure", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string err_unableToOpenProjectNotAlterated {
            get {
                return ResXResourceManager.GetString("err_unableToOpenProjectNotAlterated", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string err_unableToOpenProjectWrongSoft {
            get {
                // Holds a {0} placeholder. Use err_unableToOpenProjectWrongSoftFormat to fill it.
                return ResXResourceManager.GetString("err_unableToOpenProjectWrongSoft", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string err_unableToOpenProjectWrongVers {
            get {
                // Holds a {0} placeholder. Use err_unableToOpenProjectWrongVersFormat to fill it.
                return ResXResourceManager.GetString("err_unableToOpenProjectWrongVers", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string err_unableToSaveProject {
            get {
                return ResXResourceManager.GetString("err_unableToSaveProject", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string err_xmlResourcesNotValid {
            get {
                return ResXResourceManager.GetString("err_xmlResourcesNotValid", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_address {
            get {
                return ResXResourceManager.GetString("genericText_address", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_addressWith {
            get {
                return ResXResourceManager.GetString("genericText_addressWith", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_alarmZoneDesc {
            get {
                return ResXResourceManager.GetString("genericText_alarmZoneDesc", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_alarmZoneOmzDesc {
            get {
                return ResXResourceManager.GetString("genericText_alarmZoneOmzDesc", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_auxiliaryDesc {
            get {
                return ResXResourceManager.GetString("genericText_auxiliaryDesc", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_cancel {
            get {
                return ResXResourceManager.GetString("genericText_cancel", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_configuredCommands {
            get {
                return ResXResourceManager.GetString("genericText_configuredCommands", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_controlUnit4Zones {
            get {
                return ResXResourceManager.GetString("genericText_controlUnit4Zones", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_controlUnit99Zones {
            get {
                return ResXResourceManager.GetString("genericText_controlUnit99Zones", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_description {
            get {
                return ResXResourceManager.GetString("genericText_description", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_disabled {
            get {
                return ResXResourceManager.GetString("genericText_disabled", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_emergencyCall {
            get {
                return ResXResourceManager.GetString("genericText_emergencyCall", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_enabled {
            get {
                return ResXResourceManager.GetString("genericText_enabled", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_fire {
            get {
                return ResXResourceManager.GetString("genericText_fire", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_flood {
            get {
                return ResXResourceManager.GetString("genericText_flood", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_freezer {
            get {
                return ResXResourceManager.GetString("genericText_freezer", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_gazLeak {
            get {
                return ResXResourceManager.GetString("genericText_gazLeak", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_internalError {
            get {
                // The text starts with a {0} placeholder. genericText_internalErrorFormat supplies
                // it.
                return ResXResourceManager.GetString("genericText_internalError", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_message_descriptionNotValid {
            get {
                return ResXResourceManager.GetString("genericText_message_descriptionNotValid", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_min {
            get {
                return ResXResourceManager.GetString("genericText_min", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_no {
            get {
                return ResXResourceManager.GetString("genericText_no", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_noCommands {
            get {
                return ResXResourceManager.GetString("genericText_noCommands", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_notEnabled {
            get {
                return ResXResourceManager.GetString("genericText_notEnabled", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_number {
            get {
                return ResXResourceManager.GetString("genericText_number", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_numberWith {
            get {
                return ResXResourceManager.GetString("genericText_numberWith", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_off {
            get {
                return ResXResourceManager.GetString("genericText_off", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_ok {
            get {
                return ResXResourceManager.GetString("genericText_ok", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_on {
            get {
                return ResXResourceManager.GetString("genericText_on", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_openFrameScenarioDesc {
            get {
                return ResXResourceManager.GetString("genericText_openFrameScenarioDesc", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_page {
            get {
                return ResXResourceManager.GetString("genericText_page", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_parameters {
            get {
                return ResXResourceManager.GetString("genericText_parameters", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_privateRiser {
            get {
                return ResXResourceManager.GetString("genericText_privateRiser", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_projectNotSaved {
            get {
                return ResXResourceManager.GetString("genericText_projectNotSaved", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_publicRiser {
            get {
                return ResXResourceManager.GetString("genericText_publicRiser", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_sensorAddress {
            get {
                return ResXResourceManager.GetString("genericText_sensorAddress", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Tecnologia.
        /// </summary>
        public static string genericText_technicalGeneric {
            get {
                return ResXResourceManager.GetString("genericText_technicalGeneric", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to CalraVia Telerescue.
        /// </summary>
        public static string genericText_telerescue {
            get {
                return ResXResourceManager.GetString("genericText_telerescue", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Type.
        /// </summary>
        public static string genericText_type {
            get {
                return ResXResourceManager.GetString("genericText_type", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        public static string genericText_yes {
            get {
                return ResXResourceManager.GetString("genericText_yes", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_automation_commandType_caption {
            get {
                return ResXResourceManager.GetString("gridEx_automation_commandType_caption", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_automation_message_addressAlreadyUsedInLights {
            get {
                return ResXResourceManager.GetString("gridEx_automation_message_addressAlreadyUsedInLights", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_automation_type_list_index1 {
            get {
                return ResXResourceManager.GetString("gridEx_automation_type_list_index1", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_automation_type_list_index2 {
            get {
                return ResXResourceManager.GetString("gridEx_automation_type_list_index2", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_automation_type_list_index3 {
            get {
                return ResXResourceManager.GetString("gridEx_automation_type_list_index3", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_lights_blinking_caption {
            get {
                return ResXResourceManager.GetString("gridEx_lights_blinking_caption", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_lights_blinking_list {
            get {
                // Format template "{0} s". A unit value is filled in by
                // gridEx_lights_blinking_listFormat.
                return ResXResourceManager.GetString("gridEx_lights_blinking_list", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_lights_commandType_caption {
            get {
                return ResXResourceManager.GetString("gridEx_lights_commandType_caption", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_lights_dimmer_caption {
            get {
                return ResXResourceManager.GetString("gridEx_lights_dimmer_caption", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_lights_dimmer_list_index1 {
            get {
                return ResXResourceManager.GetString("gridEx_lights_dimmer_list_index1", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_lights_dimmer_list_index2 {
            get {
                return ResXResourceManager.GetString("gridEx_lights_dimmer_list_index2", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_lights_dimmer_list_min {
            get {
                // Format template "{0} min". For example, gridEx_lights_dimmer_list_minFormat(5)
                // gives "5 min".
                return ResXResourceManager.GetString("gridEx_lights_dimmer_list_min", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_lights_dimmer_list_sec {
            get {
                // Format template "{0} sec". For example, gridEx_lights_dimmer_list_secFormat(30)
                // gives "30 sec".
                return ResXResourceManager.GetString("gridEx_lights_dimmer_list_sec", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_lights_message_addressAlreadyUsedInAutomation {
            get {
                return ResXResourceManager.GetString("gridEx_lights_message_addressAlreadyUsedInAutomation", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_lights_message_cantSetBlinking {
            get {
                return ResXResourceManager.GetString("gridEx_lights_message_cantSetBlinking", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_lights_timing_caption {
            get {
                return ResXResourceManager.GetString("gridEx_lights_timing_caption", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_lights_type_list_index1 {
            get {
                return ResXResourceManager.GetString("gridEx_lights_type_list_index1", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_lights_type_list_index2 {
            get {
                return ResXResourceManager.GetString("gridEx_lights_type_list_index2", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_lights_type_list_index3 {
            get {
                return ResXResourceManager.GetString("gridEx_lights_type_list_index3", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_scenarios_number_groupBox_text {
            get {
                return ResXResourceManager.GetString("gridEx_scenarios_number_groupBox_text", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_scenarios_number_help_text {
            get {
                return ResXResourceManager.GetString("gridEx_scenarios_number_help_text", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_tempControl_commandType_caption {
            get {
                return ResXResourceManager.GetString("gridEx_tempControl_commandType_caption", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_tempControl_objectType_caption {
            get {
                return ResXResourceManager.GetString("gridEx_tempControl_objectType_caption", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_tempControl_objType_list_index1 {
            get {
                return ResXResourceManager.GetString("gridEx_tempControl_objType_list_index1", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_tempControl_objType_list_index2 {
            get {
                return ResXResourceManager.GetString("gridEx_tempControl_objType_list_index2", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_tempControl_objType_list_index3 {
            get {
                return ResXResourceManager.GetString("gridEx_tempControl_objType_list_index3", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_tempControl_objType_list_index4 {
            get {
                return ResXResourceManager.GetString("gridEx_tempControl_objType_list_index4", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_tempControl_objType_list_index5 {
            get {
                return ResXResourceManager.GetString("gridEx_tempControl_objType_list_index5", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_tempControl_objType_list_index6 {
            get {
                return ResXResourceManager.GetString("gridEx_tempControl_objType_list_index6", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_tempControl_type_list_index1 {
            get {
                return ResXResourceManager.GetString("gridEx_tempControl_type_list_index1", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_tempControl_type_list_index2 {
            get {
                return ResXResourceManager.GetString("gridEx_tempControl_type_list_index2", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_zones_address_groupBox_text {
            get {
                return ResXResourceManager.GetString("gridEx_zones_address_groupBox_text", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_zones_address_help_text {
            get {
                return ResXResourceManager.GetString("gridEx_zones_address_help_text", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_zones_fancoil_caption {
            get {
                return ResXResourceManager.GetString("gridEx_zones_fancoil_caption", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_zones_type_list_index1 {
            get {
                return ResXResourceManager.GetString("gridEx_zones_type_list_index1", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_zones_type_list_index2 {
            get {
                return ResXResourceManager.GetString("gridEx_zones_type_list_index2", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string gridEx_zones_type_list_index3 {
            get {
                return ResXResourceManager.GetString("gridEx_zones_type_list_index3", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string ipAddressRangeForm_groupBox_text {
            get {
                return ResXResourceManager.GetString("ipAddressRangeForm_groupBox_text", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string ipAddressRangeForm_help_text {
            get {
                return ResXResourceManager.GetString("ipAddressRangeForm_help_text", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a new Web page.
        /// </summary>
        public static string itemManager_addPage_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_addPage_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a new alarm zone into the project.
        /// </summary>
        public static string itemManager_alarm_add_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_alarm_add_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a new probe into the project.
        /// </summary>
        public static string itemManager_alarm_add2_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_alarm_add2_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string itemManager_answerMachine_add_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_answerMachine_add_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Constant string to be used as tooltip for answer machines removal.
        /// </summary>
        public static string itemManager_answerMachine_remove_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_answerMachine_remove_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Constant string to be used as tooltip for answer machines removal.
        /// </summary>
        public static string itemManager_answerMachine_removeAll_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_answerMachine_removeAll_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a new generic device.
        /// </summary>
        public static string itemManager_appliance_add_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_appliance_add_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string itemManager_appliance_remove_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_appliance_remove_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove all generic devices.
        /// </summary>
        public static string itemManager_appliance_removeAll_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_appliance_removeAll_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string itemManager_automation_add_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_automation_add_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string itemManager_automation_remove_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_automation_remove_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string itemManager_automation_removeAll_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_automation_removeAll_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a new camera into the project.
        /// </summary>
        public static string itemManager_camera_add_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_camera_add_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove selected camera.
        /// </summary>
        public static string itemManager_camera_remove_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_camera_remove_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove all camera.
        /// </summary>
        public static string itemManager_camera_removeAll_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_camera_removeAll_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a new control unit into the project.
        /// </summary>
        public static string itemManager_controlUnit_add_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_controlUnit_add_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add 4 control units into the project.
        /// </summary>
        public static string itemManager_controlUnit_add2_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_controlUnit_add2_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove selected control unit.
        /// </summary>
        public static string itemManager_controlUnit_remove_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_controlUnit_remove_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove all control units.
        /// </summary>
        public static string itemManager_controlUnit_removeAll_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_controlUnit_removeAll_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default parameters for ethernet card.
        /// </summary>
        public static string itemManager_ethernet_default_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_ethernet_default_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a new Web page.
        /// </summary>
        public static string itemManager_homePage_add_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_homePage_add_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a new new devices into the project.
        /// </summary>
        public static string itemManager_homePage_add2_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_homePage_add2_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove selected Web page.
        /// </summary>
        public static string itemManager_homePage_remove_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_homePage_remove_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove all Web pages.
        /// </summary>
        public static string itemManager_homePage_removeAll_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_homePage_removeAll_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a new light zone into the project.
        /// </summary>
        public static string itemManager_light_add_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_light_add_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove selected light zone.
        /// </summary>
        public static string itemManager_light_remove_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_light_remove_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove all light zone.
        /// </summary>
        public static string itemManager_light_removeAll_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_light_removeAll_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Constant string to be used as tooltip for moving down.
        /// </summary>
        public static string itemManager_moveDown_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_moveDown_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Constant string to be used as tooltip for moving up.
        /// </summary>
        public static string itemManager_moveUp_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_moveUp_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string itemManager_program_add_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_program_add_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Create a new program on the selected control unit
        /// </summary>
        public static string itemManager_program_add2_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_program_add2_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Delete a program from the selected control unit
        /// </summary>
        public static string itemManager_program_remove_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_program_remove_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Delete all the programs from the selected control unit
        /// </summary>
        public static string itemManager_program_removeAll_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_program_removeAll_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a new standard device.
        /// </summary>
        public static string itemManager_range_add_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_range_add_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove selected device.
        /// </summary>
        public static string itemManager_range_remove_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_range_remove_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove all standard device.
        /// </summary>
        public static string itemManager_range_removeAll_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_range_removeAll_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Constant string to be used as tooltip for removing.
        /// </summary>
        public static string itemManager_remove_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_remove_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Constant string to be used as tooltip for removing all.
        /// </summary>
        public static string itemManager_removeAll_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_removeAll_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove selected Web page.
        /// </summary>
        public static string itemManager_removePage_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_removePage_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Constant string to be used as tooltip for renaming the web page.
        /// </summary>
        public static string itemManager_renamePage_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_renamePage_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create a new scenario on the control unit.
        /// </summary>
        public static string itemManager_scenario_add_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_scenario_add_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Create a new scenario on the selected scenario page.
        /// </summary>
        public static string itemManager_scenario_add2_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_scenario_add2_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Remove a scenario from the selected scenario page.
        /// </summary>
        public static string itemManager_scenario_remove_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_scenario_remove_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Remove all scenarios from the selected scenario page.
        /// </summary>
        public static string itemManager_scenario_removeAll_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_scenario_removeAll_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Rename the selected scenario page.
        /// </summary>
        public static string itemManager_scenario_renamePage_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_scenario_renamePage_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a new temperature control.
        /// </summary>
        public static string itemManager_tempControl_add_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_tempControl_add_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove selected temperature control.
        /// </summary>
        public static string itemManager_tempControl_remove_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_tempControl_remove_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove all temperature control.
        /// </summary>
        public static string itemManager_tempControl_removeAll_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_tempControl_removeAll_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add a new zone into the project.
        /// </summary>
        public static string itemManager_zone_add_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_zone_add_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove selected zone.
        /// </summary>
        public static string itemManager_zone_remove_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_zone_remove_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove all zone.
        /// </summary>
        public static string itemManager_zone_removeAll_toolTip {
            get {
                return ResXResourceManager.GetString("itemManager_zone_removeAll_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Information about CalraVia configurator.
        /// </summary>
        public static string mainForm_caption_appInfo {
            get {
                return ResXResourceManager.GetString("mainForm_caption_appInfo", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_caption_arabic {
            get {
                return ResXResourceManager.GetString("mainForm_caption_arabic", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Croatian.
        /// </summary>
        public static string mainForm_caption_croatian {
            get {
                return ResXResourceManager.GetString("mainForm_caption_croatian", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download project into the control units.
        /// </summary>
        public static string mainForm_caption_download {
            get {
                return ResXResourceManager.GetString("mainForm_caption_download", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_caption_english {
            get {
                return ResXResourceManager.GetString("mainForm_caption_english", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exit from configurator.
        /// </summary>
        public static string mainForm_caption_exit {
            get {
                return ResXResourceManager.GetString("mainForm_caption_exit", _resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to File.
        /// </summary>
        public static string mainForm_caption_file {
            get {
                return ResXResourceManager.GetString("mainForm_caption_file", _resourceCulture);
            }
        }

        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_caption_flemish {
            get {
                return ResXResourceManager.GetString("mainForm_caption_flemish", _resourceCulture);
            }
        }

        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_caption_french {
            get {
                return ResXResourceManager.GetString("mainForm_caption_french", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_caption_german {
            get {
                return ResXResourceManager.GetString("mainForm_caption_german", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Greek.
        /// </summary>
        public static string mainForm_caption_greek {
            get {
                return ResXResourceManager.GetString("mainForm_caption_greek", _resourceCulture);
            }
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_caption_homepage {
            get {
                return ResXResourceManager.GetString("mainForm_caption_homepage", _resourceCulture);
            }
        }

        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_caption_hungarian {
            get {
                return ResXResourceManager.GetString("mainForm_caption_hungarian", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Information.
        /// </summary>
        public static string mainForm_caption_info {
            get {
                return ResXResourceManager.GetString("mainForm_caption_info", _resourceCulture);
            }
        }

        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_caption_italian {
            get {
                return ResXResourceManager.GetString("mainForm_caption_italian", _resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Language.
        /// </summary>
        public static string mainForm_caption_language {
            get {
                return ResXResourceManager.GetString("mainForm_caption_language", _resourceCulture);
            }
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_caption_new {
            get {
                return ResXResourceManager.GetString("mainForm_caption_new", _resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Open.
        /// </summary>
        public static string mainForm_caption_open {
            get {
                return ResXResourceManager.GetString("mainForm_caption_open", _resourceCulture);
            }
        }

        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_caption_polish {
            get {
                return ResXResourceManager.GetString("mainForm_caption_polish", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Portuguese.
        /// </summary>
        public static string mainForm_caption_portuguese {
            get {
                return ResXResourceManager.GetString("mainForm_caption_portuguese", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Info.
        /// </summary>
        public static string mainForm_caption_requestInfo {
            get {
                return ResXResourceManager.GetString("mainForm_caption_requestInfo", _resourceCulture);
            }
        }

        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_caption_russian {
            get {
                return ResXResourceManager.GetString("mainForm_caption_russian", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Save.
        /// </summary>
        public static string mainForm_caption_save {
            get {
                return ResXResourceManager.GetString("mainForm_caption_save", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Save as....
        /// </summary>
        public static string mainForm_caption_saveAs {
            get {
                return ResXResourceManager.GetString("mainForm_caption_saveAs", _resourceCulture);
            }
        }

        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_caption_simplifiedChinese {
            get {
                return ResXResourceManager.GetString("mainForm_caption_simplifiedChinese", _resourceCulture);
            }
        }

        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_caption_slovenian {
            get {
                return ResXResourceManager.GetString("mainForm_caption_slovenian", _resourceCulture);
            }
        }

        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_caption_spanish {
            get {
                return ResXResourceManager.GetString("mainForm_caption_spanish", _resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Show supported controller versions.
        /// </summary>
        public static string mainForm_caption_supportedVersionForm {
            get {
                return ResXResourceManager.GetString("mainForm_caption_supportedVersionForm", _resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tools.
        /// </summary>
        public static string mainForm_caption_tools {
            get {
                return ResXResourceManager.GetString("mainForm_caption_tools", _resourceCulture);
            }
        }

        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_caption_traditionalChinese {
            get {
                return ResXResourceManager.GetString("mainForm_caption_traditionalChinese", _resourceCulture);
            }
        }

        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_caption_turkish {
            get {
                return ResXResourceManager.GetString("mainForm_caption_turkish", _resourceCulture);
            }
        }

        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_caption_updateFrw {
            get {
                return ResXResourceManager.GetString("mainForm_caption_updateFrw", _resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Upload project from the control units.
        /// </summary>
        public static string mainForm_caption_upload {
            get {
                return ResXResourceManager.GetString("mainForm_caption_upload", _resourceCulture);
            }
        }

        /// <summary>
        ///   I valori non sono tutti unici, si prega di specificarli come univoci.
        /// </summary>
        public static string mainForm_message_addressAlreadyUsed {
            get {
                return ResXResourceManager.GetString("mainForm_message_addressAlreadyUsed", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_message_cantChangeZone {
            get {
                return ResXResourceManager.GetString("mainForm_message_cantChangeZone", _resourceCulture);
            }
        }

        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_message_confirmCancel {
            get {
                return ResXResourceManager.GetString("mainForm_message_confirmCancel", _resourceCulture);
            }
        }

        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_message_confirmDwdMessage {
            get {
                return ResXResourceManager.GetString("mainForm_message_confirmDwdMessage", _resourceCulture);
            }
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_message_confirmSave {
            get {
                return ResXResourceManager.GetString("mainForm_message_confirmSave", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to All indexes are used.
        /// </summary>
        public static string mainForm_message_everyAddressUsed {
            get {
                return ResXResourceManager.GetString("mainForm_message_everyAddressUsed", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_message_fileDoesntExist {
            get {
                return ResXResourceManager.GetString("mainForm_message_fileDoesntExist", _resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Some messages are not unique. Please specify unique messages.
        /// </summary>
        public static string mainForm_message_messageAlreadyUsed {
            get {
                return ResXResourceManager.GetString("mainForm_message_messageAlreadyUsed", _resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Project data are wrong! 
        ///Please correct these errors.
        /// </summary>
        public static string mainForm_message_projectNotValid {
            get {
                return ResXResourceManager.GetString("mainForm_message_projectNotValid", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_saveFileDialog_filter {
            get {
                return ResXResourceManager.GetString("mainForm_saveFileDialog_filter", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string manageOpenForm_device_add_toolTip {
            get {
                return ResXResourceManager.GetString("manageOpenForm_device_add_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string manageOpenForm_device_edit_toolTip {
            get {
                return ResXResourceManager.GetString("manageOpenForm_device_edit_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string manageOpenForm_device_remove_toolTip {
            get {
                return ResXResourceManager.GetString("manageOpenForm_device_remove_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string manageOpenForm_device_removeAll_toolTip {
            get {
                return ResXResourceManager.GetString("manageOpenForm_device_removeAll_toolTip", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string manageOpenForm_device_wizAdd_toolTip {
            get {
                return ResXResourceManager.GetString("manageOpenForm_device_wizAdd_toolTip", _resourceCulture);
            }
        }

        /// <summary>
        /// Cerca una stringa localizzata simile a Controllo Aperture.
        /// </summary>
        public static string manageOpenForm_groupBox_text {
            get {
                return ResXResourceManager.GetString("manageOpenForm_groupBox_text", _resourceCulture);
            }
        }

        /// <summary>
        /// Cerca una stringa localizzata simile a Con questa pagina si effettua la gestione del controllo delle aperture.
        /// </summary>
        public static string manageOpenForm_help_text {
            get {
                return ResXResourceManager.GetString("manageOpenForm_help_text", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Close the window?
        /// </summary>
        public static string manageOpenForm_message_confirmCancel {
            get {
                return ResXResourceManager.GetString("manageOpenForm_message_confirmCancel", _resourceCulture);
            }
        }

        /// <summary>
        /// Cerca una stringa localizzata simile a Il dispositivo selezionato risulta essere già presente come apertura, siete pregati di sceglierne uno differente.
        /// </summary>
        public static string manageOpenForm_message_openAlreadyPresent {
            get {
                return ResXResourceManager.GetString("manageOpenForm_message_openAlreadyPresent", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string messageForm_button_new {
            get {
                return ResXResourceManager.GetString("messageForm_button_new", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string messageForm_button_play {
            get {
                return ResXResourceManager.GetString("messageForm_button_play", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string messageForm_button_record {
            get {
                return ResXResourceManager.GetString("messageForm_button_record", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string messageForm_button_remove {
            get {
                return ResXResourceManager.GetString("messageForm_button_remove", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string messageForm_button_stop {
            get {
                return ResXResourceManager.GetString("messageForm_button_stop", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string messageForm_groupBox_text {
            get {
                return ResXResourceManager.GetString("messageForm_groupBox_text", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string messageForm_help_text {
            get {
                return ResXResourceManager.GetString("messageForm_help_text", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string newProjectForm_groupBox_text {
            get {
                return ResXResourceManager.GetString("newProjectForm_groupBox_text", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string newProjectForm_help_text {
            get {
                return ResXResourceManager.GetString("newProjectForm_help_text", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string openForm_groupBox_text {
            get {
                return ResXResourceManager.GetString("openForm_groupBox_text", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string openForm_help_text {
            get {
                return ResXResourceManager.GetString("openForm_help_text", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string openForm_label_open_text {
            get {
                return ResXResourceManager.GetString("openForm_label_open_text", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string pageNameForm_groupBox_text {
            get {
                return ResXResourceManager.GetString("pageNameForm_groupBox_text", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string pageNameForm_help_text {
            get {
                return ResXResourceManager.GetString("pageNameForm_help_text", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string pageNameForm_ufm_groupBox_text {
            get {
                return ResXResourceManager.GetString("pageNameForm_ufm_groupBox_text", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string pageNameForm_ufm_help_text {
            get {
                return ResXResourceManager.GetString("pageNameForm_ufm_help_text", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string progressForm_pleaseWait {
            get {
                return ResXResourceManager.GetString("progressForm_pleaseWait", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string protocolOp_Dwn {
            get {
                return ResXResourceManager.GetString("protocolOp_Dwn", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string protocolOp_ReqDeviceInfo {
            get {
                return ResXResourceManager.GetString("protocolOp_ReqDeviceInfo", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string protocolOp_UpdFw {
            get {
                return ResXResourceManager.GetString("protocolOp_UpdFw", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string protocolOp_Upl {
            get {
                return ResXResourceManager.GetString("protocolOp_Upl", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Ricerca una stringa localizzata simile a Indirizzo assoluto all&apos;interno del server web.
        /// </summary>
        public static string prpGrid_address_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_address_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_address_internalUnit_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_address_internalUnit_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_address_internalUnit_title {
            get {
                return ResXResourceManager.GetString("prpGrid_address_internalUnit_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_address_value_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_address_value_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Current {0} description. It must be unique inside the project.
        /// </summary>
        public static string prpGrid_appliances_description_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_appliances_description_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_appliances_description_title {
            get {
                return ResXResourceManager.GetString("prpGrid_appliances_description_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to General {0} parameters.
        /// </summary>
        public static string prpGrid_appliances_header {
            get {
                return ResXResourceManager.GetString("prpGrid_appliances_header", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_authentication_adminLogin_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_authentication_adminLogin_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Admin profile login.
        /// </summary>
        public static string prpGrid_authentication_adminLogin_title {
            get {
                return ResXResourceManager.GetString("prpGrid_authentication_adminLogin_title", _resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Password to access to the configurator with the administrator profile (on a web, user name is: admin).
        /// </summary>
        public static string prpGrid_authentication_adminPassword_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_authentication_adminPassword_comment", _resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Admin password.
        /// </summary>
        public static string prpGrid_authentication_adminPassword_title {
            get {
                return ResXResourceManager.GetString("prpGrid_authentication_adminPassword_title", _resourceCulture);
            }
        }

        /// <summary>
        /// Cerca una stringa localizzata simile a Accesso web senza digitazione user/pwd.
        /// </summary>
        public static string prpGrid_authentication_automatic_header {
            get {
                return ResXResourceManager.GetString("prpGrid_authentication_automatic_header", _resourceCulture);
            }
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_authentication_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_authentication_comment", _resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Password to access to web pages, with read-only level.
        /// </summary>
        public static string prpGrid_authentication_openPwd_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_authentication_openPwd_comment", _resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Web open password.
        /// </summary>
        public static string prpGrid_authentication_openPwd_title {
            get {
                return ResXResourceManager.GetString("prpGrid_authentication_openPwd_title", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Enable the web Service for remote viewing of the cameras.
        /// </summary>
        public static string prpGrid_authentication_safeCameras_enabling_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_authentication_safeCameras_enabling_comment", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Enabling.
        /// </summary>
        public static string prpGrid_authentication_safeCameras_enabling_title {
            get {
                return ResXResourceManager.GetString("prpGrid_authentication_safeCameras_enabling_title", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Security in access to cameras.
        /// </summary>
        public static string prpGrid_authentication_safeCameras_header {
            get {
                return ResXResourceManager.GetString("prpGrid_authentication_safeCameras_header", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Password to access to cameras window (view only the cameras view).
        /// </summary>
        public static string prpGrid_authentication_safeCameras_password_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_authentication_safeCameras_password_comment", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Web password.
        /// </summary>
        public static string prpGrid_authentication_safeCameras_password_title {
            get {
                return ResXResourceManager.GetString("prpGrid_authentication_safeCameras_password_title", _resourceCulture);
            }
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_authentication_userLogin_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_authentication_userLogin_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_authentication_userLogin_title {
            get {
                return ResXResourceManager.GetString("prpGrid_authentication_userLogin_title", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Password to access to the configurator with the user profile (on a web, user name is: user).
        /// </summary>
        public static string prpGrid_authentication_userPassword_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_authentication_userPassword_comment", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to User password.
        /// </summary>
        public static string prpGrid_authentication_userPassword_title {
            get {
                return ResXResourceManager.GetString("prpGrid_authentication_userPassword_title", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Security in access to web pages.
        /// </summary>
        public static string prpGrid_authentication_webUsers_header {
            get {
                return ResXResourceManager.GetString("prpGrid_authentication_webUsers_header", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Ricerca una stringa localizzata simile a Indirizzo BUS del dispositivo.
        /// </summary>
        public static string prpGrid_cameras_address_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_cameras_address_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_cameras_address_title {
            get {
                return ResXResourceManager.GetString("prpGrid_cameras_address_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Brightness.
        /// </summary>
        public static string prpGrid_cameras_brightness_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_cameras_brightness_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Brightness.
        /// </summary>
        public static string prpGrid_cameras_brightness_title {
            get {
                return ResXResourceManager.GetString("prpGrid_cameras_brightness_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_cameras_color_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_cameras_color_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_cameras_color_title {
            get {
                return ResXResourceManager.GetString("prpGrid_cameras_color_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Contrast.
        /// </summary>
        public static string prpGrid_cameras_contrast_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_cameras_contrast_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Contrast.
        /// </summary>
        public static string prpGrid_cameras_contrast_title {
            get {
                return ResXResourceManager.GetString("prpGrid_cameras_contrast_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Current camera description. It must be unique inside the project.
        /// </summary>
        public static string prpGrid_cameras_description_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_cameras_description_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Description.
        /// </summary>
        public static string prpGrid_cameras_description_title {
            get {
                return ResXResourceManager.GetString("prpGrid_cameras_description_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Camera general parameters.
        /// </summary>
        public static string prpGrid_cameras_header {
            get {
                return ResXResourceManager.GetString("prpGrid_cameras_header", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Ricerca una stringa localizzata simile a Livello audio dell&apos;elettroserratura.
        /// </summary>
        public static string prpGrid_cameras_level_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_cameras_level_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_cameras_level_title {
            get {
                return ResXResourceManager.GetString("prpGrid_cameras_level_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Ricerca una stringa localizzata simile a Consente di aprire la porta del controllore accessi dalla vidisITP.
        /// </summary>
        public static string prpGrid_cameras_openGate_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_cameras_openGate_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_cameras_openGate_title {
            get {
                return ResXResourceManager.GetString("prpGrid_cameras_openGate_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Ricerca una stringa localizzata simile a Configura la qualità video che verrà presentata all&apos;utente finale.
        /// </summary>
        public static string prpGrid_cameras_quality_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_cameras_quality_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_cameras_quality_title {
            get {
                return ResXResourceManager.GetString("prpGrid_cameras_quality_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Ricerca una stringa localizzata simile a Configura il tempo in cui rimarrà accesa l&apos;illuminazione delle scale.
        /// </summary>
        public static string prpGrid_cameras_staircaseLight_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_cameras_staircaseLight_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_cameras_staircaseLight_title {
            get {
                return ResXResourceManager.GetString("prpGrid_cameras_staircaseLight_title", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to gateway clock setting.
        /// </summary>
        public static string prpGrid_clock_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_clock_comment", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Clock frequency in case of synchronization with BUS clock set is selected.
        /// </summary>
        public static string prpGrid_clock_frequence_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_clock_frequence_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to disabled.
        /// </summary>
        public static string prpGrid_clock_frequence_list_index0 {
            get {
                // Entries list_index0 to list_index4 are read by position. Their order must stay
                // aligned with the values the clock frequency property maps them to.
                return ResXResourceManager.GetString("prpGrid_clock_frequence_list_index0", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to 8 seconds.
        /// </summary>
        public static string prpGrid_clock_frequence_list_index1 {
            get {
                return ResXResourceManager.GetString("prpGrid_clock_frequence_list_index1", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 15 minutes.
        /// </summary>
        public static string prpGrid_clock_frequence_list_index2 {
            get {
                return ResXResourceManager.GetString("prpGrid_clock_frequence_list_index2", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 30 minutes.
        /// </summary>
        public static string prpGrid_clock_frequence_list_index3 {
            get {
                return ResXResourceManager.GetString("prpGrid_clock_frequence_list_index3", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to 60 minutes.
        /// </summary>
        public static string prpGrid_clock_frequence_list_index4 {
            get {
                return ResXResourceManager.GetString("prpGrid_clock_frequence_list_index4", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Clock frequency.
        /// </summary>
        public static string prpGrid_clock_frequence_title {
            get {
                return ResXResourceManager.GetString("prpGrid_clock_frequence_title", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Clock operating mode.
        ///                    String utilized for pages generation purposes.
        /// </summary>
        public static string prpGrid_clock_mode_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_clock_mode_comment", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Synchronized with BusClock.
        /// </summary>
        public static string prpGrid_clock_mode_list_index0 {
            get {
                return ResXResourceManager.GetString("prpGrid_clock_mode_list_index0", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Synchronized with NTP server.
        /// </summary>
        public static string prpGrid_clock_mode_list_index1 {
            get {
                return ResXResourceManager.GetString("prpGrid_clock_mode_list_index1", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Clock mode.
        /// </summary>
        public static string prpGrid_clock_mode_title {
            get {
                return ResXResourceManager.GetString("prpGrid_clock_mode_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Zone&apos;s time.
        /// </summary>
        public static string prpGrid_clock_timeZone_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_clock_timeZone_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_clock_timeZone_list {
            get {
                return ResXResourceManager.GetString("prpGrid_clock_timeZone_list", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_clock_timeZone_title {
            get {
                return ResXResourceManager.GetString("prpGrid_clock_timeZone_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_emailNotification_accountDescription_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_accountDescription_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_emailNotification_accountDescription_title {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_accountDescription_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_emailNotification_adressersEmail_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_adressersEmail_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_emailNotification_adressersEmail_title {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_adressersEmail_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_emailNotification_authenticationType_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_authenticationType_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to (None).
        /// </summary>
        public static string prpGrid_emailNotification_authenticationType_list_index0 {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_authenticationType_list_index0", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to CRAM-MD5.
        /// </summary>
        public static string prpGrid_emailNotification_authenticationType_list_index1 {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_authenticationType_list_index1", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to AUTOSELECT.
        /// </summary>
        public static string prpGrid_emailNotification_authenticationType_list_index2 {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_authenticationType_list_index2", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to LOGIN.
        /// </summary>
        public static string prpGrid_emailNotification_authenticationType_list_index3 {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_authenticationType_list_index3", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Unknown.
        /// </summary>
        public static string prpGrid_emailNotification_authenticationType_list_indexM1 {
            get {
                // The M1 suffix marks an extra entry outside the 0 to 3 series. It is looked up
                // separately from the indexed entries.
                return ResXResourceManager.GetString("prpGrid_emailNotification_authenticationType_list_indexM1", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Authentication type.
        /// </summary>
        public static string prpGrid_emailNotification_authenticationType_title {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_authenticationType_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_emailNotification_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Enable/disable Email notifications.
        /// </summary>
        public static string prpGrid_emailNotification_enabling_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_enabling_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_emailNotification_enabling_title {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_enabling_title", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Ethernet Port.
        /// </summary>
        public static string prpGrid_emailNotification_ethernetEnabling_header {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_ethernetEnabling_header", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to SMTP server user password.
        /// </summary>
        public static string prpGrid_emailNotification_password_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_password_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Password.
        /// </summary>
        public static string prpGrid_emailNotification_password_title {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_password_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to SMTP server port.
        /// </summary>
        public static string prpGrid_emailNotification_port_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_port_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Port.
        /// </summary>
        public static string prpGrid_emailNotification_port_title {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_port_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Message&apos;s sender email address.
        /// </summary>
        public static string prpGrid_emailNotification_sendersEmail_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_sendersEmail_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Sender&apos;s Email address.
        /// </summary>
        public static string prpGrid_emailNotification_sendersEmail_title {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_sendersEmail_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to SMTP server address with which to receive and deliver Email messages.
        /// </summary>
        public static string prpGrid_emailNotification_smtpServer_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_smtpServer_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to SMTP server.
        /// </summary>
        public static string prpGrid_emailNotification_smtpServer_title {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_smtpServer_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_emailNotification_startTls_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_startTls_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Send with STARTTLS.
        /// </summary>
        public static string prpGrid_emailNotification_startTls_title {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_startTls_title", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Temperature Diagnostics.
        /// </summary>
        public static string prpGrid_emailNotification_temperatureDiagnostics_header {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_temperatureDiagnostics_header", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Enable SSL or TLS for Email notifications.
        /// </summary>
        public static string prpGrid_emailNotification_tls_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_tls_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_emailNotification_tls_title {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_tls_title", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Determines the set of trusted certificate authorities, i.e. the set of certificates that are trusted by the client computer.
        /// </summary>
        public static string prpGrid_emailNotification_tlsTrustFile_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_tlsTrustFile_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Path to file with trusted certificates.
        /// </summary>
        public static string prpGrid_emailNotification_tlsTrustFile_title {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_tlsTrustFile_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to User name for SMTP server logon.
        /// </summary>
        public static string prpGrid_emailNotification_user_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_user_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_emailNotification_user_title {
            get {
                return ResXResourceManager.GetString("prpGrid_emailNotification_user_title", _resourceCulture);
            }
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_ethernet_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_ethernet_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_ethernet_ipAddress_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_ethernet_ipAddress_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to IP Address.
        /// </summary>
        public static string prpGrid_ethernet_ipAddress_title {
            get {
                return ResXResourceManager.GetString("prpGrid_ethernet_ipAddress_title", _resourceCulture);
            }
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_ethernet_ipRouter_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_ethernet_ipRouter_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Router&apos;s IP address.
        /// </summary>
        public static string prpGrid_ethernet_ipRouter_title {
            get {
                return ResXResourceManager.GetString("prpGrid_ethernet_ipRouter_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_ethernet_primaryDNS_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_ethernet_primaryDNS_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_ethernet_primaryDNS_title {
            get {
                return ResXResourceManager.GetString("prpGrid_ethernet_primaryDNS_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_ethernet_secondaryDNS_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_ethernet_secondaryDNS_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_ethernet_secondaryDNS_title {
            get {
                return ResXResourceManager.GetString("prpGrid_ethernet_secondaryDNS_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Device&apos;s subnet mask.
        /// </summary>
        public static string prpGrid_ethernet_subnetMask_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_ethernet_subnetMask_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Subnet mask.
        /// </summary>
        public static string prpGrid_ethernet_subnetMask_title {
            get {
                return ResXResourceManager.GetString("prpGrid_ethernet_subnetMask_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_ipEnabling_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_ipEnabling_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_ipenabling_range_header {
            get {
                return ResXResourceManager.GetString("prpGrid_ipenabling_range_header", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_ipenabling_rangeEnable_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_ipenabling_rangeEnable_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Enabling.
        /// </summary>
        public static string prpGrid_ipenabling_rangeEnable_title {
            get {
                return ResXResourceManager.GetString("prpGrid_ipenabling_rangeEnable_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to If &apos;Enabling&apos; is ENABLED, access to the MH200 configurator via the IP address range is possible (on a web, user name is: user).
        /// </summary>
        public static string prpGrid_ipenabling_rangeValue_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_ipenabling_rangeValue_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to IP Address range.
        /// </summary>
        public static string prpGrid_ipenabling_rangeValue_title {
            get {
                return ResXResourceManager.GetString("prpGrid_ipenabling_rangeValue_title", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Project language.
        /// </summary>
        public static string prpGrid_language_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_language_comment", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Arabic.
        /// </summary>
        public static string prpGrid_language_list_arabic {
            get {
                return ResXResourceManager.GetString("prpGrid_language_list_arabic", _resourceCulture);
            }
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_language_list_croatian {
            get {
                return ResXResourceManager.GetString("prpGrid_language_list_croatian", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to English.
        /// </summary>
        public static string prpGrid_language_list_english {
            get {
                return ResXResourceManager.GetString("prpGrid_language_list_english", _resourceCulture);
            }
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_language_list_flemish {
            get {
                return ResXResourceManager.GetString("prpGrid_language_list_flemish", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to French.
        /// </summary>
        public static string prpGrid_language_list_french {
            get {
                return ResXResourceManager.GetString("prpGrid_language_list_french", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to German.
        /// </summary>
        public static string prpGrid_language_list_german {
            get {
                return ResXResourceManager.GetString("prpGrid_language_list_german", _resourceCulture);
            }
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_language_list_greek {
            get {
                return ResXResourceManager.GetString("prpGrid_language_list_greek", _resourceCulture);
            }
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_language_list_hungarian {
            get {
                return ResXResourceManager.GetString("prpGrid_language_list_hungarian", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Italian.
        /// </summary>
        public static string prpGrid_language_list_italian {
            get {
                return ResXResourceManager.GetString("prpGrid_language_list_italian", _resourceCulture);
            }
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_language_list_polish {
            get {
                return ResXResourceManager.GetString("prpGrid_language_list_polish", _resourceCulture);
            }
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_language_list_portuguese {
            get {
                return ResXResourceManager.GetString("prpGrid_language_list_portuguese", _resourceCulture);
            }
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_language_list_russian {
            get {
                return ResXResourceManager.GetString("prpGrid_language_list_russian", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Simplified chinese.
        /// </summary>
        public static string prpGrid_language_list_simplifiedChinese {
            get {
                return ResXResourceManager.GetString("prpGrid_language_list_simplifiedChinese", _resourceCulture);
            }
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_language_list_slovenian {
            get {
                return ResXResourceManager.GetString("prpGrid_language_list_slovenian", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Spanish.
        /// </summary>
        public static string prpGrid_language_list_spanish {
            get {
                return ResXResourceManager.GetString("prpGrid_language_list_spanish", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Traditional chinese.
        /// </summary>
        public static string prpGrid_language_list_traditionalChinese {
            get {
                return ResXResourceManager.GetString("prpGrid_language_list_traditionalChinese", _resourceCulture);
            }
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_language_list_turkish {
            get {
                return ResXResourceManager.GetString("prpGrid_language_list_turkish", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Project language.
        /// </summary>
        public static string prpGrid_language_title {
            get {
                return ResXResourceManager.GetString("prpGrid_language_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_languageValue_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_languageValue_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Auxiliaries.
        /// </summary>
        public static string prpGrid_myHomePortal_auxiliaries_header {
            get {
                return ResXResourceManager.GetString("prpGrid_myHomePortal_auxiliaries_header", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Auxiliary {0}.
        /// </summary>
        public static string prpGrid_myHomePortal_auxiliary_header {
            get {
                return ResXResourceManager.GetString("prpGrid_myHomePortal_auxiliary_header", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Serial number of the installed IS15 controller equipped with period auxiliary card controlled by My Home Portal.
        /// </summary>
        public static string prpGrid_myHomePortal_auxiliary_number_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_myHomePortal_auxiliary_number_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Number of card serial.
        /// </summary>
        public static string prpGrid_myHomePortal_auxiliary_number_title {
            get {
                return ResXResourceManager.GetString("prpGrid_myHomePortal_auxiliary_number_title", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to My Home Portal configuration.
        /// </summary>
        public static string prpGrid_myHomePortal_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_myHomePortal_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Connection parameters.
        /// </summary>
        public static string prpGrid_myHomePortal_connectionParams_header {
            get {
                return ResXResourceManager.GetString("prpGrid_myHomePortal_connectionParams_header", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Credentials used to connect to My Home Portal portal.
        /// </summary>
        public static string prpGrid_myHomePortal_contract_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_myHomePortal_contract_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Contract Number.
        /// </summary>
        public static string prpGrid_myHomePortal_contract_title {
            get {
                return ResXResourceManager.GetString("prpGrid_myHomePortal_contract_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Enabling My Home Portal.
        /// </summary>
        public static string prpGrid_myHomePortal_enabling_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_myHomePortal_enabling_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Enabling.
        /// </summary>
        public static string prpGrid_myHomePortal_enabling_title {
            get {
                return ResXResourceManager.GetString("prpGrid_myHomePortal_enabling_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to WebApp address.
        /// 	String utilized for pages generation purposes.
        /// </summary>
        public static string prpGrid_myHomePortal_mhwebAddress_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_myHomePortal_mhwebAddress_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to WebApp web address.
        /// </summary>
        public static string prpGrid_myHomePortal_mhwebAddress_title {
            get {
                return ResXResourceManager.GetString("prpGrid_myHomePortal_mhwebAddress_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Email field to define for the WebApp login.
        /// 	String utilized for pages generation purposes.
        /// </summary>
        public static string prpGrid_myHomePortal_mhwebEmail_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_myHomePortal_mhwebEmail_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to WebApp Email address.
        /// </summary>
        public static string prpGrid_myHomePortal_mhwebEmail_title {
            get {
                return ResXResourceManager.GetString("prpGrid_myHomePortal_mhwebEmail_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to SMTP Server address for gateway.
        /// 	String utilized for pages generation purposes.
        /// </summary>
        public static string prpGrid_myHomePortal_smtpServerAddress_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_myHomePortal_smtpServerAddress_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to SMTP Server address.
        /// </summary>
        public static string prpGrid_myHomePortal_smtpServerAddress_title {
            get {
                return ResXResourceManager.GetString("prpGrid_myHomePortal_smtpServerAddress_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Extended function for object.
        /// </summary>
        public static string prpGrid_openBlock_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_openBlock_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_openBlock_value_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_openBlock_value_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Extend&apos;mode.
        /// </summary>
        public static string prpGrid_openBlock_value_title {
            get {
                return ResXResourceManager.GetString("prpGrid_openBlock_value_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Remote access.
        /// </summary>
        public static string prpGrid_remoteAccess_act_enable_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_remoteAccess_act_enable_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Remote access.
        /// </summary>
        public static string prpGrid_remoteAccess_act_enable_title {
            get {
                return ResXResourceManager.GetString("prpGrid_remoteAccess_act_enable_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Activation.
        /// </summary>
        public static string prpGrid_remoteAccess_act_header {
            get {
                return ResXResourceManager.GetString("prpGrid_remoteAccess_act_header", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_remoteAccess_act_value_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_remoteAccess_act_value_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Standard SIP DTMF.
        /// </summary>
        public static string prpGrid_remoteAccess_act_value_list {
            get {
                return ResXResourceManager.GetString("prpGrid_remoteAccess_act_value_list", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Enabling.
        /// </summary>
        public static string prpGrid_remoteAccess_act_value_title {
            get {
                return ResXResourceManager.GetString("prpGrid_remoteAccess_act_value_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Configurations of remote access by a user calling it from external.
        /// </summary>
        public static string prpGrid_remoteAccess_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_remoteAccess_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Remote access.
        /// </summary>
        public static string prpGrid_remoteAccess_sign_enable_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_remoteAccess_sign_enable_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Remote Access.
        /// </summary>
        public static string prpGrid_remoteAccess_sign_enable_title {
            get {
                return ResXResourceManager.GetString("prpGrid_remoteAccess_sign_enable_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Sign.
        /// </summary>
        public static string prpGrid_remoteAccess_sign_header {
            get {
                return ResXResourceManager.GetString("prpGrid_remoteAccess_sign_header", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Sign assigned to user to accept each digitation via keypad.
        /// </summary>
        public static string prpGrid_remoteAccess_sign_value_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_remoteAccess_sign_value_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_remoteAccess_sign_value_title {
            get {
                return ResXResourceManager.GetString("prpGrid_remoteAccess_sign_value_title", _resourceCulture);
            }
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_rootProjectName_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_rootProjectName_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_rootProjectName_title {
            get {
                return ResXResourceManager.GetString("prpGrid_rootProjectName_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_univocalIdentifier_gatewayId_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_univocalIdentifier_gatewayId_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Unique gateway identifier.
        /// </summary>
        public static string prpGrid_univocalIdentifier_gatewayId_title {
            get {
                return ResXResourceManager.GetString("prpGrid_univocalIdentifier_gatewayId_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_activationAuxiliary_header {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_activationAuxiliary_header", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_address_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_address_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_address_title {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_address_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_amEnabling_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_amEnabling_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_amEnabling_title {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_amEnabling_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_auxiliaryActivation_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_auxiliaryActivation_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to None.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_auxiliaryActivation_list {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_auxiliaryActivation_list", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Auxiliary {0}.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_auxiliaryActivation_list_index1 {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_auxiliaryActivation_list_index1", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Internal module {0}.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_auxiliaryActivation_list_index234 {
            get {
                // One template is shared by several entries, as the index234 name suggests. The
                // caller supplies the number through the matching Format method.
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_auxiliaryActivation_list_index234", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Activation of nymber from keyboard.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_auxiliaryActivation_title {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_auxiliaryActivation_title", _resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Answering machines configuration for Web.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_emailForw_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_emailForw_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Forward a copy of the Video saved on local memor.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_emailForw_title {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_emailForw_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to E-mail service.
        /// 	E-mail addresses are set from the myhome configurator
        ///:  Email notification/ADRESSEES/RECIPIENT_LIST.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_emailService_header {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_emailService_header", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Activation.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_enabling_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_enabling_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Activation.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_enabling_title {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_enabling_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to BUS Address of the internal gateway.
        ///Valid only if the &apos;Type&apos; field is set to IS33S.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_entrancePanel_address_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_entrancePanel_address_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to BUS address.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_entrancePanel_address_title {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_entrancePanel_address_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Entrance panel {0}.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_entrancePanel_header {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_entrancePanel_header", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Internal line that can be used by the gateway for activation an internal module (only valid with a IS33S).
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_entrancePanel_level_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_entrancePanel_level_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Level.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_entrancePanel_level_title {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_entrancePanel_level_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Defines whether the surveillance camera is present for the entrance panel.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_entrancePanel_survCameraPresence_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_entrancePanel_survCameraPresence_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Surveillance camera present.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_entrancePanel_survCameraPresence_title {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_entrancePanel_survCameraPresence_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Entrance panels.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_entrancePanels_header {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_entrancePanels_header", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Message content.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_message_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_message_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Message.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_message_title {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_message_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Photos number sent to Email address.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_numberOfPhotos_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_numberOfPhotos_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Email notifications.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_numberOfPhotos_header {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_numberOfPhotos_header", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Numbers of photos per email.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_numberOfPhotos_title {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_numberOfPhotos_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to Presentation message.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_presentationMessage_header {
            get {
                return ResXResourceManager.GetString("prpGrid_webPagesAnswerMachine_presentationMessage_header", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_webSession_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_webSession_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_webSession_timeout_comment {
            get {
                return ResXResourceManager.GetString("prpGrid_webSession_timeout_comment", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_webSession_timeout_title {
            get {
                return ResXResourceManager.GetString("prpGrid_webSession_timeout_title", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string selectFileForm_groupBox_text {
            get {
                return ResXResourceManager.GetString("selectFileForm_groupBox_text", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string selectFileForm_help_text {
            get {
                return ResXResourceManager.GetString("selectFileForm_help_text", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string selectFileForm_label_file_text {
            get {
                return ResXResourceManager.GetString("selectFileForm_label_file_text", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string selectFileForm_saveFileDialog_filter {
            get {
                return ResXResourceManager.GetString("selectFileForm_saveFileDialog_filter", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string serverAddressForm_caption_ipAddress {
            get {
                return ResXResourceManager.GetString("serverAddressForm_caption_ipAddress", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string serverAddressForm_caption_serverName {
            get {
                return ResXResourceManager.GetString("serverAddressForm_caption_serverName", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string serverAddressForm_groupBox_text {
            get {
                return ResXResourceManager.GetString("serverAddressForm_groupBox_text", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string serverAddressForm_help_text {
            get {
                return ResXResourceManager.GetString("serverAddressForm_help_text", _resourceCulture);
            }
        }

        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string suppversionsForm_all {
            get {
                return ResXResourceManager.GetString("suppversionsForm_all", _resourceCulture);
            }
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string suppversionsForm_buttonOk {
            get {
                return ResXResourceManager.GetString("suppversionsForm_buttonOk", _resourceCulture);
            }
        }

        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string suppversionsForm_dwn_text {
            get {
                return ResXResourceManager.GetString("suppversionsForm_dwn_text", _resourceCulture);
            }
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string suppversionsForm_model_text {
            get {
                return ResXResourceManager.GetString("suppversionsForm_model_text", _resourceCulture);
            }
        }

        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string suppversionsForm_title {
            get {
                return ResXResourceManager.GetString("suppversionsForm_title", _resourceCulture);
            }
        }

        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string suppversionsForm_upd_text {
            get {
                return ResXResourceManager.GetString("suppversionsForm_upd_text", _resourceCulture);
            }
        }

        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string suppversionsForm_upl_text {
            get {
                return ResXResourceManager.GetString("suppversionsForm_upl_text", _resourceCulture);
            }
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeview_address {
            get {
                return ResXResourceManager.GetString("treeview_address", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_alarms {
            get {
                return ResXResourceManager.GetString("treeView_alarms", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeview_answerMachine {
            get {
                return ResXResourceManager.GetString("treeview_answerMachine", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_appliances {
            get {
                return ResXResourceManager.GetString("treeView_appliances", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_authentication {
            get {
                return ResXResourceManager.GetString("treeView_authentication", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_automation {
            get {
                return ResXResourceManager.GetString("treeView_automation", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_cameras {
            get {
                return ResXResourceManager.GetString("treeView_cameras", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_clock {
            get {
                return ResXResourceManager.GetString("treeView_clock", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_controlUnits {
            get {
                return ResXResourceManager.GetString("treeView_controlUnits", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_emailNotification {
            get {
                return ResXResourceManager.GetString("treeView_emailNotification", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_ethernet {
            get {
                return ResXResourceManager.GetString("treeView_ethernet", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_externalProbes {
            get {
                return ResXResourceManager.GetString("treeView_externalProbes", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_generalParameters {
            get {
                return ResXResourceManager.GetString("treeView_generalParameters", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_homePage {
            get {
                return ResXResourceManager.GetString("treeView_homePage", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_ipEnabling {
            get {
                return ResXResourceManager.GetString("treeView_ipEnabling", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_language {
            get {
                return ResXResourceManager.GetString("treeView_language", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_lights {
            get {
                return ResXResourceManager.GetString("treeView_lights", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeview_myHomePortal {
            get {
                return ResXResourceManager.GetString("treeview_myHomePortal", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_networkConnections {
            get {
                return ResXResourceManager.GetString("treeView_networkConnections", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_notControlledZones {
            get {
                return ResXResourceManager.GetString("treeView_notControlledZones", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_openBlock {
            get {
                return ResXResourceManager.GetString("treeView_openBlock", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_programs {
            get {
                return ResXResourceManager.GetString("treeView_programs", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_remoteAccess {
            get {
                return ResXResourceManager.GetString("treeView_remoteAccess", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_remoteCommands {
            get {
                return ResXResourceManager.GetString("treeView_remoteCommands", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_scenarios {
            get {
                return ResXResourceManager.GetString("treeView_scenarios", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_security {
            get {
                return ResXResourceManager.GetString("treeView_security", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_services {
            get {
                return ResXResourceManager.GetString("treeView_services", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_tempControl {
            get {
                return ResXResourceManager.GetString("treeView_tempControl", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_tempControlScenarios {
            get {
                return ResXResourceManager.GetString("treeView_tempControlScenarios", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_univocalIdentifier {
            get {
                return ResXResourceManager.GetString("treeView_univocalIdentifier", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_webPages {
            get {
                return ResXResourceManager.GetString("treeView_webPages", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_webSession {
            get {
                return ResXResourceManager.GetString("treeView_webSession", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string treeView_zones {
            get {
                return ResXResourceManager.GetString("treeView_zones", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string unableToSetValueNode {
            get {
                return ResXResourceManager.GetString("unableToSetValueNode", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string validator_message_errorAddress {
            get {
                return ResXResourceManager.GetString("validator_message_errorAddress", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string validator_message_errorContract {
            get {
                return ResXResourceManager.GetString("validator_message_errorContract", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string validator_message_errorDescription {
            get {
                return ResXResourceManager.GetString("validator_message_errorDescription", _resourceCulture);
            }
        }

        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string validator_message_errorDescriptionLenght {
            get {
                return ResXResourceManager.GetString("validator_message_errorDescriptionLenght", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string validator_message_errorEmail {
            get {
                return ResXResourceManager.GetString("validator_message_errorEmail", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string validator_message_errorEmptyValue {
            get {
                return ResXResourceManager.GetString("validator_message_errorEmptyValue", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string validator_message_errorEthernet {
            get {
                return ResXResourceManager.GetString("validator_message_errorEthernet", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string validator_message_errorFormalAddress {
            get {
                return ResXResourceManager.GetString("validator_message_errorFormalAddress", _resourceCulture);
            }
        }
        
        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string validator_message_errorFormalRange {
            get {
                return ResXResourceManager.GetString("validator_message_errorFormalRange", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string validator_message_errorFormalRange2 {
            get {
                return ResXResourceManager.GetString("validator_message_errorFormalRange2", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up a localized string similar to The input field needs to have pages of four digits at least.
        /// </summary>
        public static string validator_message_errorOpenPassword {
            get {
                return ResXResourceManager.GetString("validator_message_errorOpenPassword", _resourceCulture);
            }
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string validator_message_errorProjectName {
            get {
                return ResXResourceManager.GetString("validator_message_errorProjectName", _resourceCulture);
            }
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_alarmZonesFormat(object arg0) {
            // Formats with _resourceCulture. The template is re-read on every call, so a culture
            // change takes effect immediately. If the template lacks {0}, the argument is ignored.
            // If the lookup returns null, string.Format throws ArgumentNullException.
            return string.Format(_resourceCulture, description_alarmZones, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_applianceFormat(object arg0) {
            return string.Format(_resourceCulture, description_appliance, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_automationFormat(object arg0) {
            return string.Format(_resourceCulture, description_automation, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_camerasFormat(object arg0) {
            return string.Format(_resourceCulture, description_cameras, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_controlUnitProgramsFormat(object arg0) {
            return string.Format(_resourceCulture, description_controlUnitPrograms, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_controlUnitScenarioFormat(object arg0) {
            return string.Format(_resourceCulture, description_controlUnitScenario, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_controlUnitZonesFormat(object arg0) {
            return string.Format(_resourceCulture, description_controlUnitZones, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_detectorFormat(object arg0) {
            return string.Format(_resourceCulture, description_detector, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_lightsFormat(object arg0) {
            return string.Format(_resourceCulture, description_lights, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_scenariosFormat(object arg0) {
            return string.Format(_resourceCulture, description_scenarios, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_tempControlFormat(object arg0) {
            return string.Format(_resourceCulture, description_tempControl, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string description_zonesFormat(object arg0) {
            return string.Format(_resourceCulture, description_zones, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string err_unableToOpenProjectWrongSoftFormat(object arg0) {
            return string.Format(_resourceCulture, err_unableToOpenProjectWrongSoft, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string err_unableToOpenProjectWrongVersFormat(object arg0) {
            return string.Format(_resourceCulture, err_unableToOpenProjectWrongVers, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_addressWithFormat(object arg0) {
            return string.Format(_resourceCulture, genericText_addressWith, arg0);
        }

        /// <summary>
        /// Looks up a localized string similar to {0} - {1}.
        /// </summary>
        public static string genericText_alarmZoneDescFormat(object arg0, object arg1) {
            // Two arguments: arg0 fills {0} and arg1 fills {1}. With the template "{0} - {1}",
            // calling (3, "Hall") gives "3 - Hall".
            return string.Format(_resourceCulture, genericText_alarmZoneDesc, arg0, arg1);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_alarmZoneOmzDescFormat(object arg0) {
            return string.Format(_resourceCulture, genericText_alarmZoneOmzDesc, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_auxiliaryDescFormat(object arg0) {
            return string.Format(_resourceCulture, genericText_auxiliaryDesc, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_configuredCommandsFormat(object arg0) {
            return string.Format(_resourceCulture, genericText_configuredCommands, arg0);
        }

        /// <summary>
        ///   Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_controlUnit4ZonesFormat(object arg0) {
            return string.Format(_resourceCulture, genericText_controlUnit4Zones, arg0);
        }

        /// <summary>
        /// Looks up a localized string similar to {0} - In an internal error occur. Please contact CalraVia assistance.
        /// </summary>
        public static string genericText_internalErrorFormat(object arg0) {
            // The template "{0} - ..." puts arg0 at the front of the message. A null arg0 is
            // formatted as an empty string.
            return string.Format(_resourceCulture, genericText_internalError, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_minFormat(object arg0) {
            return string.Format(_resourceCulture, genericText_min, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string genericText_numberWithFormat(object arg0) {
            return string.Format(_resourceCulture, genericText_numberWith, arg0);
        }
        
        /// <summary>
        /// Looks up a localized string similar to {0} s.
        /// </summary>
        public static string gridEx_lights_blinking_listFormat(object arg0) {
            // If a translation adds a {1} placeholder that this single-argument method cannot
            // fill, string.Format throws FormatException at runtime.
            return string.Format(_resourceCulture, gridEx_lights_blinking_list, arg0);
        }

        /// <summary>
        /// Looks up a localized string similar to {0} min.
        /// </summary>
        public static string gridEx_lights_dimmer_list_minFormat(object arg0) {
            return string.Format(_resourceCulture, gridEx_lights_dimmer_list_min, arg0);
        }

        /// <summary>
        /// Looks up a localized string similar to {0} sec.
        /// </summary>
        public static string gridEx_lights_dimmer_list_secFormat(object arg0) {
            return string.Format(_resourceCulture, gridEx_lights_dimmer_list_sec, arg0);
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_message_confirmSaveFormat(object arg0) {
            return string.Format(_resourceCulture, mainForm_message_confirmSave, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string mainForm_saveFileDialog_filterFormat(object arg0) {
            // The result is meant for a file-dialog Filter, so a translation must keep the
            // description|pattern pairs intact. A broken pair throws when the Filter is assigned,
            // not here.
            return string.Format(_resourceCulture, mainForm_saveFileDialog_filter, arg0);
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_appliances_headerFormat(object arg0) {
            return string.Format(_resourceCulture, prpGrid_appliances_header, arg0);
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_cameras_headerFormat(object arg0) {
            return string.Format(_resourceCulture, prpGrid_cameras_header, arg0);
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_clock_timeZone_listFormat(object arg0) {
            return string.Format(_resourceCulture, prpGrid_clock_timeZone_list, arg0);
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_myHomePortal_auxiliary_headerFormat(object arg0) {
            return string.Format(_resourceCulture, prpGrid_myHomePortal_auxiliary_header, arg0);
        }
        
        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_remoteAccess_act_value_listFormat(object arg0) {
            return string.Format(_resourceCulture, prpGrid_remoteAccess_act_value_list, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_auxiliaryActivation_listFormat(object arg0) {
            return string.Format(_resourceCulture, prpGrid_webPagesAnswerMachine_auxiliaryActivation_list, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_auxiliaryActivation_list_index1Format(object arg0) {
            return string.Format(_resourceCulture, prpGrid_webPagesAnswerMachine_auxiliaryActivation_list_index1, arg0);
        }
        
        /// <summary>
        /// Looks up a localized string similar to Internal&apos;s line {0}.
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_auxiliaryActivation_list_index234Format(object arg0) {
            return string.Format(_resourceCulture, prpGrid_webPagesAnswerMachine_auxiliaryActivation_list_index234, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string prpGrid_webPagesAnswerMachine_entrancePanel_headerFormat(object arg0) {
            return string.Format(_resourceCulture, prpGrid_webPagesAnswerMachine_entrancePanel_header, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string selectFileForm_saveFileDialog_filterFormat(object arg0) {
            // Same rule as mainForm_saveFileDialog_filterFormat: the translated template must
            // yield a valid description|pattern filter after {0} is filled.
            return string.Format(_resourceCulture, selectFileForm_saveFileDialog_filter, arg0);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string validator_message_errorDescriptionLenghtFormat(object arg0, object arg1) {
            // Two arguments fill {0} and {1}. Every translation of the template must use only
            // those two indexes, or formatting throws FormatException.
            return string.Format(_resourceCulture, validator_message_errorDescriptionLenght, arg0, arg1);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string validator_message_errorFormalAddressFormat(object arg0, object arg1) {
            // Two-argument template. Placeholders beyond {1} in any language file throw
            // FormatException at runtime.
            return string.Format(_resourceCulture, validator_message_errorFormalAddress, arg0, arg1);
        }

        /// <summary>
        /// Traduce il riferimento nella stringa corrispondente
        /// </summary>
        public static string validator_message_errorFormalRangeFormat(object arg0, object arg1) {
            // The two arguments fill {0} and {1} in the order the caller passes them, whatever
            // order the translated sentence uses them in.
            return string.Format(_resourceCulture, validator_message_errorFormalRange, arg0, arg1);
        }
    }
}
