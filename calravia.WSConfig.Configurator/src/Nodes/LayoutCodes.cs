namespace calravia.WSConfig.Configurator.Nodes
{
    // Row spans in the data area, whose three rows hold the view, the page tabs and the buttons.

    internal static class ImageManager
    {
        internal enum TreeImages
        {
            /// <summary>A view alone: all three rows.</summary>
            Still = 3
        }
    }

    internal static class BTAreaManager
    {
        internal static class CellSpan
        {
            /// <summary>One full row.</summary>
            internal const int Full = 1;
        }
    }
}
