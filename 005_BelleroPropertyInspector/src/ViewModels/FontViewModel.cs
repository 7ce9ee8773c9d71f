namespace Bellero.PropertyInspector.ViewModels
{
    #region Usings

    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.PropertyMarker;
    using Bellero.DomainLayer.Services.ScreenDesign.Property;
    using Bellero.Infrastructure;
    using Bellero.Infrastructure.Helpers;
    using Bellero.SharedInterfaces.Interfaces;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Microsoft.Practices.Unity;
    using BRASANO.MiviTia.Interfaces.Internal;
    using DomainLayer.Services.ScreenDesign;

    #endregion

    /// <summary>
    /// Class fro all font type
    /// </summary>
    public class FontViewModel : AbstractPropertyViewModel, IPropertyViewModelCollection
    {
        #region Fields

        /// <summary>
        /// The aggregator
        /// </summary>
        private readonly IEventAggregator _aggregator;
        /// <summary>
        /// The unity container
        /// </summary>
        private readonly IUnityContainer _unityContainer;
        /// <summary>
        /// The is binding children
        /// </summary>
        private bool isBindingChildren;
        /// <summary>
        /// The items
        /// </summary>
        private ObservableCollection<AbstractPropertyViewModel> items;
        /// <summary>
        /// The update from view model to model
        /// </summary>
        private bool updateFromViewModelToModel;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FontViewModel"/> class.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="undoGroup">The undo group.</param>
        /// <param name="graphicObj">The graphic obj.</param>
        /// <param name="factoryAggregator">The factory aggregator.</param>
        public FontViewModel(IProperty property,
            IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager,
            IFactoryAggregator factoryAggregator, ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer, 
            IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            // Resolved before the items are built, so the event aggregator is available to the
            // rest of the view model.
            this._aggregator = unityContainer.Resolve<IEventAggregator>();
            this.SelectionChangedCommand = new DelegateCommand<object>(this.VerticalComboBoxSelectionChanged);
            this._unityContainer = unityContainer;
            this.items = new ObservableCollection<AbstractPropertyViewModel>();
            // Child view models exist only when the value is a property collection; otherwise
            // Items stays empty.
            if (property != null)
                if (property.Value is IPropertyCollectionCore)
                {
                    this.BuildItems();
                    this.items.AttachPropertyChanged(this.OnMemberPropertyChanged);
                }
            // Reads Property.Children without a null check, so a null property fails here.
            this.UpdateBindingState();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is binding children.
        /// </summary>
        public override bool IsBindingChildren
        {
            get
            {
                return this.isBindingChildren;
            }

            set
            {
                this.SetProperty(ref this.isBindingChildren, value);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is visible.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return this.Property != null && this.Property.Value != null;
            }
        }

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        public ObservableCollection<AbstractPropertyViewModel> Items
        {
            get
            {
                return this.items;
            }

            set
            {
                this.SetProperty(ref this.items, value);
            }
        }

        /// <summary>
        /// Gets the selection changed command.
        /// </summary>
        /// <value>The selection changed command.</value>
        public DelegateCommand<object> SelectionChangedCommand { get; private set; }

        /// <summary>
        /// Gets or sets the extended property.
        /// </summary>
        /// <value>The extended property.</value>
        public override IPropertyValue Value
        {
            get
            {

                return this.Property.Value;
            }

            set
            {
                // The value is passed to UpdatePropertyAndValue before it is assigned to
                // Property.Value.
                this.UpdatePropertyAndValue(value);
                this.Property.Value = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources;
        /// <c>false</c> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Nothing is released when called from a finalizer; base disposal also runs only on
            // the disposing path.
            if (!disposing)
            {
                return;
            }

            base.Dispose(disposing);

            // If items is already null, the later steps are skipped and SelectionChangedCommand is
            // left as it was.
            if (this.items == null)
            {
                return;
            }

            this.items.DetachPropertyChanged(this.OnMemberPropertyChanged);
            foreach (var disposable in this.items.OfType<IDisposable>())
            {
                disposable.Dispose();
            }

            this.SelectionChangedCommand = null;
            this.OnPropertyChanged(() => this.SelectionChangedCommand);
            this.items = null;
        }

        /// <summary>
        /// Invoked whenever a property within this element changes.
        /// </summary>
        /// <param name="sender">The sender that raised the <see cref="E:PropertyChanged" /> event.</param>
        /// <param name="e">A <see cref="PropertyChangedEventArgs" /> that contains the event data.</param>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every change rebuilds the member subscriptions and the binding state, unless the
            // change was raised by this view model's own write-back.
            base.OnPropertyChanged(sender, e);
            this.UpdateItems();
            this.UpdateBindingState();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the items.
        /// </summary>
        private void BuildItems()
        {
            // Each member property gets a fresh child view model, in the collection's enumeration
            // order.
            this.items.Clear();
            var propertyCollection = this.Property.Value as IPropertyCollectionCore;
            if (propertyCollection != null)
            {
                var iterator = propertyCollection.GetEnumerator();
                while (iterator != null && iterator.MoveNext())
                {
                    this.items.Add(iterator.Current.CreateViewModel(
                        this.UndoGroup,
                        this.GraphicObject,
                        FocusManager,
                        this.Factories,
                        this.TargetService,
                        this.PropertyMarkerContainer,
                        this._unityContainer,
                        null));
                }
            }
        }

        /// <summary>
        /// Writes the changed member values back to the property.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event data.</param>
        private void OnMemberPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // All member values are combined into a single struct value, so any one member change
            // writes back the whole font value.
            var newValue = PropertyHelper.GetStructValue(this.items.ToList<IProperty>());
            // Set for the whole write-back so that the notifications it raises do not make
            // UpdateItems detach and reattach the handlers mid-update.
            this.updateFromViewModelToModel = true;
            if (!this.Property.Value.Equals(newValue))
            {
                if (this.FocusManager?.UpdateUndoStack != null)
                {
                    // The old value is passed to the undo hook before it is overwritten on the
                    // next line.
                    this.FocusManager.UpdateUndoStack.Invoke(this.GraphicObject, this.Property?.GetFullName(), this.Property.Value, newValue);
                    this.Property.Value = newValue;
                }
                else
                {
                    // On this path the property is not assigned here; the pushed command is relied
                    // on to apply the new value.
                    this.UndoGroup?.Push(new CommonUpdatePropertyCommand(this.GraphicObject, this.Property, this.Property.GetFullName(), UndoRedoHelper.GetValueData(this.Property.Value), UndoRedoHelper.GetValueData(newValue), FocusManager));
                }
                this.OnPropertyChanged(() => this.Items);
            }
            this.updateFromViewModelToModel = false;
        }

        /// <summary>
        /// Update the extended property's binding state.
        /// </summary>
        private void UpdateBindingState()
        {
            // The view shows a binding state when any child is data bound.
            this.IsBindingChildren = this.Property.Children.OfType<IBindableProperty>().Any(p => p.IsDataBound);
        }

        /// <summary>
        /// Updates the items.
        /// </summary>
        private void UpdateItems()
        {
            if (this.updateFromViewModelToModel)
            {
                return;
            }

            // Detaching before attaching keeps each member subscribed exactly once.
            this.items.DetachPropertyChanged(this.OnMemberPropertyChanged);
            this.items.AttachPropertyChanged(this.OnMemberPropertyChanged);
            this.OnPropertyChanged(() => this.Items);
        }

        /// <summary>
        /// Method is responsible for switch case for vertical combo box.
        /// </summary>
        /// <param name="sender">The sender.</param>
        private void VerticalComboBoxSelectionChanged(object sender)
        {
            // Non-int selections come out as null and fall to the default branch.
            var selectedValue = sender as int?;
            var fontStyleAttributes =
                this.items[5] as PropertyViewModel;
            switch (selectedValue)
            {
                // Vertical combo box item selected Italic
                case 1:
                    if (fontStyleAttributes != null) fontStyleAttributes.Data = true;
                    break;

                // Any other selection sets the value to false.
                default:
                    if (fontStyleAttributes != null) fontStyleAttributes.Data = false;
                    break;
            }
        }
        #endregion
    }
}
