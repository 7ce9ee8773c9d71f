/*
 * Base for serializable domain models that raise property-change and error-change notifications
 * and keep validation feedback per property in the errors dictionary. Property setters store the
 * value, validate it when the application service state allows, and merge the results through
 * UpdateValidationResults, which works out resolved and new items, publishes
 * ModelErrorStateChangedEvent on EventPublisher and raises ErrorsChanged. validatePropertyList
 * flags the properties whose errors GetErrors must recompute; unflagged ones fall back to
 * GetExistingErrors. Services come lazily from DomainServiceLocator and are not serialized.
 * Subclasses supply ValidateTargets, EventPublisher and CreateFeedbackItem, and tune behaviour
 * through the virtual hooks.
 */
namespace Bellero.DomainLayer.Models
{
    #region
    using Bellero.DomainLayer.Helpers.Extensions;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Validation;
    using Bellero.DomainLayer.Models.Events;
    using Bellero.DomainLayer.Services;
    using Bellero.SharedInterfaces.Interfaces;
    using Bellero.Utilities;
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;

    #endregion

    [Serializable]
    internal abstract class ModelBase : INotifyPropertyChanged, INotifyDataErrorInfo, IValidate, IModelValidate
    {
        /// <summary>
        /// These services are cached on first use by the properties below; being NonSerialized,
        /// they are null after deserialization and resolved again on next access.
        /// </summary>
        [NonSerialized] private IApplicationEnvService appService;
        [NonSerialized] private ITargetService targetService;
        [NonSerialized] private IPropertyValidationManager validator;
        /// <summary>
        /// Walked by the parameterless GetErrors after the stored keys; each target is filtered by
        /// its IProperty name against the ignored list and the validation flags.
        /// </summary>
        public abstract IEnumerable<IValidate> ValidateTargets { get; }

        /// <summary>
        /// Keyed by the name used when merging, usually the property full name. The lists are
        /// changed in place under lockObject; the concurrent dictionary guards the map itself, not
        /// the lists inside it.
        /// </summary>
        protected readonly ConcurrentDictionary<string, List<IFeedbackItem>> errors = new ConcurrentDictionary<string, List<IFeedbackItem>>();

        /// <summary>
        /// Taken by GetErrors() and UpdateValidationResults; GetErrors() calls
        /// UpdateValidationResults while holding it, which works because a C# lock is re-entrant on
        /// the same thread.
        /// </summary>
        protected object lockObject = new object();

        /// <summary>
        /// Membership means the property must be recomputed on the next GetErrors call; absence
        /// makes CanSkipValidation return true, so stored or existing errors are returned instead.
        /// </summary>
        [NonSerialized]
        protected HashSet<string> validatePropertyList = new HashSet<string>();

        /// <summary>
        /// Deserialization skips NonSerialized fields and does not run field initializers, so the
        /// set is recreated here before CanSkipValidation or DoValidation can touch it.
        /// </summary>
        [OnDeserialized]
        private void InitializeValidatePropertyList(StreamingContext context)
        {
            this.validatePropertyList = new HashSet<string>();
        }

        protected abstract IEventPublisher EventPublisher { get; }

        /// <summary>
        /// field: NonSerialized keeps subscribers out of the serialized graph.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Passed to TargetService.GetFeedbackItemsByModel in AddErrorOnModel to select this
        /// model's feedback.
        /// </summary>
        public virtual string FeedbackItemIdentifier => string.Empty;

        public virtual FeedbackItemType FeedbackItemType => FeedbackItemType.Default;

        /// <summary>
        /// True when any stored list holds an item of any level, not only Error.
        /// </summary>
        public bool HasErrors => this.GetHasErrors();

        protected IApplicationEnvService AppService => this.appService
            ?? (this.appService = DomainServiceLocator.Default.Resolve<IApplicationEnvService>());

        /// <summary>
        /// Counts only items whose level is exactly Error; ContainsErrors returns this.
        /// </summary>
        protected virtual bool HasErrosWithoutWarning => this.GetHasErrors(ErrorLevels.Error);

