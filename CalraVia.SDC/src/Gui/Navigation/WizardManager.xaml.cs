/*
 * Provides a wizard navigation bar with back, home and next buttons, a step text box and an inner
 * bar of back, next, up, down, cut, copy and paste buttons. Callers drive it one way through
 * setters that enable buttons, show or hide the inner bar and write the step text. They listen the
 * other way through public events that each button click handler re-raises. Construction builds
 * the XAML content, tags each button and the grid, then hides the inner bar, so it starts hidden
 * until a caller shows it.
 */
namespace CalraVia.SDC.Gui.Navigation {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    
    
    /// <summary>
    /// WizardManager
    /// </summary>
    public partial class WizardManager : UserControl
    {
        
        /// <summary>
        /// Each event is raised with the clicked button as sender, not this control, and with the
        /// click's original arguments.
        /// </summary>
        public event EventHandler BTNBackClick;
        public event EventHandler BTNHomeClick;
        public event EventHandler BTNNextClick;

        public event EventHandler BTNInnerBackClick;
        public event EventHandler BTNInnerNextClick;

        /// <summary>
        /// Fed by btnInnerUp and btnInnerDown respectively; the event names say MoveUp and MoveDown
        /// while the buttons say Up and Down.
        /// </summary>
        public event EventHandler BTNInnerMoveUpClick;
        public event EventHandler BTNInnerMoveDownClick;

        public event EventHandler BTNInnerCutClick;
        public event EventHandler BTNInnerPasteClick;
        public event EventHandler BTNInnerCopyClick;

        public WizardManager()
        {
            // InitializeComponent creates the named XAML elements, so it must run before
            // InitializeTags and the visibility call, which touch those fields.
            InitializeComponent();
            InitializeTags();
            SetInnerButtonBarVisiblity(false);
        }


        private void InitializeTags()
        {
            mainGrid.Tag = @"standardForm/WPFGrid";
            btnNavigateNext.Tag = @"standardForm/buttonsNext24Wpf";
            btnNavigateBack.Tag = @"standardForm/buttonsBack24Wpf";
            btnHome.Tag = @"standardForm/buttonsHomeSquareWpf";

            btnInnerBack.Tag = @"standardForm/buttonsBackSquare24Wpf";
            btnInnerNext.Tag = @"standardForm/buttonsNextSquare24Wpf";
            btnInnerDown.Tag = @"standardForm/buttonsDownSquare24Wpf";
            btnInnerUp.Tag = @"standardForm/buttonsUpSquare24Wpf";
            btnInnerCut.Tag = @"standardForm/buttonsCutSquare24Wpf";
            btnInnerPaste.Tag = @"standardForm/buttonsPasteSquare24Wpf";
            btnInnerCopy.Tag = @"standardForm/buttonsCopySquare24Wpf";
        }

        public void SetBtnBackEnabled(bool enabled)
        {
            btnNavigateBack.Enabled = enabled;
        }

        public void SetBtnNextEnabled(bool enabled)
        {
            btnNavigateNext.Enabled = enabled;
        }

        public void SetBtnHomeEnabled(bool enabled)
        {
            btnHome.Enabled = enabled;
        }
        
        /// <summary>
        /// Writes the text as given, replacing any previous step label; the numeric overload below
        /// formats into this one.
        /// </summary>
        public void SetStepLabel(string txt)
        {
            textBoxSteps.Text = txt;
        }

        /// <summary>
        /// No range check is made: (2, 5) shows "2/5", and (7, 5) or (0, 0) are shown just as
        /// literally.
        /// </summary>
        public void SetStepLabel(int currentStep, int stepNumber)
        {
            SetStepLabel(string.Format("{0}/{1}", currentStep, stepNumber));
        }

