// Stand-in for Janus UI (Janus.Windows.UI): the look settings of the Janus controls. The
// stand-ins draw as plain Windows Forms controls, so these only record the choice.
namespace Janus.Windows.UI
{
    public enum Office2007ColorScheme
    {
        Default,
        Blue,
        Black
    }

    public enum VisualStyle
    {
        Office2007,
        Office2010
    }
}

namespace Janus.Windows.UI.Dock
{
    public enum PanelVisualStyle
    {
        Office2007,
        Office2010
    }
}
