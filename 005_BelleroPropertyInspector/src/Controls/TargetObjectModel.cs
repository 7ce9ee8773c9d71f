/*
 * Wraps an IPropertyObject as a tree node and eagerly builds a matching tree of wrappers for all
 * of its PropertyObjects. Most interface members pass straight through to the wrapped
 * PropertyObjectRoot, while Name, Id and ChildObjects are held on the wrapper itself. When filter
 * text is given, each node computes VisibleOnTree once at construction from its own and its
 * descendants' names. Setting VisibleOnTree raises PropertyChanged so a bound tree view can show
 * or hide the node.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

namespace Bellero.PropertyInspector.Controls
{
    public class TargetObjectModel :IPropertyObject
    {
        private int _id;
        private string _name;
        public event PropertyChangedEventHandler PropertyChanged;
        public bool NameSupported { get; set; }
        private ObservableCollection<TargetObjectModel> _childObjects = new ObservableCollection<TargetObjectModel>();
        private bool visibleOnTree = true;

        public TargetObjectModel(IPropertyObject propObjRoot,string name,string nodeFilterText = "")
        {
            // Assigned first because the PropertyObjects check below reads through
            // PropertyObjectRoot.
            PropertyObjectRoot = propObjRoot;
            // The && binds tighter than ||, so a node is visible if its own name starts with the
            // filter, ignoring case, or if any descendant's does. For example, with the filter
            // "but", a node named "Panel" stays visible when one of its children is named
            // "Button1". A null or empty filter leaves the initial value, true.
            if (!string.IsNullOrEmpty(nodeFilterText))
                VisibleOnTree = propObjRoot.Name != null && propObjRoot.Name.StartsWith(nodeFilterText, StringComparison.OrdinalIgnoreCase) || CheckVisibility(propObjRoot.PropertyObjects, nodeFilterText);
            if (PropertyObjects != null && PropertyObjects.Count>0)
            {
                // Each child is wrapped under its own Name and tested with the same filter, so a
                // visible parent can still have hidden children.
                PropertyObjects?.ForEach(x => { ChildObjects.Add(new TargetObjectModel(x,x.Name,nodeFilterText)); });
            }

            // The filter test above uses propObjRoot.Name, not this name argument, so the two can
            // differ.
            _name = name;
        }

        public string DisplayString { get; set; }
        /// <summary>
        /// Depth-first search that stops at the first match. An empty or null collection gives
        /// false.
        /// </summary>
        private bool CheckVisibility(ObservableCollection<IPropertyObject> propertyObjects, string filter)
        {

            // A node with a null name does not match, but its descendants are still searched.
            return propertyObjects != null && propertyObjects.Any(x =>  x.Name != null && x.Name.StartsWith(filter, StringComparison.OrdinalIgnoreCase) || CheckVisibility(x.PropertyObjects, filter));
        }
        public string BaseType
        {
            get { return PropertyObjectRoot?.BaseType; }
            // Getters in this class return null when there is no wrapped object, but setters write
            // through to it, so PropertyObjectRoot must be set before any setter is used.
            set { PropertyObjectRoot.BaseType = value; }
        }

        public ObservableCollection<TargetObjectModel> ChildObjects
        {
            get { return _childObjects; }
            set { _childObjects = value; }
        }

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Identifier has no storage of its own and reports the wrapped object's Type.
        /// </summary>
        public string Identifier => Type;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public IPropertyObject Parent
        {
            get { return PropertyObjectRoot?.Parent; }
            set { PropertyObjectRoot.Parent = value; }
        }

        public IPropertyCollection Properties
        {
            get { return PropertyObjectRoot?.Properties;}
        }

        public IPropertyObject PropertyObjectRoot { get; set; }

        public System.Collections.ObjectModel.ObservableCollection<IPropertyObject> PropertyObjects
        {
            get { return PropertyObjectRoot?.PropertyObjects; }
            set { PropertyObjectRoot.PropertyObjects = value; }
        }

        public object Script => PropertyObjectRoot?.Script;

        public string Theme
        {
            get { return PropertyObjectRoot?.Theme; }
            set { PropertyObjectRoot.Theme = value; }
        }

        public string Type
        {
            get { return PropertyObjectRoot?.Type; }
            set { PropertyObjectRoot.Type = value; }
        }

        public bool VisibleOnTree
        {
            get { return visibleOnTree; }
            set {
                visibleOnTree = value;
                // VisibleOnTree is the only property that raises PropertyChanged, and it does so
                // on every set, even when the value is unchanged.
                if (PropertyChanged!=null)
                    PropertyChanged(this, new PropertyChangedEventArgs("VisibleOnTree"));
            }
        }

        public void Add(IPropertyObject model)
        {
            
        }

        public void Dispose()
        {
            // Forwards to the overridable Dispose(bool), so derived classes can add cleanup.
            Dispose(true);
        }

        public IDictionary<string, object> GetSaveDictionary()
        {
            return null;
        }

        public void Insert(int index, IPropertyObject model)
        {
            
        }

        public bool SetPropertyValue(IProperty property, IPropertyValue value)
        {
            return true;
        }

       

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
