using System;
using System.Collections.Generic;

namespace CalraVia.GUIDirector.Model
{
    /// <summary>
    /// Groups the icon, description and name entries of a module. Each entry carries its own
    /// ModuleId.
    /// </summary>
    public class NOSBADProtocolModules
    {
        private String _id;
        /// <summary>
        /// Id e' l'id Project+ComponentID ossia id di tutto il progetto
        /// </summary>
        public String Id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// ModuleId sara' un id composto da CU+ComponentID+Live/Pre+Master/Slave donde il Live o Pre deve attendere la puntata nota informazioni
        /// </summary>
        private String _moduleId;

        public String ModuleId
        {
            get { return _moduleId; }
            set { _moduleId = value; }
        }

        /// <summary>
        /// Mi Salvo una lista dei parametri delle icone in un modulo
        /// </summary>
        public List<NOSBADProtocolModuleIcon> NOSBADProtocolModuleIcons;

        public List<NOSBADProtocolModuleDescription> NOSBADProtocolModuleDescriptions;

        public List<NOSBADProtocolModuleName> NOSBADProtocolModuleNames;

        public bool isMaster;
    }

    /// <summary>
    /// One icon value, tied to a module through ModuleId.
    /// </summary>
    public class NOSBADProtocolModuleIcon
    {
        private String _moduleId;

        public String ModuleId
        {
            get { return _moduleId; }
            set { _moduleId = value; }
        }

        private String _value;

        public String Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }

    /// <summary>
    /// One name value, tied to a module through ModuleId.
    /// </summary>
    public class NOSBADProtocolModuleName
    {
        private String _moduleId;

        public String ModuleId
        {
            get { return _moduleId; }
            set { _moduleId = value; }
        }

        private String _value;

        public String Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }

    /// <summary>
    /// One description value, tied to a module through ModuleId.
    /// </summary>
    public class NOSBADProtocolModuleDescription
    {
        private String _moduleId;

        public String ModuleId
        {
            get { return _moduleId; }
            set { _moduleId = value; }
        }

        private String _value;

        public String Value 
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
