/*
 * Connects the system architecture screen to application events: it shows the screen, registers
 * and removes its item in the universe tree, and jumps to an item named by validation feedback.
 * The constructor subscribes every handler, so they stay active for the controller's lifetime. The
 * item view model and universe view model are stored only when a ProjectCreatingEvent arrives, and
 * the show, close and navigation handlers all read those two fields, so they rely on a project
 * having been created first. Navigation turns a feedback record into an item type, searches the
 * module's item tree depth-first, selects the match and publishes TargetFeedbackSelectedEvent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bellero.Infrastructure;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using Bellero.Modules.SystemArchitecture.ViewModels;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Universe;
using Bellero.Utilities;
using Bellero.DomainLayer.FDIPXmlWrapper;
using Bellero.DomainLayer.Interface.Models.FdipXml;
using Bellero.DomainLayer.SystemArchitecture;
using Bellero.DomainLayer.Interface.Models.Project;
using Bellero.Modules.SystemArchitecture.Events;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Universe;

namespace Bellero.Modules.SystemArchitecture
{
    public class SystemArchitectureViewScreenController : ScreenControllerBase
    {
        #region Fileds
        /// <summary>
        /// Kept so that the later subscriptions and the TargetFeedbackSelectedEvent publish use the
        /// same aggregator that the constructor received.
        /// </summary>
        IEventAggregator mEventAggregator;
        /// <summary>
        /// Assigned only in the ProjectCreatingEvent handler; it supplies the undo/redo stack, the
        /// searchable ModuleData and the selection state to the other handlers.
        /// </summary>
        SystemArchitectureUniverseItemViewModel systemArchitectureUnvierseItemViewModel;
        IUniverseViewModel universeViewModel;
        #endregion

        #region Constructor
        public SystemArchitectureViewScreenController(IRegionManager regionManager, IEventAggregator eventAggregator, 
                                                    IUnityContainer container, IMainViewModel mainViewModel) :
            base(regionManager, eventAggregator, container, mainViewModel)
        {
            this.mEventAggregator = eventAggregator;
            InitializaEvents();

            eventAggregator.GetEvent<NavigateToTargetViewEvent>().Subscribe(e => this.HandleNavigateToTargetView(e));
        }

        #endregion

        private void AddDialogView(bool isShowDialog)
        {
            AddDialogViews(isShowDialog);
        }

        private void InitializaEvents()
        {
            this.mEventAggregator.GetEvent<ShowSystemArchitectureViewEvent>()?.Subscribe((x) =>
            {
                ShowSystemArchitectureView(x);
            });


            // Resolves the named item view model and adds it to the universe, which makes this
            // module's tree reachable for later navigation and removal.
            this.mEventAggregator.GetEvent<ProjectCreatingEvent>().Subscribe(s =>
            {
                universeViewModel = container.Resolve<IUniverseViewModel>();
                systemArchitectureUnvierseItemViewModel = container.Resolve<SystemArchitectureUniverseItemViewModel>("SystemArchitectureViewUniverseItemViewModel");
                universeViewModel.Add(systemArchitectureUnvierseItemViewModel);
            });


            this.mEventAggregator.GetEvent<AddDialogViewEvent>()?.Subscribe((x) =>
            {
                AddDialogView(x);
            });

            this.mEventAggregator.GetEvent<ClosingProjectEvent>()?.Subscribe(this.OnClosedProject);


        }

        private void ShowSystemArchitectureView(bool isShowPreview)
        {
            // Activates this item's undo/redo stack in the shared group before any views are
            // added, so undo and redo work on this screen's changes.
            this.mUndoRedoGroup?.SetActive(systemArchitectureUnvierseItemViewModel.UndoRedoStack);

            // With true, the region views and the preview are added; with false, only the
            // on-demand views are added.
            if (isShowPreview)
            {
                AddOnDemandRegionViews();
                AddPreview();
            }
            else
            {
                AddOnDemandViews();
            }
        }

        /// <summary>
        /// Takes the item out of the universe and stops its locale-change subscription before the
        /// base class performs its own close handling.
        /// </summary>
        protected override void OnClosedProject(object sender)
        {
            universeViewModel.Remove(systemArchitectureUnvierseItemViewModel);
            systemArchitectureUnvierseItemViewModel?.UnsubscribeLocaleChangeEvent();
            base.OnClosedProject(sender);
        }

        /// <summary>
        /// Checks the items at this level first and recurses into Children, in order, only when
        /// none match; the first hit at any depth ends the search. Example: with type Equipment and
        /// driverID 3, only an item with ItemType Equipment and DriverId 3 matches, whereas for
        /// Controller the first Controller item matches whatever its driver.
        /// </summary>
        private IUniverseItem GetSystemArchitectureUniverseItem(ObservableCollection<IUniverseItem> universeItems, int driverID, SystemArchitectureItemType type)
        {
            SystemArchitectureUniverseItem itemFound = universeItems.OfType<SystemArchitectureUniverseItem>().FirstOrDefault(
            (univeritem) =>
            {
                //抽出具体控制器
                return (type == SystemArchitectureItemType.Equipment) ? (univeritem.DriverId == driverID && univeritem.ItemType == type) :
                    (univeritem.ItemType == type);
            });

            if (itemFound == null)
            {
                foreach (IUniverseItem univeritem in universeItems)
                {
                    if (itemFound != null) { break; }
                    if (univeritem.Children != null)
                    {
                        // The recursive call can only return a SystemArchitectureUniverseItem or
                        // null, so this cast does not drop a real match.
                        itemFound = GetSystemArchitectureUniverseItem(univeritem.Children, driverID, type) as SystemArchitectureUniverseItem;

                        if (itemFound != null) { break; }
                    }
                }
            }

            return itemFound;
        }

        /// <summary>
        /// Any feedback item that is not a SystemArchitectureFeedbackItem is ignored and nothing is
        /// selected.
        /// </summary>
        private void HandleNavigateToTargetView(FeedbackNavigationEventArgs obj)
        {
            SystemArchitectureFeedbackItem feedbackItem = obj.FeedbackItem as SystemArchitectureFeedbackItem;

            if (feedbackItem != null)
            {
                // The type string is mapped as follows: "Driver" becomes WiredNetwork, "Equipment"
                // becomes Equipment, and any other value, including null, becomes Controller.
                SystemArchitectureItemType ItemType = SystemArchitectureItemType.Controller;
                if (feedbackItem.Type == "Driver")
                {
                    ItemType = SystemArchitectureItemType.WiredNetwork;
                }
                else if (feedbackItem.Type == "Equipment")
                {
                    ItemType = SystemArchitectureItemType.Equipment;
                }

                var NavigatedSystemUnivitem =  GetSystemArchitectureUniverseItem(systemArchitectureUnvierseItemViewModel.ModuleData, 
                                                                                feedbackItem.DriverID, ItemType);

                if (NavigatedSystemUnivitem != null)
                {
                    // The steps run in this order: select the module in the universe, clear the
                    // selection held in the first ModuleData entry, add and flag the found item,
                    // raise the single-click handling, and then publish the event.
                    universeViewModel.SetSelectedItem(systemArchitectureUnvierseItemViewModel);
                    systemArchitectureUnvierseItemViewModel.UnSelectModuleDataItem(systemArchitectureUnvierseItemViewModel.ModuleData[0]);
                    systemArchitectureUnvierseItemViewModel.SelectedItems.Add(NavigatedSystemUnivitem);
                    NavigatedSystemUnivitem.IsSelected = true;

                    systemArchitectureUnvierseItemViewModel.OnSingleClicked(NavigatedSystemUnivitem);

                    // The event carries the driver, equipment and property name so that listeners
                    // can focus the exact field the feedback refers to; it is published only when
                    // a matching item was found.
                    mEventAggregator.GetEvent<TargetFeedbackSelectedEvent>()?.Publish(new TargetFeedbackSelectedEventArgs(ItemType, feedbackItem.DriverID, feedbackItem.EquipmentID, feedbackItem.PropertyName));
                }                
            }
        }
    }
}
