using System;
using System.IO;
using System.Xml;
using CalraVia.Core.Utils;

namespace CalraVia.GUIDirector.BabelFishDataImport
{
    /// <summary>How a device type takes MHZ data: not at all, or as values of its project.</summary>
    internal enum BabelFishStyle
    {
        None,
        Parameters
    }

    internal static class BabelFishManagerFactory
    {
        /// <summary>The importer of the style; null for a device type that imports nothing.</summary>
        internal static BabelFishManager GetBabelFishManager(XmlDocument project, BabelFishStyle style, string tempFolder, string projectNamePath)
        {
            return style == BabelFishStyle.Parameters ? new BabelFishManager(project, tempFolder, projectNamePath) : null;
        }
    }

    /// <summary>
    /// Imports an MHZ file (a zip holding mhz.xml: <c>&lt;mhz name="" sysAddress61=""&gt;&lt;value path="XPath"&gt;text&lt;/value&gt;...&lt;/mhz&gt;</c>)
    /// into a copy of the project: the name at the project's name path, each value at its path
    /// (values whose path the project lacks are left out); the 61KO system address is kept for the SDC.
    /// </summary>
    internal class BabelFishManager : IDisposable
    {
        private readonly XmlDocument _project = new XmlDocument();
        private readonly string _workFolder;
        private readonly string _projectNamePath;
        private string _mhzFile;

        internal BabelFishManager(XmlDocument project, string tempFolder, string projectNamePath)
        {
            _project.LoadXml(project.OuterXml);
            _workFolder = Path.Combine(tempFolder, Guid.NewGuid().ToString("N"));
            _projectNamePath = projectNamePath;
        }

        internal string SysAddress61 { get; private set; }

        internal void SetMhzFile(string mhzFile)
        {
            _mhzFile = mhzFile;
        }

        internal void ManageDataImport()
        {
            BTUtil.UnzipSingleFile(_mhzFile, null, _workFolder, "mhz.xml");
            XmlDocument mhz = new XmlDocument();
            mhz.Load(Path.Combine(_workFolder, "mhz.xml"));
            SysAddress61 = mhz.DocumentElement.GetAttribute("sysAddress61");
            XmlNode name = _projectNamePath == null ? null : _project.SelectSingleNode(_projectNamePath);
            if (name != null && mhz.DocumentElement.HasAttribute("name"))
            {
                name.InnerText = mhz.DocumentElement.GetAttribute("name");
            }
            foreach (XmlElement value in mhz.DocumentElement.SelectNodes("value"))
            {
                XmlNode node = _project.SelectSingleNode(value.GetAttribute("path"));
                if (node != null)
                {
                    node.InnerText = value.InnerText;
                }
            }
        }

        internal XmlDocument GetProject()
        {
            return _project;
        }

        public void Dispose()
        {
            BTUtil.SafeDeleteDirectory(_workFolder);
        }
    }
}
