namespace Bellero.PropertyInspector.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Services.ScreenDesign.Property;
    using Bellero.Infrastructure.Helpers;
    using Bellero.Infrastructure.Interfaces.Services;
    using Bellero.SharedInterfaces.Interfaces;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Unity;
    using BRASANO.MiviTia.Interfaces.Internal;

    /// <summary>
    /// Folder Browser View Model
    /// </summary>
    /// <seealso cref="Bellero.PropertyInspector.ViewModels.AbstractPropertyViewModel" />
    public class FolderBrowserViewModel : AbstractPropertyViewModel
    {
        /// <summary>
        /// The dialog service
        /// </summary>
        private IDialogService dialogService;

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderBrowserViewModel"/> class.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="undoGroup">The undo group.</param>
        /// <param name="graphicObj">The graphic object.</param>
        /// <param name="focusManager">The focus manager.</param>
        /// <param name="factoryAggregator">The factory aggregator.</param>
        /// <param name="targetService">The target service.</param>
        /// <param name="propertyMarkerContainer">The property marker container.</param>
        /// <param name="unityContainer">The unity container.</param>
        public FolderBrowserViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, Bellero.DomainLayer.Interface.Services.PropertyMarker.IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            this.dialogService = unityContainer.Resolve<IDialogService>();
            this.BrowseFolderCommand = new DelegateCommand(this.BrowseFolder);
        }

        /// <summary>
        /// Gets the command to browse folder.
        /// </summary>
        public DelegateCommand BrowseFolderCommand { get; private set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public override object Data
        {
            get
            {
                var valueContainer = this.Property.Value as IValueContainer;

                return valueContainer?.Data;
            }

            set
            {
                if (!Equals(this.Data, value))
                {
                    var oldValue = PropertyHelper.GetPropertyValue(this.Data, this.Type);
                    var newValue = PropertyHelper.GetPropertyValue(value, this.Type);

                    // Marks the change as coming from the inspector before the value is pushed
                    // out.
                    this.IsValueChangedFromPropertyInspector = true;
                    this.UpdatePropertyAndValue(newValue);
                    // Unlike the other editors, there is no null check here, so GraphicObject must
                    // not be null.
                    this.GraphicObject.SetPropertyValue(this.Property, newValue);
                    if (this.UndoGroup != null)
                    {
                        if (this.FocusManager?.UpdateUndoStack != null)
                        {
                            this.FocusManager.UpdateUndoStack(this.GraphicObject, this.Property?.GetFullName(), oldValue, newValue);
                        }
                        else
                        {
                            var cmd = new CommonUpdatePropertyCommand(
                                this.GraphicObject,
                                this.Property,
                                this.Property.GetFullName(),
                                oldValue.GetValueData(),
                                newValue.GetValueData(),
                                this.FocusManager);
                            this.UndoGroup.Push(cmd, false, false);
                        }
                    }

                    // By this point Property has already been dereferenced when the value was
                    // read, so this check only guards the code below.
                    if (this.Property == null)
                    {
                        return;
                    }

                    this.Property.Value = newValue;

                    if (this.Property.Parent != null)
                    {
                        var info = new PropertyChangedEventArgs("P_" + this.Property.Parent.Name);
                        this.OnPropertyModified(info);
                        this.IsChecked = true;
                    }
                    else
                    {
                        this.IsChecked = false;
                        this.OnPropertyModified(new PropertyChangedEventArgs(this.Property.Name));
                    }
                }
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            this.dialogService = null;
        }

        /// <summary>
        /// Called on base class property changes. For undo & redo use
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);

            base.OnPropertyChanged(() => this.Data);
        }

        /// <summary>
        /// Opens the dialog window to select a folder.
        /// </summary>
        private void BrowseFolder()
        {
            // The dialog always opens in the user's Documents folder, not at the current value.
            string folderToPreselect = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            string folderName = this.dialogService.SelectFolderDialog(folderToPreselect, string.Empty);

            // A cancelled dialog returns empty, and the stored value is kept.
            if (string.IsNullOrEmpty(folderName))
            {
                return;
            }

            this.Data = folderName;
        }
    }
}
