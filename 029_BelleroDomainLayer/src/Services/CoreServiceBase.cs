/*
 * Domain services form a parent/child tree, track dirty and modified state, and report validation
 * feedback as events. AddService creates a child and links it back through SetParent.
 * ValidateTargets defaults to those children, so GetErrors collects the feedback returned by each
 * child's GetErrors. ValidateProperty runs the resolved validator, turns each error into an item
 * through the overridable CreateFeedbackItem, and hands the list to UpdateValidationError. That
 * method remembers the last items per property key and publishes a ModelErrorStateChangedEvent
 * only when they change. ExecuteFilter walks input tokens through a tree of filter items to build
 * completion candidates.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.DomainLayer.Models;
using Bellero.DomainLayer.Models.Events;
using Bellero.DomainLayer.Services.Intellisense;
using Bellero.Utilities;
namespace Bellero.DomainLayer.Services
{
    /// <summary>
    /// Derived services supply ServiceType and override the hooks below; everything else is shared
    /// through the protected helpers and the per-key error record.
    /// </summary>
    public abstract class CoreServiceBase : IServiceBase, Interfaces.IProjectChangeHandlers, IValidate
    {
        #region Field

        /// <summary>
        /// Stays null for a root service; it is assigned only when this instance is added as a
        /// child through AddService.
        /// </summary>
        private CoreServiceBase _parent;
        /// <summary>
        /// Resolved lazily and then cached by the Validator property.
        /// </summary>
        private IPropertyValidationManager validator;
        private IApplicationEnvService _applicationEnvService;
        /// <summary>
        /// Tags the information items published by CreateFeedbackInformation with the kind of
        /// service that raised them.
        /// </summary>
        internal abstract ServiceType ServiceType { get; }


        private bool isDirty;
        /// <summary>
        /// Setting true also marks the runtime files as outdated; setting false leaves
        /// IsRTFilesOutdated unchanged.
        /// </summary>
        public virtual bool IsDirty
        {
            get
            {
                return this.isDirty;
            }

            set
            {
                this.isDirty = value;
                if(this.isDirty)
                {
                    this.IsRTFilesOutdated = true;
                }
            }
        }

        private bool ismodified;
        /// <summary>
        /// Works like IsDirty: a true value forces IsRTFilesOutdated to true, and clearing it does
        /// not reset that flag.
        /// </summary>
        public virtual bool IsModified
        {
            get
            {
                return this.ismodified;
            }

            set
            {
                this.ismodified = value;

                if (this.IsModified)
                {
                    this.IsRTFilesOutdated = true;
                }
            }        
        }

        #endregion

        #region Property

        /// <summary>
        /// Every CoreServiceBase implements IValidate, so by default every child is a target.
        /// </summary>
        public virtual IEnumerable<IValidate> ValidateTargets => _children.OfType<IValidate>();

        /// <summary>
        /// A read-only view over the live list, so it reflects children added later.
        /// </summary>
        internal ReadOnlyCollection<CoreServiceBase> Children => _children.AsReadOnly();

        internal CoreServiceBase Parent => _parent;

        private readonly List<CoreServiceBase> _children = new List<CoreServiceBase>();

        /// <summary>
        /// Starts true, so a new service counts as outdated until a derived class clears the flag.
        /// </summary>
        public bool IsRTFilesOutdated { get; set; } = true;

        protected IApplicationEnvService AppEnvironmentService => this._applicationEnvService ?? (this._applicationEnvService = DomainServiceLocator.Default.Resolve<IApplicationEnvService>());


        /// <summary>
        /// GetErrors replaces the underlying collection on each call, so a reference taken earlier
        /// does not see later results.
        /// </summary>
        protected IFeedbackItemCollection Errors => this.errors;

        private FeedbackItemCollection errors = new FeedbackItemCollection();

        protected IPropertyValidationManager Validator
        {
            get
            {
                return this.validator ?? (this.validator = DomainServiceLocator.Default.Resolve<IPropertyValidationManager>());
            }
        }

        /// <summary>
        /// Unlike Validator, this and the two members below are resolved from the locator on every
        /// access and are not cached.
        /// </summary>
        public IApplicationLimits ApplicationLimits
        {
            get
            {
                return DomainServiceLocator.Default.Resolve<IApplicationLimits>();
            }
        }


        public IServiceEventHandler EventHandler
        {
            get
            {
                return DomainServiceLocator.Default.Resolve<IServiceEventHandler>();
            }
        }

        protected IEventPublisher EventPublisher => DomainServiceLocator.Default.Resolve<IEventPublisher>();

        #endregion

        #region Method

        /// <summary>
        /// The child is added to the list before its parent link is set; if CreateService returns
        /// null, nothing is added and null is returned.
        /// </summary>
        protected CoreServiceBase AddService(ServiceType serviceType)
        {
            var child = DomainService.CreateService(serviceType);
            if (null != child)
            {
                this._children.Add(child);
                child.SetParent(this);
            }

            return child;
        }
        private void SetParent(CoreServiceBase parent)
        {
            this._parent = parent;
        }

        /// <summary>
        /// The per-key record is cleared without publishing anything, so the next validation
        /// compares against empty lists.
        /// </summary>
        public virtual void OnClosingProject()
        {
            //Remove Logged Error and Information event at the time of Closing the project
            this.validationErrors.Clear();
        }

        /// <summary>
        /// Clearing prvBuildFilePath makes the next IsGeneratedInSameLocation call return false;
        /// IsRTFilesOutdated is set explicitly because clearing the other flags never sets it.
        /// </summary>
        public virtual void OnProjectCreating(string path)
        {
            IsRTFilesOutdated = true;
            prvBuildFilePath = string.Empty;
            LatestRTFileTimeStamp = DateTime.MinValue;
            IsDirty = false;
            IsModified = false;
        }

        public virtual void OnRebuildingAllProject()
        {
        }

        /// <summary>
        /// Clears both flags after a save; IsRTFilesOutdated keeps whatever value it had.
        /// </summary>
        public virtual void OnSavingProject()
        {
            this.IsDirty = false;
            this.IsModified = false;
        }

        /// <summary>
        /// Builds a fresh collection from the current GetErrors results of each validate target;
        /// the per-key record in validationErrors is not consulted.
        /// </summary>
        public virtual IEnumerable<IFeedbackItem> GetErrors()
        {
            this.errors = new FeedbackItemCollection();

            this.ValidateTargets.ForEach(s =>
            {
                s.GetErrors().ForEach(fi =>
                {
                    this.errors.Add(fi);
                });
            });

            return this.errors;
        }

        public virtual void Validate()
        {
        }

        /// <summary>
        /// Derived services override this to turn an ErrorIdentifier into a concrete feedback item
        /// for the property.
        /// </summary>
        protected virtual IFeedbackItem CreateFeedbackItem(ErrorIdentifier error, string propertyName, params object[] parameter)
        {
            return null;
        }
        /// <summary>
        /// Supplies the key used in validationErrors; overrides can fold the parameters in so that
        /// repeated properties keep separate records.
        /// </summary>
        protected virtual string GetPropertyKey(string property, params object[] parameter)
        {
            return property;
        }
        /// <summary>
        /// Publishes the given items as the previous state and an empty list as the current one,
        /// the same order used by UpdateValidationError.
        /// </summary>
        protected void RemoveInvalidError(IEnumerable<IFeedbackItem> invalidErrors)
        {
            this.EventPublisher.Publish(new ModelErrorStateChangedEvent(new ErrorStateChangedEventArgs(invalidErrors.ToArray(), new List<IFeedbackItem>())));
        }

        /// <summary>
        /// Compares the new results with the items last stored for the key and publishes only on a
        /// change. For example, stored [A,B] and results [B,A] have equal counts and equal
        /// identifier-sorted sequences, so nothing is published. Stored [A] and results [A,B]
        /// differ in count, so an event is published and [A,B] is stored.
        /// </summary>
        protected virtual void UpdateValidationError(string propertyName, IEnumerable<IFeedbackItem> results)
        {
            List<IFeedbackItem> feedbackErrors;
            if (this.validationErrors.TryGetValue(propertyName, out feedbackErrors) == false)
            {
                feedbackErrors = new List<IFeedbackItem>();
                // Creates the entry the first time a key is seen, so later calls find a list to
                // compare against.
                this.validationErrors[propertyName] = feedbackErrors;
            }

            // No stored items and no new ones: nothing changed and nothing is published.
            if (feedbackErrors.Any() == false && results.Any() == false)
            {
                return;
            }

            // Every stored error has disappeared: the removal is published and the stored list is
            // emptied.
            if (feedbackErrors.Any() && results.Any() == false)
            {
                this.EventPublisher.Publish(new ModelErrorStateChangedEvent(new ErrorStateChangedEventArgs(feedbackErrors.ToArray(), results.ToArray())));
                feedbackErrors.Clear();
                return;
            }

            // With equal counts, both sides are sorted by Identifier and compared item by item
            // using the items' own equality.
            var tmpIndex = feedbackErrors.Count;
            var resIndex = results.Count();
            if (tmpIndex == resIndex)
            {
                var orderTmp = feedbackErrors.OfType<IFeedbackItem>().OrderBy(x => x.Identifier).ToArray();
                var orderRes = results.OfType<IFeedbackItem>().OrderBy(x => x.Identifier).ToArray();

                if (orderTmp.SequenceEqual(orderRes) == false)
                {
                    this.EventPublisher.Publish(new ModelErrorStateChangedEvent(new ErrorStateChangedEventArgs(feedbackErrors.ToArray(), results.ToArray())));
                    feedbackErrors.Clear();
                    feedbackErrors.AddRange(results);
                }

                return;
            }
            // The counts differ, so the set has changed: publish the old and new items and store
            // the new ones.
            this.EventPublisher.Publish(new ModelErrorStateChangedEvent(new ErrorStateChangedEventArgs(feedbackErrors.ToArray(), results.ToArray())));
            feedbackErrors.Clear();
            feedbackErrors.AddRange(results);
        }

        /// <summary>
        /// If the validator is null or reports nothing, an empty list is still passed on, which
        /// removes and announces any errors stored for that key.
        /// </summary>
        protected virtual void ValidateProperty(string property, object value, params object[] parameter)
        {
            var feedbackErrors = new List<IFeedbackItem>();
            var errs = this.Validator?.Validate(this, property, value);
            if (errs != null)
            {
                errs.ForEach(delegate(ErrorIdentifier error)
                {
                    feedbackErrors.Add(this.CreateFeedbackItem(error, property, parameter));
                });
            }
            this.UpdateValidationError(this.GetPropertyKey(property, parameter), feedbackErrors);
        }

        /// <summary>
        /// Holds the last published items per key, filled by ValidateProperty through
        /// GetPropertyKey and by AddError under the caller's name.
        /// </summary>
        private readonly ConcurrentDictionary<string, List<IFeedbackItem>> validationErrors = new ConcurrentDictionary<string, List<IFeedbackItem>>();

        /// <summary>
        /// Standard dispose pattern: derived classes release resources in Dispose(bool), and the
        /// finalizer is suppressed after an explicit dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }
        ~CoreServiceBase()
        {
            Dispose(false);
        }

        /// <summary>
        /// Always reports Critical, whatever errors are stored.
        /// </summary>
        public ErrorLevels FirstErrorLevel => ErrorLevels.Critical;

        /// <summary>
        /// Lets callers push items for a key through the same change detection that
        /// ValidateProperty uses.
        /// </summary>
        public void AddError(string propertyName, IEnumerable<IFeedbackItem> feedbackItems)
        {
            this.UpdateValidationError(propertyName, feedbackItems);
        }

        /// <summary>
        /// The last path passed to IsGeneratedInSameLocation; it is reset to empty on project
        /// creation.
        /// </summary>
        private string prvBuildFilePath;
        /// <summary>
        /// Reset to DateTime.MinValue when a project is created.
        /// </summary>
        protected DateTime LatestRTFileTimeStamp { get; set; }
        /// <summary>
        /// Publishes a single information item with no previous items, so it adds to the feedback
        /// without removing anything.
        /// </summary>
        public virtual void CreateFeedbackInformation(string messageKey)
        {
            this.EventPublisher.Publish(new ModelErrorStateChangedEvent(new ErrorStateChangedEventArgs(null, new List<FeedbackItem>()
            {
                new InformationFeedbackItem(new ErrorIdentifier(ErrorLevels.Information, messageKey), ServiceType)
            })));
        }

        /// <summary>
        /// Each token must match an item at the current level, and matching descends into that
        /// item's NextItems; a token with no match returns null. The inner foreach keeps
        /// enumerating the level it started on, so when several items match, the last one wins.
        /// </summary>
        public ISearchResult ExecuteFilter(IEnumerable<string> tokens, string searchString, int count, IEnumerable<IFilterItem> filterItem)
        {
            IEnumerable<IFilterItem> currentItems = filterItem;
            IFilterItem parentFilterItem = null;
            foreach (var token in tokens)
            {
                bool findItem = false;
                // A level with no further items ends the walk early; the last matched item remains
                // the parent.
                if (currentItems == null) break;
                foreach (var item in currentItems)
                {
                    if (item.HasItem(token, parentFilterItem))
                    {
                        findItem = true;
                        currentItems = item.NextItems;
                        parentFilterItem = item;
                    }
                }

                if (findItem == false)
                {
                    return null;
                }
            }

            // After at least one token, candidates come from the children of the last matched
            // item, but only if it has any.
            if (parentFilterItem != null && parentFilterItem.NextItems != null && parentFilterItem.NextItems.Any() && tokens.Any())
            { //TOKEN입력의 경우 입력의 문자가 유효하지 않거나 다음 입력될 TOKEN이 존재하면 추가 결과를 가져오지 않음.
                return GetFilterResult(searchString, count, parentFilterItem?.NextItems, parentFilterItem);
            }
            // With no tokens, currentItems is still the root list, so candidates are drawn from
            // the top level with no parent.
            if (!tokens.Any())
            {
                //사용자가 입력한 token 이 없는 경우 가능한 token 을 다시 한번 더 입력해준다. 키셋 등
                return GetFilterResult(searchString, count, currentItems, null);
            }
            return null;
        }

        /// <summary>
        /// Returns false on the first call after a reset and records the path. Later calls compare
        /// full paths without regard to case, so "out\a" followed by "OUT\a" returns true. The path
        /// is stored either way.
        /// </summary>
        public bool IsGeneratedInSameLocation(string path)
        {
            if (string.IsNullOrWhiteSpace(prvBuildFilePath))
            {
                prvBuildFilePath = path;
                return false;
            }

            bool result = string.Equals(Path.GetFullPath(path), Path.GetFullPath(prvBuildFilePath), StringComparison.OrdinalIgnoreCase);
            prvBuildFilePath = path;
            return result;

        }

        /// <summary>
        /// Derived services override this to map a feedback item back to the model that produced
        /// it.
        /// </summary>
        internal virtual IValidate GetErrorModel(IFeedbackItem feedbackItem)
        {
            return null;
        }

        /// <summary>
        /// This overload passes format parameters into the ErrorIdentifier; otherwise it behaves
        /// like the public overload.
        /// </summary>
        protected virtual void CreateFeedbackInformation(string messageKey, params object[] parameter)
        {
            this.EventPublisher.Publish(new ModelErrorStateChangedEvent(new ErrorStateChangedEventArgs(null, new List<FeedbackItem>()
            {
                new InformationFeedbackItem(new ErrorIdentifier(ErrorLevels.Information, messageKey, parameter), ServiceType)
            })));
        }

        /// <summary>
        /// Returns the smallest id at or above min that is not in ids; for min 1 and ids {1,2,4}
        /// the result is 3. If every id up to Int32.MaxValue is taken, Int32.MaxValue is returned
        /// anyway.
        /// </summary>
        protected int GetNextAvailableIdCore(int min, HashSet<int> ids)
        {
            int id = min;
            while (id < Int32.MaxValue)
            {
                if (!ids.Contains(id))
                    break;
                ++id;
            }
            return id;

        }
        /// <summary>
        /// Shares count across the items: count 10 over 3 items gives avg 4. Each item contributes
        /// at most 5 strings, and hasMore becomes true once any item has more than 4. A count of -1
        /// means no limit, and strings equal to searchString are dropped.
        /// </summary>
        private static ISearchResult GetFilterResult(string searchString, int count, IEnumerable<IFilterItem> nextItems, IFilterItem filterItem)
        {
            int avg = (int)Math.Ceiling((double)count / nextItems.Count());
            List<string> items = new List<string>();
            bool hasMore = false;

            foreach (var item in nextItems)
            {
                // GetItem is called before asking for matches, with the parent item or, at the top
                // level, the item itself.
                item.GetItem(string.Empty, filterItem ?? item);
                var filteritems = item.GetFilterItem(searchString);
                if (count != -1)
                {
                    if (hasMore == false)
                    {
                        hasMore = filteritems.Skip(avg).Any();
                    }
                    filteritems = filteritems.Take(avg + 1);
                }
                items.AddRange(filteritems.Except(new List<string>() { searchString }));
            }
            return new SearchResult(items, hasMore);
        }

        #endregion
    }
}
