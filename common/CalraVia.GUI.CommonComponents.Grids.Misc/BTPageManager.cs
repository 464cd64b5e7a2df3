using System;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace CalraVia.GUI.CommonComponents.Grids.Misc
{
    /// <summary>The selected page, by its index (-1: none).</summary>
    public class PageManagerEventArgs : EventArgs
    {
        public PageManagerEventArgs(int selectedId)
        {
            SelectedId = selectedId;
        }

        public int SelectedId { get; private set; }
    }

    /// <summary>
    /// The page tabs of a grid. Adding a page selects it, removing the selected one selects its
    /// neighbour; every change of the selected page raises SelectedIndexChanged once. The user can
    /// drag a tab to another place if CanReorderTabs (raising PageMoved).
    /// </summary>
    public class BTPageManager : UserControl
    {
        public delegate void EventHandler(object sender, PageManagerEventArgs e);

        public delegate void PageMovedEventHandler(object sender, TabStripTabMovedEventArgs e);

        private int _busy;

        public BTPageManager()
        {
            UiTab = new TabStrip();
            Height = UiTab.Height;
            UiTab.Dock = DockStyle.Fill;
            UiTab.SelectedTabChanged += delegate { if (_busy == 0) RaiseSelectedIndexChanged(); };
            UiTab.TabMoved += delegate(object sender, TabStripTabMovedEventArgs e) { if (PageMoved != null) PageMoved(this, e); };
            Controls.Add(UiTab);
        }

        public event EventHandler SelectedIndexChanged;

        public event PageMovedEventHandler PageMoved;

        /// <summary>The tab strip showing the pages.</summary>
        public TabStrip UiTab { get; private set; }

        public bool CanReorderTabs
        {
            get { return UiTab.CanReorderTabs; }
            set { UiTab.CanReorderTabs = value; }
        }

        public int NumberOfPages
        {
            get { return UiTab.Tabs.Count; }
        }

        public int SelectedPageIndex
        {
            get { return UiTab.SelectedTabIndex; }
            set { Change(delegate { UiTab.SelectedTabIndex = value; }); }
        }

        public string SelectedPageName
        {
            get { return UiTab.SelectedTab == null ? null : UiTab.SelectedTab.Text; }
        }

        /// <summary>Adds a page at the end and selects it.</summary>
        public void AddPage(string pageName)
        {
            Change(delegate
            {
                TabItem tab = new TabItem { Text = pageName };
                UiTab.Tabs.Add(tab);
                UiTab.SelectedTab = tab;
            });
        }

        /// <summary>Removes the selected page and selects the one now in its place, or the last.</summary>
        public void RemovePage()
        {
            int index = UiTab.SelectedTabIndex;
            if (index < 0) return;
            Change(delegate
            {
                UiTab.Tabs.Remove(UiTab.SelectedTab);
                UiTab.SelectedTabIndex = Math.Min(index, UiTab.Tabs.Count - 1);
            });
        }

        public void RenameSelectedPage(string pageName)
        {
            if (UiTab.SelectedTab != null) UiTab.SelectedTab.Text = pageName;
        }

        /// <summary>Runs a change of the tabs, then raises SelectedIndexChanged once if the selection moved.</summary>
        private void Change(MethodInvoker change)
        {
            int before = UiTab.SelectedTabIndex;
            TabItem selected = UiTab.SelectedTab;
            _busy++;
            try
            {
                change();
            }
            finally
            {
                _busy--;
            }
            if (UiTab.SelectedTabIndex != before || UiTab.SelectedTab != selected) RaiseSelectedIndexChanged();
        }

        private void RaiseSelectedIndexChanged()
        {
            if (SelectedIndexChanged != null) SelectedIndexChanged(this, new PageManagerEventArgs(SelectedPageIndex));
        }
    }
}
