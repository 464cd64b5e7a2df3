/*
 * Builds a bar of ten WinForms buttons for editing a grid's items and pages, and turns each click
 * into one of ten events. A single index ties it together. Button i sits in _buttons[i], takes
 * Texts[i] and Images[i], shows when bit 1 << i is set in the VisibleButtons flags, gets the i-th
 * tooltip text and raises the i-th event. After construction, callers can change enabling and
 * visibility through the setters. The remove setters act on remove and remove all together.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalraVia.GUI.CommonComponents.Grids.Resources.Icons;

namespace CalraVia.GUI.CommonComponents.Grids.Misc
{
    /// <summary>
    /// A row of buttons that add, remove and move the items and pages of a grid. Only the buttons
    /// chosen by VisibleButtons show; each click raises its event.
    /// </summary>
    public class BTItemManager : UserControl
    {
        /// <summary>
        /// Each flag's value is 1 &lt;&lt; the index of its button, e.g. MoveUpButton = 256 = 1
        /// &lt;&lt; 8 shows _buttons[MoveUp]. The flags and the index constants must keep the same
        /// order.
        /// </summary>
        [Flags]
        public enum VisibleButtons
        {
            None = 0,
            AddButton = 1,
            AddItem2 = 2,
            RemoveButton = 4,
            RemoveAllButton = 8,
            AddTabButton = 16,
            RemoveTabButton = 32,
            RenameTabButton = 64,
            POPULATE = 128,
            MoveUpButton = 256,
            MoveDownButton = 512,
            /// <summary>
            /// RemoveAndRemoveAll is 4 | 8 = 12, and Both is 1 | 2 | 12 = 15, which shows the first
            /// four buttons.
            /// </summary>
            RemoveAndRemoveAll = RemoveButton | RemoveAllButton,
            Both = AddButton | AddItem2 | RemoveAndRemoveAll
        }

        /// <summary>
        /// Declared inside the class, this delegate is what EventHandler means here, so the ten
        /// events use it rather than System.EventHandler.
        /// </summary>
        public delegate void EventHandler(object sender, EventArgs e);

        // In the order of the buttons and of SetToolTipTexts' texts.
        private const int Add = 0, Add2 = 1, Remove = 2, RemoveAll = 3, AddPage = 4, RemovePage = 5, RenamePage = 6, Populate = 7, MoveUp = 8, MoveDown = 9;
        /// <summary>
        /// Texts and Images need ten entries each, in index order, since the constructor reads both
        /// by i.
        /// </summary>
        private static readonly string[] Texts = { "+", "++", "-", "--", "+P", "-P", "P...", "*", "^", "v" };
        private static readonly Image[] Images = { GridIcons.Add, GridIcons.Add2, GridIcons.Remove, GridIcons.RemoveAll, GridIcons.AddPage,
            GridIcons.RemovePage, GridIcons.RenamePage, GridIcons.Populate, GridIcons.MoveUp, GridIcons.MoveDown };
        private readonly Button[] _buttons = new Button[10];
        private readonly ToolTip _toolTip = new ToolTip();

        public BTItemManager(VisibleButtons visibleButtons)
        {
            // As wide as its visible buttons.
            FlowLayoutPanel panel = new FlowLayoutPanel { AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false };
            for (int i = 0; i < _buttons.Length; i++)
            {
                // A button's Visible comes from bit i of the flags, e.g. Both (15) shows indexes 0
                // to 3 and hides 4 to 9.
                Button button = new Button { Text = Texts[i], Image = Images[i], ImageAlign = ContentAlignment.MiddleLeft, TextImageRelation = TextImageRelation.ImageBeforeText,
                    AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, MinimumSize = new Size(30, 26), Visible = (visibleButtons & (VisibleButtons)(1 << i)) != 0 };
                // The loop variable is copied because a for loop shares one variable across
                // iterations. Capturing i itself would make every click see 10 and index past the
                // handlers array.
                int index = i;
                button.Click += delegate { OnButtonClick(index); };
                _buttons[i] = button;
                panel.Controls.Add(button);
            }
            Controls.Add(panel);
            // The control sizes to the flow panel, which gives hidden buttons no room.
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }

        public event EventHandler AddClick, Add2Click, RemoveClick, RemoveAllClick, AddPageClick, RemovePageClick, RenamePageClick,
            PopulateClick, MoveUpClick, MoveDownClick;

        /// <summary>Tooltips of add, add 2, remove, remove all, add page, remove page, rename page and populate.</summary>
        public void SetToolTipTexts(string add, string add2, string remove, string removeAll, string addPage, string removePage, string renamePage, string populate)
        {
            // Move up and move down get empty tooltip texts here.
            SetToolTipTexts(add, add2, remove, removeAll, addPage, removePage, renamePage, populate, string.Empty, string.Empty);
        }

        /// <summary>The same, then those of move up and move down.</summary>
        public void SetToolTipTexts(string add, string add2, string remove, string removeAll, string addPage, string removePage, string renamePage, string populate,
            string moveUp, string moveDown)
        {
            // The order must match the index constants, because texts[i] goes to _buttons[i].
            string[] texts = { add, add2, remove, removeAll, addPage, removePage, renamePage, populate, moveUp, moveDown };
            for (int i = 0; i < texts.Length; i++)
                _toolTip.SetToolTip(_buttons[i], texts[i]);
        }

        public void SetAddButtonEnabling(bool enabled)
        {
            _buttons[Add].Enabled = enabled;
        }

        public void SetAdd2ButtonEnabling(bool enabled)
        {
            _buttons[Add2].Enabled = enabled;
        }

        /// <summary>Enables or disables both remove buttons (remove and remove all).</summary>
        public void SetRemoveButtonsEnabling(bool enabled)
        {
            // This sets both buttons, so calling it after SetRemoveAllButtonsEnabling overrides
            // the remove all state; the order of the two calls decides the result.
            _buttons[Remove].Enabled = _buttons[RemoveAll].Enabled = enabled;
        }

        public void SetRemoveAllButtonsEnabling(bool enabled)
        {
            // Only the remove all button changes here.
            _buttons[RemoveAll].Enabled = enabled;
        }

        public void SetAddPageButtonEnabling(bool enabled)
        {
            _buttons[AddPage].Enabled = enabled;
        }

        public void SetRemovePageButtonEnabling(bool enabled)
        {
            _buttons[RemovePage].Enabled = enabled;
        }

        public void SetRenamePageButtonEnabling(bool enabled)
        {
            _buttons[RenamePage].Enabled = enabled;
        }

        public void SetMoveUpButtonEnabling(bool enabled)
        {
            _buttons[MoveUp].Enabled = enabled;
        }

        public void SetMoveDownButtonEnabling(bool enabled)
        {
            _buttons[MoveDown].Enabled = enabled;
        }

        public void SetAddButtonVisibility(bool visible)
        {
            _buttons[Add].Visible = visible;
        }

        /// <summary>Shows or hides both remove buttons (remove and remove all).</summary>
        public void SetRemoveButtonVisibility(bool visible)
        {
            // Like the remove enabling setter, this overrides any earlier state of remove all.
            _buttons[Remove].Visible = _buttons[RemoveAll].Visible = visible;
        }

        public void SetAddPageButtonVisibility(bool visible)
        {
            _buttons[AddPage].Visible = visible;
        }

        public void SetRemovePageButtonVisibility(bool visible)
        {
            _buttons[RemovePage].Visible = visible;
        }

        public void SetRenamePageButtonVisibility(bool visible)
        {
            _buttons[RenamePage].Visible = visible;
        }

        public void SetMoveUpButtonVisibility(bool visible)
        {
            _buttons[MoveUp].Visible = visible;
        }

        public void SetMoveDownButtonVisibility(bool visible)
        {
            _buttons[MoveDown].Visible = visible;
        }

        private void OnButtonClick(int index)
        {
            // The array is built on each click, so it holds each event's current subscribers. Its
            // order matches the index constants, e.g. a click on index 8 raises MoveUpClick.
            EventHandler[] handlers = { AddClick, Add2Click, RemoveClick, RemoveAllClick, AddPageClick, RemovePageClick, RenamePageClick, PopulateClick, MoveUpClick, MoveDownClick };
            // An event with no subscriber makes the click do nothing.
            if (handlers[index] != null) handlers[index](this, EventArgs.Empty);
        }
    }
}
