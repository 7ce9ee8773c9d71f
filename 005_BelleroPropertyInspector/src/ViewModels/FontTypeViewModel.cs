namespace Bellero.PropertyInspector.ViewModels
{
    #region Using Directives

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.PropertyMarker;
    using Bellero.DomainLayer.Interface.Services.Resource;
    using Bellero.Infrastructure.Helpers;
    using Bellero.ScriptServices.Services.Helper;
    using Bellero.SharedInterfaces.Interfaces;

    using Bellero.Utilities;
    using Microsoft.CSharp.RuntimeBinder;
    using Microsoft.Practices.Unity;
    using BRASANO.MiviTia.Interfaces.Internal;

    using WPFLocalizeExtension.Extensions;

    #endregion

    /// <summary>
    /// Represents the view model for a font type.
    /// </summary>
    internal class FontTypeViewModel : AbstractPropertyViewModel
    {
        /// <summary>
        /// The global property definition
        /// </summary>
        private const string GlobalPropertyDefinition = "GlobalPropertyDefinition";

        /// <summary>
        /// The factory aggregator.
        /// </summary>
        private IFactoryAggregator factoryAggregator;

        /// <summary>
        /// The focus manager.
        /// </summary>
        private IScreenFocusManager focusManager;

        /// <summary>
        /// The graphic object.
        /// </summary>
        private IPropertyObject graphicObj;

        /// <summary>
        /// The local property instance.
        /// </summary>
        private IProperty property;

        /// <summary>
        /// The root metadata
        /// </summary>
        private PropertyInspectorMetadata rootMetadata;

        /// <summary>
        /// The selected value.
        /// </summary>
        private int selectedValue;

        /// <summary>
        /// The target service.
        /// </summary>
        private ITargetService targetService;

        /// <summary>
        /// The undo group.
        /// </summary>
        private IUndoRedoGroup undoGroup;

        /// <summary>
        /// The unity container instance.
        /// </summary>
        private IUnityContainer unityContainer;

        /// <summary>
        /// Initializes a new instance of the <see cref="FontTypeViewModel"/> class.
        /// </summary>
        /// <param name="property">The abstract property instance.</param>
        /// <param name="undoGroup">The undo  group.</param>
        /// <param name="graphicObj">The graphic object.</param>
        /// <param name="focusManager">The focus manager.</param>
        /// <param name="factoryAggregator">The factory aggregator.</param>
        /// <param name="targetService">The target service.</param>
        /// <param name="propertyMarkerContainer">The property marker container.</param>
        /// <param name="unityContainer">The unity container.</param>
        /// <param name="rootMetadata">General property inspector metadata.</param>
        public FontTypeViewModel(
            IProperty property,
            IUndoRedoGroup undoGroup,
            IPropertyObject graphicObj,
            IScreenFocusManager focusManager,
            IFactoryAggregator factoryAggregator,
            ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer,
            IUnityContainer unityContainer,
            PropertyInspectorMetadata rootMetadata)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            this.property = property;
            this.undoGroup = undoGroup;
            this.graphicObj = graphicObj;
            this.focusManager = focusManager;
            this.factoryAggregator = factoryAggregator;
            this.targetService = targetService;
            this.PropertyMarkerContainer = propertyMarkerContainer;
            this.unityContainer = unityContainer;
            this.rootMetadata = rootMetadata;

            // Items are loaded last, after every field is assigned, because the script lookup
            // reads graphicObj and property, and the value refresh reads the resource service
            // through unityContainer.
            this.LoadItemsAndUpdate(this.GetItemsFromGraphicObjectScript());
        }

        /// <summary>
        /// Gets the resource service.
        /// </summary>
        /// <value>The resource service.</value>
        private IResourceService resourceService
        {
            get
            {
                // Resolved from the container on every access, so each call can return whatever
                // instance the container currently holds; nothing is cached here.
                return this.unityContainer.Resolve<IResourceService>();
            }
        }

        /// <summary>
        /// Gets or sets Data.
        /// </summary>
        /// <value>The data.</value>
        public override object Data
        {
            get
            {
                var valueContainer = this.Property.Value as IValueContainer;

                if (valueContainer != null)
                {
                    return valueContainer.Data;
                }

                return null;
            }

            set
            {
                // A change is recorded only when both old and new values are non-null and differ;
                // clearing the value or setting it while no value container is present is silently
                // ignored.
                if (this.Data != null && value != null && !Equals(this.Data, value))
                {
                    // The old value must be captured before SetResource, since the new resource
                    // value replaces the property value that undo has to restore.
                    IPropertyValue oldValue = this.property.Value;
                    IPropertyValue newValue = this.resourceService.SetResource(this.property, value.ToString(), "FontType");

                    // Set before updating so that change notifications raised by the update can
                    // tell the edit came from the inspector.
                    this.IsValueChangedFromPropertyInspector = true;
                        
                    this.UpdatePropertyAndValue(newValue);

                    if (this.UndoGroup != null)
                    {
                        // The command is pushed with the old and new values already applied, so
                        // redo replays the same resource update and undo restores oldValue.
                        var cmdEdit = new ResourceUpdatePropertyCommand(this.resourceService, this.GraphicObject, this.Property, oldValue, newValue, this.FocusManager, "FontType");

                        this.UndoGroup.Push(cmdEdit, false, false);
                    }
                    // Assigned even when no undo group exists, so the edit still takes effect
                    // without undo support.
                    this.Property.Value = newValue;
                }
            }
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>The items.</value>
        public ReadOnlyObservableCollection<IEnumValueItem> Items { get; private set; }

        /// <summary>
        /// Gets or sets the parent view model.
        /// </summary>
        /// <value>The parent view model.</value>
        public override AbstractPropertyViewModel ParentViewModel
        {
            get
            {
                return base.ParentViewModel;
            }

            set
            {
                base.ParentViewModel = value;
                if (value != null)
                {
                    if (this.Property?.Parent != null)
                    {
                        // Only a property nested under a parent propagates that parent to the new
                        // parent view model; a top-level property leaves it untouched.
                        value.UpdateParent(this.Property.Parent);
                    }
                }
            }
        }
                
        /// <summary>
        /// Disposes of the managed and unmanaged resources associated with this class.
        /// </summary>
        /// <param name="disposing">Whether to dispose of all resources.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Items are cleared after the base disposal so the view cannot bind to the enum list
            // of a disposed model.
            this.Items = null;
        }

        /// <summary>
        /// Called when the property is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The selected value is refreshed before notifying, so handlers of the base event
            // already see the current data.
            this.UpdateValueWithoutUndo();
            base.OnPropertyChanged(sender, e);
        }

        /// <summary>
        /// Finds the parent property.
        /// </summary>
        /// <returns>the parent's porperty name</returns>
        private string FindParentProperty()
        {
            string parentPropertyName = string.Empty;

            // Only properties inside a struct get a parent name; for any other property the empty
            // name is passed to the script lookup.
            if (this.property != null && this.property.Parent != null && this.property.Parent.Type.Equals("Struct"))
            {
                var parentProp = this.property.Parent.Parent;

                // For a struct inside a struct list the list's name is used, for example a field
                // of a struct in list "Fonts" looks up its values under "Fonts" rather than under
                // the struct's own name.
                parentPropertyName = (parentProp != null && string.Equals(
                                          parentProp.Type,
                                          "StructList",
                                          StringComparison.OrdinalIgnoreCase))
                                         ? parentProp.Name
                                         : this.property.Parent.Name;
            }

            return parentPropertyName;
        }

        /// <summary>
        /// Gets the items from graphic object script.
        /// </summary>
        /// <returns>The items.</returns>
        private IEnumerable<IEnumValueItem> GetItemsFromGraphicObjectScript()
        {
            string parentPropertyName = this.FindParentProperty();

            // Values are read from the "PropertyDefinition" section of the object's script, scoped
            // by the parent name found above.
            return EnumValuesHelper.GetEnumValues(this.graphicObj.Script as Bellero.ScriptServices.Interfaces.ScriptHost.IScriptTable, this.property.Name, "PropertyDefinition", parentPropertyName);
        }

        /// <summary>
        /// Loads the items and update.
        /// </summary>
        /// <param name="items">The items.</param>
        private void LoadItemsAndUpdate(IEnumerable<IEnumValueItem> items)
        {
            // A null result leaves Items unset (null) and skips the value refresh.
            if (items != null)
            {
                this.Items = new ReadOnlyObservableCollection<IEnumValueItem>(new ObservableCollection<IEnumValueItem>(items));
                this.UpdateValueWithoutUndo();
            }
        }

        /// <summary>
        /// Updates the value without undo.
        /// </summary>
        private void UpdateValueWithoutUndo()
        {
            var value = this.Data;
            if (value == null)
            {
                return;
            }

            // The cast requires Data to be a boxed int; any other type throws an invalid cast
            // exception.
            this.selectedValue = (int)value;
            this.OnPropertyChanged(() => this.Data);
        }
    }
}
