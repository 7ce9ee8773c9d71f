/*
 * Edits an icon property whose value is a property collection. The constructor turns each
 * collection member into a child view model in Items: position 0 is read as the icon checkbox and
 * position 1 as the icon path. A file picked through BrowseImageCommand goes to IconPath, whose
 * setter checks the file, registers it as an image resource, records an undo step and writes the
 * result into the model child. Child changes and model changes meet in OnMemberPropertyChanged and
 * UpdateItems, where updateFromViewModelToModel keeps them from echoing each other.
 * IsBindingChildren is recomputed from the children's data binding state.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.PropertyInspector.ViewModels.ImageBrowser;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Extensions;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Unity;
using System.IO;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using BRASANO.MiviTia.Interfaces.Internal;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.PropertyInspector.ViewModels
{
    public class IconPathViewModel : AbstractPropertyViewModel
    {
        /// <summary>
        /// Filter in the "description|pattern" form a file dialog takes, limiting the choice to PNG
        /// files.
        /// </summary>
        private const string AllowedFileType = "Image Files(*.png)|*.png";
        private readonly IEventAggregator _aggregator;
        private readonly IUnityContainer _unityContainer;
        private IResourceService resourceService;
        private IDialogService dialogService;
        private bool isBindingChildren;
        private bool isIconPathCheckBoxChecked;
        /// <summary>
        /// Child view models built from the collection members, in collection order; null after
        /// Dispose.
        /// </summary>
        private ObservableCollection<IProperty> items;
        /// <summary>
        /// Last known icon path; the getter refreshes it from the model and the setter stores each
        /// accepted path here.
        /// </summary>
        private string iconPath = string.Empty;
        /// <summary>
        /// True only while OnMemberPropertyChanged raises its Items notification, so UpdateItems
        /// skips the handler re-attach for a change that came from the children themselves.
        /// </summary>
        private bool updateFromViewModelToModel;

        public IconPathViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj,
            IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            resourceService = unityContainer.Resolve<IResourceService>();
            _aggregator = unityContainer.Resolve<IEventAggregator>();
            dialogService = unityContainer.Resolve<IDialogService>();
            BrowseImageCommand = new DelegateCommand(BrowseImageMethod);
            _unityContainer = unityContainer;
            items = new ObservableCollection<IProperty>();
            // Items stays empty unless the property holds a collection; in that case every member
            // gets its own view model, and each one is watched for changes.
            if (property != null && property.Value is IPropertyCollectionCore)
            {
                BuildItems();
                items.AttachPropertyChanged(OnMemberPropertyChanged);
            }
            // Sets the binding flag from the children before the view first reads it.
            UpdateBindingState();
        }

        private void BrowseImageMethod()
        {
            // The dialog opens in the folder ImagePath chooses; a null result leaves the current
            // icon unchanged.
            var imagePath = dialogService.OpenFileDialog(ImagePath, AllowedFileType);
            if (imagePath != null) IconPath = imagePath;
        }

        public DelegateCommand BrowseImageCommand { get; private set; }
        public string IconPath
        {
            get
            {
                // The icon path is the second member, so with fewer than two members the cached
                // field is returned as it is.
                if (Items != null && Items.Count > 1)
                {
                    var iconPathProperty = Items[1].Value as IValueContainer;
                    if (iconPathProperty != null && iconPathProperty.Data != null)
                    {
                        var image = iconPathProperty.Data as string;
                        // An empty or non-string model value doesn't clear the cache: after
                        // "a.png" was stored, an empty model value still returns "a.png".
                        if (!string.IsNullOrEmpty(image)) iconPath = image;
                    }
                }
                return iconPath;
            }

            set
            {
                // A path that fails the helper's check is ignored without a message. An existing
                // file that isn't a valid image gets a feedback message instead, and it also
                // changes nothing.
                if (ImagePathValidator.IsSupportedFileExists(value))
                {
                    if (!resourceService.IsValidImageFile(value))
                    {
                        TargetService?.ScreenService?.CreateFeedbackInformation("INFORMATION_FILE_NOT_VALID");
                        return;
                    }

                    var collection = Property.Value as IPropertyCollectionCore;
                    // The setter looks the member up by name, while the getter reads it by
                    // position, so the member named "IconPath" has to be the second one in the
                    // collection.
                    var iconPathProperty = collection?.GetProperty("IconPath");
                    if (iconPathProperty != null)
                    {
                        // The resource service produces the new value object for the image, and
                        // the current value is kept beside it for the undo command.
                        var newProp = resourceService.SetResource(iconPathProperty, value, "Image") as IPropertyValue;
                        var oldProp = iconPathProperty.Value;

                        // An undo step is recorded only when the path differs from the cached one.
                        // Picking the same file again adds no entry, but the model child below is
                        // still rewritten.
                        if (iconPath != value)
                        {
                            iconPath = value;
                            // Undo & Redo 스텍에 저장.
                            var command =
                                new ResourceUpdatePropertyCommand(resourceService, GraphicObject, iconPathProperty,
                                    oldProp,
                                    newProp, FocusManager, "Image");
                            UndoGroup?.Push(command);
                        }

                        // Position 1 of Children is the icon path slot, the same slot the getter
                        // reads through Items.
                        if (Property?.Children.ElementAt(1) != null)
                        {
                            Property.Children.ElementAt(1).Value = newProp;
                        }

                        // Remembers the chosen file's folder, which ImagePath falls back to when
                        // the current icon's folder no longer exists.
                        ImagePathHelper.Instance.SaveLastImagePath(Path.GetDirectoryName(iconPath));
                        OnPropertyChanged("IconPath");
                    }
                }
            }
        }

        public string ImagePath
        {
            get
            {
                // Start folder for the dialog: the current icon's folder if it exists on disk,
                // else the remembered folder if it exists, else an empty string. For example, an
                // icon at "D:\img\x.png" with D:\img present gives "D:\img".
                var lastImagePath = ImagePathHelper.Instance.GetLastImagePath();
                var imagePath = (!string.IsNullOrEmpty(IconPath)) ? Path.GetDirectoryName(IconPath) : string.Empty;
                if (!string.IsNullOrEmpty(imagePath) && Directory.Exists(imagePath))
                {
                    return imagePath;
                }
                if (!string.IsNullOrEmpty(lastImagePath) && Directory.Exists(lastImagePath))
                {
                    return lastImagePath;
                }
                return string.Empty;
            }
        }

        public override bool IsBindingChildren
        {
            get { return isBindingChildren; }

            set { SetProperty(ref isBindingChildren, value); }
        }

        public bool IsIconPathCheckBoxChecked
        {
            get
            {
                // The first member holds the checkbox state; a missing or non-bool member leaves
                // the cached field as the answer.
                if (Items != null && Items.Any())
                {
                    var iconPathCheckBox = Items[0].Value as BoolValue;
                    if (iconPathCheckBox != null && iconPathCheckBox.Data != null)
                    {
                        isIconPathCheckBoxChecked = iconPathCheckBox.Value;
                    }
                }
                return isIconPathCheckBoxChecked;
            }

            set
            {
                // The value object is built before the comparison because it is written into the
                // model child further down even when the state didn't change.
                var iconPathCheckBoxValue = PropertyHelper.GetPropertyValue(value, "Bool");
                if (isIconPathCheckBoxChecked != value)
                {
                    isIconPathCheckBoxChecked = value;
                    var iconPathCheckBox = (Property.Value as IPropertyCollectionCore)?.GetProperty("IconPathCheckBox");
                    // With no member named "IconPathCheckBox" the setter ends here after updating
                    // the field, so neither the model nor the view is told.
                    if (iconPathCheckBox == null) return;
                    // A focus manager with an undo callback records the change itself; otherwise a
                    // command carrying the old and new raw data goes onto the undo group.
                    if (FocusManager?.UpdateUndoStack != null)
                    {
                        FocusManager.UpdateUndoStack(GraphicObject, iconPathCheckBox.GetFullName(), iconPathCheckBox.Value, iconPathCheckBoxValue);
                    }
                    else
                    {
                        UndoGroup?.Push(new CommonUpdatePropertyCommand(GraphicObject, iconPathCheckBox, iconPathCheckBox.GetFullName(), iconPathCheckBox.Value.GetValueData(),
                    iconPathCheckBoxValue.GetValueData(), FocusManager));
                    }
                }

                if (Property?.Children.ElementAt(0) != null)
                {
                    Property.Children.ElementAt(0).Value = iconPathCheckBoxValue;
                }
                OnPropertyChanged("IsIconPathCheckBoxChecked");
            }
        }

        public bool IsVisible
        {
            get { return Property != null && Property.Value != null; }
        }

        public ObservableCollection<IProperty> Items
        {
            get { return items; }
            set { SetProperty(ref items, value); }
        }

        public override IPropertyValue Value
        {
            get
            {
                return Property.Value;
            }
            set
            {
                // The base bookkeeping runs with the new value before it is assigned to the model
                // property.
                UpdatePropertyAndValue(value);
                Property.Value = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only an explicit disposal releases base and child resources; a finalizer-path call
            // does nothing.
            if (!disposing) return;
            base.Dispose(disposing);
            if (items == null) return;
            // The handler is detached before the children are disposed, so changes raised while
            // they dispose don't come back here.
            items.DetachPropertyChanged(OnMemberPropertyChanged);
            foreach (var item in items.OfType<IDisposable>()) item.Dispose();
            items = null;
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change of the model property rebinds the child handlers and recomputes the binding
            // flag.
            base.OnPropertyChanged(sender, e);
            UpdateItems();
            UpdateBindingState();
        }

        private void BuildItems()
        {
            // Clearing first keeps a repeated build from duplicating members.
            items.Clear();
            var oItem = Property.Value as IPropertyCollectionCore;
            if (oItem != null)
            {
                var e = oItem.GetEnumerator();
                while (e != null && e.MoveNext())
                {
                    items.Add(e.Current.CreateViewModel(UndoGroup, GraphicObject, FocusManager, Factories,
                                TargetService, PropertyMarkerContainer, _unityContainer));
                }
            }
        }
        private void OnMemberPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            items.ToList().GetStructValue();

            // The flag brackets the Items notification, and while it is set UpdateItems returns at
            // once, so a change from a child doesn't re-attach every handler.
            updateFromViewModelToModel = true;
            OnPropertyChanged(() => Items);
            updateFromViewModelToModel = false;
        }
        private void UpdateBindingState()
        {
            // True when at least one bindable child is currently data bound; children of other
            // types are ignored.
            IsBindingChildren = Property.Children.OfType<IBindableProperty>().Any(p => p.IsDataBound);
        }        
        private void UpdateItems()
        {
            if (updateFromViewModelToModel) return;
            // Detaching first keeps a repeated call from subscribing the same handler twice.
            items.DetachPropertyChanged(OnMemberPropertyChanged);
            items.AttachPropertyChanged(OnMemberPropertyChanged);
            OnPropertyChanged(() => Items);
        }
    }
}
