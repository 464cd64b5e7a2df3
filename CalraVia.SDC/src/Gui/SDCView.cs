using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using CalraVia.SDC.Gui.Navigation;
using CalraVia.SDC.Localization;
using CalraVia.SDC.Manager;
using CalraVia.SDC.Model;
using CalraVia.SDC.Utility;
using CalraVia.SdcComponent;
using Control = System.Windows.Forms.Control;
using Panel = System.Windows.Forms.Panel;

namespace CalraVia.SDC.Gui
{
    /// <summary>
    /// The SDCControl of an SDC, in an ElementHost for the Windows Forms host window: its control
    /// area holds the navigation (a tab strip above, or a wizard bar below; none for a single
    /// step) and, in a WindowsFormsHost, the page of the current step. A page is a one-row table
    /// of the step's columns, built when first shown.
    /// </summary>
    internal class SDCView
    {
        private readonly List<Step> _steps;
        private readonly Dictionary<Step, Control> _pages = new Dictionary<Step, Control>();
        private readonly Panel _content = new Panel { Dock = DockStyle.Fill };
        private readonly TabManager _tabManager;
        private readonly WizardManager _wizardManager;
        private int _currentStep;

        /// <summary>
        /// Tab gets a tab strip and Wizard gets a button bar. Any other style shows the pages with
        /// no navigation, so only GoToStep changes the step.
        /// </summary>
        internal SDCView(SDCStyle style, List<Step> steps)
        {
            _steps = steps;
            Sdc = new SDCControl(SDCMode.Dynamic);
            DockPanel panel = new DockPanel();
            if (style == SDCStyle.Tab)
            {
                _tabManager = new TabManager();
                steps.ForEach(step => _tabManager.AddPage(Localize.GetString(step.Name)));
                _tabManager.SelectedIndexChanged += (sender, e) => ShowStep(_tabManager.SelectedPageIndex);
                DockPanel.SetDock(_tabManager, Dock.Top);
                panel.Children.Add(_tabManager);
            }
            else if (style == SDCStyle.Wizard)
            {
                _wizardManager = new WizardManager();
                _wizardManager.BTNBackClick += (sender, e) => ShowStep(_currentStep - 1);
                _wizardManager.BTNNextClick += (sender, e) => ShowStep(_currentStep + 1);
                _wizardManager.BTNHomeClick += (sender, e) => ShowStep(0);
                DockPanel.SetDock(_wizardManager, Dock.Bottom);
                panel.Children.Add(_wizardManager);
            }
            // This is added last so that, with the DockPanel's default LastChildFill, the page
            // host takes whatever space the navigation leaves.
            panel.Children.Add(new WindowsFormsHost { Child = _content });
            Sdc.ControlArea.Children.Add(panel);
            Host = new ElementHost { Dock = DockStyle.Fill, Child = Sdc };
        }

        internal SDCControl Sdc { get; private set; }

        internal ElementHost Host { get; private set; }

        internal void GoToStep(int index)
        {
            if (_tabManager != null)
                _tabManager.GoToStep(index);
            // ShowStep is also called directly here. A step already shown reuses its cached page,
            // so showing it twice builds nothing new.
            ShowStep(index);
        }

        internal void Dispose()
        {
            if (_tabManager != null)
                _tabManager.DoDispose();
            // Disposing a panel disposes its child controls. The shown page holds the components'
            // controls, so it is taken out first and is not disposed with the panel.
            _content.Controls.Clear();
            _content.Dispose();
            Host.Dispose();
        }

        private void ShowStep(int index)
        {
            Step step = SDCUtility.GetStepFromIndex(index, _steps);
            // Each page is built once per step and then kept. Returning to a step shows the same
            // controls again.
            if (!_pages.ContainsKey(step))
                _pages.Add(step, BuildPage(step));
            _content.Controls.Clear();
            _content.Controls.Add(_pages[step]);
            _currentStep = index;
            if (_wizardManager != null)
            {
                // Back and Home are off on the first step and Next is off on the last. The buttons
                // therefore never ask for a step outside 0..Count-1. The label is 1-based: index 0
                // of 3 steps gives (1, 3).
                _wizardManager.SetBtnBackEnabled(index > 0);
                _wizardManager.SetBtnHomeEnabled(index > 0);
                _wizardManager.SetBtnNextEnabled(index < _steps.Count - 1);
                _wizardManager.SetStepLabel(index + 1, _steps.Count);
            }
        }

        private static Control BuildPage(Step step)
        {
            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, RowCount = 1, ColumnCount = step.Columns.Count };
            table.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            foreach (Column column in step.Columns)
            {
                table.ColumnStyles.Add(new ColumnStyle(SDCUtility.GetSizeType(column.WidthType), column.Width));
                // With one row, each added control takes the next free column, so the controls
                // line up with step.Columns in order.
                table.Controls.Add(column.Type == ColumnType.Splitter ? BuildSplitter(column) : HostComponents(column.Components));
            }
            return table;
        }

        private static Control BuildSplitter(Column column)
        {
            // Panel1 keeps its width when the container resizes, and Panel2 takes the change.
            SplitContainer splitter = new SplitContainer { FixedPanel = FixedPanel.Panel1 };
            // Wide enough for both minimum sizes before they are set; docking then sizes it.
            splitter.Width = Math.Max(column.StartWidth, column.MinSize) + column.MinSize + splitter.SplitterWidth;
            splitter.Panel1MinSize = column.MinSize;
            splitter.Panel2MinSize = column.MinSize;
            // SplitterDistance must leave both panels their minimum. For example, StartWidth 100,
            // MinSize 150 and a 4-pixel splitter give Width 304 and a distance of 150.
            splitter.SplitterDistance = Math.Max(column.StartWidth, column.MinSize);
            splitter.Dock = DockStyle.Fill;
            // The first component goes in Panel1 and all the others in Panel2. With no components,
            // both panels stay empty.
            splitter.Panel1.Controls.Add(HostComponents(column.Components.Take(1)));
            splitter.Panel2.Controls.Add(HostComponents(column.Components.Skip(1)));
            return splitter;
        }

        private static Control HostComponents(IEnumerable<SDCComponent> components)
        {
            Panel panel = new Panel { Dock = DockStyle.Fill, Margin = Padding.Empty };
            foreach (SDCComponent component in components)
            {
                // Adding the control reparents it, and a control has one parent, so a component
                // shows on one page only.
                component.TheControl.Dock = DockStyle.Fill;
                panel.Controls.Add(component.TheControl);
            }
            return panel;
        }
    }
}
