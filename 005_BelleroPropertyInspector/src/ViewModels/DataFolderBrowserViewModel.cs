/*
 * Property inspector view model for a folder path property, edited either as text or through a
 * folder dialog. Data exposes the value container's raw data. Setting Data pushes the new value
 * into the view model and the graphic object, lets the folder reference manager move references
 * from the old path to the new one, records an undo step and raises a modification notice.
 * BrowseFolder sends an existing chosen folder through that same setter, so both ways of editing
 * share one update sequence.
 */
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Unity;
using BRASANO.MiviTia.Interfaces.Internal;
using System.ComponentModel;
using System.Configuration;
using System.IO;

namespace Bellero.PropertyInspector.ViewModels
{
    public class DataFolderBrowserViewModel : AbstractPropertyViewModel
    {
        private IFolderReferenceManager _folderReferenceManager;
        private IDialogService dialogService;

        public DelegateCommand BrowseFolderCommand { get; private set; }

        /// <summary>
        /// Both the dialog service and the folder reference manager are resolved from the
        /// container, so both must be registered there.
        /// </summary>
        public DataFolderBrowserViewModel(
            IProperty property,
            IUndoRedoGroup undoGroup,
            IPropertyObject graphicObj,
            IScreenFocusManager focusManager,
            IFactoryAggregator factoryAggregator,
            ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer,
            IUnityContainer unityContainer) :
            base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            dialogService = unityContainer.Resolve<IDialogService>();
            BrowseFolderCommand = new DelegateCommand(BrowseFolder);
            _folderReferenceManager = unityContainer.Resolve<IFolderReferenceManager>();
        }

        #region public methods
        public override object Data
        {
            get
            {
                // A value that is not an IValueContainer reads as null.
                var stringValue = Property.Value as IValueContainer;
                if (stringValue != null)
                    return stringValue.Data;

                return null;
            }
            set
            {
                // Equal values are ignored, so setting the same path again records no undo step
                // and no folder reference change.
                if (!object.Equals(Data, value))
                {
                    // Captured before UpdatePropertyAndValue, so undo and the folder manager both
                    // receive the value being replaced.
                    var oldPropertyValue = Property.Value as IValueContainer;
                    var oldValue = PropertyHelper.GetPropertyValue(Data, Type);
                    var newValue = PropertyHelper.GetPropertyValue(value, Type);

                    IsValueChangedFromPropertyInspector = true;
                    UpdatePropertyAndValue(newValue);
                    GraphicObject.SetPropertyValue(Property, newValue);
                    // Each path is null when its value is not a StringValue, and the manager
                    // receives it that way.
                    var newFolderPath = (newValue as StringValue)?.Value;
                    var oldFolderPath = (oldPropertyValue as StringValue)?.Value;
                    // The folder reference is moved only while the manager allows updates. The
                    // property value itself changes regardless.
                    if (_folderReferenceManager.CanUpdateFolderReference)
                    {
                        _folderReferenceManager.UpdateFolderReference(oldFolderPath, newFolderPath);
                    }
                    if (UndoGroup != null)
                    {
                        // A focus manager that has an UpdateUndoStack delegate takes over undo
                        // recording. Otherwise a CommonUpdatePropertyCommand carrying the old and
                        // new value data is pushed. Without an undo group, no step is recorded.
                        if (FocusManager?.UpdateUndoStack != null)
                        {
                            FocusManager.UpdateUndoStack(GraphicObject, Property?.GetFullName(), oldPropertyValue, newValue);
                        }
                        else
                        {
                            UndoGroup.Push(new CommonUpdatePropertyCommand(
                                GraphicObject,
                                Property,
                                Property?.GetFullName(),
                                UndoRedoHelper.GetValueData(oldPropertyValue),
                                UndoRedoHelper.GetValueData(newValue),
                                FocusManager));
                        }
                    }
                    if (Property == null)
                        return;
                    Property.Value = newValue;
                    if (Property.Parent != null)
                    {
                        // For a nested property the notice names the parent with a P_ prefix, so a
                        // parent Layout yields P_Layout, and IsChecked becomes true. A top-level
                        // property raises its own name and clears IsChecked.
                        var containerName = "P_" + Property.Parent.Name;
                        OnPropertyModified(new PropertyChangedEventArgs(containerName));
                        IsChecked = true;
                    }
                    else
                    {
                        IsChecked = false;
                        OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
                    }
                }
            }
        }
        #endregion

        #region protected methods
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            // Every incoming change also re-announces Data, so bindings follow values changed
            // elsewhere.
            OnPropertyChanged(() => Data);
        }
        #endregion

        #region private methods
        private void BrowseFolder()
        {
            // The dialog starts at the ImagePath application setting, which is null when that key
            // is absent.
            var imagePath = ConfigurationManager.AppSettings["ImagePath"];
            var fileName = dialogService
                .SelectFolderDialog(imagePath, string.Empty);
            
            // Directory.Exists is false for null, empty or non-existent paths, so only an existing
            // folder reaches Data.
            if (Directory.Exists(fileName))
            {
                this.Data = fileName;
            }
        }
        #endregion
    }
}
