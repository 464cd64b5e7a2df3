/*
 * Supplies the project tree's node images as static properties, one per node kind. Each getter
 * returns a freshly created, fully transparent 16x16 Bitmap, so every read allocates and the
 * caller owns the result. All share one size, matching the 16x16 default of an ImageList. Code
 * that fills such a list should read each property once rather than on every node.
 */
using System.Drawing;

namespace calravia.WSConfig.Configurator.Resources
{
    /// <summary>
    /// The images of the project tree's nodes. Each is a blank 16x16 placeholder.
    /// </summary>
    internal static class TreeViewRes
    {
        /// <summary>
        /// Two reads give two different objects. Tell images apart by the property that was read,
        /// not by comparing references.
        /// </summary>
        internal static Bitmap address { get { return new Bitmap(16, 16); } }
        internal static Bitmap alarm { get { return new Bitmap(16, 16); } }
        internal static Bitmap answerMachine { get { return new Bitmap(16, 16); } }
        internal static Bitmap appliances { get { return new Bitmap(16, 16); } }
        internal static Bitmap authentication { get { return new Bitmap(16, 16); } }
        internal static Bitmap automation { get { return new Bitmap(16, 16); } }
        internal static Bitmap cameras { get { return new Bitmap(16, 16); } }
        internal static Bitmap clock { get { return new Bitmap(16, 16); } }
        /// <summary>
        /// controlUnit4 and controlUnit99 are separate properties with identical content. Which one
        /// a node gets is decided entirely by the code that reads them.
        /// </summary>
        internal static Bitmap controlUnit4 { get { return new Bitmap(16, 16); } }
        internal static Bitmap controlUnit99 { get { return new Bitmap(16, 16); } }
        internal static Bitmap controlUnits { get { return new Bitmap(16, 16); } }
        internal static Bitmap emailNotification { get { return new Bitmap(16, 16); } }
        internal static Bitmap ethernet { get { return new Bitmap(16, 16); } }
        internal static Bitmap externalProbes { get { return new Bitmap(16, 16); } }
        internal static Bitmap generalParameters { get { return new Bitmap(16, 16); } }
        internal static Bitmap homePage { get { return new Bitmap(16, 16); } }
        internal static Bitmap ipEnabling { get { return new Bitmap(16, 16); } }
        internal static Bitmap language { get { return new Bitmap(16, 16); } }
        internal static Bitmap lights { get { return new Bitmap(16, 16); } }
        internal static Bitmap myHomePortal { get { return new Bitmap(16, 16); } }
        internal static Bitmap network { get { return new Bitmap(16, 16); } }
        internal static Bitmap notControlledZones { get { return new Bitmap(16, 16); } }
        internal static Bitmap openBlock { get { return new Bitmap(16, 16); } }
        internal static Bitmap programs { get { return new Bitmap(16, 16); } }
        internal static Bitmap remoteAccess { get { return new Bitmap(16, 16); } }
        internal static Bitmap remoteCommands { get { return new Bitmap(16, 16); } }
        /// <summary>
        /// root is the same kind of bitmap as every other entry. Nothing marks it apart except the
        /// property name the caller picks.
        /// </summary>
        internal static Bitmap root { get { return new Bitmap(16, 16); } }
        internal static Bitmap scenarioPrgs { get { return new Bitmap(16, 16); } }
        internal static Bitmap scenarios { get { return new Bitmap(16, 16); } }
        internal static Bitmap security { get { return new Bitmap(16, 16); } }
        internal static Bitmap services { get { return new Bitmap(16, 16); } }
        internal static Bitmap tempControl { get { return new Bitmap(16, 16); } }
        internal static Bitmap univocalIdentifier { get { return new Bitmap(16, 16); } }
        internal static Bitmap webPages { get { return new Bitmap(16, 16); } }
        internal static Bitmap webSession { get { return new Bitmap(16, 16); } }
        /// <summary>
        /// Nothing here is cached or disposed. An image that is read and then no longer used should
        /// be disposed by whoever read it.
        /// </summary>
        internal static Bitmap zones { get { return new Bitmap(16, 16); } }
    }
}
