using System.Windows;
using Infragistics.Controls.Menus;
using Infragistics.Controls.Menus.Primitives;
//Extend the XamDataTreeNodesPanel to support larger objects and ensures horizontal scrolling
namespace XamDataTreeEx
{
    
    public class CustomNodesPanel : NodesPanel
    {
        /// <summary>
        /// Fixes each node's width to the available width when that width is finite. It then
        /// measures with unbounded height, so the node's height comes from its content at that
        /// width. A node whose Control is still null keeps the size from the base panel.
        /// </summary>
        protected override Size RenderNode(XamDataTreeNode node, double availableWidth)
        {
            Size size = base.RenderNode(node, availableWidth);
            if (node.Control != null)
            {
                if (!double.IsPositiveInfinity(availableWidth))
                {
                    node.Control.Width = availableWidth;
                }
                node.Control.Measure(new Size(availableWidth, double.PositiveInfinity));
                return node.Control.DesiredSize;
            }
            return size;
        }
    }

}
