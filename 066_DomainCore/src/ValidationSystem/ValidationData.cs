using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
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
    public class ValidationDataProviderService : IValidationDataProviderService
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
    }
}
