using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Menus;


namespace XamDataTreeEx
{
    /// <summary>
    /// Interaction logic for Tree.xaml
    /// </summary>
    public partial class Tree
    {
        /// <summary>
        /// Hosts the XamDataTree named MyTree and holds no logic.
        /// </summary>
        public Tree()
        {
            InitializeComponent();
        }
    }
}
