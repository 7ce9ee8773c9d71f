/*
 * Shows a list-valued property of states one page of at most 50 entries at a time and changes its
 * length with undo support. Setting Count resizes the underlying ListValue while a progress bar is
 * shown, records the old and new list as one undo command, then closes the bar through the
 * dispatcher. Building and growing the page both fill free slots through AddRequiredItems, which
 * clamps the page index and reads entries for the current page. Shrinking trims view models past
 * the end of the list, and adding or removing states updates image references through the resource
 * service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Interface.Services.Resource;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.Infrastructure.Constants;
using Constants = Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Helpers;
using Bellero.Infrastructure.Interfaces.Services;
using Bellero.Infrastructure.ProgressBar;
using Bellero.PropertyInspector.ViewModels.ImageBrowser;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Interfaces.Internal;
using Microsoft.Practices.Unity;
using WPFLocalizeExtension.Extensions;
using System.Globalization;

namespace Bellero.PropertyInspector.ViewModels
{
    public class StatesViewModel : StructListPropertyViewModel
    {
        #region Fields

        /// <summary>
        /// Both services come from the Unity container in the constructor. _progressBarViewModel
        /// stays null until ShowProgressBar first runs.
        /// </summary>
        private readonly IDialogService _dialogService;
        private ProgressBarViewModel _progressBarViewModel;
        private readonly IResourceService _resourceService;
        /// <summary>
        /// Localized once per instance, when the object is created.
        /// </summary>
        private readonly string _message = LocExtension.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly + "DLG_TEXT_STATE_PROGRESS");
        private readonly string _title = LocExtension.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly + "DLG_TITLE_STATE_PROGRESS");
        #endregion //Fields

        #region Constructor

        public StatesViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService, IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer, PropertyInspectorMetadata metadata)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer, metadata,
            new PropertyInspectorMetadata { Children = metadata.Children, CategoryID = metadata.CategoryID}, null, false)
        {
            _dialogService = unityContainer.Resolve<IDialogService>();
            _resourceService = unityContainer.Resolve<IResourceService>();
        }
        #endregion //Constructor

        #region Properties

        [CoverageExclude]
        public override int Count
        {
            get
            {
                // Reports 0 when the property value is not a ListValue.
                return (Property.Value as ListValue)?.Count ?? 0;
            }
            set
            {
                // Values rejected by ValidateCount, and values equal to the current count, leave
                // the list and the undo history untouched.
                if (!ValidateCount(value))
                {
                    return;
                }

                var propvalue = Property.Value as ListValue;
                var list = propvalue;
                if ((propvalue != null) && !Equals(list.Count, value))
                {
                    // The old value is cloned before list.Count changes the list in place; cloning
                    // afterwards would record the new length as the old one.
                    IPropertyValue oldValue = list.Clone();
                    ShowProgressBar(_title, _message, true);
                    list.Count = value;
                    IPropertyValue newValue = Property.Value.Clone();
                    UndoGroup.Push(new CommonUpdatePropertyCommand(GraphicObject, Property, Property?.GetFullName(), oldValue.GetValueData(), newValue.GetValueData(), FocusManager));
                    // Invoke blocks until CloseProgressBar has run at ContextIdle priority, after
                    // pending work of higher priority such as rendering. Nothing is invoked when
                    // there is no current Application or dispatcher.
                    Application.Current?.Dispatcher?.Invoke(CloseProgressBar, DispatcherPriority.ContextIdle);
                    OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
                }
            }
        }

        public override int MaximumCount
        {
            get
            {
                // Upper limit on the number of states, reported to the base class.
                return 255;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [show pagination control].
        /// </summary>
        /// <value><c>true</c> if [show pagination control]; otherwise, <c>false</c>.</value>
        public override bool ShowPaginationControl
        {
            get
            {
                return true;
            }
        }

        #endregion //Properties

        #region Overridables

        protected override string DisplayText(IProperty prop)
        {
            string disText = LocExtension.GetLocalizedValue<string>(Constants.Localization.PropertyInspectorLocalizationAssembly + "PI_STATE") ?? "State";
            // Builds labels such as "State 3" for a child named "3", using the localized prefix,
            // or "State" when none is found.
            return string.Format(CultureInfo.InvariantCulture, disText + " {0}", prop.Name);
        }

        protected override void UpdatePropertyHandler(object sender, PropertyValueChangedEventArgs args)
        {
            base.UpdatePropertyHandler(sender, args);
            // The page is rebuilt after every property value change the base handles.
            RebuildItems();
        }

        protected override void IncreaseItems()
        {
            // A full page of 50 gets no new view models; only image references are updated.
            if (Items.Count == 50)
            {
                UpdateImageReferences();
                return;
            }

            AddRequiredItems();
            UpdateImageReferences();
        }

        protected override void DecreaseItems()
        {
            // Runs before any view model is removed, so the last item still present is the one
            // whose image reference is changed.
            UpdateImageReferences(false);

            var value = GetPropertyValue();
            var countChildCollection = value != null ? value.Contents.Count() : 0;
            // difference is how many built entries the list no longer holds. Only the last page is
            // ever trimmed.
            var difference = CountOfItemsBuilt - countChildCollection;

            if (TotalPagesCount != CurrentPageIndex)
            {
                return;
            }

            // For example, with 100 items built, 99 left in the list and page 2 current, the limit
            // is min(50, 99 - 50) = 49, so one view model is removed from the end.
            if ((difference == 1) && ((CountOfItemsBuilt % 50) == 0) && (CurrentPageIndex == TotalPagesCount))
            {
                var maximumNumberOfItems = Math.Max(0, Math.Min(50, countChildCollection - ((CurrentPageIndex - 1) * 50)));

                while (Items.Count > maximumNumberOfItems)
                {
                    RemoveItemAt(Items.Count - 1);
                }
            }
        }

        private void CloseProgressBar()
        {
            // Does nothing when no progress bar has been shown yet.
            _progressBarViewModel?.HideProgressBar();
        }

        protected override void BuildItems()
        {
            // Rebuild order: empty the page, refill it from the current page, then notify
            // listeners.
            ClearItems();
            AddRequiredItems();
            OnItemsChanged();
        }

        private void AddRequiredItems()
        {
            var propValue = GetPropertyValue();
            var childCollection = propValue?.Contents;

            // A property value without contents leaves the page as it is.
            if (childCollection == null)
            {
                return;
            }

            // The page index is clamped to at least 1 and at most TotalPagesCount before the start
            // position is computed.
            if (CurrentPageIndex < 1)
            {
                CurrentPageIndex = 1;
            }
            else if (CurrentPageIndex > TotalPagesCount)
            {
                CurrentPageIndex = TotalPagesCount;
            }

            var itemsCount = Items.Count;
            // Continues after the view models already on the page. On page 3 with 10 shown,
            // reading starts at entry 110 and takes up to 40 more. startingIndex grows per entry,
            // so each created property gets its absolute list index.
            int startingIndex = ((CurrentPageIndex - 1) * 50) + itemsCount;

            childCollection.SkipConsiderList(startingIndex).Take(50 - itemsCount).ForEach(p =>
                                                                   CreateAndAddChildPropertyViewModel(
                                                                       CreateProperty(p, startingIndex++), p));
        }

        private void ShowProgressBar(string title, string message, bool isIndeterminate = false, bool showInstantly = false)
        {
            var progressBarParameter = new ProgressBarParameter
                                           {
                                               IsIndeterminate = isIndeterminate,
                                               IsOpen = false,
                                               Title = title,
                                               Value = 0,
                                               IsValueTextVisible = true,
                                               Message = message,
                                               IsCancelVisible = Visibility.Collapsed
                                           };
            // The instance is kept in a field so CloseProgressBar can hide the same bar later. The
            // Count setter passes isIndeterminate true and leaves showInstantly false.
            _progressBarViewModel = ProgressBarViewModel.GetInstance(_dialogService, EventAggregator);
            _progressBarViewModel.ProgressBarParameter = progressBarParameter;
            _progressBarViewModel.ShowProgressBar(showInstantly);
        }

        /// <summary>
        /// Updating referenced resourceID
        /// </summary>
        private void UpdateImageReferences(bool stateAdded = true)
        {
            // With true, the first ImageBrowserViewModel of the first page item is passed to
            // AddResource. With false, SetResource is called for the last page item's image
            // browser target with an empty dictionary and "Image". Items that are not
            // StructPropertyViewModel or hold no ImageBrowserViewModel are skipped.
            if (stateAdded)
            {
                if ((Items.FirstOrDefault() as StructPropertyViewModel)?.Items?.OfType<ImageBrowserViewModel>().FirstOrDefault() is ImageBrowserViewModel imageBrowserViewModel)
                    _resourceService.AddResource(new List<IProperty> { imageBrowserViewModel});
            }

            else
            {
                if ((Items.LastOrDefault() as StructPropertyViewModel)?.Items?.OfType<ImageBrowserViewModel>().FirstOrDefault() is ImageBrowserViewModel imageBrowserViewModel)
                    _resourceService.SetResource(imageBrowserViewModel.TargetProperty, new Dictionary<string, object>(), "Image");
            }
        }


        #endregion //Overridables
    }
}
