using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Shared.Extensions;
using Domain.Core.Common;

namespace Domain.Core.ValidationSystem
{
    /// <summary>One finding of a validation: which property of which object, how serious, and the message.</summary>
    public class ValidationModel
    {
        public ValidationModel(Guid objectId, string propertyFullName, ErrorLevel errorLevel, string message)
        {
            ObjectId = objectId;
            PropertyFullName = propertyFullName;
            ErrorLevel = errorLevel;
            Message = message;
        }

        public Guid ObjectId { get; }

        public string PropertyFullName { get; }

        public ErrorLevel ErrorLevel { get; }

        public string Message { get; }

        /// <summary>The object the feedback zone opens for the finding (<see cref="ObjectId"/>).</summary>
        public Guid? ObjectUniqueId => ObjectId;

        /// <summary>The kind of the object; null when the finding names none.</summary>
        public ObjectType? ObjectType { get; set; }

        public string Subtype { get; set; }

        /// <summary>The objects above the object, the nearest first.</summary>
        public IList<Guid> ParentIds { get; set; }

        /// <summary>The kind of the source the finding comes from ("Script" for a script's).</summary>
        public string SourceObjectType { get; set; }

        /// <summary>What a script validation tells of the place in the script.</summary>
        public IDictionary<string, object> Metadata { get; set; }

        /// <summary>The section of the script the finding stands in.</summary>
        public int ScriptIndex { get; set; }
    }

    /// <summary>The findings of one object by the full name of their property; a property without findings gives null.</summary>
    public class ValidationModelCollection : Dictionary<string, IList<ValidationModel>>
    {
        public new IList<ValidationModel> this[string propertyFullName] =>
            propertyFullName != null && TryGetValue(propertyFullName, out var models) ? models : null;
    }

    /// <summary>The findings of several objects by the object's unique id.</summary>
    public class ObjectValidationModelCollection : Dictionary<Guid, ValidationModelCollection>
    {
    }

    /// <summary>The validation findings of the open stores, for the views that show them.</summary>
    public interface IValidationDataProviderService
    {
        Task<ValidationModelCollection> GetValidationDataByObjectIdAsync(Guid objectId, StoreInfo storeInfo);

        Task<ObjectValidationModelCollection> GetValidationDataByObjectIdsAsync(IList<Guid> objectIds, StoreInfo storeInfo);

        /// <summary>How many findings there are of each level.</summary>
        Task<IDictionary<ErrorLevel, int>> GetCountsByErrorTypeAsync(CancellationToken cancellationToken);

        /// <summary>How many findings of <paramref name="storeInfo"/> meet <paramref name="predicate"/>.</summary>
        Task<int> GetCountAsync(Func<ValidationModel, bool> predicate, StoreInfo storeInfo, CancellationToken cancellationToken = default);
    }

    /// <summary>Published when the validation findings changed; <see cref="IsInLineValidation"/> while the user still types.</summary>
    public class ValidationDataChangeEventArgs
    {
        public bool IsInLineValidation { get; set; }
    }

    /// <summary>
    /// The validation findings of the open project's objects, as the validations report them: each report replaces
    /// the findings of the objects it names and is published as <see cref="ValidationDataChangeEventArgs"/>.
    /// </summary>
    public class ValidationDataProviderService : IValidationDataProviderService, IPagedDataProviderService
    {
        private readonly Dictionary<(StoreInfo, Guid), ValidationModelCollection> _findings = new Dictionary<(StoreInfo, Guid), ValidationModelCollection>();
        private readonly IDomainServiceProvider _domainServiceProvider;

        public ValidationDataProviderService(IDomainServiceProvider domainServiceProvider)
        {
            _domainServiceProvider = domainServiceProvider ?? throw new ArgumentNullException(nameof(domainServiceProvider));
        }

