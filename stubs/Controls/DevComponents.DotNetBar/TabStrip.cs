// Stand-in for DevComponents DotNetBar (DevComponents.DotNetBar): the tab strip, built on a
// TabControl kept to the height of its tabs; its tabs can be dragged to a new place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>Tab strip styles; the SDC sets OneNote by its number, 6.</summary>
    public enum eTabStripStyle
    {
        /// <summary>
        /// Only OneNote is defined here; the library's enum has further styles, which cannot be set
        /// through this stub.
        /// </summary>
        OneNote = 6
    }

    public class TabStripTabMovedEventArgs : EventArgs
    {
        public TabStripTabMovedEventArgs(TabItem tab, int oldIndex, int newIndex)
        {
            Tab = tab;
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }

        public TabItem Tab { get; private set; }

        public int OldIndex { get; private set; }

        public int NewIndex { get; private set; }
    }

    public class TabItem
    {
        public TabItem()
        {
            Page = new TabPage { Tag = this };
        }

        internal TabPage Page { get; private set; }

        public string Text
        {
            get { return Page.Text; }
            set { Page.Text = value; }
        }
    }

    public class TabsCollection : IEnumerable<TabItem>
    {
        private readonly TabStrip _strip;

        internal TabsCollection(TabStrip strip)
        {
            _strip = strip;
        }

        public int Count
        {
            get { return _strip.TabPages.Count; }
        }

        public TabItem this[int index]
        {
            get { return (TabItem)_strip.TabPages[index].Tag; }
        }

        public int IndexOf(TabItem tab)
        {
            return _strip.TabPages.IndexOf(tab.Page);
        }

        public void Add(TabItem tab)
        {
            _strip.TabPages.Add(tab.Page);
        }

        public void Remove(TabItem tab)
        {
            _strip.TabPages.Remove(tab.Page);
        }

        public void Clear()
        {
            _strip.TabPages.Clear();
        }

        public IEnumerator<TabItem> GetEnumerator()
        {
            return _strip.TabPages.Cast<TabPage>().Select(p => (TabItem)p.Tag).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class TabStrip : TabControl
    {
        private int _dragged = -1;

        public TabStrip()
        {
            Tabs = new TabsCollection(this);
            Height = Font.Height + 12;
        }

        public TabsCollection Tabs { get; private set; }

        /// <summary>The look of the tabs; the stand-in draws the usual tabs.</summary>
        public eTabStripStyle Style { get; set; }

        /// <summary>Whether the user can drag a tab to another place (raising TabMoved).</summary>
        public bool CanReorderTabs { get; set; }

        public new TabItem SelectedTab
        {
            get { return base.SelectedTab == null ? null : (TabItem)base.SelectedTab.Tag; }
            set { base.SelectedTab = value == null ? null : value.Page; }
        }

        public int SelectedTabIndex
        {
            get { return SelectedIndex; }
            set { SelectedIndex = value; }
        }

        public event EventHandler SelectedTabChanged;

        public event EventHandler<TabStripTabMovedEventArgs> TabMoved;

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (SelectedTabChanged != null) SelectedTabChanged(this, e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _dragged = e.Button == MouseButtons.Left && CanReorderTabs ? TabAt(e.X, e.Y) : -1;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _dragged = -1;
        }

        /// <summary>Dragging a tab over another puts it in that one's place.</summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int target = TabAt(e.X, e.Y);
            if (_dragged < 0 || target < 0 || target == _dragged || e.Button != MouseButtons.Left) return;
            TabPage page = TabPages[_dragged];
            int oldIndex = _dragged;
            TabPages.Remove(page);
            TabPages.Insert(target, page);
            SelectedTab = (TabItem)page.Tag;
            _dragged = target;
            if (TabMoved != null) TabMoved(this, new TabStripTabMovedEventArgs((TabItem)page.Tag, oldIndex, target));
        }

        private int TabAt(int x, int y)
        {
            for (int i = 0; i < TabCount; i++)
                if (GetTabRect(i).Contains(x, y)) return i;
            return -1;
        }
    }
}
