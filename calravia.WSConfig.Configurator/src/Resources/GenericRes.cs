/*
 * Supplies the status-bar, grid and property-grid images as static properties. Every getter builds
 * a new 16x16 Bitmap on each read, so nothing is cached or shared. Two reads of one property give
 * two distinct objects, and each Bitmap, which holds a GDI+ handle, belongs to the caller to
 * dispose.
 */
using System.Drawing;

namespace calravia.WSConfig.Configurator.Resources
{
    /// <summary>
    /// The images of the status bar, the grids and the property grids. Each is a blank 16x16 placeholder.
    /// </summary>
    internal static class GenericRes
    {
        /// <summary>
        /// new Bitmap(16, 16) is 32-bit ARGB with every pixel zero, so it is fully transparent.
        /// Reading a property inside a paint or formatting handler allocates each time, so keep the
        /// result if it is used more than once.
        /// </summary>
        internal static Bitmap alarmZone { get { return new Bitmap(16, 16); } }
        internal static Bitmap auxiliary { get { return new Bitmap(16, 16); } }
        internal static Bitmap blinking { get { return new Bitmap(16, 16); } }
        internal static Bitmap both { get { return new Bitmap(16, 16); } }
        internal static Bitmap conditioning { get { return new Bitmap(16, 16); } }
        internal static Bitmap dimmer { get { return new Bitmap(16, 16); } }
        internal static Bitmap disabled { get { return new Bitmap(16, 16); } }
        internal static Bitmap enabled { get { return new Bitmap(16, 16); } }
        internal static Bitmap heating { get { return new Bitmap(16, 16); } }
        internal static Bitmap itemArrow { get { return new Bitmap(16, 16); } }
        internal static Bitmap locked { get { return new Bitmap(16, 16); } }
        internal static Bitmap luxLevelDetector { get { return new Bitmap(16, 16); } }
        internal static Bitmap notLocked { get { return new Bitmap(16, 16); } }
        internal static Bitmap notSaved { get { return new Bitmap(16, 16); } }
        internal static Bitmap projectNotValid { get { return new Bitmap(16, 16); } }
        internal static Bitmap projectValid { get { return new Bitmap(16, 16); } }
        internal static Bitmap saved { get { return new Bitmap(16, 16); } }
        internal static Bitmap savedModified { get { return new Bitmap(16, 16); } }
        internal static Bitmap scenario { get { return new Bitmap(16, 16); } }
        /// <summary>
        /// scenario and scenario2 are separate properties that return equal, unrelated bitmaps.
        /// Which one a cell shows depends only on the caller.
        /// </summary>
        internal static Bitmap scenario2 { get { return new Bitmap(16, 16); } }
        internal static Bitmap summer { get { return new Bitmap(16, 16); } }
        internal static Bitmap timing { get { return new Bitmap(16, 16); } }
        internal static Bitmap warning { get { return new Bitmap(16, 16); } }
        internal static Bitmap windDetector { get { return new Bitmap(16, 16); } }
        /// <summary>
        /// Like every property here, winter returns a fresh object, so comparing an image with
        /// winter by reference is never true.
        /// </summary>
        internal static Bitmap winter { get { return new Bitmap(16, 16); } }
    }
}
