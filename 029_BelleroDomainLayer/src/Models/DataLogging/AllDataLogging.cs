/*
 * Holds the project-wide data logging settings and exposes typed views over a property collection,
 * falling back to fixed defaults when a setting is absent. Saving writes the type, the name and
 * each property's own save dictionary. Validation sends the name through the name validator, and
 * any other dotted property path through the logging validators together with the target service.
 * SetProperties must be called to subscribe to property changes; Dispose removes that
 * subscription. Each change is re-raised under its actual property name, and data changes are also
 * published as a logging-service event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Services.DataLogging;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Events;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Bellero.SharedInterfaces.Extensions;

namespace Bellero.DomainLayer.Models.DataLogging
{
	internal class AllDataLogging : DataModel, IAllDataLogging
	{
		/// <summary>
		/// Both constructors switch NameSupported off; the second also hands default properties to
		/// the base.
		/// </summary>
		public AllDataLogging(IScriptAccessService scriptService, IEventPublisher publisher)
			: base(scriptService, publisher) => NameSupported = false;

		public AllDataLogging(IEnumerable<IProperty> defaults, IScriptAccessService scriptService,
			IEventPublisher publisher) : base(defaults, scriptService, publisher) => NameSupported = false;

		/// <summary>
		/// Returns MemoryOnly when no "DataLocation" property exists; a stored value of another
		/// type makes the unboxing cast throw.
		/// </summary>
		public DataLocation DataLocation
		{
			get
			{
				if (Properties.GetProperty("DataLocation") != null) return (DataLocation) Properties["DataLocation"];

				return DataLocation.MemoryOnly;
			}
		}

		public bool Encryption
		{
			get
			{
				if (Properties.GetProperty("EncryptDatabase") != null)
					return (bool) Properties["EncryptDatabase"];

				return false;
			}
		}

		/// <summary>
		/// There is only one instance per project, so the index is fixed at 0, giving
		/// "ProjectDataLogging_0"; this matches the 0 used in CreateFeedbackItem.
		/// </summary>
		public override string FeedbackItemIdentifier =>
			string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}_{1}",
				FeedbackItemType.ProjectDataLogging, 0);

		public override FeedbackItemType FeedbackItemType => FeedbackItemType.ProjectDataLogging;

		public int Id { get; set; }

		public WhenExceedLimit WhenExceedLimit
		{
			get
			{
				if (Properties.GetProperty("WhenExceedLimit") != null) return (WhenExceedLimit) Properties["WhenExceedLimit"];

				return WhenExceedLimit.OverwriteOldData;
			}
		}

		/// <summary>
		/// Reads and writes raw property values by key, with no type conversion.
		/// </summary>
		public object this[string key]
		{
			get => Properties[key];
			set => Properties[key] = value;
		}

		/// <summary>
		/// Properties are written as a list of their own save dictionaries, in collection order.
		/// </summary>
		public override IDictionary<string, object> GetSaveDictionary()
		{
			var propList = new List<object>();
			IDictionary<string, object> saveDictionary = new Dictionary<string, object>();

			saveDictionary["Type"] = Type;
			saveDictionary["Name"] = Name;

			foreach (var prop in Properties) propList.Add(prop.GetSaveDictionary());

			saveDictionary.Add("Properties", propList);
			return saveDictionary;
		}

		public override IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>
		>> GetValidationFunction() => LoggingGroupValidators.GetAllLoggingValidationFunctions();

		/// <summary>
		/// The subscription made here is removed in Dispose.
		/// </summary>
		public override void SetProperties(IPropertyCollection props)
		{
			Properties.Defaults = props;
			if (Properties != null)
				Properties.PropertyChanged += Properties_PropertyChanged;
		}

		protected override IFeedbackItem CreateFeedbackItem(string propertyName,
			ErrorIdentifier errorIdentifier) => new LoggingGroupFeedbackItem(errorIdentifier, 0, propertyName);

		protected override void Dispose(bool disposing)
		{
			if (Properties != null)
				Properties.PropertyChanged -= Properties_PropertyChanged;

			base.Dispose(disposing);
		}

		/// <summary>
		/// The logging-service event is published before the base notification runs.
		/// </summary>
		protected override void RaiseDataChanged(string propertyName)
		{
			EventPublisher?.Publish(new LoggingServiceDataChangedArgs());
			base.RaiseDataChanged(propertyName);
		}

		protected override void UpdatePropertyErrors(IPropertyObject propertyObject,
			List<IFeedbackItem> errs, IProperty validateProperty, IDictionary<string, object> parameter)
		{
			if (validateProperty != null)
			{
				// Add throws on a duplicate key, so callers must not already supply
				// "TargetService".
				parameter.Add("TargetService", TargetService);
				var errors = Validate(propertyObject, validateProperty, parameter);
				// A null result means there are no errors to report.
				if (errors == null) return;
				errors.ForEach(error => errs.Add(CreateFeedbackItem(validateProperty.GetFullName(), error)));
			}
		}

		/// <summary>
		/// Splits a dotted name into a path, so "A.B" looks up ["A","B"]. An unknown path yields no
		/// errors, an empty name throws, and SkipValidation runs in every non-throwing case.
		/// </summary>
		protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
		{
			if (string.IsNullOrEmpty(propertyName))
				throw new ArgumentNullException(nameof(propertyName));

			var errs = new List<IFeedbackItem>();

			if (string.Equals(propertyName, nameof(Name), StringComparison.Ordinal))
			{
				errs.AddRange(ValidationHelper.ValidateName(ValidateNameFunc, Name, x => CreateFeedbackItem(propertyName, x)));
			}
			else
			{
				var property = Properties?.GetProperty(propertyName.Split('.'));
				if (property != null)
					UpdatePropertyErrors(this, errs, property, new Dictionary<string, object>
					{
						{"AllDataLogging", this},
						{"Properties", Properties},
						{"PropertyName", propertyName}
					});
			}

			SkipValidation(propertyName);
			return errs;
		}

		private void Properties_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var args = e as PropertyChangedWithNameEventArgs;
			// Prefers the actual name carried by the extended event args and falls back to the
			// plain PropertyName.
			var name = args == null ? e.PropertyName : args.ActualPropertyName;
			OnPropertyChanged(name);
		}
	}
}
