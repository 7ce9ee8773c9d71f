/*
 * Keeps a list-valued certificate or CRL property and its per-entry child view models in step. The
 * Count setter resizes the underlying ListValue, within limits that tie the CRL list to the
 * certificate list. DeleteFile removes a single entry, and both paths record an undo step. When
 * the model changes, UpdateItems adds or drops child view models at the tail. When a child
 * changes, OnMemberPropertyChanged writes the rebuilt list back to the model, and the
 * updateFromViewModelToModel flag stops that write from triggering another resync.
 */
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces;
using Bellero.PropertyInspector.Interface;
using Bellero.Utilities;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Services.Binding;
using Bellero.Infrastructure.Constants;
using WPFLocalizeExtension.Extensions;

namespace Bellero.PropertyInspector.ViewModels
{
    /// <summary>
    /// Exposes its entries through Items and reports itself as a list property, so the inspector
    /// can show one row per list element.
    /// </summary>
    public sealed class CertificationPropertyViewModel : AbstractPropertyViewModel, IPropertyViewModelCollection
    {
        /// <summary>
        /// Upper limit for a certificate list count; a requested count above it is clamped to this
        /// value instead of being rejected.
        /// </summary>
        private const int maxValue = 100;
        private IProgressService _progressService;
        private IUnityContainer _unityContainer;
        private bool isBindingChildren;
        private ObservableCollection<AbstractPropertyViewModel> items;
        private PropertyInspectorMetadata rootMetaData;
        /// <summary>
        /// Set only while OnMemberPropertyChanged assigns the rebuilt list to the model, so that
        /// UpdateItems returns early instead of rebuilding view models from data they produced.
        /// </summary>
        private bool updateFromViewModelToModel;

        #region Constructor
        public CertificationPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup,
            IPropertyObject graphicObj, IScreenFocusManager focusManager,
            IFactoryAggregator factoryAggregator, ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer, PropertyInspectorMetadata rootMetadata)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            _unityContainer = unityContainer;
            items = new ObservableCollection<AbstractPropertyViewModel>();
            // Child view models are built and watched only when a property exists; otherwise Items
            // stays empty.
            if (property != null)
            {
                BuildItems(rootMetadata);
                items.AttachPropertyChanged(OnMemberPropertyChanged);
            }

