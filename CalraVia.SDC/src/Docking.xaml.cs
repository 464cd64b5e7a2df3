/*
 * Holds the code-behind of the Docking user control, whose constructor only builds the content
 * declared in its XAML.
 */
namespace CalraVia.SDC {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;
    
    
    /// <summary>
    /// Docking
    /// </summary>
    public partial class Docking : UserControl
    {
        public Docking()
        {
            InitializeComponent();
        }
    }
}