        protected ITargetService TargetService => this.targetService
            ?? (this.targetService = DomainServiceLocator.Default.Resolve<ITargetService>());

        /// <summary>
        /// Unlike the two services above, this one yields null rather than throwing when the
        /// locator's Default is null, and callers use null-conditional access on it.
        /// </summary>
        protected IPropertyValidationManager Validator => this.validator
            ?? (this.validator = DomainServiceLocator.Default?.Resolve<IPropertyValidationManager>());

        /// <summary>
        /// Returns the level of the first non-NoError item met while enumerating the dictionary;
        /// ConcurrentDictionary gives no ordering guarantee, so with mixed levels this need not be
        /// the most severe one.
        /// </summary>
        public ErrorLevels FirstErrorLevel => this.GetFirstErrorLevel();

        /// <summary>
        /// True when nobody has subscribed to ErrorsChanged.
        /// </summary>
        protected bool isErrorsChangedNull
        {
            get
            {
                if (this.ErrorsChanged != null)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// When the name is unflagged, the subclass's GetExistingErrors answer is returned and the
        /// dictionary is bypassed. A flagged name missing from the dictionary is seeded from
        /// GetExistingErrors, and null is returned when that gives nothing.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (this.CanSkipValidation(propertyName))
            {
                return this.GetExistingErrors(propertyName);
            }

            if (string.IsNullOrEmpty(propertyName))
            {
                return null;
            }

            // AddExistingErrors stores a copy of the existing errors under the name and sets errs;
            // an empty existing sequence is still stored as an empty list, yet null is returned
            // here.
            if (!this.errors.TryGetValue(propertyName ?? string.Empty, out List<IFeedbackItem> errs))
            {
                var items = this.AddExistingErrors(propertyName, ref errs);
                if (items == null || !items.Any())
                {
                    return null;
                }
            }

            // A key can be present with a null list, in which case it is reseeded from
            // GetExistingErrors.
            if (errs == null)
            {
                this.AddExistingErrors(propertyName, ref errs);
            }

            return errs;
        }

        /// <summary>
        /// Works only while the project is loaded or opened; otherwise it returns an empty list.
        /// Pass one recomputes every flagged stored key and collects unflagged keys from
        /// GetExistingErrors; pass two adds the errors of each flagged target and its child
        /// properties.
        /// </summary>
        public virtual IEnumerable<IFeedbackItem> GetErrors()
        {
            lock (this.lockObject)
            {
                var total = new List<IFeedbackItem>();
                if (this.CanValidateModel())
                {
                    // ConcurrentDictionary.Keys is a snapshot, so keys added by
                    // UpdateValidationResults inside the loop do not disturb it.
                    foreach (var key in this.errors.Keys)
                    {
                        if (this.CanSkipValidation(key))
                        {
                            var items = this.GetExistingErrors(key);
                            if (items != null)
                            {
                                total.AddRange(items);
                            }

                            continue;
                        }

                        var errs = this.GetPropertyErrors(key);

                        // Merging an empty result leaves the stored items in place, since
                        // RaiseError acts only on resolved or newly reported items.
                        this.UpdateValidationResults(key, errs ?? new List<IFeedbackItem>());
                        if (this.errors.TryGetValue(key, out List<IFeedbackItem> keyErrors))
                        {
                            if (keyErrors != null)
                            {
                                total.AddRange(keyErrors);
                            }
                        }

                        // Clearing the flag means later calls return GetExistingErrors for this
                        // key until RaiseDataChanged or DoValidation flags it again; a target
                        // whose Name equals a key handled here is therefore skipped in pass two.
                        this.SkipValidation(key);
                    }

                    foreach (var target in this.ValidateTargets)
                    {
                        // With the base CanSkipValidation a target that is not an IProperty has a
                        // null name and is skipped.
                        var info = target as IProperty;
                        if (this.GetIgnoredProperties().Contains(info?.Name))
                        {
                            continue;
                        }

                        if (this.CanSkipValidation(info?.Name))
                        {
                            continue;
                        }

                        // A target contributes both the errors of its property tree and its own
                        // IValidate errors.
                        total.AddRange(this.GetAllPropertyErrors(info));
                        total.AddRange(target.GetErrors());
                    }
                }

                return total;
            }
        }

        /// <summary>
        /// Validates and merges unconditionally, regardless of project state or the validation
        /// flag.
        /// </summary>
        public void Validate(string propertyName)
        {
            this.UpdateValidationResults(propertyName, this.ValidateProperty(propertyName));
        }

        /// <summary>
        /// Depth-first over the property tree, keyed by full name. A property named "Name" and any
        /// ignored property are skipped together with their children. ToArray lets the source
        /// collection change while validation runs.
        /// </summary>
        public void ValidatePropertiesCollection(IEnumerable<IProperty> collection)
        {
            if (collection != null)
            {
                foreach (var property in collection.ToArray())
                {
                    if (property != null && property.Name != "Name")
                    {
                        if (this.GetIgnoredProperties().Contains(property.Name))
                        {
                            continue;
                        }

                        var propertyName = property.GetFullName();
                        var errs = this.ValidateProperty(propertyName);
                        this.UpdateValidationResults(propertyName, errs ?? new List<IFeedbackItem>());

                        if (property.Children != null && property.Children.Any())
                        {
                            this.ValidatePropertiesCollection(property.Children);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// During a build this runs only on the first validation pass; in every case the project
        /// must also be loaded or opened.
        /// </summary>
        internal void ValidateProperties(IEnumerable<IProperty> collection)
        {
            if (AppService?.IsBuild ?? false)
            {
                if (AppService?.IsFirstValidation == false)
                {
                    return;
                }
            }

            if (this.CanValidateModel())
            {
                this.ValidatePropertiesCollection(collection);
            }
        }

        /// <summary>
        /// Null or empty names always count as skippable.
        /// </summary>
        protected virtual bool CanSkipValidation(string propertyName)
        {
            return string.IsNullOrEmpty(propertyName) || !this.validatePropertyList.Contains(propertyName);
        }

        /// <summary>
        /// False when AppService is null, since a null state matches neither value.
        /// </summary>
        protected bool CanValidateModel()
        {
            return AppService?.ProjectState == ProjectStates.Loaded || AppService?.ProjectState == ProjectStates.Opened;
        }

        /// <summary>
        /// Flags the name so the next GetErrors recomputes it instead of using existing errors.
        /// </summary>
        protected void DoValidation(string propertyName)
        {
            if (!this.validatePropertyList.Contains(propertyName))
            {
                this.validatePropertyList.Add(propertyName);
            }
        }

        /// <summary>
        /// Recomputes and merges the property under its full name, then recurses into each
        /// non-ignored child and adds the child's own IValidate errors. The validation flags are
        /// not consulted here, so every child is recomputed.
        /// </summary>
        protected virtual IEnumerable<IFeedbackItem> GetAllPropertyErrors(IProperty property)
        {
            var allErrors = new List<IFeedbackItem>();
            if (property != null)
            {
                var propertyName = property.GetFullName();
                var errs = this.GetPropertyErrors(propertyName);
                this.UpdateValidationResults(propertyName, errs ?? new List<IFeedbackItem>());

                if (this.errors.TryGetValue(propertyName, out var feedbackItems))
                {
                    if (feedbackItems != null)
                    {
                        allErrors.AddRange(feedbackItems);
                    }
                }

                if (property.Children != null)
                {
                    foreach (var child in property.Children)
                    {
                        if (this.GetIgnoredProperties().Contains(child?.Name))
                        {
                            continue;
                        }

                        allErrors.AddRange(this.GetAllPropertyErrors(child));
                        if (child is IValidate validate)
                        {
                            allErrors.AddRange(validate.GetErrors());
                        }
                    }
                }
            }

            return allErrors;
        }

        /// <summary>
        /// Overrides can return more names, and RaiseDataChanged revalidates each of them, for
        /// example ["Min", "Max"] when "Min" changes.
        /// </summary>
        protected virtual List<string> GetDependentProperties(string propertyName)
        {
            return new List<string>() { propertyName };
        }

        /// <summary>
        /// Source for unflagged properties and for seeding missing keys in GetErrors(string).
        /// </summary>
        protected virtual IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            return new List<IFeedbackItem>();
        }

        protected virtual List<string> GetIgnoredProperties()
        {
            return new List<string>();
        }

        /// <summary>
        /// Returning true means first-pass build validation in RaiseDataChanged validates nothing
        /// unless this is overridden.
        /// </summary>
        protected virtual bool HasDefaultValue(string propertyName)
        {
            return true;
        }

        /// <summary>
        /// Whatever this returns is appended to the stored list before every merge; null adds
        /// nothing.
        /// </summary>
        protected virtual IEnumerable<IFeedbackItem> LoadErrors(string propertyName)
        {
            return null;
        }

        protected virtual void OnErrorChanged(string propertyName)
        {
            this.ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        /// <summary>
        /// args lets a caller pass a prepared event object while propertyName still drives
        /// validation in RaiseDataChanged.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null, PropertyChangedEventArgs args = null)
        {
            this.PropertyChanged?.Invoke(this, args ?? new PropertyChangedEventArgs(propertyName));
            this.RaiseDataChanged(propertyName);
        }

        /// <summary>
        /// Returning false keeps the old value, but PropertyChanged is still raised and the setter
        /// returns false.
        /// </summary>
        protected virtual bool PreviewPropertyChanged<T>(string propertyName, T value)
        {
            return true;
        }

        /// <summary>
        /// "Watermark" and an unloaded project skip everything, flagging included. The name is
        /// flagged before the ignore check, so ignored properties still get recomputed by
        /// GetErrors. During a build, a dependent is validated only on the first pass and only when
        /// HasDefaultValue is false; otherwise every dependent is validated.
        /// </summary>
        protected virtual void RaiseDataChanged(string propertyName)
        {
            if (propertyName == "Watermark" || !this.CanValidateModel())
            {
                return;
            }

            this.DoValidation(propertyName);
            if (this.GetIgnoredProperties().Contains(propertyName))
            {
                return;
            }

            foreach (var dependentProperty in this.GetDependentProperties(propertyName))
            {
                if (string.IsNullOrEmpty(dependentProperty))
                {
                    continue;
                }

                if (AppService?.IsBuild ?? false)
                {
                    if (AppService.IsFirstValidation && !this.HasDefaultValue(dependentProperty))
                    {
                        this.UpdateValidationResults(dependentProperty, this.ValidateProperty(dependentProperty));
                    }
                }
                else
                {
                    this.UpdateValidationResults(dependentProperty, this.ValidateProperty(dependentProperty));
                }
            }
        }

        /// <summary>
        /// Drops the whole entry; a flagged name is then reseeded from GetExistingErrors by
        /// GetErrors(string).
        /// </summary>
        protected virtual void RemoveFromErrorsCollection(string propertyName)
        {
            var errs = new List<IFeedbackItem>();
            this.errors.TryRemove(propertyName, out errs);
        }

        /// <summary>
        /// Equal values return false with no notification. During a build the value is validated
        /// only on the first pass, and CanValidateModel is not checked; otherwise validation needs
        /// a loaded or opened project. OnPropertyChanged then runs even if the preview vetoed the
        /// change, and RaiseDataChanged may validate the same property again.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            var result = false;
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return result;
            }

            if (this.PreviewPropertyChanged(propertyName, value))
            {
                storage = value;

                if (AppService?.IsBuild ?? false)
                {
                    if (AppService?.IsFirstValidation ?? false)
                    {
                        var errs = this.ValidateProperty(propertyName);
                        this.UpdateValidationResults(propertyName, errs ?? new List<IFeedbackItem>());
                    }
                }
                else if (this.CanValidateModel())
                {
                    var errs = this.ValidateProperty(propertyName);
                    this.UpdateValidationResults(propertyName, errs ?? new List<IFeedbackItem>());
                }

                result = true;
            }

            this.OnPropertyChanged(propertyName);
            return result;
        }

        /// <summary>
        /// Only the direct validation step is skipped; OnPropertyChanged still calls
        /// RaiseDataChanged, which may validate.
        /// </summary>
        protected bool SetPropertyWithoutValidaion<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            var result = false;
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return result;
            }

            if (this.PreviewPropertyChanged(propertyName, value))
            {
                storage = value;
                result = true;
            }

            this.OnPropertyChanged(propertyName);
            return result;
        }

        protected void SkipValidation(string propertyName)
        {
            this.validatePropertyList.Remove(propertyName);
        }

        /// <summary>
        /// Flags the full name of every property in the tree, without the "Name" and ignored-name
        /// exclusions that ValidatePropertiesCollection applies.
        /// </summary>
        protected void UpdateValidatePropertyList(IEnumerable<IProperty> objectProperties)
        {
            if (objectProperties != null)
            {
                foreach (var property in objectProperties)
                {
                    this.validatePropertyList.Add(property.GetFullName());
                    if (property.Children != null && property.Children.Any())
                    {
                        this.UpdateValidatePropertyList(property.Children);
                    }
                }
            }
        }

        /// <summary>
        /// Ensures a stored list, appends LoadErrors items, then removes stored items that a
        /// NoError result with the same message key and property marks as resolved. RaiseError runs
        /// when the stored count differs from the result count, or when the counts match but the
        /// Identifier-sorted sequences differ by item equality. Example: stored [A: Error, key k1],
        /// results [A': NoError, key k1] gives resolved [A], stored becomes empty, and 0 against 1
        /// triggers RaiseError.
        /// </summary>
        protected void UpdateValidationResults(string propertyName, IEnumerable<IFeedbackItem> results, bool notifyErrorChanged = true)
        {
            lock (this.lockObject)
            {
                if (!this.errors.TryGetValue(propertyName, out var errs))
                {
                    errs = new List<IFeedbackItem>();
                    this.errors[propertyName] = errs;
                }

                var items = this.LoadErrors(propertyName);
                if (items != null)
                {
                    errs.AddRange(items);
                }

                var resolvedErrors = this.GetResolvedErrors(results, errs)?.ToList();

                if (resolvedErrors.Any())
                {
                    RemoveErrors(errs, resolvedErrors);
                }

                var sameCountOfErr = errs.Count == results.Count();
                if (!sameCountOfErr)
                {
                    this.RaiseError(propertyName, results, resolvedErrors, errs, notifyErrorChanged);
                }
                else
                {
                    var errors = errs
                        .OfType<IFeedbackItem>()
                        .OrderBy(x => x.Identifier)
                        .ToArray();

                    var newErrors = results
                        .OfType<IFeedbackItem>()
                        .OrderBy(x => x.Identifier)
                        .ToArray();
                    var sameErrors = errors.SequenceEqual(newErrors);

                    if (!sameErrors)
                    {
                        this.RaiseError(propertyName, results, resolvedErrors, errs, notifyErrorChanged);
                    }
                }
            }
        }

        protected virtual IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            return new List<IFeedbackItem>();
        }

        /// <summary>
        /// Each listed item removes one equal occurrence. ToList is needed because the caller's
        /// sequence can be a lazy query over errs itself, and removing while enumerating it would
        /// throw.
        /// </summary>
        private static void RemoveErrors(List<IFeedbackItem> errs, IEnumerable<IFeedbackItem> resolvedErrors)
        {
            var items = resolvedErrors.ToList();
            foreach (var error in items)
            {
                errs.Remove(error);
            }
        }

        /// <summary>
        /// Stores a new list so later in-place merges do not alter the subclass's collection; on
        /// null, errs and the dictionary are left unchanged.
        /// </summary>
        private IEnumerable<IFeedbackItem> AddExistingErrors(string propertyName, ref List<IFeedbackItem> errs)
        {
            var errors = this.GetExistingErrors(propertyName);
            if (errors != null)
            {
                errs = new List<IFeedbackItem>(errors);
                this.errors[propertyName] = errs;
            }

            return errors;
        }

        /// <summary>
        /// Pairs coming from GetOldErrors already share the message key, so there the result
        /// depends on matching PropertyName.
        /// </summary>
        private bool CheckOldErrors(IFeedbackItem re, IFeedbackItem err)
        {
            return (re?.Identifier?.Level == err?.Identifier?.Level ||
                    re?.Identifier?.ErrorMessageKey == err?.Identifier?.ErrorMessageKey) &&
                   re?.PropertyName == err?.PropertyName;
        }

        /// <summary>
        /// Uses the items' own equality and yields each match once.
        /// </summary>
        private IEnumerable<IFeedbackItem> GetCommonErrors(IEnumerable<IFeedbackItem> results, IEnumerable<IFeedbackItem> errs)
        {
            return results.Intersect(errs);
        }

        private ErrorLevels GetFirstErrorLevel()
        {
            var firstErrorWithLevelError = this.errors
                .SelectMany(err => err.Value.Where(item => item.Identifier.Level != ErrorLevels.NoError))
                .FirstOrDefault();
            return firstErrorWithLevelError?.Identifier?.Level ?? ErrorLevels.NoError;
        }

        /// <summary>
        /// A null filter matches any item; otherwise only items at exactly that level. Stops at the
        /// first list that matches.
        /// </summary>
        private bool GetHasErrors(ErrorLevels? filter = null)
        {
            var result = (filter == null)
                ? this.errors.Values.Any(x => x.Any())
                : this.errors.Values.Any(x => x.Any(y => y.Identifier.Level == filter));
            if (result)
            {
                return result;
            }

            foreach (var key in this.errors.Keys.ToList())
            {
                bool? hasAny = (filter != null)
                    ? this.errors[key]?.Any(x => x.Identifier.Level == filter)
                    : this.errors[key]?.Any();
                if (hasAny.HasValue)
                {
                    result = hasAny.Value;
                }

                if (result)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Stored items that some result reports again under the same message key and property,
        /// whether that result is an error or a resolution.
        /// </summary>
        private IEnumerable<IFeedbackItem> GetOldErrors(IEnumerable<IFeedbackItem> results, List<IFeedbackItem> errs)
        {
            return errs
                .Join(
                    results,
                    err => err?.Identifier?.ErrorMessageKey,
                    re => re?.Identifier?.ErrorMessageKey,
                    (err, re) => new { err, re })
                .Where(a => this.CheckOldErrors(a.re, a.err))
                .Select(a => a.err);
        }

        /// <summary>
        /// Example: stored [E: Error, key k, property P], results [R: NoError, key k, property P]
        /// yields [E]; R with property Q yields nothing.
        /// </summary>
        private IEnumerable<IFeedbackItem> GetResolvedErrors(IEnumerable<IFeedbackItem> results, List<IFeedbackItem> errs)
        {
            var oldErrs = errs
                .Join(
                    results,
                    err => err?.Identifier?.ErrorMessageKey,
                    re => re?.Identifier?.ErrorMessageKey,
                    (err, re) => new { err, re })
                .Where(a => a.re?.Identifier?.Level == ErrorLevels.NoError && a.re?.PropertyName == a.err?.PropertyName)
                .Select(a => a.err);
            return oldErrs;
        }

        /// <summary>
        /// newErrors are the non-null, non-NoError results; those already equal to a stored
        /// matching item are common, the rest are added. Dropped items are the resolved ones plus
        /// matched stored items not reported again. Example: stored [E1, key k], results [E2, key
        /// k, Error] gives dropped [E1], added [E2], and the list becomes [E2]. A stored item whose
        /// key no result mentions stays.
        /// </summary>
        private void RaiseError(string propertyName, IEnumerable<IFeedbackItem> results, List<IFeedbackItem> resolvedErrors, List<IFeedbackItem> existingErrors, bool notifyErrorChanged)
        {
            var newErrors = results?.Where(item => item != null && item.Identifier?.Level != ErrorLevels.NoError).ToList();
            var oldErrs = this.GetOldErrors(results, existingErrors);
            var commonErrors = this.GetCommonErrors(newErrors, oldErrs);
            var removableErrors = newErrors?.Except(commonErrors);
            // Nothing new and nothing resolved means no event, no list change and no
            // ErrorsChanged.
            if (!((removableErrors != null && removableErrors.Any())
                  || (resolvedErrors != null && resolvedErrors.Any())))
            {
                return;
            }

            var eachErrors = resolvedErrors.Union(oldErrs.Except(commonErrors));
            // Dropped items are passed first and added items second, the same order AddError uses
            // with null for dropped.
            this.EventPublisher.Publish(new ModelErrorStateChangedEvent(new Interface.EventHandlers.ErrorStateChangedEventArgs(eachErrors?.ToArray(), removableErrors?.ToArray())));
            RemoveErrors(existingErrors, eachErrors);
            existingErrors.AddRange(removableErrors);
            if (notifyErrorChanged)
            {
                this.OnErrorChanged(propertyName);
            }
        }

        #region IModelValidation

        /// <summary>
        /// While the project is not loaded the items are appended without merging and published as
        /// added; in every other state they go through the normal merge.
        /// </summary>
        public virtual void AddError(string propertyName, IEnumerable<IFeedbackItem> feedbackItems)
        {
            if (feedbackItems != null)
            {
                if (AppService.ProjectState == ProjectStates.NotLoaded)
                {
                    if (!this.errors.TryGetValue(propertyName, out List<IFeedbackItem> existingFeedbackItems))
                    {
                        this.errors[propertyName] = feedbackItems.ToList();
                    }
                    else
                    {
                        existingFeedbackItems.AddRange(feedbackItems);
                    }

                    this.EventPublisher.Publish(new ModelErrorStateChangedEvent(new Interface.EventHandlers.ErrorStateChangedEventArgs(null, feedbackItems)));
                    return;
                }

                this.UpdateValidationResults(propertyName, feedbackItems);
            }
        }

        /// <summary>
        /// Feedback from TargetService is grouped by PropertyName so each property is merged once
        /// with all its items.
        /// </summary>
        public void AddErrorOnModel(FeedbackItemType feedbackItemType)
        {
            var feedbackItems = this.TargetService?.GetFeedbackItemsByModel(feedbackItemType, this.FeedbackItemIdentifier);
            if (feedbackItems != null)
            {
                foreach (var items in feedbackItems.GroupBy(err => err.PropertyName))
                {
                    this.AddError(items.Key, items);
                }
            }
        }

        /// <summary>
        /// A NoError identifier here resolves stored items with the same message key and property.
        /// </summary>
        public void AddErrorOnModel(string propertyName, ErrorIdentifier errorIdentifier)
        {
            this.UpdateValidationResults(propertyName, new List<IFeedbackItem>() { this.CreateFeedbackItem(propertyName, errorIdentifier) });
        }

        public virtual void ClearAllErrors()
        {
        }

        public bool ContainsErrors()
        {
            return this.HasErrosWithoutWarning;
        }

        /// <summary>
        /// Maps a property full name to a validation function; the empty default makes GetValidator
        /// return null.
        /// </summary>
        public virtual IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetValidationFunction()
        {
            return new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();
        }

        public virtual IValidator GetValidator(IPropertyObject propertyObject, IProperty validateProperty)
        {
            if (this.GetValidationFunction().TryGetValue(validateProperty.GetFullName(), out var validateFunc))
            {
                return this.Validator?.CreateValidator(validateFunc);
            }

            return null;
        }

        public bool ValidateOnSimulation()
        {
            return this.OnSimulationValidation();
        }
        #endregion

        #region protected Methods

        /// <summary>
        /// Outside a loaded or opened project this yields an empty list, which the merge treats as
        /// no change.
        /// </summary>
        protected virtual IEnumerable<IFeedbackItem> GetPropertyErrors(string propertyName)
        {
            return this.CanValidateModel() ? this.ValidateProperty(propertyName) : new List<IFeedbackItem>();
        }

        protected virtual IValidator GetValidator(string propertyObject, string validateProperty)
        {
            return null;
        }

        protected virtual bool OnSimulationValidation()
        {
            return false;
        }

        /// <summary>
        /// The validation manager's validator wins; the model's own function-based validator is the
        /// fallback. An IValueContainer is unwrapped to its Data, and each resulting identifier
        /// becomes a feedback item keyed by the full name.
        /// </summary>
        protected void UpdatePropertyErrors(IPropertyObject propertyObject, List<IFeedbackItem> errs, IProperty validateProperty)
        {
            if (validateProperty != null)
            {
                var sqlValidator = this.Validator?.GetValidator(propertyObject, validateProperty);
                sqlValidator = sqlValidator ?? this.GetValidator(propertyObject, validateProperty);
                var errors = this.Validator?.Validate(propertyObject, validateProperty, (validateProperty.Value as IValueContainer)?.Data ?? validateProperty.Value, sqlValidator);
                errors?.ForEach(error =>
                {
                    errs.Add(this.CreateFeedbackItem(validateProperty.GetFullName(), error));
                });
            }
        }

        /// <summary>
        /// Unlike the overload above, items are keyed by the property's short Name.
        /// </summary>
        protected virtual void UpdatePropertyErrors(IPropertyObject propertyObject, List<IFeedbackItem> errs, IProperty validateProperty, IDictionary<string, object> parameter)
        {
            if (validateProperty != null)
            {
                var errors = this.Validate(propertyObject, validateProperty, parameter);
                errors?.ForEach(error =>
                {
                    errs.Add(this.CreateFeedbackItem(validateProperty.Name, error));
                });
            }
        }

        /// <summary>
        /// Items are keyed by DisplayPropertyName; parameter must not be null, because
        /// ReadOnlyDictionary rejects a null source.
        /// </summary>
        protected virtual void UpdatePropertyErrors(string propertyObject, List<IFeedbackItem> errs, string validateProperty, object value, string DisplayPropertyName, IDictionary<string, object> parameter)
        {
            if (validateProperty != null)
            {
                var sqlValidator = this.Validator?.GetValidator(propertyObject, validateProperty);
                sqlValidator = sqlValidator ?? this.GetValidator(propertyObject, validateProperty);
                var errors = this.Validator?.Validate(propertyObject, validateProperty, value, new ReadOnlyDictionary<string, object>(parameter), sqlValidator);
                errors?.ForEach(error =>
                {
                    errs.Add(this.CreateFeedbackItem(DisplayPropertyName, error));
                });
            }
        }

        /// <summary>
        /// Returns null when no validation manager is available; callers guard the result with a
        /// null-conditional call.
        /// </summary>
        protected IEnumerable<ErrorIdentifier> Validate(IPropertyObject propertyObject, IProperty validateProperty, IDictionary<string, object> parameter)
        {
            var sqlValidator = this.Validator?.GetValidator(propertyObject, validateProperty);
            sqlValidator = sqlValidator ?? this.GetValidator(propertyObject, validateProperty);
            var errors = this.Validator?.ValidateWithParameters(propertyObject, validateProperty, (validateProperty.Value as IValueContainer)?.Data ?? validateProperty.Value, new ReadOnlyDictionary<string, object>(parameter), sqlValidator);
            return errors;
        }

        /// <summary>
        /// Builds every item the validation paths store, so equality of the returned items drives
        /// the merge comparisons.
        /// </summary>
        protected abstract IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier);

        #endregion
    }
}
