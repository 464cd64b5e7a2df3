/*
 * Wraps a BTPageManager tab strip set to the OneNote style and passes its selection and tab-move
 * events on to subscribers. A shared _quiet flag is raised around changes made in code (adding
 * pages, clearing tabs, SetSelectedPageIndex), so SelectedIndexChanged is passed on only for other
 * selection changes. PageMoved is passed on whenever it has subscribers. Name lookups walk the
 * Tabs collection and compare each tab's Text. GetNextPageName combines that lookup with the names
 * listed in DynamicNodeGridManager.currentlyUsedPageNames to pick a name that is not yet used.
 */
using System;
using DevComponents.DotNetBar;
using System.Collections.Generic;
using CalraVia.GalviVex.Localization;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using CalraVia.GalviVex.Managers;

namespace CalraVia.GalviVex.Gui.DynamicGrid.Managers
{
    /// <summary>
    /// Same shape as the wrapped manager's selection event, so the sender and arguments are passed
    /// through unchanged.
    /// </summary>
    delegate void TabManagerEventHandler(object sender, PageManagerEventArgs e);
    /// <summary>
    /// Unlike the selection event, the sender is dropped and subscribers receive only the move
    /// arguments.
    /// </summary>
    delegate void TabManagerPageMovedEventHandler(TabStripTabMovedEventArgs e);

    internal class TabManager
    {
        internal event TabManagerPageMovedEventHandler PageMoved;
        internal event TabManagerEventHandler SelectedIndexChanged;

        /// <summary>
        /// While true, selection changes reported by the wrapped manager are not passed on. It is
        /// set to true only for the length of AddPage, ResetPageManager and SetSelectedPageIndex.
        /// </summary>
        bool _quiet = false;

        #region Fields and Properties

        private readonly BTPageManager _pageManager = null;
        internal string SelectedPageName
        {
            get
            {
                // A negative index means no page is selected, so null is returned instead of
                // asking the wrapped manager for a name.
                if (_pageManager.SelectedPageIndex < 0)
                    return null;
                else
                    return _pageManager.SelectedPageName;
            }
        }

        internal BTPageManager TabManagerInstance
        {
            get
            {
                return _pageManager;
            }
        }

        internal int NumberOfPages
        {
            get
            {
                if (_pageManager != null)
                    return _pageManager.NumberOfPages;
                return 0;
            }
        }

        internal int SelectedPageIndex
        {
            get
            {
                return _pageManager.SelectedPageIndex;
            }
            // This setter is not wrapped in _quiet, so the resulting selection change reaches
            // subscribers, unlike SetSelectedPageIndex.
            set
            {
                _pageManager.SelectedPageIndex = value;
            }
        }

        #endregion

        #region Public methods

        internal TabManager(bool canReorderTabs)
        {
            _quiet = false;
            _pageManager = new BTPageManager(){ 
                CanReorderTabs = canReorderTabs, 
                UiTab = {Style = eTabStripStyle.OneNote}
            };
            // Handlers are attached as soon as the wrapped manager exists, so events from the very
            // first page onward are passed on.
            AssignEventHandlers();
        }

        /// <summary>
        /// Assign event handlers to manager
        /// </summary>
        private void AssignEventHandlers()
        {
            if (_pageManager == null)
                return;

            _pageManager.SelectedIndexChanged += PageManagerSelectedIndexChanged;
            _pageManager.PageMoved += PageManagerPageMoved;
        }

        private void UnAssignEventHandlers()
        {
            if (_pageManager == null)
                return;

            _pageManager.SelectedIndexChanged -= PageManagerSelectedIndexChanged;
            _pageManager.PageMoved -= PageManagerPageMoved;
        }

        private void PageManagerSelectedIndexChanged(object sender, PageManagerEventArgs e)
        {
            if (_quiet)
                return;

            if (SelectedIndexChanged != null)
                SelectedIndexChanged(sender, e);
        }

        private void PageManagerPageMoved(object sender, TabStripTabMovedEventArgs e)
        {
            if (PageMoved != null)
                PageMoved(e);
        }

