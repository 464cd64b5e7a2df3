/*
 * Saves and opens the password-protected project zip and tracks its status as flags. Saving calls
 * Save on ProjectXMLManager and EmailNotificationManager, then MessageSave copies the active
 * answering message into the record folder. Those files are zipped, and only then are the file
 * name and Saved status recorded. Opening unzips into the software folder, has ProjectXMLManager
 * convert and load conf.xml, checks the creator name and version, then restores messaggio.wav.
 * Every status or name change is pushed through ProjectFileStatusChanged and
 * ProjectFileNameChanged, and each XMLModified from ProjectXMLManager adds the Modified flag.
 */
using System;
using System.Linq;
using System.Windows.Forms;


using calravia.WSConfig.Configurator.StaticManagers;
using calravia.WSConfig.Common.StaticManagers;


using calravia.WSConfig.Configurator.Resources.Languages;
using calravia.WSConfig.Configurator.Utilities;

using CalraVia.Core.Utils;
using CalraVia.Core.Exceptions;
using System.IO;
using CalraVia.Converters.XmlToXml;
using calravia.WSConfig.Configurator.Nodes;
using System.Xml;
using CalraVia.Core.Resources;

namespace calravia.WSConfig.Configurator.Managers
{
	/// <summary>
	/// This singleton class manages project file reading and saving.
	/// </summary>
	internal class ProjectFileManager
	{
		/// <summary>
		/// OnOpen asks the user for a file through the open dialog; OnUpload takes the conf zip at
		/// a fixed path in the software folder with no dialog.
		/// </summary>
		public enum OpenProjectMode
		{
			OnOpen,
			OnUpload
		}

		internal event ProjectFileStatusChangedEventHandler ProjectFileStatusChanged;
		internal event ProjectFileNameChangedEventHandler ProjectFileNameChanged;

		/// <summary>
		/// Guards the null check and creation in GetInstance, so concurrent first calls build one
		/// instance.
		/// </summary>
		private static readonly object _lockObj = new object();
		private static ProjectFileManager _instance = null;


		#region Variables

		/// <summary>
		/// Set by TryOpen; only OpenProject makes it unzip and check the file.
		/// </summary>
		private Operations _operation = Operations.Undefined;

		private readonly ProjectXMLManager _projectXMLManager;
		private readonly EmailNotificationManager _emailNotificationManager;

		/// <summary>
		/// Used as flags: a base of NotSaved or Saved, with Modified OR-ed in on edits. A saved
		/// project that is then edited holds Saved|Modified, so IsSaved and IsModified both return
		/// true.
		/// </summary>
		private ProjectStatus _projectStatus;

		private string _fileName;

		/// <summary>
		/// The two dialogs are reused across calls; Save and Open reassign their title and filter
		/// each time before showing them.
		/// </summary>
		private readonly SaveFileDialog _saveFileDialog = new SaveFileDialog();
		private readonly OpenFileDialog _openFileDialog = new OpenFileDialog();

		#endregion

		#region Constructors

		private ProjectFileManager(ProjectXMLManager projectXMLManager, EmailNotificationManager emailNotificationManager)
		{
			_saveFileDialog.Title = Lang.mainForm_caption_saveAs;
			_saveFileDialog.Filter = _openFileDialog.Filter = Lang.mainForm_saveFileDialog_filterFormat(AppAttributes.ProjectFileExtension);

			_openFileDialog.Title = Lang.mainForm_caption_open;

			_projectXMLManager = projectXMLManager;
			_emailNotificationManager = emailNotificationManager;

			// No handler can be attached yet, so at this point this only sets the field.
			SetNotSavedProjectStatus();

			AssignEventHandlers();
		}
		#endregion

