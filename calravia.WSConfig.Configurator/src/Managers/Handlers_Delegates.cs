using calravia.WSConfig.Configurator.Nodes;
using calravia.WSConfig.Configurator.Managers;

namespace calravia.WSConfig.Configurator.Managers
{
    /// <summary>
    /// Event Handler to tell we are waiting for user to select a configuration
    /// </summary>
    /// <param name="source"></param>
    /// <param name="args"></param>
    public delegate void WaitEventHandler(object source, object args);
}

namespace calravia.WSConfig.Configurator
{
    /// <summary>
    /// Event Handler for the rotating progress
    /// </summary>
    internal delegate void StartStopRotatingProgressEventHandler();

    /// <summary>
    /// Event Handler force textual update
    /// </summary>
    internal delegate void TextChangedEventHandler();

    /// <summary>
    /// Event Handler for the configurator exit
    /// </summary>
    public delegate void ConfiguratorExited();

    /// <summary>
    /// Extra arguments are passed through params and may be empty.
    /// </summary>
    internal delegate void OKButtonClickedEventHandler(object sender, params object[] Args);
}

namespace calravia.WSConfig.Configurator.Nodes
{
    /// <summary>
    /// Event Handler for subnode life
    /// </summary>
    /// <param name="father"></param>
    /// <param name="child"></param>
    /// <param name="expand"></param>
    internal delegate void SubNodeLifeHandler(BTTreeNode father, BTTreeNode child, bool expand);
}
