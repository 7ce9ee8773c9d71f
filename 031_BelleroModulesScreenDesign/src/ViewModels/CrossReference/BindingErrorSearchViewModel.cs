/*
 * Search tab for binding errors. Its command starts a background search through the base class,
 * CheckBinding routes each binding by its Type string, and CompleteSearch publishes the sorted
 * results as ReferenceViewModels. Row clicks in the data grid are pushed into a Reactive subject,
 * and two quick clicks on the same row trigger the parent's jump. Closing a project clears the
 * results.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;

using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Notification;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Bellero.Modules.ScreenDesign.ViewModels.CrossReference
{
    [CoverageExclude]
    public sealed class BindingErrorSearchViewModel : AbstractSearchViewModel
    {
        private ReferenceItemViewModel selectedResult;
        /// <summary>
        /// Stream of (time, selected row) pairs, one for each left mouse-up in the result grid; it
        /// is disposed in Dispose.
        /// </summary>
        private Subject<Tuple<DateTime, ReferenceItemViewModel>> subject;
        private IEnumerable<int> textIndexes;

        public BindingErrorSearchViewModel(CrossReferenceViewModel parent, IEventAggregator eventAggregator)
            : base(parent, eventAggregator)
        {
            SearchCommand = new DelegateCommand<object>(Search, CanSearch);

            Name = "Binding Errors";

            ReferenceViewModels = new ObservableCollection<ReferenceItemViewModel>();

            this.SelectedResult = null;

            // Results belong to the open project, so they are dropped and the command is refreshed
            // when the project closes.
            this.EventAggregator.GetEvent<ClosingProjectEvent>().Subscribe(
                e =>
                    {
                        this.Clear();
                        this.UpdateSearchCommand();
                    });

            this.subject = new Subject<Tuple<DateTime, ReferenceItemViewModel>>();
            // Clicks are paired as (1,2), (2,3) and so on. A pair counts as a double click only if
            // both clicks are on the same row within 700 ms. For example, clicks at 0 ms and 500
            // ms jump, while 0 ms and 800 ms do not. Because the pairs overlap, a slow
            // first pair is retried with the third click.
            this.subject
                .Buffer(2, 1)
                .Where(x => x.Count == 2 && x[0].Item2 == x[1].Item2 && (x[1].Item1 - x[0].Item1) < TimeSpan.FromMilliseconds(700))
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(
                    _ =>
                        {
                            // The handler is marshalled to the SynchronizationContext that is
                            // current when the constructor runs, so the object must be built on
                            // the UI thread. The jump happens only when the parent's CanJump
                            // allows it.
                            if (this.parentViewModel.CanJump(null))
                            {
                                this.parentViewModel.Jump(null);
                            }
                        });
        }

        public ObservableCollection<ReferenceItemViewModel> ReferenceViewModels { get; private set; }

        public DelegateCommand<object> SearchCommand { get; private set; }

        public ReferenceItemViewModel SelectedResult
        {
            get
            {
                return selectedResult;
            }
            set
            {
                // Selecting a row also makes it the jump target and makes the parent's jump
                // command re-evaluate whether it can run.
                if (this.SetProperty(ref selectedResult, value))
                {
                    this.JumpTo = this.selectedResult;
                    this.parentViewModel.JumpCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public override void Clear()
        {
            ReferenceViewModels.Clear();
            this.OnPropertyChanged(() => this.ReferenceViewModels);
        }

        public void OnDataGridMouseLeftUp()
        {
            // Pairs the click time with the current selection so the double-click filter can
            // compare both.
            this.subject.OnNext(new Tuple<DateTime, ReferenceItemViewModel>(DateTime.Now, this.SelectedResult));
        }

        public override void UpdateSearchCommand()
        {
            this.SearchCommand.RaiseCanExecuteChanged();
        }

        protected override void CheckBinding(ConcurrentBag<ReferenceItemViewModel> viewModels, IPropertyObject propertyObject, IProperty property, IBinding binding, int searchId, int panelId)
        {
            // Only the three listed binding types are routed; any other Type value adds nothing.
            switch (binding.Type)
            {
                case "Variable":
                    CheckVariable(viewModels, propertyObject, property, binding, panelId);
                    break;
                case "GraphicObject":
                    CheckObject(viewModels, propertyObject, property, binding, panelId);
                    break;
                case "LanguageTable":
                    CheckLanguageTable(viewModels, propertyObject, property, binding, panelId);
                    break;
            }
        }

        protected override IEnumerable<string> CheckScripts(ScriptNode scriptNode, int searchId)
        {
            var resultMessages = new List<string>();

            return resultMessages;
        }

        protected override void CompleteSearch(IEnumerable<ReferenceItemViewModel> result)
        {
            // A new collection instance replaces the old one, so the property change is raised to
            // rebind the view.
            ReferenceViewModels = result.ToObservableCollection();
            OnPropertyChanged(() => ReferenceViewModels);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(true);
            if (disposing)
            {
                this.subject.Dispose();
            }
        }

        private bool CanSearch(object arg)
        {
            // Disabled while the parent reports that a search is in progress.
            return !this.parentViewModel.IsSearching;
        }

        private void CheckLanguageTable(ConcurrentBag<ReferenceItemViewModel> viewModels, IPropertyObject propertyObject, IProperty property, IBinding binding, int panelId)
        {
        }

        private void CheckObject(ConcurrentBag<ReferenceItemViewModel> viewModels, IPropertyObject propertyObject, IProperty property, IBinding binding, int panelId)
        {
        }

        private void CheckVariable(ConcurrentBag<ReferenceItemViewModel> viewModels, IPropertyObject propertyObject, IProperty property, IBinding binding, int panelId)
        {
        }

        private void Search(object obj)
        {
            this.textIndexes = ExternalAccessor.MultiLanguageManager.GetIndexedTextList().Select(x => x.Index);
            this.textIndexes = new List<int>();
            // Cancels any search still running on the parent before a new one starts.
            this.parentViewModel.CancelSearch();
            var notification = this.parentViewModel.Notification as CrossReferenceNotification;

            // Without a CrossReferenceNotification there is no cancel hook, and no search starts.
            if (notification == null)
            {
                return;
            }

            // An existing cancel action is kept; otherwise cancelling from the notification
            // cancels the parent's search.
            if (notification.CancelAction == null)
            {
                notification.CancelAction = this.parentViewModel.CancelSearch;
            }

            var viewModels = new ConcurrentBag<ReferenceItemViewModel>();

            // Old results are cleared at once so the grid is empty while the new search runs.
            this.ReferenceViewModels.Clear();
            this.OnPropertyChanged(() => this.ReferenceViewModels);

            // Search id 0 is passed through to CheckBinding and CheckScripts.
            this.StartSearchAsync(viewModels, 0);
        }
    }
}
