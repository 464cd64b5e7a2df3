using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalraVia.GUI.Template.Forms;
using CalraVia.GUI.Template.v2;

namespace CalraVia.GUI.CommonComponents.Misc
{
    /// <summary>An operation run by ProgressForm on its worker; it may put a MyOperationResult into e.Result.</summary>
    public delegate bool BackgroundOperationDelegate(Form parentForm, object[] args, BackgroundWorker worker, DoWorkEventArgs e);

    public enum Result
    {
        Success,
        Error,
        Cancel
    }

    public class MyOperationResult
    {
        public MyOperationResult(Result operationResult)
            : this(operationResult, string.Empty)
        {
        }

        public MyOperationResult(Result operationResult, string message)
        {
            OperationResult = operationResult;
            Message = message;
        }

        public Result OperationResult { get; private set; }

        public string Message { get; private set; }
    }

    /// <summary>
    /// Shows a message and the progress the operation reports while the operation runs on a
    /// background worker; closes when it ends. Result is the operation's MyOperationResult, else
    /// Success or Error by what it returned, or Error with the message of what it threw.
    /// </summary>
    public class ProgressForm : BTForm
    {
        private readonly BackgroundWorker _worker = new BackgroundWorker { WorkerReportsProgress = true };
        private readonly ProgressBar _progressBar = new ProgressBar { Dock = DockStyle.Bottom, Height = 20 };

        public ProgressForm(BTThemeParser themeParser, BackgroundOperationDelegate operation, Form parentForm, string message, object[] args)
            : base(themeParser)
        {
            ControlBox = false;
            ClientSize = new Size(360, 90);
            Padding = new Padding(12);
            Text = parentForm == null ? string.Empty : parentForm.Text;
            Controls.Add(new Label { Text = message, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            Controls.Add(_progressBar);
            _worker.DoWork += delegate(object sender, DoWorkEventArgs e)
            {
                bool done = operation(parentForm, args, _worker, e);
                if (!(e.Result is MyOperationResult)) e.Result = new MyOperationResult(done ? Misc.Result.Success : Misc.Result.Error);
            };
            _worker.ProgressChanged += delegate(object sender, ProgressChangedEventArgs e) { _progressBar.Value = Math.Max(0, Math.Min(100, e.ProgressPercentage)); };
            _worker.RunWorkerCompleted += delegate(object sender, RunWorkerCompletedEventArgs e)
            {
                Result = e.Error != null ? new MyOperationResult(Misc.Result.Error, e.Error.Message) : (MyOperationResult)e.Result;
                // Setting the result ends ShowDialog: under Mono, Close alone does not end a dialog
                // opened from a dialog shown after a message box.
                DialogResult = DialogResult.OK;
                Close();
            };
        }

        public MyOperationResult Result { get; private set; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _worker.RunWorkerAsync();
        }
    }
}
