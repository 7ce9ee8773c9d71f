// Stand-in for the system environment's device explorer (namespaces SE.Swf.DeviceExplorer.Models and
// SE.Swf.CommonControls.Tree): the devices of a system project as the explorer's tree rows show them, and the
// tree-list control the designer's device selector lists symbol containers in. Only the members the designer uses.
// The designer runs stand-alone: no system project, so no device rows are made here.
using System.Collections.Generic;
using System.Windows.Controls;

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
    }
}

namespace SE.Swf.CommonControls.Tree
{
    /// <summary>The tree-list control: a list of rows the user selects one of.</summary>
    public class TreeList : ListBox
    {
    }

    /// <summary>A row of a <see cref="TreeList"/>.</summary>
    public class TreeListItem : ListBoxItem
    {
    }
}
