/*
 * Base for cross-reference search view models that search each element id of one screen design
 * item type in parallel and collect matches into a shared ConcurrentBag. StartSearch or
 * StartSearchAsync reads the item type from the bag's first entry, fetches the ids and runs
 * SearchPanel for each id on a background task. SearchPanel loads the screen through the parent
 * view model and passes script nodes and bindings to the subclass's CheckScripts and CheckBinding,
 * which add results through AddResult. When the loop ends, the results are sorted and handed to
 * CompleteSearch. Progress is shared with the parent, and one CancellationTokenSource at a time
 * lets CancelSearch stop the loop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;

namespace Bellero.Modules.ScreenDesign.ViewModels.CrossReference
{
    public abstract class AbstractSearchViewModel : BindableBase, ICrossReferenceViewModel, IDisposable
    {
        protected IEventAggregator eventAggregator;
        protected ITargetService externalAccessor;
        protected CrossReferenceViewModel parentViewModel;
        protected IScreenService screenAccessor;
        private ReferenceItemViewModel jumpTo;
        /// <summary>
        /// Source for the running search, or null when no search runs. It is replaced at each
        /// search start and disposed and nulled by the search's continuation, so CancelSearch only
        /// signals a search that is still in flight.
        /// </summary>
        private CancellationTokenSource tokenSource = null;

        public AbstractSearchViewModel(CrossReferenceViewModel parent, IEventAggregator eventAggregator)
        {
            parentViewModel = parent;
            this.eventAggregator = eventAggregator;
        }

        public bool IsSearching { get; protected set; }

        public ReferenceItemViewModel JumpTo
        {
            get { return jumpTo; }
            set { SetProperty(ref jumpTo, value); }
        }

        public string Name { get; protected set; }

        /// <summary>
        /// Taken from the parent, so every search tab reports to the same progress display.
        /// </summary>
        public SearchProgressViewModel Progress
        {
            get { return parentViewModel.Progress; }
        }

        protected IEventAggregator EventAggregator
        {
            get { return eventAggregator; }
        }

        protected ITargetService ExternalAccessor
        {
            get
            {
                // Resolved lazily from the "IocContainer" resource on first use. If that resource
                // is not a Unity container, the field stays null and resolution is tried again on
                // the next access.
                if (externalAccessor == null)
                {
                    var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
                    if (container != null)
                    {
                        externalAccessor = container.Resolve<ITargetService>();
                    }
                }

                return externalAccessor;
            }
        }

        protected IScreenService ScreenAccessor
        {
            get
            {
                // Resolved lazily from the same container as ExternalAccessor and cached for later
                // calls.
                if (screenAccessor == null)
                {
                    IUnityContainer container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
                    screenAccessor = container.Resolve<IScreenService>();
                }

                return screenAccessor;
            }
        }

        public abstract void Clear();

        public void CancelSearch()
        {
            // Only signals the token. The loop checks it after each panel, so panels already
            // running finish and their results are kept.
            if (tokenSource != null)
            {
                tokenSource.Cancel();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public abstract void UpdateSearchCommand();

        /// <summary>
        /// Records a match tied to a graphic object; the panel's id and type are stored so results
        /// can be sorted and located later.
        /// </summary>
        protected void AddResult(ConcurrentBag<ReferenceItemViewModel> viewModels, IPropertyObject target, IScreen panel, string type, string location, string detail = "")
        {
            viewModels.Add(
                new ReferenceItemViewModel
                    {
                        PanelId = panel.Id,
                        Type = type,
                        Location = location,
                        Detail = detail,
                        TargetObject = target,
                        ScreenDesignItemType = panel.Type
                    });
        }

        /// <summary>
        /// Same as the other overload, but the match is tied to a position, which script results
        /// take from the token's Left and Top.
        /// </summary>
        protected void AddResult(ConcurrentBag<ReferenceItemViewModel> viewModels, Tuple<double, double> target, IScreen panel, string type, string location, string detail = "")
        {
            viewModels.Add(
                new ReferenceItemViewModel
                    {
                        PanelId = panel.Id,
                        Type = type,
                        Location = location,
                        Detail = detail,
                        TargetPosition = target,
                        ScreenDesignItemType = panel.Type
                    });
        }

        protected abstract void CheckBinding(ConcurrentBag<ReferenceItemViewModel> viewModels, IPropertyObject propertyObject, IProperty property, IBinding binding, int searchId, int panelId);

        protected abstract IEnumerable<string> CheckScripts(ScriptNode scriptNode, int searchId);

        protected abstract void CompleteSearch(IEnumerable<ReferenceItemViewModel> result);

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.DisposeTokenSource();
            }
        }

        /// <summary>
        /// Builds a slash-separated path by recursing through parents that carry a token. For
        /// example, node "Run" under a parent with token "Start", where Start is the first child of
        /// a parent with no token, gives "Start/Run". Under a token-less parent with children "A"
        /// and "B", "B" gives "A/B" and "A" gives just "A".
        /// </summary>
        protected string GetTokenNodeFamilyName(TokenNode node)
        {
            string name = string.Empty;

            var parent = node.Parent;

            if (parent.ToTokenNode().Token != null)
            {
                name += GetTokenNodeFamilyName(parent.ToTokenNode()) + "/";
            }
            else if (parent.Children.Count > 0 && !parent.Children.First().Equals(node))
            {
                // 自分以外の兄弟だった場合、自分の親の名前を取得する
                name += parent.Children.First().ToTokenNode().Token.Name + "/";
            }
            
            name += node.Token.Name;

            return name;
        }

        protected void SearchObjects(ConcurrentBag<ReferenceItemViewModel> viewModels, IScreen screen, int searchId)
        {
            // Visits the screen itself and all its descendants. Only non-null properties whose
            // value is an IBinding reach CheckBinding, with the screen's id as the panel id.
            foreach (var po in screen.DescendantsAndSelf())
            {
                parentViewModel.GetBindingProperties(po.Properties).Where(x => x != null).ForEach(
                    prop =>
                        {
                            var binding = prop.Value as IBinding;
                            if (binding != null)
                            {
                                this.CheckBinding(viewModels, po, prop, binding, searchId, screen.Id);
                            }
                        });
            }
        }

        protected void SearchScripts(ConcurrentBag<ReferenceItemViewModel> viewModels, IScreenModel screen, int searchId)
        {
            if (screen == null)
            {
                return;
            }
            
            if (screen.RootOperations == null)
            {
                return;
            }

            // Flattens each root operation tree and keeps nodes whose token has a script. Each
            // message from CheckScripts becomes one "Script" result at the token's Left and Top,
            // with the node's path as its location.
            foreach (var node in
                screen.RootOperations.SelectMany(x => x.FlattenExceptNull()).Where(x => x.Token != null && x.Token.ScriptNode != null))
            {
                var sourceName = this.GetTokenNodeFamilyName(node);
                Tuple<double, double> position = new Tuple<double, double>(node.Token.Left, node.Token.Top);
                var resultMessages = this.CheckScripts(node.Token.ScriptNode, searchId);

                foreach (var resultMessage in resultMessages)
                {
                    this.AddResult(viewModels, position, screen, "Script", sourceName, resultMessage);
                }
            }
        }

        /// <summary>
        /// The search is started on a background task and this method waits for it, so the
        /// sorting and CompleteSearch below see the finished results.
        /// </summary>
        protected void StartSearch(ConcurrentBag<ReferenceItemViewModel> viewModels, int searchId)
        {
            // The item type comes from the first entry in the bag, so the bag must hold at least
            // one entry; First throws on an empty bag.
            var screenDesignItemType = CommonHelper.Parse(viewModels.First().ScreenDesignItemType);
            var ids = ScreenAccessor.GetElementIds(screenDesignItemType);

            Progress.Reset();
            Progress.IsSearching = true;
            Progress.Maximum = ids.Count();

            // Releases any source left over from an earlier search before creating a new one.
            this.DisposeTokenSource();

            this.tokenSource = new CancellationTokenSource();
            var token = tokenSource.Token;

            Task
                .Run(() =>
                    {
                        Parallel.ForEach(
                            ids,
                            (x, state) =>
                                {
                                    this.SearchPanel(viewModels, x, searchId);

                                    // Checked after each panel. Stop prevents new iterations but
                                    // lets the ones already running finish.
                                    if (token.IsCancellationRequested)
                                    {
                                        state.Stop();
                                    }
                                });
                    }, token)
                .ContinueWith(t =>
                    {
                        // Runs whether the task completed, faulted or was cancelled. A fault is
                        // rethrown inside the continuation, so Wait reports it instead of dropping
                        // it.
                        this.DisposeTokenSource();
                        if (t.IsFaulted)
                        {
                            t.GetAwaiter().GetResult();
                        }
                    }).Wait();

            Progress.Reset();

            // ConcurrentBag has no defined order, so results are sorted by panel, type, location
            // and detail to give a stable list.
            var results = viewModels.OrderBy(
                x => x.PanelId).ThenBy(
                    x => x.Type).ThenBy(
                        x => x.Location).ThenBy(
                            x => x.Detail).ToObservableCollection();

            CompleteSearch(results);
        }

        /// <summary>
        /// Same steps as StartSearch, but the loop is awaited: the caller gets control back at the
        /// await, and the code after it resumes on the captured context. IsSearching and
        /// UpdateSearchCommand bracket the run so the search command can react while it runs.
        /// </summary>
        protected async void StartSearchAsync(ConcurrentBag<ReferenceItemViewModel> viewModels, int searchId)
        {
            this.IsSearching = true;
            UpdateSearchCommand();
            Progress.Reset();
            Progress.IsSearching = true;

            var screenDesignItemType = CommonHelper.Parse(viewModels.First().ScreenDesignItemType);
            var ids = ScreenAccessor.GetElementIds(screenDesignItemType);

            Progress.Maximum = ids.Count();

            DisposeTokenSource();
            tokenSource = new CancellationTokenSource();
            var token = tokenSource.Token;

            await Task.Run(() =>
            {
                Parallel.ForEach(
                    ids, 
                    (x, state) =>
                        {
                            this.SearchPanel(viewModels, x, searchId);

                            if (token.IsCancellationRequested)
                            {
                                state.Stop();
                            }
                        });
            }, token)
                .ContinueWith(t =>
                    {
                        // Awaiting this continuation surfaces a rethrown fault in this method.
                        DisposeTokenSource();
                        if (t.IsFaulted)
                        {
                            t.GetAwaiter().GetResult();
                        }
                    });

            Progress.Reset();

            var results = viewModels.OrderBy(
                x => x.PanelId).ThenBy(
                    x => x.Type).ThenBy(
                        x => x.Location).ThenBy(
                            x => x.Detail).ToObservableCollection();

            CompleteSearch(results);

            this.IsSearching = false;
            UpdateSearchCommand();
        }

        private void DisposeTokenSource()
        {
            if (tokenSource != null)
            {
                tokenSource.Dispose();
                tokenSource = null;
            }
        }

        private void SearchPanel(ConcurrentBag<ReferenceItemViewModel> viewModels, int panelId, int searchId)
        {
            // Runs on worker threads, so the status shows whichever panel was started last.
            Progress.Status = "Search... Panel:" +
                              panelId.ToString(System.Globalization.CultureInfo.InvariantCulture);

            var screen = parentViewModel.GetScreen(
                panelId,
                viewModels.First().ScreenDesignItemType);

            if (screen != null)
            {
                this.SearchScripts(viewModels, screen, searchId);
                this.SearchObjects(viewModels, screen, searchId);

                // Advances only for panels the parent could load, so skipped ids leave Value below
                // Maximum.
                Progress.Value++;
            }
        }
    }
}
