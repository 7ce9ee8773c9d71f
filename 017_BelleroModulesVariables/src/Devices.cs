/*
 * Holds a device's name, type, description and id as a tree node, with two child sets that start
 * empty and can each be replaced whole: a typed list of nested Devices and an observable
 * collection of plain objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using SE.Swf.CommonControls.Tree;

using Bellero.Utilities;

namespace Bellero.Modules.Variables
{
    public class Devices : ITreeModel
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public int Id { get; set; }
        
        private ObservableCollection<Object> _children = new ObservableCollection<Object>();
        private List<Devices> _devicesList = new List<Devices>();
        public List<Devices> DevicesList
        {
            get
            {
                return _devicesList;
            }
            set
            {
                _devicesList = value;
            }
        }
        /// <summary>
        /// Nothing keeps Children and DevicesList in step; adding to one leaves the other
        /// unchanged.
        /// </summary>
        public ObservableCollection<Object> Children { get { return _children; } set { _children = value; } }
    }
}
