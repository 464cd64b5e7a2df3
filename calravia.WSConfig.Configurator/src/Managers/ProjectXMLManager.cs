/*
 * Owns the WSConfigProject for the session and the XML it is built from and saved to. InitProject
 * builds the project from the default conf.xml in the resources DLL for a named project, or from
 * the temporary document loaded by SetTmpXmlResources when the name is empty. Save puts the
 * project's parsed XML inside the template's configuratore element and writes conf.xml into the
 * record folder. Each ProjectModified from the project is forwarded as XMLModified.
 */
using System;
using System.Text;

using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Xml;

using calravia.WSConfig.Common.StaticManagers;
using calravia.WSConfig.Configurator.Project;
using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;

using CalraVia.Core.Exceptions;
using CalraVia.Core.Resources;
using CalraVia.Core.Utils;
using CalraVia.Converters.XmlToXml;
using calravia.WSConfig.Configurator.StaticManagers;

namespace calravia.WSConfig.Configurator.Managers
{
	/// <summary>
	/// This singleton class manages project XML file reading and saving.
	/// </summary>
	internal class ProjectXMLManager
	{
		internal event XMLModifiedEventHandler XMLModified;

		private static readonly object _lockObj = new object();
		private static ProjectXMLManager _instance;

		#region Variables


		/// <summary>
		/// Null until InitProject runs; GetProject throws noProjectInstance before then.
		/// </summary>
		private WSConfigProject _project;
		/// <summary>
		/// Filled by SetTmpXmlResources from the unzipped and possibly converted conf.xml.
		/// </summary>
		private XmlDocument _tmpXmlDocument;

		#endregion


		#region instance/dispose handling
		internal static ProjectXMLManager GetInstance()
		{
			lock (_lockObj)
			{
				if (_instance == null)
				{
					_instance = new ProjectXMLManager();
				}

				return _instance;
			}
		}

		internal static void ReleaseInstance()
		{
			_instance = null;
		}


		#endregion

		/// <summary>
		/// ResetProject comes before GetInstance so a new project replaces the old one.
		/// </summary>
		internal void InitProject(string projectName)
		{
			WSConfigProject.ResetProject();

			_project = WSConfigProject.GetInstance(projectName);

			_project.AppName = AppAttributes.SoftwareFriendlyName;

			_project.AppVersion = string.Format("{0}.{1}.{2}", new Version(Application.ProductVersion).Major, new Version(Application.ProductVersion).Minor, new Version(Application.ProductVersion).Build);
			if (string.IsNullOrEmpty(projectName))
			{
				// An empty name builds from _tmpXmlDocument, so SetTmpXmlResources must already
				// have run through an open.
				_project.Build(_tmpXmlDocument, false);
			}
			else
			{
				_project.Build(GetXmlDefaultResources(), true);
			}
			AssignEventhandlers();
		}

		internal WSConfigProject GetProject()
		{
			if (_project == null)
			{
				throw new BTException((int)ErrorCodes.noProjectInstance);
			}

			return _project;
		}

		private void AssignEventhandlers()
		{
			_project.ProjectModified += new ProjectModifiedEventHandler(_project_ProjectModified);
		}

		/// <summary>
		/// Throws internalError when no handler is attached to XMLModified. ProjectFileManager
		/// attaches one in its constructor, so it must exist before the project reports a change.
		/// </summary>
		private void _project_ProjectModified()
		{
			if (XMLModified == null)
			{
				throw new BTException((int)ErrorCodes.internalError);
			}

			XMLModified();
		}

		/// <summary>
		/// Needs InitProject first. A fresh template is loaded on each call, and its configuratore
		/// content is replaced completely, so only elements outside it keep template values. The
		/// file is written as ISO-8859-1.
		/// </summary>
		internal void Save()
		{
			XmlDocument xmlDefault = GetXmlDefaultResources();
			string xmlParsed = _project.Parse();
			xmlDefault.SelectSingleNode("configuratore").InnerXml = xmlParsed;

			string xmlPath = Path.Combine(AppFolderManager.GetFolder(FolderTypes.AppRecordFolder), "conf.xml");
			BTUtil.WriteXMLToFile(xmlDefault, xmlPath, BTUtil.XMLSupportedEncoding.ISO88591, false);
		}

		/// <summary>
		/// Loaded from the resources assembly on every call. Any failure, including a missing
		/// assembly, is logged and reported as unableToFindDefaultConf.
		/// </summary>
		private XmlDocument GetXmlDefaultResources()
		{
			try
			{
				string resourcesPath = Path.Combine(Application.StartupPath, AppAttributes.ResourcesDllName);
				string confXmlName = AppAttributes.ConfXml;
				if (!File.Exists(resourcesPath))
				{
					throw new BTException((int)ErrorCodes.xmlResourcesNotValid);
				}

				Assembly asm = Assembly.LoadFile(resourcesPath);

				XmlDocument xmlDefault = new XmlDocument();
				using (StreamReader sr = new StreamReader(asm.GetManifestResourceStream(confXmlName)))
				{
					xmlDefault.LoadXml(sr.ReadToEnd());
				}
				return xmlDefault;
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex, "[ProjectXMLManager][GetXmlDefaultResources]");
				throw new BTException((int)ErrorCodes.unableToFindDefaultConf);
			}
		}

		/// <summary>
		/// Returns false when the resources DLL has no conversion.xml resource, and true after
		/// writing it to destPath. A missing DLL or any other failure is logged and reported as
		/// unableToFindDefaultConf.
		/// </summary>
		private bool GetXmlConversionFile(string destPath)
		{
			try
			{
				string resourcesPath = Path.Combine(Application.StartupPath, AppAttributes.ResourcesDllName);

				if (!File.Exists(resourcesPath))
				{
					throw new BTException((int)ErrorCodes.xmlResourcesNotValid);
				}

				Assembly asm = Assembly.LoadFile(resourcesPath);
				Stream resource = asm.GetManifestResourceStream("conversion.xml");

				if (resource != null)
				{
					using (StreamReader sr = new StreamReader(resource))
					{
						File.WriteAllText(destPath, sr.ReadToEnd());
					}

					return true;
				}

				return false;
			}
			catch (Exception ex)
			{
				LogManager.LogException(ex, "[ProjectXMLManager][GetXmlConversionFile]");
				throw new BTException((int)ErrorCodes.unableToFindDefaultConf);
			}
		}

		/// <summary>
		/// Conversion runs only when the resource exists and Control() returns true. conf.xml is
		/// then read from disk after any conversion. If conf.xml is missing the load throws, and
		/// TryOpen reports that as corruptedProject.
		/// </summary>
		internal void SetTmpXmlResources()
		{
			_tmpXmlDocument = new XmlDocument();

			string confXmlTempPath = Path.Combine(AppFolderManager.GetFolder(FolderTypes.AppSoftwareFolder), "conf.xml");
			string confXmlConversionTempPath = Path.Combine(AppFolderManager.GetFolder(FolderTypes.AppSoftwareFolder), "conversion.xml");

			if (GetXmlConversionFile(confXmlConversionTempPath))
			{
				Converter converter = new Converter();
				converter.Init(confXmlTempPath, AppFolderManager.GetFolder(FolderTypes.AppSoftwareFolder), confXmlConversionTempPath, (BTResourceManager)Lang.ResXResourceManager);
				if (converter.Control())
				{
					converter.Convert();
				}
			}

			using (FileStream fs = File.OpenRead(confXmlTempPath))
			{
				_tmpXmlDocument.Load(fs);
			}
		}

		internal XmlDocument GetTmpXmlResources()
		{
			return _tmpXmlDocument;
		}

	}

}
