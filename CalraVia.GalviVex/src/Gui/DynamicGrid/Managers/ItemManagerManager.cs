/*
 * Wraps a BTItemManager toolbar control for the dynamic grid. It builds the control, passes each
 * button click on through its own events with the control's sender and arguments, and decides
 * which buttons are shown and enabled. Limits and permissions come from an Editing object given to
 * SetEditingParameters. The constructor builds the control before that call can happen, so
 * ReInitItemManager must be called afterwards to apply button visibility. SetButtonsEnabled then
 * reads entity and page counts from a DynamicNode to enable or disable each button.
 */
using System;
using CalraVia.GalviVex.Localization;
using CalraVia.GalviVex.Model;
using CalraVia.GUI.CommonComponents.Grids;
using CalraVia.GUI.CommonComponents.Grids.Misc;

namespace CalraVia.GalviVex.Gui.DynamicGrid.Managers
{
    /// <summary>
    /// This class is the manager of the "BTItemManager" control. It enable to create and manage
    /// a BTItemManager control.
    /// </summary>
    internal class ItemManagerManager
    {
        #region Declare Events
        /// <summary>
        /// Each event is raised by the matching private handler below when that button of the
        /// control is clicked.
        /// </summary>
        internal event EventHandler AddItemClick;
        internal event EventHandler AddPageClick;
        internal event EventHandler MoveDownClick;
        internal event EventHandler MoveUpClick;
        internal event EventHandler RemoveClick;
        internal event EventHandler RemoveAllClick;
        internal event EventHandler RemovePageClick;
        internal event EventHandler RenamePageClick;
        #endregion

        #region Declare Properties
        // Manage Tabs
        private int _maxItemsInPage = int.MaxValue;
        /// <summary>
        /// The three upper limits start at int.MaxValue, so the count checks never reach them until
        /// SetEditingParameters supplies real values.
        /// </summary>
        private int _maxPages = int.MaxValue;
        private int _maxItemsTotal = int.MaxValue;

        /// <summary>
        /// Gets if the grid manager manage tabpages.
        /// </summary>
        /// <value>Get if the grid manager manage the tabs.</value>
        internal bool AreTabPagesManaged
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the associated item manager control.
        /// </summary>
        /// <value>Item Manager Control.</value>
        public BTItemManager ItemManagerControl
        {
            get;
            private set;
        }

        // Items
        private bool _allowAddOrRemoveItems;

        // Manage Tabs
        private bool _allowTabPagesDragDrop;
        private bool _allowRenameTabPages;
        /// <summary>
        /// Stays zero unless SetEditingParameters sees tab pages managed; at zero
        /// IsRemoveButtonEnabled refuses removal only when the selected page is empty.
        /// </summary>
        private int _minItemsInPage;
        private int _minPages;
        #endregion Declare Properties

        #region Declare Constructors

