using System.Collections;
using System.Collections.Generic;
using System.Xml;
using CalraVia.Core.Resources;
using CalraVia.Core.SDCCore;
using CalraVia.Core.Validation.ProjectsValidity;

namespace CalraVia.SdcComponent.Interfaces
{
    /// <summary>
    /// Takes the host's localizator regular expressions.
    /// </summary>
    public interface ILocalizable
    {
        void SetLocalizationString(List<string> locStrings);
    }

    /// <summary>
    /// Shows or hides its items after the status of the host's GUI items; Filter returns whether
    /// the component must be redrawn.
    /// </summary>
    public interface IFilterable
    {
        bool IsFilterable();
        bool Filter(List<GUIItemStatus> itemStatus);
    }

    /// <summary>
    /// Takes parameter values read from the device (name → value).
    /// </summary>
    public interface IUpdatable
    {
        bool IsUpdatable();
        void Update(Hashtable values, bool needRedraw);
    }

    public interface ILanguageChangeable
    {
        void ChangeLanguage(string langCode, TxtResourceManager newMasterRes);
    }

    /// <summary>
    /// The id of the component this one is linked to (its linkedTo attribute), or null: linked
    /// components receive each other's events through ManageEvent.
    /// </summary>
    public interface ILinkable
    {
        int? GetLinkedComponentId();
    }

    public interface IManageProject
    {
        void SetProjectXml(XmlDocument projectXml, SetProjectXmlAction action);

        /// <summary>
        /// Parameter path → List&lt;string&gt; of descriptions, for the validation messages.
        /// </summary>
        Hashtable GetLeafDescription();

        /// <summary>
        /// Takes the data the host returns for this component's id.
        /// </summary>
        void SetData(object data);
    }

    /// <summary>
    /// Marks a component that can show that it is busy.
    /// </summary>
    public interface IWaiting
    {
    }

    public interface IManageValidationResult
    {
        bool DoesManageValidityItem(ValidityItem vItem, out object nodeId);
        ProjectValidity GetCustomErrors();
        object ValidityItemDoubleClicked(ValidityItem item);
        void ValidationPerformed(ProjectValidityGroup projectValidityGroup, bool updateGraphic);
    }

    public interface IExportCsv
    {
        void ExportCSV(string defaultPath);
    }

    /// <summary>
    /// Takes the system address of the 61KO device read by the BabelFish data import.
    /// </summary>
    public interface IBabelFishManager
    {
        void Set61KOSysAddress(string sysAddress);
        void Reset61KOSysAddress();
    }

    /// <summary>
    /// Marks a component that creates project nodes from select-case templates.
    /// </summary>
    public interface IManageScTemplates
    {
    }
}
