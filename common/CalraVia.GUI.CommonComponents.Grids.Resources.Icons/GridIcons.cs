using System.Drawing;

namespace CalraVia.GUI.CommonComponents.Grids.Resources.Icons
{
    /// <summary>The grids' icons; blank 16-pixel placeholders in place of the library's images.</summary>
    public static class GridIcons
    {
        public static readonly Image Add = Blank(), Add2 = Blank(), Remove = Blank(), RemoveAll = Blank(), AddPage = Blank(),
            RemovePage = Blank(), RenamePage = Blank(), Populate = Blank(), MoveUp = Blank(), MoveDown = Blank(), Warning = Blank();

        private static Image Blank()
        {
            return new Bitmap(16, 16);
        }
    }
}
