/*
 * Wraps a Windows Forms BTPageManager inside this WPF user control through the host element and
 * exposes a small internal surface over it. The constructor styles, tags and wires the page
 * manager before placing it into the host. The page manager's SelectedIndexChanged is re-raised as
 * this control's own event, and page adding and selection pass straight through to it. DoDispose
 * unhooks, disposes and drops the page manager, after which AddPage, SelectedPageIndex and
 * GoToStep would dereference null.
 */
namespace CalraVia.SDC.Gui.Navigation {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    using System.Windows.Forms.Integration;
using CalraVia.GUI.CommonComponents.Grids.Misc;
using DevComponents.DotNetBar;
    
    
    /// <summary>
    /// TabManager
    /// </summary>
    public partial class TabManager : UserControl
    {
        
        /// <summary>
        /// Re-raised unchanged with the page manager's sender and PageManagerEventArgs, so
        /// subscribers see the inner control as sender.
        /// </summary>
        internal event BTPageManager.EventHandler SelectedIndexChanged;
        private BTPageManager _btPageManager = new BTPageManager();

        public TabManager()
        {
            InitializeComponent();
            _btPageManager.UiTab.Style = (eTabStripStyle)6;
            _btPageManager.Tag = @"standardForm/tableLayoutPanel";
            AssignEventHandlers();
            this.host.Child = _btPageManager;
        }

        private void AssignEventHandlers()
        {
            _btPageManager.SelectedIndexChanged += btPageManager1_SelectedIndexChanged;
        }

        private void UnAssignEventHandlers()
        {
            _btPageManager.SelectedIndexChanged -= btPageManager1_SelectedIndexChanged;
        }

        private void btPageManager1_SelectedIndexChanged(object sender, PageManagerEventArgs e)
        {
            if (SelectedIndexChanged != null )
            {
                SelectedIndexChanged(sender, e);
            }
        }

        internal void AddPage(string pageName)
        {
           _btPageManager.AddPage(pageName);
        }

        internal void DoDispose()
        {
            UnAssignEventHandlers();
            _btPageManager.Dispose();
            _btPageManager = null;
        }

        internal int SelectedPageIndex
        {
            get { return _btPageManager.SelectedPageIndex; }
            set { _btPageManager.SelectedPageIndex = value; }
        }

        internal void GoToStep(int index)
        {
            SelectedPageIndex = index;
        }
    }
}
