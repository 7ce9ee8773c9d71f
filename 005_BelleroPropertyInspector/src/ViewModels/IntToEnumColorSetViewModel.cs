namespace Bellero.PropertyInspector.ViewModels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.PropertyMarker;
    using Bellero.DomainLayer.Interface.Services.ScreenDesign;
    using Bellero.DomainLayer.Models.ScreenDesign;
    using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
    using Bellero.DomainLayer.Services.ScreenDesign;
    using Bellero.SharedInterfaces.Interfaces;
    using Microsoft.Practices.Unity;
    using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
    using BRASANO.MiviTia.Interfaces.Internal;

    /// <summary>
    /// View model for an integer value.
    /// </summary>
    public sealed class IntToEnumColorSetViewModel : AbstractPropertyViewModel
    {
        private IColorSetManager colorSetManager;
        private List<string> items;

        private string selectedItem;

        public IntToEnumColorSetViewModel(IProperty property,
                                          IUndoRedoGroup undoGroup,
                                          IPropertyObject graphicObj,
                                          IScreenFocusManager focusManager,
                                          IFactoryAggregator factoryAggregator,
                                          ITargetService targetService,
                                          IPropertyMarkerContainer propertyMarkerContainer,
                                          IUnityContainer unityContainer)
            : base(property,
                   undoGroup,
                   graphicObj,
                   focusManager,
                   factoryAggregator,
                   targetService,
                   propertyMarkerContainer,
                   unityContainer)
        {
            // A missing target service leaves the manager null; the constructor then shows an
            // empty list and never subscribes.
            this.colorSetManager = targetService?.ColorSetManager;

            this.SetInitialPropertyValue();
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        public List<string> Items
        {
            get { return this.items; }
            set { this.SetProperty(ref this.items, value); }
        }

        /// <summary>
        /// Gets or sets the selected item in the combobox.
        /// </summary>
        /// <value>The selected item.</value>
        public string SelectedItem
        {
            get
            {
                return this.selectedItem;
            }

            set
            {
                this.SetProperty(ref this.selectedItem, value);
            }
        }

        /// <summary>
        /// Gets the validation errors for a specified property or for the entire object.
        /// </summary>
        /// <param name="propertyName"> The name of the property to retrieve validation errors for; or null or Empty, to retrieve entity-level errors.</param>
        /// <returns>The validation errors for the property or object.</returns>
        public override IEnumerable GetErrors(string propertyName)
        {
            if (propertyName == nameof(this.SelectedItem))
            {
                // Builds a dotted path from ancestor names, skipping entries whose parent is a
                // struct list, for example "Outer.Inner.ColorSet", which is the key the target
                // object uses for its errors.
                var groupName = this.Property.AncestorsAndSelf()
                    .Where(x => (x.Parent?.Type ?? string.Empty) != "StructList")
                    .Select(x => x.Name)
                    .Aggregate((s, ss) => ss + "." + s).TrimStart(".".ToCharArray());

                // Returns null when the target object does not report data errors.
                return (this.TargetObject as INotifyDataErrorInfo)?.GetErrors(groupName);
            }

            return null;
        }

        /// <summary>
        /// Disposes of the managed and unmanaged resources associated with this class.
        /// </summary>
        /// <param name="disposing">Whether to dispose of all resources.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            this.items = null;

            // Unsubscribes so the manager no longer holds this view model alive after disposal.
            if (this.colorSetManager != null)
            {
                this.colorSetManager.ColorSetChanged -= this.ColorSetManager_ColorSetChanged;
            }
        }

        /// <summary>
        /// Occurs when a property in a property is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);

            // Any change of the underlying property also refreshes the combobox selection.
            this.OnPropertyChanged(() => this.SelectedItem);
        }

        /// <summary>
        /// Occurs when the color set manager [color set changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void ColorSetManager_ColorSetChanged(object sender, EventArgs e)
        {
            // The backing field is set directly, so the explicit notification is needed for the
            // view to see the new selection.
            this.UpdateColorSetId();
            this.OnPropertyChanged(() => this.SelectedItem);
        }

        private void SetInitialPropertyValue()
        {
            this.Items = new List<string>();

            if (this.colorSetManager == null)
            {
                return;
            }
            var colorSets = this.colorSetManager.ColorSets;

            // subscribe to color set manager
            this.colorSetManager.ColorSetChanged += this.ColorSetManager_ColorSetChanged;

            if (colorSets != null)
            {
                foreach (IColorSet colorSet in colorSets)
                {
                    // Entries are "Id Name", in the manager's order, for example "3 Dark".
                    this.Items.Add(colorSet.Id + " " + colorSet.Name);
                }
            }

            this.UpdateColorSetId();
        }

        private void UpdateColorSetId()
        {
            // Selected color set ids are one-based positions in the list: id 1 selects the first
            // entry, and id 0 or no manager gives -1 and keeps the previous selection.
            var index = (this.colorSetManager?.SelectedColorSetId ?? 0) - 1;

            // An id outside the list is ignored rather than throwing.
            if (index >= 0 && index < (this.Items?.Count ?? 0))
            {
                this.selectedItem = this.Items?[index];
            }
        }
    }
}
