/*
 * Manages the alarm entry in the project universe and selects alarm items in response to events
 * from the event aggregator. On project creation it adds a named alarm universe item view model,
 * loaded with all condition types. On project closing it detaches, clears and removes that item.
 * Navigation events select either the operation log item or the tree item that matches an alarm's
 * group and type, then republish the alarm's identity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Threading;
using Bellero.DomainLayer.Interface.Models.Tree;
using Bellero.DomainLayer.Interface.Models.Universe;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.SharedInterfaces.Defines;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Interfaces;
using Bellero.Infrastructure.Views;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using Bellero.Infrastructure.Behaviors;
using Bellero.Infrastructure.PropertyViewer;
using Bellero.Infrastructure.Universe;
using Bellero.Infrastructure.ViewModels;
using Bellero.Modules.Alarm.Events;
using Bellero.Modules.Alarm.ViewModels;
using Bellero.Modules.Alarm.Models;
using Bellero.Modules.Alarm.Views;
using Bellero.Utilities;
using Bellero.Utilities.Debugging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Mvvm;
using Bellero.Services;

namespace Bellero.Modules.Alarm
{
    public class AlarmScreenController : ScreenControllerBase
    {
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// Created on each ProjectCreatingEvent and still referenced after ClosingProjectEvent. The
        /// navigation and editor handlers use it, so they depend on a project having been created.
        /// </summary>
        private AlarmUniverseItemViewModel alarmUniverseViewModel;
        private IUniverseViewModel universeViewModel;

        public AlarmScreenController(IRegionManager regionManager, IEventAggregator eventAggregator, IUnityContainer presentationConductor, IMainViewModel mainViewModel)
            : base(regionManager, eventAggregator, presentationConductor, mainViewModel)
        {
            this.eventAggregator = eventAggregator;

            // Each subscription starts as soon as the container resolves this controller. Each
            // GetEvent result is null-checked before subscribing.
            this.eventAggregator.GetEvent<ShowAlarmEditorViewEvent>()?.Subscribe(ShowAlarmEditor);
            this.eventAggregator.GetEvent<ClosedProjectEvent>()?.Subscribe(OnClosedProject);
            this.eventAggregator.GetEvent<ProjectCreatingEvent>()?.Subscribe(s =>
            {
                this.universeViewModel = this.container.Resolve<IUniverseViewModel>();

                if (this.universeViewModel != null)
                {
                    alarmUniverseViewModel = this.container.Resolve<AlarmUniverseItemViewModel>("AlarmUniverseItemViewModel");
                    this.universeViewModel.Add(this.alarmUniverseViewModel);

                    this.alarmUniverseViewModel.PrepareUniverseData("", AlarmConditionType.All, "");

                    alarmUniverseViewModel.SubscribeLocaleChangeEvent();
                }
            });

            this.eventAggregator.GetEvent<ClosingProjectEvent>()?.Subscribe(s =>
            {
                // Teardown reverses creation: stop locale handling, clear the data, then remove
                // the item from the universe. If no alarm item was created, it does nothing.
                if (alarmUniverseViewModel != null)
                {
                    alarmUniverseViewModel.UnsubscribeLocaleChangeEvent();
                    alarmUniverseViewModel.Clear();

                    this.universeViewModel?.Remove(this.alarmUniverseViewModel);
                }
            });

            this.eventAggregator.GetEvent<NavigateToOperationLogViewEvent>()?.Subscribe(HandleOperationLogNavigateView);
            this.eventAggregator.GetEvent<NavigateToAlarmViewEvent>()?.Subscribe(HandleNavigateToAlarmView);
        }

        private void HandleOperationLogNavigateView(FeedbackNavigationEventArgs args)
        {
            // Only top-level ModuleData items are searched. If ModuleData is null or holds no
            // OperationLog item, the selection is left unchanged.
            var operationLogAlarmUniverseItem = this.alarmUniverseViewModel.ModuleData?.OfType<AlarmUniverseItem>()
                .FirstOrDefault(a => a.Type == AlarmConditionType.OperationLog);
            if (operationLogAlarmUniverseItem == null)
            {
                return;
            }

            // The item is added to SelectedItems before the universe selects the alarm view model,
            // the opposite order to HandleNavigateToAlarmView.
            this.alarmUniverseViewModel.SelectedItems.Add(operationLogAlarmUniverseItem);
            this.universeViewModel.SetSelectedItem(this.alarmUniverseViewModel);
            operationLogAlarmUniverseItem.IsSelected = true;
            this.alarmUniverseViewModel.OnSingleClicked(operationLogAlarmUniverseItem);
        }

        protected override void OnClosedProject(object sender)
        {
            base.OnClosedProject(sender);
        }

        /// <summary>
        /// Depth-first search for an alarm item whose Parent has the given GroupId, skipping
        /// OperationLogGroup items. It checks a whole level before descending, and the first
        /// subtree that yields a match wins; it returns null if nothing matches. Example: for group
        /// 3 with top level [A, B] and A's child C whose Parent.GroupId is 3, it returns C without
        /// visiting B's children.
        /// </summary>
        private IUniverseItem GetAlarmGroupUniverseItem(ObservableCollection<IUniverseItem> universeItems, int groupID)
        {
            var alarmGroupUniverseItem =
                universeItems.OfType<AlarmUniverseItem>().FirstOrDefault(alarmUniverseItem =>
                    alarmUniverseItem.Parent != null && alarmUniverseItem.Parent.GroupId == groupID &&
                    alarmUniverseItem.Type != AlarmConditionType.OperationLogGroup);

            if (null != alarmGroupUniverseItem) return alarmGroupUniverseItem;

            foreach (var item in universeItems)
            {
                var parentUniverseItem = item as AlarmUniverseItem;
                if (parentUniverseItem?.Children == null) continue;
                alarmGroupUniverseItem = GetAlarmGroupUniverseItem(parentUniverseItem.Children, groupID) as AlarmUniverseItem;
                if (alarmGroupUniverseItem != null) 
                    break;
            }

            return alarmGroupUniverseItem;
        }

        /// <summary>
        /// Activates the alarm undo/redo stack when mUndoRedoGroup exists. It then shows either the
        /// on-demand region views plus a preview, or the on-demand views alone.
        /// </summary>
        private void ShowAlarmEditor(bool showInPreview)
        {
            mUndoRedoGroup?.SetActive(alarmUniverseViewModel.UndoRedoStack);

            if (showInPreview)
            {
                AddOnDemandRegionViews();
                this.AddPreview();
            }
            else
            {
                this.AddOnDemandViews();
            }
        }

        private void HandleNavigateToAlarmView(FeedbackNavigationEventArgs args)
        {
            // Acts only for an AlarmFeedbackItem that the alarm service does not report as an
            // invalid error.
            var alarmFeedback = args.FeedbackItem as AlarmFeedbackItem;
            var alarmService = container.Resolve<IAlarmService>();
            if (alarmFeedback != null && !alarmService.IsInvalidError(alarmFeedback))
            {
                var alarmUniverseItem = this.alarmUniverseViewModel.ModuleData?.OfType<AlarmUniverseItem>()
                    .FirstOrDefault(x => x.Type != AlarmConditionType.OperationLog);
                if (null == alarmUniverseItem)
                {
                    return;
                }

                // Example: if the group item is found and its children are [b, l], a Bool alarm
                // selects b and a Level alarm selects l. If nothing matches, the top item found
                // above is selected.
                var targetAlarmGroup = GetAlarmGroupUniverseItem(alarmUniverseItem.Children, alarmFeedback.AlarmGroupID);
                // Relies on child order: index 0 is taken as the Bool condition and index 1 as the
                // Level condition. A "Level" alarm in a group with one child selects the group. Other types
                // select the group; a missing group falls back to the top alarm item.
                var targetItem = targetAlarmGroup != null && targetAlarmGroup.Children.Any()
                    ? alarmFeedback.AlarmType == "Bool"
                        ? targetAlarmGroup.Children.ElementAt(0)
                        : (alarmFeedback.AlarmType == "Level"
                            ? targetAlarmGroup.Children.ElementAtOrDefault(1) ?? targetAlarmGroup
                            : targetAlarmGroup)
                    : alarmUniverseItem;

                // AlarmFeedbackSelectedEvent is published only after the item has been selected
                // and single-clicked.
                if (targetItem != null)
                {
                    this.universeViewModel.SetSelectedItem(this.alarmUniverseViewModel);
                    this.alarmUniverseViewModel.SelectedItems.Add(targetItem);

                    targetItem.IsSelected = true;

                    this.alarmUniverseViewModel.OnSingleClicked(targetItem);

                    AlarmFeedbackSelectedEventArgs eventArgs = new AlarmFeedbackSelectedEventArgs
                    {
                        AlarmID = alarmFeedback.AlarmID,
                        PropertyName = alarmFeedback.PropertyName
                    };

                    // To run context view
                    this.eventAggregator.GetEvent<AlarmFeedbackSelectedEvent>()?.Publish(eventArgs);
                }
            }
        }
    }
}
