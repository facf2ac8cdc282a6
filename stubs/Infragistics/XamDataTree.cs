// Stand-in for Infragistics' XamDataTree for WPF, which no package registry serves here. It holds
// only the types and members that src/ uses and draws no nodes; where Infragistics for WPF is
// installed, its XamDataTree assembly is referenced instead of this project.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Menus")]
[assembly: XmlnsDefinition("http://schemas.infragistics.com/xaml", "Infragistics.Controls.Menus.Primitives")]

namespace Infragistics.Controls.Menus
{
    public enum TreeCheckBoxMode
    {
        /// <summary>
        /// Only the automatic mode is declared here; the Infragistics enum also has a manual mode,
        /// in which a parent's check box does not drive its children.
        /// </summary>
        Auto
    }

    public class CheckBoxSettings : DependencyObject
    {
        public Visibility CheckBoxVisibility { get; set; }
        public TreeCheckBoxMode CheckBoxMode { get; set; }
    }

    public class NodeLayout : DependencyObject
    {
        public string Key { get; set; }
        public string TargetTypeName { get; set; }
        public string CheckBoxMemberPath { get; set; }
        public string IsExpandedMemberPath { get; set; }
        public string IsEnabledMemberPath { get; set; }
        public DataTemplate ItemTemplate { get; set; }
    }

    public class XamDataTree : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(XamDataTree));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public CheckBoxSettings CheckBoxSettings { get; set; } = new CheckBoxSettings();

        public ObservableCollection<NodeLayout> GlobalNodeLayouts { get; } = new ObservableCollection<NodeLayout>();
    }

    public class XamDataTreeNode
    {
        public object Data { get; set; }
        public FrameworkElement Control { get; set; }
    }
}

namespace Infragistics.Controls.Menus.Primitives
{
    public class NodesPanel : Panel
    {
        protected virtual Size RenderNode(XamDataTreeNode node, double availableWidth)
        {
            return node.Control != null ? node.Control.DesiredSize : new Size();
        }
    }
}
