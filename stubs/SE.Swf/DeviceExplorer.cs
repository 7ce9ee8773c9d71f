// Stand-in for the system environment's device explorer (namespaces SE.Swf.DeviceExplorer.Models,
// SE.Swf.DeviceExplorerUI and SE.Swf.CommonControls.Tree): the devices of a system project as the explorer's tree
// rows show them, the explorer's user control contract, and the tree-list control the designer's device selector
// lists symbol containers in. Only the members the designer uses. The designer runs stand-alone: no system project,
// so no device rows are made here and the facade serves no explorer control.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using SE.Swf.Spm;

namespace SE.Swf.DeviceExplorer.Models
{
    /// <summary>A device of the system project as a row of the device explorer's tree.</summary>
    public class SystemDevice
    {
        public string Name { get; set; }

        /// <summary>The rows below this one.</summary>
        public IList<object> Children { get; } = new List<object>();

        /// <summary>The project's device the row stands for.</summary>
        public Device Device { get; set; }
    }

    /// <summary>A device of the system project.</summary>
    public class Device
    {
        public string Id { get; set; }

        /// <summary>The symbol file of the device, if it has one.</summary>
        public string SymbolPath { get; set; }
    }
}

namespace SE.Swf.DeviceExplorerUI
{
    using SE.Swf.DeviceExplorer.Models;

    /// <summary>The system project's device explorer as a tool hosts it.</summary>
    public interface ISystemDeviceExplorerUserControl
    {
        /// <summary>Raised when the user selects another device.</summary>
        event EventHandler OnSelectedDeviceChangedEvent;

        Device SelectedDevice { get; }

        /// <summary>Lists the devices of the participant project that the filter (tool id, device type) keeps.</summary>
        void Initialize(IParticipantProjectReference participantProjectReference, Func<string, string, bool> deviceFilter);
    }
}

namespace SE.Swf.CommonControls.Tree
{
    /// <summary>The tree-list control: a list of rows the user selects one of.</summary>
    public class TreeList : ListBox
    {
        public TreeList()
        {
            ItemsSource = Rows;
        }

        /// <summary>The rows the list shows, in tree order.</summary>
        public ObservableCollection<TreeNode> Rows { get; } = new ObservableCollection<TreeNode>();

        /// <summary>
        /// Makes a node of each child of the node's model (an <see cref="ITreeModel"/>), depth first, and shows them
        /// as rows below it, expanded.
        /// </summary>
        public void CreateChildrenNodes(TreeNode node)
        {
            var children = (node.Tag as ITreeModel)?.Children;
            if (children == null)
            {
                return;
            }

            foreach (var child in children)
            {
                var childNode = new TreeNode(this, child) { Level = node.Level + 1 };
                node.Nodes.Add(childNode);
                Rows.Add(childNode);
                CreateChildrenNodes(childNode);
            }
        }
    }

    /// <summary>A node of a <see cref="TreeList"/>: the model it shows and the nodes below it.</summary>
    public class TreeNode
    {
        public TreeNode(TreeList tree, object tag)
        {
            Tree = tree;
            Tag = tag;
        }

        public TreeList Tree { get; }

        public object Tag { get; }

        /// <summary>The depth of the node; a node made by the caller is level 0, its rows below start at 1.</summary>
        public int Level { get; set; }

        public IList<TreeNode> Nodes { get; } = new List<TreeNode>();

        /// <summary>The nodes shown below this one (the list shows every node expanded).</summary>
        public int VisibleChildrenCount => Nodes.Count;

        public override string ToString() => Tag?.ToString() ?? string.Empty;
    }

    /// <summary>A row of a <see cref="TreeList"/>.</summary>
    public class TreeListItem : ListBoxItem
    {
    }
}
