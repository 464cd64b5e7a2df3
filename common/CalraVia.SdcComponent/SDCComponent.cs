using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using CalraVia.Core.Logging;
using CalraVia.Core.Resources;
using CalraVia.GUI.Template.v2;

namespace CalraVia.SdcComponent
{
    /// <summary>
    /// A component hosted by the SDC in a column of a step. The SDC creates it by reflection with
    /// the constructor below (the type named in the SDC XML), then calls Init; it shows
    /// TheControl and passes it the project through the interfaces in .Interfaces.
    /// </summary>
    public abstract class SDCComponent
    {
        protected SDCComponent(string applicationName, SDCComponentConfiguration configuration, string language, string basePath,
                               string workingFolder, bool textId, BTThemeParser themeParser, Logger logger,
                               TxtResourceManager callerResourceManager)
        {
            Configuration = configuration;
            BasePath = basePath;
            WorkingFolder = workingFolder;
            Id = int.Parse(configuration.Attributes["id"]);
        }

        public event ErrorCollectedEventHandler ErrorCollected;
        public event ProjectModifiedEventHandler ProjectModified;
        public event ComponentEventHandler ComponentEvent;
        public event RidRequiredEventHandler RidRequired;

        /// <summary>
        /// The id attribute of the component's element; unique within the SDC.
        /// </summary>
        public int Id { get; private set; }

        public SDCComponentConfiguration Configuration { get; private set; }

        /// <summary>
        /// The device folder, against which the component's xmlfilename is resolved.
        /// </summary>
        public string BasePath { get; private set; }

        public string WorkingFolder { get; set; }

        public abstract UserControl TheControl { get; }

        public abstract void Init();

        public abstract void SetWorkingFolder(string workingFolder);

        public abstract void SetMHZFile(string mhzFullPath);

        public abstract void Draw();

        public virtual void Redraw()
        {
            if (TheControl != null)
                TheControl.Invalidate(true);
        }

        public abstract void Dispose();

        /// <summary>
        /// Handles an event raised by a linked component or by the SDC; returns the answer, if any.
        /// </summary>
        public abstract object ManageEvent(string eventType, Dictionary<string, object> parameters);

        protected void RaiseErrorCollectedEvent(object sender, Exception exception)
        {
            if (ErrorCollected != null)
                ErrorCollected(sender, exception);
        }

        protected void RaiseProjectModifiedEvent(object sender, int managerId, XmlDocument projectXml)
        {
            if (ProjectModified != null)
                ProjectModified(sender, managerId, projectXml);
        }

        protected void RaiseEvent(string eventType, Dictionary<string, object> parameters)
        {
            if (ComponentEvent != null)
                ComponentEvent(this, eventType, parameters);
        }

        protected string RaiseRidRequiredEvent()
        {
            return RidRequired != null ? RidRequired() : null;
        }
    }
}