		#region instance/dispose handling
		/// <summary>
		/// The arguments are used only on the first call; later calls return the existing instance
		/// and ignore them. A null projectXMLManager on that first call throws internalError.
		/// </summary>
		internal static ProjectFileManager GetInstance(ProjectXMLManager projectXMLManager, EmailNotificationManager emailNotificationManager)
		{
			lock (_lockObj)
			{
				if (_instance == null)
				{
					if (projectXMLManager == null)
					{
						throw new BTException((int)ErrorCodes.internalError);
					}

					_instance = new ProjectFileManager(projectXMLManager, emailNotificationManager);
				}

				return _instance;
			}
		}

		/// <summary>
		/// The next GetInstance builds a fresh instance from its new arguments.
		/// </summary>
		internal static void ReleaseInstance()
		{
			_instance = null;
		}

		
		#endregion

		private void AssignEventHandlers()
		{
			_projectXMLManager.XMLModified += new XMLModifiedEventHandler(_projectXMLManager_XMLModified);
		}

		private void _projectXMLManager_XMLModified()
		{
			SetModifiedProjectStatus();
		}


		/// <summary>
		/// The name is reset only while the project has never been saved; a saved project keeps its
		/// path even when Modified is set.
		/// </summary>
		internal void ResetFileNameWithChecks()
		{
			if ((_projectStatus & ProjectStatus.NotSaved) == ProjectStatus.NotSaved)
			{
				ResetFileName();
			}
		}

		internal void SetFileName(string fileName)
		{
			_fileName = fileName;

			if (ProjectFileNameChanged != null)
			{
				ProjectFileNameChanged(_fileName);
			}
		}

		internal void ResetFileName()
		{
			_fileName = Lang.genericText_projectNotSaved;

			if (ProjectFileNameChanged != null)
			{
				ProjectFileNameChanged(_fileName);
			}
		}

		/// <summary>
		/// Replaces the whole value, so Modified is cleared as well.
		/// </summary>
		internal void SetNotSavedProjectStatus()
		{
			_projectStatus = ProjectStatus.NotSaved;

			if (ProjectFileStatusChanged != null)
			{
				ProjectFileStatusChanged(_projectStatus);
			}
		}

		/// <summary>
		/// Replaces the whole value, so a successful save also clears Modified.
		/// </summary>
		internal void SetSavedProjectStatus()
		{
			_projectStatus = ProjectStatus.Saved;

			if (ProjectFileStatusChanged != null)
			{
				ProjectFileStatusChanged(_projectStatus);
			}
		}

		/// <summary>
		/// OR keeps the Saved or NotSaved base bit and only adds Modified.
		/// </summary>
		internal void SetModifiedProjectStatus()
		{
			_projectStatus |= ProjectStatus.Modified;

			if (ProjectFileStatusChanged != null)
			{
				ProjectFileStatusChanged(_projectStatus);
			}
		}

		/// <summary>
		/// AND with the complement clears Modified and leaves the base bit as it was.
		/// </summary>
		internal void ResetModifiedProjectStatus()
		{
			_projectStatus &= ~ProjectStatus.Modified;

			if (ProjectFileStatusChanged != null)
			{
				ProjectFileStatusChanged(_projectStatus);
			}
		}

		internal bool IsModified()
		{
			return (_projectStatus & ProjectStatus.Modified) == ProjectStatus.Modified;
		}

		internal bool IsSaved()
		{
			return (_projectStatus & ProjectStatus.Saved) == ProjectStatus.Saved;
		}
		
		/// <summary>
		/// InitProject runs first; the status is then replaced by NotSaved, so any Modified flag
		/// raised while building is dropped before listeners see the new name.
		/// </summary>
		internal void BuildProject(string projectName)
		{
			_projectXMLManager.InitProject(projectName);
			SetNotSavedProjectStatus();
			ResetFileName();
		}