        /// <summary>
        /// Shows or hides the inner cut, back, up, down, next and copy buttons together; their
        /// enabled states are left as they were.
        /// </summary>
        public void SetInnerButtonBarVisiblity(bool visible)
        {
            btnInnerCut.Visible = visible;
            btnInnerBack.Visible = visible;
            btnInnerUp.Visible = visible;

            btnInnerDown.Visible = visible;
            btnInnerNext.Visible = visible;
            btnInnerCopy.Visible = visible;

            // Paste is set hidden whatever the argument, so showing the bar leaves paste hidden;
            // its enabled setter changes only its enabled state.
            btnInnerPaste.Visible = false;
        }

        /// <summary>
        /// Null means leave the button as it is, letting a caller pass a computed tri-state where
        /// only known states are applied; the six inner setters below follow the same rule.
        /// </summary>
        public void SetInnerBackButtonEnabled(bool? enabled)
        {
            if (!enabled.HasValue)
                return;
            btnInnerBack.Enabled = enabled.Value;
        }

        public void SetInnerNextButtonEnabled(bool? enabled)
        {
            if (!enabled.HasValue)
                return;
            btnInnerNext.Enabled = enabled.Value;
        }

        public void SetInnerUpButtonEnabled(bool? enabled)
        {
            if (!enabled.HasValue)
                return;
            btnInnerUp.Enabled = enabled.Value;
        }

        public void SetInnerDownButtonEnabled(bool? enabled)
        {
            if (!enabled.HasValue)
                return;
            btnInnerDown.Enabled = enabled.Value;
        }

        public void SetInnerPasteButtonEnabled(bool? enabled)
        {
            if (!enabled.HasValue)
                return;
            btnInnerPaste.Enabled = enabled.Value;
        }

        public void SetInnerCutButtonEnabled(bool? enabled)
        {
            if (!enabled.HasValue)
                return;
            btnInnerCut.Enabled = enabled.Value;
        }

        public void SetInnerCopyButtonEnabled(bool? enabled)
        {
            if (!enabled.HasValue)
                return;
            btnInnerCopy.Enabled = enabled.Value;
        }


        #region Events handlers

        private void btnNavigateBack_ButtonClicked(object sender, EventArgs e)
        {
            // An event with no subscribers is null, so the check avoids a NullReferenceException
            // on a click nobody listens to; every handler in this region does the same.
            if (BTNBackClick != null)
            {
                BTNBackClick(sender, e);
            }
        }

        private void btnHome_ButtonClicked(object sender, EventArgs e)
        {
            if (BTNHomeClick != null)
            {
                BTNHomeClick(sender, e);
            }
        }

        private void btnNavigateNext_ButtonClicked(object sender, EventArgs e)
        {
            if (BTNNextClick != null)
            {
                BTNNextClick(sender, e);
            }
        }

        private void btnInnerBack_ButtonClicked(object sender, EventArgs e)
        {
            if (BTNInnerBackClick != null)
            {
                BTNInnerBackClick(sender, e);
            }
        }

        private void btnInnerNext_ButtonClicked(object sender, EventArgs e)
        {
            if (BTNInnerNextClick != null)
            {
                BTNInnerNextClick(sender, e);
            }
        }

        private void btnInnerDown_ButtonClicked(object sender, EventArgs e)
        {
            if (BTNInnerMoveDownClick != null)
            {
                BTNInnerMoveDownClick(sender, e);
            }

        }

        private void btnInnerUp_ButtonClicked(object sender, EventArgs e)
        {
            if (BTNInnerMoveUpClick != null)
            {
                BTNInnerMoveUpClick(sender, e);
            }
        }

        private void btnInnerCopy_ButtonClicked(object sender, EventArgs e)
        {
            if (BTNInnerCopyClick != null)
            {
                BTNInnerCopyClick(sender, e);
            }

        }

        private void btnInnerCut_ButtonClicked(object sender, EventArgs e)
        {
            if (BTNInnerCutClick != null)
            {
                BTNInnerCutClick(sender, e);
            }
        }

        private void btnInnerPaste_ButtonClicked(object sender, EventArgs e)
        {
            if (BTNInnerPasteClick != null)
            {
                BTNInnerPasteClick(sender, e);
            }
        }
        #endregion
    }
}
