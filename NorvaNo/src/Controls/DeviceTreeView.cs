using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using SafetySystemModel;

namespace NorvaNo.Controls
{
    public class DeviceTreeView:TreeView
    {
        public DeviceTreeView()
        {
            PreviewMouseMove += OnPreviewMouseMove;
        }

        
        /// <summary>
        /// Same drag rules as DevicesListBox: left button held and the pointer over a tree item.
        /// </summary>
        private void OnPreviewMouseMove(object sender,MouseEventArgs e)
        {
            //don't do anything if we don't have any item selected
            if (SelectedItem == null) { return; }
            //if left button is pressed
            if (e.LeftButton != MouseButtonState.Pressed) { return; }
            //find out is the parent item
            var treeViewItem = ((DependencyObject)e.OriginalSource).GetParent<TreeViewItem>();
            if (treeViewItem == null) { return; }

            DataObject data;
            // The format name is the ModelID type name, so drop targets must ask for that exact
            // string.
            string format = typeof (ModelID).Name;
            data = new DataObject(format, SelectedItem);

            DragDrop.DoDragDrop(treeViewItem, data  , DragDropEffects.All);
        }



    }
}