		/// <summary>
		/// dialogResponseIsCancel is set when the user cancels the confirmation or the file dialog,
		/// and dialogResponseIsNo when they answer No to the confirmation. Both stay false when the
		/// save goes ahead. The file dialog appears only for a never-saved project or when isSaveAs
		/// is set.
		/// </summary>
		internal void Save(Form sender, bool isConfirmAsked, bool isSaveAs, out bool dialogResponseIsCancel, out bool dialogResponseIsNo)
		{

			_saveFileDialog.Title = Lang.mainForm_caption_saveAs;
			_saveFileDialog.Filter = Lang.mainForm_saveFileDialog_filterFormat(AppAttributes.ProjectFileExtension);
			
			dialogResponseIsCancel = false;
			dialogResponseIsNo = false;


			// A saved project proposes its current path. Otherwise the name is the project name
			// plus the extension pattern with "*" removed; with a pattern like "*.ext" and the
			// name Plant this gives "Plant.ext".
			string zipFileName = (IsSaved() ? _fileName : AppHelper.GetProject().ProjectName + AppAttributes.ProjectFileExtension.Replace("*", ""));

			DialogResult d;
			if (isConfirmAsked)
			{
				d = MessageBox.Show(
						Lang.mainForm_message_confirmSaveFormat(IsSaved() ? string.Format("\"{0}\"", Path.GetFileName(_fileName)) : AppHelper.GetProject().ProjectName),
						AppAttributes.SoftwareFriendlyName,
						MessageBoxButtons.YesNoCancel,
						MessageBoxIcon.Warning);
				
				// Only Cancel and No return early; Yes falls through to the save.
				switch (d)
				{
					case DialogResult.Cancel:
						dialogResponseIsCancel = true;
						return;

					case DialogResult.No:
						dialogResponseIsNo = true;
						return;
				}
			}

			try
			{
				sender.Cursor = Cursors.WaitCursor;

				// A saved project without isSaveAs skips the dialog and overwrites the file at
				// _fileName.
				if (!IsSaved() || isSaveAs)
				{
					//il nome visualizzato nella finestra di save in questo caso deve riflettere il contenuto del project

					_saveFileDialog.FileName = zipFileName;
					_saveFileDialog.InitialDirectory = Path.GetDirectoryName(_fileName);
					d = _saveFileDialog.ShowDialog();
					switch (d)
					{
						case DialogResult.OK:
							zipFileName = _saveFileDialog.FileName;
							break;

						case DialogResult.Cancel:
							dialogResponseIsCancel = true;
							return;
					}
					// Repaints the main form once the dialog closes, before the slow writing and
					// zipping.
					AppHelper.AppMainForm.Refresh();
				}
				// Files are cleared from the record folder so stale files from an earlier save are
				// not packed. This also has to happen before MessageSave, whose File.Copy does not
				// overwrite.
				AppFolderManager.ClearFolder(FolderTypes.AppSoftwareFolder, BTUtil.DeleteOptions.DeleteFiles);
				AppFolderManager.ClearFolder(FolderTypes.AppRecordFolder, BTUtil.DeleteOptions.DeleteFiles);


				// Everything packed is written into the record folder first: conf.xml, then the
				// mail files, then messaggio.wav.
				_projectXMLManager.Save();

                _emailNotificationManager.Save();
                MessageSave();

				try
				{
					// Only files matching these semicolon-separated patterns are packed. Any zip
					// failure becomes unableToSaveProject, and the file name and Saved status are
					// updated only on success.
					BTUtil.Zip(zipFileName, AppAttributes.ProjectPassword, AppFolderManager.GetFolder(FolderTypes.AppRecordFolder), "conf.xml;mail.conf;mail.xml;*.pem;*.wav");
				}
				catch
				{
					throw new BTException((int)ErrorCodes.unableToSaveProject);
				}
				// Reached only when the zip succeeded, so a failed save leaves the previous name
				// and status.
				SetFileName(zipFileName);
				SetSavedProjectStatus();

				

			}
			finally
			{
				// Restores the cursor on every exit, including the Cancel return and thrown
				// exceptions.
				sender.Cursor = Cursors.Default;
			}
		}