            UpdateBindingState();
            // BuildItems receives the metadata as an argument, so storing the field after it is
            // fine; IncreaseItems later reads the stored field.
            rootMetaData = rootMetadata;
            DeleteFileCommand = new DelegateCommand<AbstractPropertyViewModel>(DeleteFile, CanDeleteFile);
            // Resolved here because the Count setter needs it to show progress for large resizes.
            _progressService = _unityContainer.Resolve<IProgressService>();
        }
        #endregion

        #region IPropertyViewModelCollection Members

        public DelegateCommandBase DeleteFileCommand { get; set; }

        public int Count
        {
            get
            {
                ListValue listValue = Property.Value as ListValue;
                return listValue?.Count ?? 0;
            }
            set
            {
                bool showProgress = false;
                ListValue listValue = Property.Value as ListValue;
                try
                {
                    // An unchanged count returns at once, with no validation, undo entry or
                    // notification.
                    if (listValue != null && !Equals(listValue.Count, value))
                    {
                        int oldCount = listValue.Count;
                        // The list is cloned before resizing, so the undo entry keeps the count
                        // and contents as they were.
                        IPropertyValue oldValue = listValue.Clone();

                        bool isValidValue;
                        int valueCheckResult = CheckValidCount(value, out isValidValue);
                        // Validation may clamp the value. For example, a request of 150 becomes
                        // 100, and if the clamped value equals the old count, nothing changes.
                        if (isValidValue && valueCheckResult != oldCount)
                        {
                            // Progress is shown only for a jump of more than 30 entries: 10 to 41
                            // shows it, while 10 to 40 does not.
                            if (Math.Abs(valueCheckResult - oldCount) > 30)
                            {
                                showProgress = true;
                                string progressMessage = "";
                                progressMessage = LocExtension.GetLocalizedValue<string>(
                                                      Localization.MainLocalizationAssembly +
                                                      "DLG_TITLE_CERTIFICATE_PROGRESS");
                                _progressService.StartProgress(progressMessage, true);
                            }
                            listValue.Count = valueCheckResult;
                            IPropertyValue newValue = Property.Value.Clone();
                            // With an undo callback available, the model is assigned here and the
                            // callback records the change; otherwise the change goes through the
                            // pushed command.
                            if (FocusManager?.UpdateUndoStack != null)
                            {
                                Property.Value = newValue;
                                FocusManager.UpdateUndoStack(GraphicObject, Property?.GetFullName(), oldValue, newValue);
                            }
                            else
                            {
                                UndoGroup.Push(new CommonUpdatePropertyCommand(GraphicObject, Property, Property.GetFullName(), oldValue, newValue, FocusManager));
                            }
                            OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
                        }
                    }
                }
                finally
                {
                    // The finally block closes the progress display even if resizing or undo
                    // recording throws, and only closes it when it was opened.
                    if (showProgress)
                    {
                        _progressService.EndProgress();
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the given number of certificates in list is valid .
        /// </summary>
        /// <param name="newCertificateCount">New count of certificates in list</param>
        /// <param name="isValidCount">this out parameter returns weather new certificate count is valid or not</param>
        /// <returns>this return appropriate valid count.</returns>
        private int CheckValidCount(int newCertificateCount, out bool isValidCount)
        {
            // Starts as valid; only the certificate branch below can mark a count invalid.
            isValidCount = true;

            // A CRL count is never marked invalid. It is clamped to the certificate count of the
            // same parent: with 5 certificates, a request for 7 CRLs yields 5.
            if (Property.Name == "NoOfCrl")
            {
                int currentCertificationCount = GetCurrentCount(Property.Parent.Name, "NoOfCertification");
                return newCertificateCount <= currentCertificationCount ? newCertificateCount : currentCertificationCount;
            }

            // A certificate count at or below the limit is kept as requested, but it is invalid
            // when it would fall below the CRL count. With 3 CRLs, a request for 2 certificates is
            // rejected.
            if (newCertificateCount <= maxValue)
            {
                int currentCrlCount = GetCurrentCount(Property.Parent.Name, "NoOfCrl");

                //is invalid if new count is less than certification list count
                if (newCertificateCount < currentCrlCount)
                    isValidCount = false;
                return newCertificateCount;
            }
            return maxValue;
        }
        /// <summary>
        /// Returns the corresponding count in list .
        /// </summary>
        /// <param name="parentPropertyName">
        /// This parameter decides location on opcSettings path (Trusted or Issuer).
        /// </param>
        /// <param name="propertyType">
        /// This parameter decides if count to be rerurned of certificate or CRL.
        /// Accepted values:"NoOfCertification"/"NoOfCrl"
        /// </param>
        /// <returns>
        /// the count of items in coresponding list
        /// </returns>
        private int GetCurrentCount(string parentPropertyName, string propertyType)
        {
            // Any parent name other than "TrustedCertificates" is treated as the issuer list.
            parentPropertyName = parentPropertyName == "TrustedCertificates"
                ? "TrustedCertificates"
                : "IssuersCertificates";

            // Reads the sibling list from the graphic object's properties through a
            // semicolon-separated path. The cast throws InvalidCastException if that entry is not
            // a ListValue.
            return ((ListValue)((IPropertyCollectionCore)GraphicObject.Properties)["OPCSettings;SecurityPolicy;" +
                                                        parentPropertyName + ";" + propertyType]).Count;
        }

        #endregion

        public override bool IsBindingChildren
        {
            get { return isBindingChildren; }
            set { SetProperty(ref isBindingChildren, value); }
        }
        public override bool IsListProperty
        {
            get { return true; }
        }
        public ObservableCollection<AbstractPropertyViewModel> Items
        {
            get { return items; }
            set { SetProperty(ref items, value); }
        }
        public override IPropertyValue Value
        {
            get { return Property.Value; }
            set
            {
                // The undo entry is recorded while Property.Value still holds the old value, and
                // the assignment follows it.
                if (!Equals(Property.Value, value))
                {
                    if (FocusManager?.UpdateUndoStack != null)
                    {
                        FocusManager.UpdateUndoStack(GraphicObject, Property?.GetFullName(), Property.Value, value);
                    }
                    else
                    {
                        UndoGroup.Push(new CommonUpdatePropertyCommand(GraphicObject, Property, Property.GetFullName(), UndoRedoHelper.GetValueData(Property.Value), UndoRedoHelper.GetValueData(value), FocusManager));
                    }
                    Property.Value = value;
                    OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
                }
            }
        }
        public override int IndexOf(IListPropertyInfo viewModel)
        {
            // A local copy is taken because Dispose sets the field to null.
            var items = this.items;
            if (items == null)
                return -1;
            // The index is counted only over items that implement IListPropertyInfo; -1 means not
            // found or already disposed.
            return items.OfType<IListPropertyInfo>().ToList().IndexOf(viewModel);
        }

        #region Methods
        public override void UpdateItemsOnLanguageChange()
        {
            if (items == null)
                return;
            items.ForEach(item => item.OnExecuteLocalizationChange());
        }
        protected override void Dispose(bool disposing)
        {
            // Nothing is released when called from a finalizer, not even the base class.
            if (!disposing) return;
            base.Dispose(disposing);

            var items = this.items;
            if (items == null)
                return;
            // The handler is detached before the children are disposed, so their final
            // notifications are not written back to the model.
            items.DetachPropertyChanged(OnMemberPropertyChanged);
            foreach (var item in items.OfType<IDisposable>())
                item.Dispose();
            // Setting the field to null here is why IndexOf and UpdateItemsOnLanguageChange check
            // for null.
            this.items = null;
        }
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            // Property changed from other instance OR from UI else branch
            UpdateItems();
            UpdateBindingState();

        }
       
        /// <summary>
        /// This method adds or removes property view models so that their number matches the number of items in the list.
        /// It does not affect the data in the collection of list present 
        /// </summary>
        private void BuildDefferenceItems()
        {
            // Only the count is compared; existing view models are kept even if their entries
            // changed.
            if (Property.Value is ListValue listModel)
            {
                var collection = listModel.Contents;
                if (items.Count < collection.Count())
                {
                    IncreaseItems();
                    return;
                }
                if (items.Count > collection.Count())
                {
                    DecreaseItems();
                }
            }
        }
        private void BuildItems(PropertyInspectorMetadata rootMetadata)
        {
            // Builds one child view model per list entry from scratch, discarding any existing
            // ones.
            items.Clear();
            var collection = (Property?.Value as ListValue)?.Contents;
            if (collection == null)
                return;
            foreach (var value in collection)
            {
                // The metadata key is the entry's first child name, or the property's template
                // child name for an entry without children.
                string fullName = value.Children.Count() != 0 ? value.Children.FirstOrDefault().Name : Property.Children.FirstOrDefault().Name;
                var childNode = BuildChildItems(CreateProperty(value), UndoGroup,
                            GraphicObject, FocusManager,
                            Factories, TargetService, PropertyMarkerContainer, _unityContainer,
                            rootMetadata.Children[fullName]);
                childNode.ParentViewModel = this;
                items.Add(childNode);
            }
        }
        private bool CanDeleteFile(AbstractPropertyViewModel prop)
        {
            // Always enabled; the count limits are checked inside DeleteFile instead.
            return true;
        }

        private IProperty CreateProperty(IPropertyValue value)
        {
            // An entry without children gets a clone of the first non-null template child, holding
            // an empty string value.
            if (!value.Children.Any())
            {
                IProperty prop = Property.Children.FirstOrDefault(p => p != null).Clone();
                prop.Value = PropertyHelper.GetPropertyValue(string.Empty, "String", null, false);
                return prop;
            }
            // For a structured entry, returns its own child whose name matches its first child.
            return (value as PropertyCollectionCore).FirstOrDefault(p => p.Name == value.Children.FirstOrDefault().Name);
        }
        private IProperty CreatePropertyForIncrement(IPropertyValue value)
        {
            // New entries with children have their first child reset to an empty string, so added
            // rows start blank rather than showing copied data.
            if (value.Children.Any())
            {
                IPropertyValue propVal = PropertyHelper.GetPropertyValue(string.Empty, "String", null, false);
                ((IPropertyCollectionValue)value).Children.ElementAt(0).Value = propVal;
            }
            return CreateProperty(value);
        }
        private void DecreaseItems()
        {
            if (Property.Value is ListValue list)
            {
                // Removes from the end: with 5 view models and 3 list entries, the last two view
                // models are dropped.
                int count = items.Count - list.Count;
                for (int counter = 0; counter < count; counter++)
                {
                    items.Remove(items.Last());
                }
            }
        }

        private void DeleteFile(AbstractPropertyViewModel prop)
        {
            // The last remaining entry can't be deleted.
            if (items.Count > 1)
            {
                bool isValidValue;
                // Only validity matters here; a clamped count is not used, because a deletion
                // removes exactly one entry. For example, with 3 certificates and 3 CRLs, deleting
                // a certificate is refused.
                CheckValidCount(items.Count - 1, out isValidValue);
                if (isValidValue)
                {
                    // The index is captured before removal, so the model entry removed is the one
                    // at the same position as the view model.
                    int index = items.IndexOf(prop);
                    items.Remove(prop);
                    if (Property?.Value is ListValue list)
                    {
                        IPropertyValue oldValue = list.Clone();
                        list.RemoveAt(index);
                        IPropertyValue newValue = list.Clone();
                        UndoGroup.Push(new CommonUpdatePropertyCommand(GraphicObject, Property, Property?.GetFullName(),
                                    UndoRedoHelper.GetValueData(oldValue), UndoRedoHelper.GetValueData(newValue),
                                        FocusManager));

                    }
                    // Raises a change notification for Count so bound controls can refresh the
                    // displayed count.
                    OnPropertyChanged(nameof(Count));
                }
            }
        }

        private void IncreaseItems()
        {
            if (Property.Value is ListValue list)
            {
                var collection = list.Contents;
                // Only list entries past the current view model count are added, so existing rows
                // are kept.
                if (items == null)
                    return;
                collection?.Skip(items.Count).ForEach(x =>
                {
                    string fullName = x.Children?.Count() != 0 ? x.Children.FirstOrDefault().Name : Property?.Children?.FirstOrDefault()?.Name;
                    var viewModel = BuildChildItems(CreatePropertyForIncrement(x),
                            UndoGroup, GraphicObject, FocusManager, Factories, TargetService, PropertyMarkerContainer, _unityContainer, rootMetaData?.Children[fullName]);
                    // Returning here skips only this entry and moves on to the next one.
                    if (viewModel == null)
                        return;
                    viewModel.ParentViewModel = this;
                    items.Add(viewModel);
                });
            }
        }
        private void OnMemberPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any child edit replaces the model's list with one rebuilt from the current contents;
            // no undo entry is recorded here.
            var listValue = PropertyHelper.CreateListValueFromCollection((Property.Value as ListValue)?.Contents);
            updateFromViewModelToModel = true;
            Property.Value = listValue as IPropertyValue;
            updateFromViewModelToModel = false;
            OnPropertyChanged(() => Items);
        }
        private void UpdateBindingState()
        {
            // Marks the collection as bound when any direct child is data-bound, and then
            // synchronizes each bound child with the target service and root.
            IsBindingChildren = Property.Children.OfType<IBindableProperty>().Any(p => p.IsDataBound);

            Property.Children.OfType<IBindableProperty>().Where(p => p.IsDataBound).ForEach(
                p => BindingOperations.Synchronize(p, TargetService, Root));
        }
        /// <summary>
        /// Method to update the change of items in the properties collection It build difference elements only
        /// </summary>
        private void UpdateItems()
        {
            if (updateFromViewModelToModel)
                return;
            // The member handler is detached while rows are added or removed, so those changes are
            // not written back to the model as edits.
            items.DetachPropertyChanged(OnMemberPropertyChanged);
            BuildDefferenceItems();
            items.AttachPropertyChanged(OnMemberPropertyChanged);
            OnPropertyChanged(() => Items);
            OnPropertyChanged(nameof(Count));
        }
        #endregion
    }
}