        /// <summary>Replaces the findings of <paramref name="objectIds"/> in <paramref name="storeInfo"/> by <paramref name="validationModels"/>.</summary>
        public void SetValidationData(StoreInfo storeInfo, IList<Guid> objectIds, IEnumerable<ValidationModel> validationModels, bool isInLineValidation)
        {
            lock (_findings)
            {
                foreach (var objectId in objectIds)
                {
                    _findings.Remove((storeInfo, objectId));
                }

                foreach (var model in validationModels)
                {
                    if (!_findings.TryGetValue((storeInfo, model.ObjectId), out var models))
                    {
                        _findings[(storeInfo, model.ObjectId)] = models = new ValidationModelCollection();
                    }

                    if (!models.TryGetValue(model.PropertyFullName, out var propertyModels))
                    {
                        models.Add(model.PropertyFullName, propertyModels = new List<ValidationModel>());
                    }

                    propertyModels.Add(model);
                }
            }

            _domainServiceProvider.GetService<IEventManager>()?.Publish(new ValidationDataChangeEventArgs { IsInLineValidation = isInLineValidation });
        }

        public Task<ValidationModelCollection> GetValidationDataByObjectIdAsync(Guid objectId, StoreInfo storeInfo)
        {
            lock (_findings)
            {
                return Task.FromResult(_findings.TryGetValue((storeInfo, objectId), out var models) ? models : new ValidationModelCollection());
            }
        }

        public Task<ObjectValidationModelCollection> GetValidationDataByObjectIdsAsync(IList<Guid> objectIds, StoreInfo storeInfo)
        {
            var result = new ObjectValidationModelCollection();
            lock (_findings)
            {
                foreach (var objectId in objectIds.Distinct())
                {
                    if (_findings.TryGetValue((storeInfo, objectId), out var models))
                    {
                        result.Add(objectId, models);
                    }
                }
            }

            return Task.FromResult(result);
        }

        public Task<IDictionary<ErrorLevel, int>> GetCountsByErrorTypeAsync(CancellationToken cancellationToken) =>
            Task.FromResult<IDictionary<ErrorLevel, int>>(AllFindings().GroupBy(m => m.ErrorLevel).ToDictionary(g => g.Key, g => g.Count()));

        public Task<int> GetCountAsync(PageFilters filters, CancellationToken cancellationToken = default) =>
            Task.FromResult(AllFindings().Count(m => Matches(m, filters)));

        public Task<IList> GetItemsAsync(PageRequest pageRequest, CancellationToken cancellationToken = default)
        {
            var rows = AllFindings().Where(m => Matches(m, pageRequest.Filters)).Skip(pageRequest.Offset);
            return Task.FromResult<IList>((pageRequest.PageSize < 0 ? rows : rows.Take(pageRequest.PageSize)).ToList());
        }

        public Task<int> GetCountAsync(Func<ValidationModel, bool> predicate, StoreInfo storeInfo, CancellationToken cancellationToken = default)
        {
            lock (_findings)
            {
                return Task.FromResult(_findings.Where(f => Equals(f.Key.Item1, storeInfo)).SelectMany(f => f.Value.Values.SelectMany(m => m)).Count(predicate));
            }
        }

        /// <summary>Every finding, the errors first.</summary>
        private List<ValidationModel> AllFindings()
        {
            lock (_findings)
            {
                return _findings.Values.SelectMany(models => models.Values.SelectMany(m => m)).OrderByDescending(m => m.ErrorLevel == ErrorLevel.Error).ToList();
            }
        }

        /// <summary>The search text looks in the message; an "ErrorLevel" filter names the levels by number; other filters go by the property.</summary>
        private static bool Matches(ValidationModel model, PageFilters filters)
        {
            if (filters == null)
            {
                return true;
            }

            if (!string.IsNullOrEmpty(filters.SearchText)
                && !(model.Message ?? string.Empty).MatchesWildCharFilter(filters.UseWildCharSearchByDefault ? filters.SearchText.ToWildCharFilterString() : filters.SearchText))
            {
                return false;
            }

            var levels = filters.Where(f => f.PropertyName == nameof(ValidationModel.ErrorLevel)).ToList();
            return levels.All(f => f.Values.Any(v => Convert.ToInt32(v, CultureInfo.InvariantCulture) == (int)model.ErrorLevel))
                && PagingExtensions.Matches(model, new PageFilters(filters.Except(levels)) { SearchText = null });
        }
    }
}
