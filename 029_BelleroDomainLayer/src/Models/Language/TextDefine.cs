/*
 * Represents one region's text within a language text entry and validates its properties through
 * the language validation functions. RaiseDataChanged publishes a LanguageServiceDataChangedArgs
 * through the service locator. ErrorsChanged is re-raised as "Errors" and "HasErrors" changes so
 * that error bindings refresh. Validation reads a property by reflection and runs the
 * LanguageValidator function registered under its name. Each error is wrapped in a
 * LanguageTextFeedbackItem keyed by RegionId and TextId, which is also what GetExistingErrors
 * matches when it looks up stored items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Reflection;
using Bellero.DomainLayer.Interface.Models.Language;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Interface.EventHandlers;

namespace Bellero.DomainLayer.Models.Language
{
    [Serializable]
    internal sealed class TextDefine : ModelBase, ITextDefine
    {
        private int _regionId;
        private string _text;
        private IEventPublisher publisher;
        internal TextDefine()
        {
            // This subscription is undone in Dispose.
            ErrorsChanged += TextDefine_ErrorsChanged;
        }

        public override string FeedbackItemIdentifier
        {
            get
            {
                // Joins the LanguageText feedback type, RegionId and TextId with underscores; for
                // example, region 3 and text 12 give an identifier ending in "_3_12".
                return string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}", FeedbackItemType.LanguageText, RegionId, TextId);
            }
        }

        private void TextDefine_ErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            OnPropertyChanged("Errors");
            OnPropertyChanged("HasErrors");
        }

        public IEnumerable Errors
        {
            get
            {
                // Only errors recorded for Text are exposed here.
                return GetErrors("Text");
            }
        }

        public IEventPublisher Publisher
        {
            set => publisher = value;
        }

        public int RegionId
        {
            get => _regionId;
            set => SetProperty(ref _regionId, value);
        }

        public string Text
        {
            get => _text;
            // Goes through the local SetPropertyValue, which compares with the default equality
            // comparer and raises the change only when the value is new.
            set => SetPropertyValue(ref _text, value);
        }

        /// <summary>
        /// A plain auto-property, so changing it raises no notification.
        /// </summary>
        public int TextId { get; set; }

        public override IEnumerable<IValidate> ValidateTargets
        {
            get
            {
                return new List<IValidate>();
            }
        }

        /// <summary>
        /// Resolved from the service locator on first use and cached in the field, unless one was
        /// already set through Publisher.
        /// </summary>
        protected override IEventPublisher EventPublisher => publisher ?? (publisher = DomainServiceLocator.Default.Resolve<IEventPublisher>());

        protected override bool CanSkipValidation(string propertyName)
        {
            return string.IsNullOrEmpty(propertyName);
        }

        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            return new LanguageTextFeedbackItem(errorIdentifier, RegionId, TextId, propertyName);
        }

        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            // Matches stored items on RegionId, TextId and property name. If there is no
            // TargetService, or it returns no collection, the whole chain is null and the base
            // lookup is used instead.
            return TargetService?.GetFeedbackItemsByType(FeedbackItemType.LanguageText)
                ?.OfType<LanguageTextFeedbackItem>()
                .Where(item => item.RegionID == RegionId && item.TextID == TextId && item.PropertyName == propertyName)
                ?? base.GetExistingErrors(propertyName);
        }

        protected override void RaiseDataChanged(string propertyName)
        {
            var publisher = DomainServiceLocator.Default.Resolve<IEventPublisher>();
            publisher?.Publish(new LanguageServiceDataChangedArgs());

            base.RaiseDataChanged(propertyName);
        }

        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            // Reflection finds a public property by name. An unknown name or a null value leaves
            // the list empty, and no validator runs.
            var property = GetType().GetProperty(propertyName);

            List<IFeedbackItem> errs = new List<IFeedbackItem>();
            if (property != null)
            {
                object value = property.GetValue(this);
                if (value != null)
                {
                    var parameter = new Dictionary<string, object>();
                    // The type's name string is passed as the property-object key, together with
                    // an empty parameter dictionary.
                    UpdatePropertyErrors(Convert.ToString(GetType(), CultureInfo.InvariantCulture), errs, propertyName, value, propertyName, parameter);
                }
            }

            this.SkipValidation(propertyName);
            return errs;
        }

        private bool SetPropertyValue<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        public void Dispose()
        {
            ErrorsChanged -= TextDefine_ErrorsChanged;
        }

        public override IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetValidationFunction()
        {
            return LanguageValidator.GetAllValidationFunctions();
        }

        protected override IValidator GetValidator(string propertyObject, string validateProperty)
        {
            Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> function;
            // Looks up the function by the validated property name alone; a missing function or a
            // missing Validator yields null.
            if (GetValidationFunction().TryGetValue(validateProperty, out function))
            {
                return Validator?.CreateValidator(function);
            }

            return null;
        }
    }
}
