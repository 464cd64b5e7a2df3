using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace CalraVia.Tests
{
    /// <summary>
    /// A program started by a test fixture on its own UI thread, which keeps running its message
    /// loop. Tests run their steps on that thread and answer the modal dialogs a step opens as a
    /// user would.
    /// </summary>
    public abstract class UiProgram
    {
        protected const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        /// <summary>
        /// Starts the program on a UI thread of its own: start runs there (and keeps running its
        /// message loop), and reached is asked on that thread, every 100 ms, whether the program has
        /// come as far as the tests need. Throws with the message given, and what start threw, if it
        /// has not within a minute.
        /// </summary>
        protected static void StartOnUiThread(Action start, Func<bool> reached, string notReached)
        {
            ManualResetEventSlim shown = new ManualResetEventSlim();
            bool ready = false;
            Exception failure = null;
            Thread ui = new Thread(delegate ()
            {
                System.Windows.Forms.Timer poll = new System.Windows.Forms.Timer { Interval = 100 };
                poll.Tick += delegate
                {
                    if (reached())
                    {
                        poll.Stop();
                        ready = true;
                        shown.Set();
                    }
                };
                poll.Start();
                try
                {
                    start();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                shown.Set();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            if (!shown.Wait(TimeSpan.FromSeconds(60)) || !ready)
            {
                throw new InvalidOperationException(notReached, failure);
            }
        }

        /// <summary>A control of the program's UI thread, that steps are posted to.</summary>
        protected abstract Control Target { get; }

        /// <summary>Puts the program's own global state in force for a step; returns what it replaced.</summary>
        protected virtual object EnterStep()
        {
            return null;
        }

        /// <summary>Puts back what <see cref="EnterStep"/> replaced.</summary>
        protected virtual void LeaveStep(object replaced)
        {
        }

        public T Run<T>(Func<T> step)
        {
            T result = default(T);
            Run(() => { result = step(); });
            return result;
        }

        /// <summary>
        /// Runs the step on the program's thread, answering the modal dialogs it opens in turn;
        /// returns their texts. A dialog beyond the answers is closed and fails the step.
        /// </summary>
        public List<string> Run(Action step, params Action<Form>[] answers)
        {
            Control window = Target;
            if (!window.InvokeRequired)
            {
                step();
                return new List<string>();
            }
            List<string> texts = new List<string>();
            List<string> unexpected = new List<string>();
            Exception failure = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            object replaced = EnterStep();
            try
            {
                List<Form> before = Invoke(() => Application.OpenForms.Cast<Form>().ToList());
                HashSet<Form> known = new HashSet<Form>(before);
                window.BeginInvoke((Action)delegate
                {
                    bool autoInstall = WindowsFormsSynchronizationContext.AutoInstall;
                    WindowsFormsSynchronizationContext.AutoInstall = false;
                    SynchronizationContext.SetSynchronizationContext(new WindowContext(window));
                    try
                    {
                        step();
                    }
                    catch (Exception ex)
                    {
                        failure = ex is TargetInvocationException ? ex.InnerException : ex;
                    }
                    finally
                    {
                        WindowsFormsSynchronizationContext.AutoInstall = autoInstall;
                    }
                    done.Set();
                });
                int next = 0;
                DateTime limit = DateTime.Now.AddSeconds(60);
                Dictionary<Form, DateTime> answered = new Dictionary<Form, DateTime>();
                Dictionary<Form, Action<Form>> pending = new Dictionary<Form, Action<Form>>();
                Action<Form, Action<Form>> apply = (dialog, answer) =>
                {
                    answered[dialog] = DateTime.Now;
                    window.BeginInvoke((Action)delegate
                    {
                        try
                        {
                            answer(dialog);
                        }
                        catch (Exception ex)
                        {
                            unexpected.Add(Describe(dialog) + ": " + ex);
                            pending.Remove(dialog);
                            dialog.Close();
                        }
                    });
                };
                while (!done.Wait(100) && DateTime.Now < limit)
                {
                    // An answer that did not close its dialog (given as it was still opening) is given again.
                    foreach (KeyValuePair<Form, Action<Form>> open in pending.ToList())
                    {
                        if (DateTime.Now - answered[open.Key] > TimeSpan.FromSeconds(2) && Invoke(() => open.Key.Visible && !open.Key.IsDisposed))
                        {
                            apply(open.Key, open.Value);
                        }
                    }
                    Form shown = Invoke(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible && !known.Contains(f)));
                    if (shown == null)
                    {
                        continue;
                    }
                    known.Add(shown);
                    string text = Invoke(() => Describe(shown));
                    texts.Add(text);
                    Action<Form> given = next < answers.Length ? answers[next++] : null;
                    if (given == null)
                    {
                        unexpected.Add(text);
                        given = f => f.Close();
                    }
                    if (given != Leave)
                    {
                        pending[shown] = given;
                        apply(shown, given);
                    }
                }
                if (!done.IsSet)
                {
                    // The dialogs left open are closed, so that the program goes on for the next tests.
                    window.BeginInvoke((Action)(() => Application.OpenForms.Cast<Form>().Where(f => f.Modal && !before.Contains(f)).ToList().ForEach(f => f.Close())));
                    done.Wait(10000);
                    throw new TimeoutException("The step did not end; dialogs: " + string.Join(" | ", texts));
                }
            }
            finally
            {
                LeaveStep(replaced);
            }
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
            Assert.True(unexpected.Count == 0, "Unexpected dialog: " + string.Join(" | ", unexpected));
            return texts;
        }

        /// <summary>Answers a file dialog: the full path typed as the file name, then Open/Save.</summary>
        public static Action<Form> File(string path)
        {
            return dialog =>
            {
                FileDialog owner = (FileDialog)dialog.GetType().GetField("owner", Private).GetValue(dialog);
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Private).GetValue(owner)).Text = path;
                ((Button)typeof(FileDialog).GetField("openSaveButton", Private).GetValue(owner)).PerformClick();
            };
        }

        /// <summary>Lets a dialog be (one that closes by itself, as a progress form).</summary>
        public static readonly Action<Form> Leave = dialog => { };

        /// <summary>Answers a message box (or a form) with the button of the result.</summary>
        public static Action<Form> Press(DialogResult result)
        {
            return dialog => dialog.DialogResult = result;
        }

        /// <summary>An empty folder at the path.</summary>
        public static string EmptyFolder(string folder)
        {
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            Directory.CreateDirectory(folder);
            return folder;
        }

        protected T Invoke<T>(Func<T> call)
        {
            return (T)Target.Invoke(call);
        }

        private static string Describe(Form dialog)
        {
            FieldInfo text = dialog.GetType().GetField("msgbox_text", Private);
            return text == null ? dialog.Text : (string)text.GetValue(dialog);
        }
    }

    /// <summary>
    /// Mono's WindowsFormsSynchronizationContext posts to the process's first UI thread (one static
    /// control): during a step, what a background worker reports goes to the program's window.
    /// </summary>
    internal sealed class WindowContext : SynchronizationContext
    {
        private readonly Control _window;

        internal WindowContext(Control window)
        {
            _window = window;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            _window.BeginInvoke(d, state);
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            _window.Invoke(d, state);
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