        /// <summary>
        /// Calls BTPageManager.AddPage(name) method to add a new page using <paramref name="name"/> as name.
        /// </summary>
        /// <param name="name">Name of the new page</param>
        private void AddPage(string name)
        {
            if (_pageManager == null)
                return;

            // Any SelectedIndexChanged that the wrapped manager raises while this page is added is
            // swallowed rather than passed on.
            _quiet = true;

            _pageManager.AddPage(name);

            _quiet = false;
        }

        /// <summary>
        /// Uses string.Equals, which is ordinal and case-sensitive, so "Page" and "page" count as
        /// different names.
        /// </summary>
        private bool ExistsPage(string pageName)
        {
            foreach (TabItem ti in _pageManager.UiTab.Tabs)
                if (ti.Text.Equals(pageName))
                    return true;

            return false;
        }

        /// <summary>
        /// The wrapped manager is disposed before the handlers are detached from it.
        /// </summary>
        internal void Dispose()
        {
            if (_pageManager != null)
                _pageManager.Dispose();
            UnAssignEventHandlers();
        }

        /// <summary>
        /// Clears the tabs directly on UiTab, without calling the wrapped manager's RemovePage, and
        /// keeps subscribers from hearing about the resulting selection change.
        /// </summary>
        internal void ResetPageManager()
        {
            _quiet = true;

            _pageManager.UiTab.Tabs.Clear();

            _quiet = false;
        }

        /// <summary>
        /// Layout stays suspended for the whole batch. Each name goes through AddPage, so no
        /// selection events are passed on while the pages are added.
        /// </summary>
        internal void AddPages(List<string> pages)
        {
            _pageManager.SuspendLayout();

            foreach (string page in pages)
                AddPage(page);
            
            _pageManager.ResumeLayout();
        }

        /// <summary>
        /// Get a new page name, still not used, taken from the static translation catalogue.
        /// </summary>
        /// <returns>Name of the new page</returns>
        internal string GetNextPageName()
        {
            string exampleName = CalraVia.GalviVex.Localization.Localize.GetString("NewPageName");
            // With a "{0}" placeholder, numbers are tried from 0 upward. For example, the template
            // "Page {0}" with tabs "Page 0" and "Page 1" gives "Page 2". Without a placeholder,
            // the template is returned even if a page already uses it.
            if (exampleName.Contains("{0}"))
            {
                int pageNum = 0;
                string newName = string.Format(exampleName, pageNum);
                while (ExistsPage(newName) 
                       || DynamicNodeGridManager.currentlyUsedPageNames.Contains(newName))
                {
                    pageNum++;
                    newName = string.Format(exampleName, pageNum);
                }
                return newName;
            }
            else
                return exampleName;
        }

        internal void RemovePage()
        {
            if (_pageManager == null)
                return;

            // Takes no argument, so the wrapped manager decides which page is removed.
            _pageManager.RemovePage();
        }

        /// <summary>
        /// Assigns a new text to a page.
        /// </summary>
        /// <param name="pagename">The new text.</param>
        internal void RenameSelectedPage(string pagename)
        {
            _pageManager.RenameSelectedPage(pagename);
        }

        internal string GetTabNameFromIndex(int index)
        {
            // The index is passed unchecked to the Tabs collection indexer.
            return _pageManager.UiTab.Tabs[index].Text;
        }

        /// <summary>
        /// Returns the position in Tabs of the first tab whose Text matches exactly, or -1 if none
        /// matches.
        /// </summary>
        internal int GetPageIndexFromName(string name)
        {
            int index = 0;
            foreach (TabItem ti in _pageManager.UiTab.Tabs)
            {
                if (ti.Text.Equals(name))
                    return index;
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Lets callers check whether they must marshal onto the control's UI thread before
        /// touching the tabs.
        /// </summary>
        internal bool GetInvokeRequired()
        {
            return _pageManager.InvokeRequired;
        }

        /// <summary>
        /// Quiet counterpart of the SelectedPageIndex setter: the change is made without notifying
        /// subscribers.
        /// </summary>
        internal void SetSelectedPageIndex(int i)
        {
            _quiet = true;

            this.SelectedPageIndex = i;

            _quiet = false;
        }

        internal void Refresh()
        {
            if (_pageManager != null)
                _pageManager.Refresh();
        }

        #endregion
    }
}