        /// <summary>
        /// Does nothing when there is no answer service or AnsweringService is "0". Otherwise it
        /// copies the configured message from the active-message folder into the record folder as
        /// messaggio.wav, which the *.wav zip pattern then picks up.
        /// </summary>
        private void MessageSave()
        {
        	
			if(AppHelper.GetProject().AnswerService==null){	return;	}
            if (AppHelper.GetProject().AnswerService.Service.AnsweringService == "0") { return; }
        
                File.Copy(System.IO.Path.Combine(AppFolderManager.GetFolder(FolderTypes.AppSoftwareActiveMessageFolder),AppHelper.GetProject().AnswerService.Message),
                System.IO.Path.Combine(AppFolderManager.GetFolder(FolderTypes.AppRecordFolder),"messaggio.wav")); 
           
                    
        }

		/// <summary>
		/// TryOpen acts only on OpenProject, and Open passes OpenProject in both modes.
		/// </summary>
		public enum Operations
		{
			Undefined,
			OpenProject,
			Upload
		}

		internal bool Open(out string fileName)
		{
			return Open(OpenProjectMode.OnOpen, out fileName);
		}
		/// <summary>
		/// Returns false only when the user cancels the open dialog, leaving fileName null.
		/// Failures throw BTException, and success returns true. The project is not rebuilt here:
		/// the converted conf.xml is left in ProjectXMLManager's temporary document, and
		/// InitProject with an empty name builds from it.
		/// </summary>
		internal bool Open(OpenProjectMode openPrjMode, out string fileName)
		{
			_openFileDialog.Filter = Lang.mainForm_saveFileDialog_filterFormat(AppAttributes.ProjectFileExtension);
			_openFileDialog.Title = Lang.mainForm_caption_open;

			fileName = null;
			switch (openPrjMode)
			{
				case OpenProjectMode.OnOpen:
					switch (_openFileDialog.ShowDialog())
					{
						case DialogResult.OK:
							fileName = _openFileDialog.FileName;
							break;
						case DialogResult.Cancel:
							return false;
					}
					break;

				case OpenProjectMode.OnUpload:
					// Upload expects the conf zip to be placed in the software folder already;
					// TryOpen unzips it into that same folder.
					fileName = Path.Combine(AppFolderManager.GetFolder(FolderTypes.AppSoftwareFolder), AppAttributes.ZipConfFileName);
					break;
			}
			AppHelper.AppMainForm.Refresh();
			
			AppHelper.AppMainForm.Cursor = Cursors.WaitCursor;
			try
			{
				try
				{
					
					// Every exception from TryOpen, including the BTExceptions from the
					// compatibility check, is reported here as unableToOpenProjectNotAlterated.
					TryOpen(Operations.OpenProject, fileName);
				}
				catch(Exception ex)
				{
					throw new BTException((int)ErrorCodes.unableToOpenProjectNotAlterated);
				}

                // Runs only after TryOpen succeeded. Its file errors are not BTExceptions, so the
                // outer catch reports them as unableToOpenProject.
                MessageLoad(); 
				
				AppFolderManager.ClearFolder(FolderTypes.AppTempFolder, BTUtil.DeleteOptions.DeleteFiles);
				
			}
			catch (Exception ex)
			{
				// Specific BTExceptions pass through unchanged. Anything else becomes
				// unableToOpenProject.
				if (ex is BTException)
				{
					throw;
				}
				throw new BTException((int)ErrorCodes.unableToOpenProject);
			}
			finally
			{
				AppHelper.AppMainForm.Cursor = Cursors.Default;
			}
			return true;
		}

