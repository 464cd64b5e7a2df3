// Stand-in for Telerik UI for WPF docking (Telerik.Windows.Controls): the docking layout, its
// split containers, pane groups and panes, built on WPF panels and tab controls.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

namespace Telerik.Windows.Controls
{
    /// <summary>Lays its split containers side by side; the last one fills the rest.</summary>
    public class RadDocking : DockPanel
    {
    }

    /// <summary>Lays its pane groups side by side; the last one fills the rest.</summary>
    public class RadSplitContainer : DockPanel
    {
    }

    /// <summary>Shows its panes as tabs.</summary>
    public class RadPaneGroup : TabControl
    {
    }

    public class RadPane : TabItem
    {
    }
}
