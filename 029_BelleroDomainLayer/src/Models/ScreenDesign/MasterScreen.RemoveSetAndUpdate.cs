namespace Bellero.DomainLayer.Models.ScreenDesign
{
    #region Using Directives

    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Xml.Serialization;

    using Bellero.DomainLayer.Interface.Models.ScreenDesign;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;
    using Bellero.SharedInterfaces.Extensions;

    using Microsoft.CSharp.RuntimeBinder;

    #endregion

    /// <summary>
    ///     Master screen model object.
    /// </summary>
    internal sealed partial class MasterScreen : Screen, IMasterScreen
    {
        #region Public Methods and Operators

        /// <summary>
        ///     The move navigation position.
        /// </summary>
        /// <param name="oldIndex">
        ///     The old index.
        /// </param>
        /// <param name="newIndex">
        ///     The new index.
        /// </param>
        public void MoveNavigationPosition(int oldIndex, int newIndex)
        {
            // Navigation reordering is done entirely by the script; if it has no
            // "MoveNavigationPosition" entry this call does nothing. The indices are passed
            // through without range checks.
            if (this.Script.ContainsKey("MoveNavigationPosition"))
            {
                this.Script.Invoke("MoveNavigationPosition", new object[] { this, oldIndex, newIndex });
            }
        }

        /// <summary>
        ///     The remove children for navigation type change.
        /// </summary>
        public void RemoveChildrenForNavigationTypeChange()
        {
            // Without a script entry, no children are removed when the navigation type changes.
            if (this.Script.ContainsKey("RemoveChildrenForNavigationTypeChange"))
            {
                this.Script.Invoke("RemoveChildrenForNavigationTypeChange", new object[] { this });
            }
        }

        /// <summary>
        ///     The remove navigation screen.
        /// </summary>
        /// <param name="id">
        ///     The id.
        /// </param>
        public void RemoveNavigationScreen(int id)
        {
            // The id is passed to the script unchanged; without a script entry no screen is
            // removed.
            if (this.Script.ContainsKey("RemoveNavigationScreen"))
            {
                this.Script.Invoke("RemoveNavigationScreen", new object[] { this, id });
            }
        }

        /// <summary>
        /// Removes properties that are not in the spec (in case spec changes post save).
        /// </summary>
        /// <param name="propertyObject">
        /// The property object.
        /// </param>
        /// <param name="propertyNames">
        /// The property names.
        /// </param>
        public void RemoveProperties(IPropertyObject propertyObject, params string[] propertyNames)
        {
            // Names not found in the collection are skipped, so repeated or unknown names are
            // harmless and an empty list changes nothing.
            foreach (var propertyName in propertyNames)
            {
                var prop = propertyObject.Properties.GetProperty(propertyName);

                if (prop != null)
                {
                    propertyObject.Properties.Remove(prop);
                }
            }
        }

        /// <summary>
        ///     The remove system object.
        /// </summary>
        /// <param name="parent">
        ///     The parent.
        /// </param>
        /// <param name="target">
        ///     The target.
        /// </param>
        public void RemoveSystemObject(IPropertyObject parent, IPropertyObject target)
        {
            // A null target is ignored; parent itself is not null-checked.
            if (target != null)
            {
                parent.PropertyObjects.Remove(target);
            }
        }

        /// <summary>
        /// Enables children that can be added to elements that can accept them.
        /// </summary>
        public void SetContainersThatAcceptChildren()
        {
            var acceptsChildren = this.GetContainersThatAcceptChildren();

            // A null result means there are no containers, so nothing is changed.
            if (acceptsChildren == null)
            {
                return;
            }

            acceptsChildren.ForEach(x =>
                {
                    var propertyObject = x as ISystemProperties;
                    if (propertyObject != null)
                    {
                        // Only objects that implement ISystemProperties can be flagged; other
                        // containers are left unchanged.
                        propertyObject.CanUserAddChildren = true;
                    }
                });
        }

        /// <summary>
        /// The set proeprty.
        /// </summary>
        /// <param name="proeprty">
        /// The proeprty.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <returns>
        /// True if property set; other false.
        /// </returns>
        public bool SetProeprty(IProperty proeprty, IPropertyValue value)
        {
            // Always reports success without changing the property.
            return true;
        }

        /// <summary>
        /// Sets the root container.
        /// </summary>
        public void SetRootContainer()
        {
            // PropertyObjects[0] must exist; with no children this indexer throws. Only the first
            // child is taken as the root container, and clearing IsSystem marks it as a
            // user-editable object rather than a system one.
            var child = this.PropertyObjects[0] as ISystemProperties;
            if (child != null)
            {
                child.IsSystem = false;
            }
        }

        /// <summary>
        /// The set screens.
        /// </summary>
        /// <param name="screens">
        /// The screens.
        /// </param>
        public void SetScreens(IPropertyObject screens, bool initialize = true)
        {
            // The script hook runs first and receives only the screens object, not this master
            // screen; when the script has no "SetScreens" entry the local steps still run.
            if (this.Script.ContainsKey("SetScreens"))
            {
                this.Script.Invoke("SetScreens", new object[] { screens });
            }

            // this is single root object
            var mainScreen = this.PropertyObjects.First();
            
            // Click trigger properties are stripped from the root before the change handler is
            // attached, so their removal does not reach MainScreenPropertyChanged.
            this.RemoveClickTriggerProperties(mainScreen);

            mainScreen.Properties.PropertyChanged += this.MainScreenPropertyChanged;

            // Target resolutions are applied after the script has set the screens and the root is
            // wired up, so the script sees the final object tree.
            this.TargetResolutionUpdate();

            // Passing false skips Initialize, for callers that set screens and initialize in a
            // separate step.
            if (initialize)
            {
                this.Initialize();
            }
        }

        /// <summary>
        /// Sets the system properties for self and its decendents.
        /// </summary>
        /// <param name="propertyObject">
        /// The property object.
        /// </param>
        public void SetSystemPropertiesForSelfAndDesendents(IPropertyObject propertyObject)
        {
            // Every ISystemProperties object in the subtree gets its system graphic properties,
            // whether or not IsSystem is set.
            var children = propertyObject.DescendantsAndSelf(x => x as ISystemProperties);

            if (children == null)
            {
                return;
            }

            children.ForEach(SetChildGraphicObjectProperties);
        }

        /// <summary>
        /// Sets the system properties for self and its decendents.
        /// </summary>
        public void SetSystemPropertiesForSelfAndDesendentsFromData()
        {
            // Unlike the overload above, this walks the whole master screen and affects only
            // objects already flagged IsSystem, as restored from saved data.
            var children = this.DescendantsAndSelf(x => x as ISystemProperties);

            if (children == null)
            {
                return;
            }

            children.ForEach(
                x =>
                {
                    // The cast in the selector yields null for objects that do not implement
                    // ISystemProperties, so those are skipped here.
                    if (x != null && x.IsSystem)
                    {
                        SetChildGraphicObjectProperties(x);
                    }
                });
        }

        /// <summary>
        ///     This sets the target resolutions for the master screen.
        /// </summary>
        public void TargetResolutionUpdate()
        {
            // Resolution targets are computed only by the script; without the entry nothing
            // changes.
            if (this.Script.ContainsKey("TargetResolutionUpdate"))
            {
                this.Script.Invoke("TargetResolutionUpdate", new object[] { this });
            }
        }

        /// <summary>
        /// The update properties.
        /// </summary>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <remarks>
        /// This method only called for Master screen 
        /// property which are not direct child of root.
        /// </remarks>
        public void UpdateProperties(string propertyName, object value)
        {
            // Forwards the name and value to the script untouched; without an "UpdateProperties"
            // entry the update is dropped.
            if (this.Script.ContainsKey("UpdateProperties"))
            {
                this.Script.Invoke("UpdateProperties", new object[] { this, propertyName, value });
            }
        }

        #endregion
    }
}