        /// <summary>
        /// Runs only when the unzipped project holds messaggio.wav. Any existing copy is deleted
        /// from the active-message and record folders before copying, because File.Copy without
        /// overwrite throws when the target exists. If the project holds no such file, both folders
        /// are left unchanged.
        /// </summary>
        private void MessageLoad()
        {
            if (File.Exists(Path.Combine(AppFolderManager.GetFolder(FolderTypes.AppSoftwareFolder), "messaggio.wav")))
            {
                if (File.Exists(Path.Combine(AppFolderManager.GetFolder(FolderTypes.AppSoftwareActiveMessageFolder), "messaggio.wav")))
                {
                    File.Delete(Path.Combine(AppFolderManager.GetFolder(FolderTypes.AppSoftwareActiveMessageFolder), "messaggio.wav"));
                }

                File.Copy(Path.Combine(AppFolderManager.GetFolder(FolderTypes.AppSoftwareFolder), "messaggio.wav"),
                          Path.Combine(AppFolderManager.GetFolder(FolderTypes.AppSoftwareActiveMessageFolder), "messaggio.wav"));


                if (File.Exists(Path.Combine(AppFolderManager.GetFolder(FolderTypes.AppRecordFolder), "messaggio.wav")))
                {
                    File.Delete(Path.Combine(AppFolderManager.GetFolder(FolderTypes.AppRecordFolder), "messaggio.wav"));
                }

                File.Copy(Path.Combine(AppFolderManager.GetFolder(FolderTypes.AppSoftwareFolder), "messaggio.wav"),
                          Path.Combine(AppFolderManager.GetFolder(FolderTypes.AppRecordFolder), "messaggio.wav"));
            }
        }

		/// <summary>
		/// A non-BTException from unzipping, conversion or loading becomes corruptedProject and
		/// carries the original message. BTExceptions from the compatibility check are rethrown
		/// unchanged.
		/// </summary>
		private void TryOpen(Operations operation, string fileName)
		{
			_operation = operation;

			if (_operation == Operations.OpenProject)
			{
				try
				{
					//Extract compressed files
					BTUtil.UnzipAll(fileName, AppAttributes.ProjectPassword, AppFolderManager.GetFolder(FolderTypes.AppSoftwareFolder));

					// Must run before GetTmpXmlResources, which only returns the document this
					// call loads.
					_projectXMLManager.SetTmpXmlResources();
                    CheckProjectCompatibility(_projectXMLManager.GetTmpXmlResources());
				}
				catch (Exception ex)
				{

                    //if file is valid but there are problems about type,version and so on,
                    //return the correct exception
                    if (ex is BTException)
                    {
                        throw;
                    }

					throw new BTException((int)ErrorCodes.corruptedProject, ex.Message);
				}
			}
		}

		/// <summary>
		/// Each check runs only when its node is present, so a file without creator_sw passes both.
		/// The name must equal SoftwareFriendlyName exactly, with case counted. The version fails
		/// only when CompareVersions with PrecisionRequired.All returns CheckFailed.
		/// </summary>
		private static void CheckProjectCompatibility(XmlDocument xDoc)
		{

			//verifica name
			if (xDoc.SelectSingleNode("configuratore/creator_sw/name") != null)
			{
				string creatorSoftwareName = xDoc.SelectSingleNode("configuratore/creator_sw/name").InnerText;

				if (!creatorSoftwareName.Equals(AppAttributes.SoftwareFriendlyName))
				{
					throw new BTException(string.Format(Lang.err_unableToOpenProjectWrongSoft, AppAttributes.SoftwareFriendlyName));
				}
			}

			//verifica version

			if (xDoc.SelectSingleNode("configuratore/creator_sw/ver_sw") != null)
			{
				string projectVersion = xDoc.SelectSingleNode("configuratore/creator_sw/ver_sw").InnerText;
			
				VersionsHelper.CheckResult res = VersionsHelper.CompareVersions(projectVersion, AppAttributes.AppVersion, VersionsHelper.PrecisionRequired.All);
				if(res == VersionsHelper.CheckResult.CheckFailed)
				{
					throw new BTException(string.Format(Lang.err_unableToOpenProjectWrongVers, AppAttributes.SoftwareFriendlyName));
				}
			}
		}






	}




}
