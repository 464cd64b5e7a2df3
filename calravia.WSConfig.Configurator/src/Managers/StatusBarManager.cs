using System;
using System.Threading;
using System.Windows.Forms;
using CalraVia.Core;
using CalraVia.Core.Exceptions;
using CalraVia.Core.Validation.NodeListValidation;
using calravia.WSConfig.Configurator.Resources;
using calravia.WSConfig.Configurator.StaticManagers;
using Janus.Windows.UI.StatusBar;

namespace calravia.WSConfig.Configurator.Managers
{
	/// <summary>
	/// This class implements the Singleton Pattern
	/// It used for update the indicators that appear on the Status Bar
	/// </summary>
	internal class StatusBarManager
	{
		#region Constructors

		private StatusBarManager(UIStatusBar statusBar)
		{
			_statusBar = statusBar;

			// 50 ms per tick, so a full sweep of 100 steps takes about 5 seconds.
			_timer.Interval = 50;
			_timer.Tick += _timer_Tick;

			// Needs _statusBar to be assigned first.
			SetLanguageId();
		}
		#endregion

		#region Methods

		internal static StatusBarManager GetInstance(UIStatusBar statusBar)
		{
			lock (_lockObj)
			{
				if (_instance == null)
				{
					// The status bar is only needed on the first call; later calls return the
					// existing instance and ignore the argument.
					if (statusBar == null)
					{
						throw new BTException((int)ErrorCodes.internalError);
					}
					_instance = new StatusBarManager(statusBar);
				}
				return _instance;
			}
		}

		internal static void ReleaseInstance()
		{
			_instance = null;
		}

		private void _timer_Tick(object sender, EventArgs e)
		{
			// Wraps from 100 back to 1 so the bar keeps cycling while the timer runs. This relies
			// on StartRotatingBar setting the maximum to 100.
			if (_statusBar.Panels["ProgressBar"].ProgressBarValue == 100)
			{
				_statusBar.Panels["ProgressBar"].ProgressBarValue = 1;
			}
			else
			{
				_statusBar.Panels["ProgressBar"].ProgressBarValue++;
			}
		}

		internal void SetLanguageId()
		{
			if (Thread.CurrentThread.CurrentUICulture == null)
				return;

			_statusBar.Panels["LanguageId"].Text =
					Utilities.GenericUtilities.GetLanguageNameFromCode(Utilities.GenericUtilities.AppLanguage.Replace('_', '-'));
		}

		internal void UpdateStatusBar(ProjectStatus projectStatus, string fileName)
		{
			// A zero status or a null file name leaves that panel unchanged.
			if (projectStatus != 0)
				SetFileStatus(projectStatus);

			if (fileName != null)
				SetFileName(fileName);
		}

		/// <summary>
		/// Method for update the project validity status (valid/notValid) on status bar.
		/// </summary>
		/// <param name="nodeListStatus"></param>
		internal void UpdateValidityIcon(NodeListStatus nodeListStatus)
		{
			if (!nodeListStatus.HasErrors())
			{
				_statusBar.Panels["ProjectValidity"].Image = GenericRes.projectValid;
			}
			else
			{
				_statusBar.Panels["ProjectValidity"].Image = GenericRes.projectNotValid;
			}
		}

		/// <summary>
		/// Method for update the project status (saved/notSaved)  on status bar.
		/// </summary>
		/// <param name="status"></param>
		private void SetFileStatus(ProjectStatus status)
		{
			// NotSaved takes priority over any other flags set with it. Combinations not matched
			// below leave the current image in place.
			if ((status & ProjectStatus.NotSaved) == ProjectStatus.NotSaved)
			{
				_statusBar.Panels["FileStatus"].Image = GenericRes.notSaved;
			}
			else if (status == (ProjectStatus.Saved | ProjectStatus.Modified))
			{
				_statusBar.Panels["FileStatus"].Image = GenericRes.savedModified;
			}
			else if (status == ProjectStatus.Saved)
			{
				_statusBar.Panels["FileStatus"].Image = GenericRes.saved;
			}
		}

		/// <summary>
		/// Method for update the filename on status bar.
		/// </summary>
		/// <param name="fileName">The name of current open file project.</param>
		private void SetFileName(string fileName)
		{
			_statusBar.Panels["FileName"].Text = fileName;
		}
		#region Progress and Pooling animations

		internal void StartProgressWait(int prgMaxValue)
		{
			_statusBar.Panels["ProgressBar"].ProgressBarMaxValue = prgMaxValue;
			_statusBar.Panels["ProgressBar"].ProgressBarValue = 0;
		}

		internal void StopProgressWait()
		{
			_statusBar.Panels["ProgressBar"].ProgressBarValue = 0;
		}

		/// <summary>
		/// Used to report progress via the status bar; thread safe 
		/// </summary>
		/// <param name="value"></param>
		internal void ReportProgress(int value)
		{
			if (_statusBar.InvokeRequired)
			{
				// Not on the UI thread, switch it out
				ReportProgressCallBack request = ReportProgress;
				// Invoke blocks the caller until the UI thread has re-entered this method and set
				// the value.
				_statusBar.Invoke(request, new object[] { value });
			}
			else
			{
				// Running on UI thread, do modifications
				_statusBar.Panels["ProgressBar"].ProgressBarValue = value;
			}
		}

		internal void StartRotatingBar()
		{
			// Must stay 100 to match the wrap value in _timer_Tick.
			_statusBar.Panels["ProgressBar"].ProgressBarMaxValue = 100;
			_statusBar.Panels["ProgressBar"].ProgressBarValue = 0;
			_timer.Start();
		}

		internal void StopRotatingBar()
		{
			_statusBar.Panels["ProgressBar"].ProgressBarValue = 0;
			_timer.Stop();
		}

		#endregion

		#endregion

		#region Class members

		private static StatusBarManager _instance;
		private readonly UIStatusBar _statusBar;
		/// <summary>
		/// A Forms timer raises Tick on the UI thread, so the handler can touch the panels
		/// directly.
		/// </summary>
		private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();
		private static readonly object _lockObj = new object();

		private delegate void ReportProgressCallBack(int value);
		#endregion
	}
}
