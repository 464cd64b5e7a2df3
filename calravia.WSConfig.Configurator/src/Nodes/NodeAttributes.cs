using System.Windows.Forms;

namespace calravia.WSConfig.Configurator.Nodes
{
    /**
     * Modella una CoverNode TreeNodeImpl a partire dal nome, dall'immagine e dalla label
     */
    class NodeAttributes
    {
        /// <summary>
        /// Holds the tree item this entry belongs to, set freely after construction.
        /// </summary>
        internal TreeNode TreeNodeImpl { get; set; }
        internal string Name { get; set; }
        internal string Label { get; set; }
        /// <summary>
        /// Key of the image the entry shows in the navigation view.
        /// </summary>
        internal string ImageKey { get; set; }
    }
}