        internal ItemManagerManager()
        {
            // No editing parameters can have been set yet, so every permission flag is false and
            // the set holds only the move up and move down buttons; ReInitItemManager corrects
            // visibility later.
            BTItemManager.VisibleButtons buttons = GetVisibleButtons();

            // Create and initialize a Item Manager to be associated to the Grid Node.
            ItemManagerControl = new BTItemManager(buttons);

            // Assign this Node to EventHandlers
            AssignEventHandlers();

            // Must follow the assignment of ItemManagerControl, because SetToolTipText does
            // nothing while the control is null.
            SetToolTipText();

            // Both move buttons start disabled until callers enable them through
            // SetMoveUpButtonEnabling and SetMoveDownButtonEnabling.
            ItemManagerControl.SetMoveUpButtonEnabling(false);
            ItemManagerControl.SetMoveDownButtonEnabling(false);

            ItemManagerControl.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        private void SetToolTipText()
        {
            // In case the application change language before the form is created.
            if (ItemManagerControl == null) return;

            // The ten texts are passed by position in the order the control's method takes them,
            // and the second and eighth positions get an empty string.
            ItemManagerControl.SetToolTipTexts(
               Localize.GetString("AddItem"),
               string.Empty,
               Localize.GetString("RemoveItem"),
               Localize.GetString("RemoveAllItems"),
               Localize.GetString("AddTab"),
               Localize.GetString("RemoveTab"),
               Localize.GetString("RenameTab"),
               string.Empty,
               Localize.GetString("MoveUp"),
               Localize.GetString("MoveDown")
           );
        }

        #endregion

        #region Declare Methods

        /// <summary>
        /// Dispose current instance
        /// </summary>
        internal void Dispose()
        {
            // Handlers are removed before the control is disposed so clicks are no longer
            // forwarded; a second Dispose call would reach the control's Dispose with a null
            // reference and throw.
            UnAssignEventHandlers();

            // Dispose the Item Manager
            ItemManagerControl.Dispose();
            // After this, SetToolTipText and UnAssignEventHandlers do nothing, while the other
            // methods dereference ItemManagerControl without a check and would throw a
            // NullReferenceException.
            ItemManagerControl = null;
        }

        /// <summary>
        /// Assign this Node to EventHandlers
        /// </summary>
        private void AssignEventHandlers()
        {
            // Each subscription here has a matching removal in UnAssignEventHandlers, so a button
            // event added here also needs its removal there.
            ItemManagerControl.AddPageClick += _itemManager_AddPageClick;
            ItemManagerControl.RemovePageClick += _itemManager_RemovePageClick;

            ItemManagerControl.AddClick += _itemManager_AddClick;
            ItemManagerControl.RemoveClick += _itemManager_RemoveClick;

            ItemManagerControl.RemoveAllClick += _itemManager_RemoveAllClick;
            ItemManagerControl.RenamePageClick += _itemManager_RenamePageClick;

            ItemManagerControl.MoveDownClick += _itemManager_MoveDownClick;
            ItemManagerControl.MoveUpClick += _itemManager_MoveUpClick;
        }

        /// <summary>
        /// Disassign this manager node from the event handlers.
        /// </summary>
        private void UnAssignEventHandlers()
        {
            if (ItemManagerControl == null) return;

            ItemManagerControl.AddPageClick -= _itemManager_AddPageClick;
            ItemManagerControl.RemovePageClick -= _itemManager_RemovePageClick;

            ItemManagerControl.AddClick -= _itemManager_AddClick;
            ItemManagerControl.RemoveClick -= _itemManager_RemoveClick;

            ItemManagerControl.RemoveAllClick -= _itemManager_RemoveAllClick;
            ItemManagerControl.RenamePageClick -= _itemManager_RenamePageClick;

            ItemManagerControl.MoveDownClick -= _itemManager_MoveDownClick;
            ItemManagerControl.MoveUpClick -= _itemManager_MoveUpClick;
        }

        /// <summary>
        /// Enable or Disable the buttons for moving up the item.
        /// </summary>
        /// <param name="isEnabled"></param>
        internal void SetMoveUpButtonEnabling(bool isEnabled)
        {
            ItemManagerControl.SetMoveUpButtonEnabling(isEnabled);
        }

        /// <summary>
        /// Enable or Disable the buttons for moving down the item.
        /// </summary>
        /// <param name="isEnabled"></param>
        internal void SetMoveDownButtonEnabling(bool isEnabled)
        {
            ItemManagerControl.SetMoveDownButtonEnabling(isEnabled);
        }

        /// <summary>
        /// Resets the visibility of various buttons after the XML page has been read.
        /// </summary>
        internal void ReInitItemManager()
        {
            // Uses the flags set by SetEditingParameters, so it must run after that call; the
            // remove-all button's visibility is not touched here and stays as the constructor's
            // VisibleButtons set left it.
            ItemManagerControl.SetAddButtonVisibility(_allowAddOrRemoveItems);
            ItemManagerControl.SetRemoveButtonVisibility(_allowAddOrRemoveItems);

            ItemManagerControl.SetAddPageButtonVisibility(AreTabPagesManaged);
            ItemManagerControl.SetRemovePageButtonVisibility(AreTabPagesManaged);
            ItemManagerControl.SetRenamePageButtonVisibility(_allowRenameTabPages);

            // Here the move buttons follow the add-or-remove permission, although
            // GetVisibleButtons includes them in every case.
            ItemManagerControl.SetMoveDownButtonVisibility(_allowAddOrRemoveItems);
            ItemManagerControl.SetMoveUpButtonVisibility(_allowAddOrRemoveItems);
        }

        private BTItemManager.VisibleButtons GetVisibleButtons()
        {
            // Flags are combined with bitwise OR; for example, with items allowed, tabs managed
            // and renaming not allowed, the result is Add, Remove, RemoveAll, AddTab, RemoveTab,
            // MoveUp and MoveDown.
            BTItemManager.VisibleButtons result = BTItemManager.VisibleButtons.None;

            if (_allowAddOrRemoveItems)
            {
                result = result | BTItemManager.VisibleButtons.AddButton | BTItemManager.VisibleButtons.RemoveButton
                    | BTItemManager.VisibleButtons.RemoveAllButton;
            }

            if (AreTabPagesManaged)
            {
                result = result | BTItemManager.VisibleButtons.AddTabButton | BTItemManager.VisibleButtons.RemoveTabButton;
            }

            if (_allowRenameTabPages)
            {
                result = result | BTItemManager.VisibleButtons.RenameTabButton;
            }

            result = result | BTItemManager.VisibleButtons.MoveUpButton | BTItemManager.VisibleButtons.MoveDownButton;

            return result;
        }

        /// <summary>
        /// Sets the parameters useful to manage the dynamic grid (used if no XML descrition case).
        /// </summary>
        /// <param name="editing">Editing parameters of the dynamic grid.</param>
        internal void SetEditingParameters(Editing editing)
        {
            // Default values for not XML case
            _allowRenameTabPages = false;
            // Rename and drag-drop are reset first so that, when tabs are not managed and the
            // method returns early, no value from an earlier call remains.
            _allowTabPagesDragDrop = false;

            _allowAddOrRemoveItems = editing.AddOrRemoveItem;
            _maxItemsTotal = editing.MaxItems;

            // Page limits are copied even without tab pages; the page checks then ignore them
            // because they also require node.ManageTabPages().
            AreTabPagesManaged = editing.ManageTabs;

            _minPages = editing.MinPages;
            _maxPages = editing.MaxPages;

            // Without tab pages the per-page limits keep their previous values, zero and
            // int.MaxValue at first.
            if (!AreTabPagesManaged) return;

            _allowTabPagesDragDrop = editing.TabPages.AllowDragDrop;
            _allowRenameTabPages = editing.TabPages.AllowRename;
            _minItemsInPage = editing.TabPages.MinItemsInPage;
            _maxItemsInPage = editing.TabPages.MaxItemsInPage;
        }

        /// <summary>
        /// All eight relay handlers work the same way: the click is forwarded only if the matching
        /// event has subscribers, and is dropped otherwise.
        /// </summary>
        private void _itemManager_AddClick(object sender, EventArgs e)
        {
            if (AddItemClick != null)
            {
                AddItemClick(sender, e);
            }
        }

        private void _itemManager_AddPageClick(object sender, EventArgs e)
        {
            if (AddPageClick != null)
            {
                AddPageClick(sender, e);
            }
        }

        private void _itemManager_RemovePageClick(object sender, EventArgs e)
        {
            if (RemovePageClick != null)
            {
                RemovePageClick(sender, e);
            }
        }

        private void _itemManager_RenamePageClick(object sender, EventArgs e)
        {
            if (RenamePageClick != null)
            {
                RenamePageClick(sender, e);
            }
        }

        private void _itemManager_MoveUpClick(object sender, EventArgs e)
        {
            if (MoveUpClick != null)
            {
                MoveUpClick(sender, e);
            }
        }

        private void _itemManager_MoveDownClick(object sender, EventArgs e)
        {
            if (MoveDownClick != null)
            {
                MoveDownClick(sender, e);
            }
        }

        private void _itemManager_RemoveAllClick(object sender, EventArgs e)
        {
            if (RemoveAllClick != null)
            {
                RemoveAllClick(sender, e);
            }
        }

        private void _itemManager_RemoveClick(object sender, EventArgs e)
        {
            if (RemoveClick != null)
            {
                RemoveClick(sender, e);
            }
        }

        /// <summary>
        /// Adding is refused once the total reaches _maxItemsTotal: with MaxItems 5 and five
        /// entities, 5 &gt;= 5 disables it. With tab pages it also needs at least one page and
        /// fewer than _maxItemsInPage entities on the selected page, which is only looked up after
        /// a page is known to exist.
        /// </summary>
        private bool IsAddButtonEnabled(DynamicNode node)
        {
            if (node.GetNumberOfEntities() >= _maxItemsTotal) return false;

            if (node.ManageTabPages())
            {
                // No Page
                if (node.GetNumberOfPages() == 0) return false;
                if (node.GetNumberOfEntitiesFromTabId(node.GetSelectedPage().Id) >= _maxItemsInPage) return false;
            }

            return true;
        }

        /// <summary>
        /// Removal needs a selected row and at least one entity. With tab pages the selected page
        /// must hold more than _minItemsInPage entities, so with a minimum of 2 a page of 2
        /// disables the button and a page of 3 enables it.
        /// </summary>
        private bool IsRemoveButtonEnabled(DynamicNode node, bool isRowSelected)
        {
            // No rows selected?
            if (!isRowSelected) return false;

            // No items to clear?
            if (node.GetNumberOfEntities() == 0) return false;

            if (node.ManageTabPages())
            {
                // No Page
                if (node.GetNumberOfPages() == 0) return false;
                if (node.GetNumberOfEntitiesFromTabId(node.GetSelectedPage().Id) <= _minItemsInPage) return false;
            }

            return true;
        }

        /// <summary>
        /// Checks if the button for removing all the element is enabled
        /// </summary>
        /// <param name="node">Rule node type</param>
        /// <returns>True if the button is supposed to be enabled, false otherwise</returns>
        private bool IsRemoveAllButtonEnabled(DynamicNode node)
        {
            // No items to clear?
            if (node.GetNumberOfEntities() == 0) return false;

            // Unlike single removal, clearing all ignores the per-page minimum and only needs a
            // non-empty selected page.
            if (node.ManageTabPages())
            {
                // No Page
                if (node.GetNumberOfPages() == 0) return false;
                // No items to remove
                if (node.GetNumberOfEntitiesFromTabId(node.GetSelectedPage().Id) == 0) return false;
            }

            return true;
        }

        /// <summary>
        /// With MinPages 1 the last remaining page cannot be removed, since 1 &gt; 1 is false.
        /// </summary>
        private bool IsRemovePageButtonEnabled(DynamicNode node)
        {
            return node.ManageTabPages() && node.GetNumberOfPages() > _minPages;
        }

        /// <summary>
        /// With MaxPages 3, adding is allowed at 0, 1 or 2 pages and refused at 3.
        /// </summary>
        private bool IsAddPageButtonEnabled(DynamicNode node)
        {
            return node.ManageTabPages() && node.GetNumberOfPages() < _maxPages;
        }

        /// <summary>
        /// Static because it reads no configuration; the rename permission only affects visibility,
        /// in GetVisibleButtons and ReInitItemManager.
        /// </summary>
        private static bool IsRenamePageButtonEnabled(DynamicNode node)
        {
            return node.ManageTabPages() && node.GetNumberOfPages() > 0;
        }

        /// <summary>
        /// Recomputes the enabled state from the node's current counts, so it needs calling again
        /// whenever entities, pages, the selected page or the row selection change; the move
        /// buttons have their own setters.
        /// </summary>
        internal void SetButtonsEnabled(DynamicNode node, bool isRowSelected)
        {
            ItemManagerControl.SetAddButtonEnabling(IsAddButtonEnabled(node));
            ItemManagerControl.SetRemoveButtonsEnabling(IsRemoveButtonEnabled(node, isRowSelected));
            ItemManagerControl.SetRemoveAllButtonsEnabling(IsRemoveAllButtonEnabled(node));
            ItemManagerControl.SetAddPageButtonEnabling(IsAddPageButtonEnabled(node));
            ItemManagerControl.SetRemovePageButtonEnabling(IsRemovePageButtonEnabled(node));
            ItemManagerControl.SetRenamePageButtonEnabling(IsRenamePageButtonEnabled(node));
        }

        /// <summary>
        /// The control's InvokeRequired is true when called from a thread other than the one that
        /// created its handle, so callers can marshal updates to that thread first.
        /// </summary>
        internal bool GetInvokeRequired()
        {
            return ItemManagerControl.InvokeRequired;
        }

        internal void SetEnabled(bool enabled)
        {
            ItemManagerControl.Enabled = enabled;
        }

        /// <summary>
        /// Reapplies the localized tool tip texts; it does nothing once Dispose has cleared the
        /// control.
        /// </summary>
        internal void ChangeLanguage()
        {
            SetToolTipText();
        }

        #endregion
    }
}
