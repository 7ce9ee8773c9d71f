/*
 * Holds one row of the feedback list: a validation item wrapped with its source, path, property
 * and level, and raises change notifications for the view. Derived messages call the four-argument
 * constructor, then fill Path and Property from the item. Description and SourceDisplayName are
 * worked out each time they are read, by turning the item's identifier and service into
 * localization keys. Equality and hashing are based only on the wrapped item, so two messages for
 * equal items count as the same message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Caliburn.Micro;
using Bellero.Utilities;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Interfaces;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.FeedbackZone.ViewModels
{
    public class FeedbackMessage : PropertyChangedBase, IEquatable<FeedbackMessage>
    {
        private ErrorLevels mMessageType;

        private string mSource;

        private string path;

        private string property;

        private string sourceType;

        private readonly ILocalizationFactory localizationFactory;

        protected ITargetService TargetService;
        private int messageID;
        private int mobjectID;

        private IFeedbackItem feedBackItem;

        /// <summary>
        /// Fills the two static lookup tables once, before the first message is created. All
        /// derived types share these tables.
        /// </summary>
        static FeedbackMessage()
        {
            // Maps an error identifier (level and number) to a message key. Description reads this
            // table only when the item carries no message key of its own. Item1 repeats the level,
            // and Description does not read it.
            TypesAndMessageKeys = new Dictionary<ErrorIdentifier, Tuple<ErrorLevels, string>>
            {
                {new ErrorIdentifier(ErrorLevels.ERROR, 0), Tuple.Create(ErrorLevels.ERROR, "ERROR_OUTOFRANGE")},
                {new ErrorIdentifier(ErrorLevels.ERROR, 1), Tuple.Create(ErrorLevels.ERROR, "ERROR_STRINGLENGTHOVER")},
                {new ErrorIdentifier(ErrorLevels.ERROR, 2), Tuple.Create(ErrorLevels.ERROR, "ERROR_INVALIDCHARACTERS")}
            };

            // Maps each service to the localization key of its display name. ALARM and DATALOGGING
            // are not listed here because SourceDisplayName handles them separately. Any other
            // service that is missing here makes SourceDisplayName throw KeyNotFoundException.
            TypesAndSourceKeys = new Dictionary<ServiceType, string>
            {
                { ServiceType.SCREEN, Constants.Localization.ScreenDesignLocalizationAssembly +"TBL_TOOLBAR_LABEL_SCREEN"},
                { ServiceType.TAG, Constants.Localization.VariableLocalizationAssembly +"TXT_VARIABLE_VARIABLE"},
                { ServiceType.VARIABLE, Constants.Localization.VariableLocalizationAssembly +"TXT_VARIABLE_VARIABLE"},
                { ServiceType.SCREENDESIGN, Constants.Localization.ScreenDesignLocalizationAssembly +"TARGET"},
                { ServiceType.MAINNAVIGATION, Constants.Localization.ScreenDesignLocalizationAssembly +"TARGET"},
                { ServiceType.LANGUAGE, Constants.Localization.LanguageLocalizationAssembly +"TBL_LANGUAGE_LABEL"},
                { ServiceType.CONVERTER, Constants.Localization.ConverterLocalizationAssembly + "TXT_CONVERTERS_CONVERTER"},
                { ServiceType.USERMANAGEMENT, Constants.Localization.UserManagementLocalizationAssembly + "TXT_USERMANAGEMENT_UNIVERSE"},
                { ServiceType.BLOCK, Constants.Localization.ScreenDesignLocalizationAssembly + "BLOCKLY"},
                { ServiceType.RECIPE, Constants.Localization.RecipeLocalizationAssembly + "TBL_TOOLBAR_LABEL_RECIPE"},
                { ServiceType.SCREENSYMBOL, Constants.Localization.VariableLocalizationAssembly + "SYMBOL_LINK"}
            };
        }

        /// <summary>
        /// Rejects a null item before storing anything. MessageType is copied from the item's
        /// identifier level when the message is created and is not updated afterwards.
        /// </summary>
        public FeedbackMessage(IFeedbackItem feedbackItem, string source, ITargetService service, ILocalizationFactory _localizationFactory)
        {
            if (feedbackItem == null)
            {
                throw new ArgumentNullException("FeedbackItem");
            }

            feedBackItem = feedbackItem;
            Source = source;
            TargetService = service;
            localizationFactory = _localizationFactory;
            MessageType = FeedbackItem.Identifier.Level;
        }

        /// <summary>
        /// Stores only the item. Source, TargetService and the localization factory stay null, and
        /// MessageType keeps its default value.
        /// </summary>
        public FeedbackMessage(IFeedbackItem feedbackItem)
        {
            if (feedbackItem == null)
            {
                throw new ArgumentNullException("FeedbackItem");
            }

            feedBackItem = feedbackItem;
        }

        public string Description
        {
            [CoverageExcludeAttribute]
            get
            {
                var description = "";
                // An identifier with no message key of its own falls back to the static table, and
                // one that is in neither place throws KeyNotFoundException.
                if (String.IsNullOrEmpty(FeedbackItem.Identifier.ErrorMessageKey))
                {
                    var LanguageKey = TypesAndMessageKeys[FeedbackItem.Identifier].Item2;
                    description = LocExtension.GetLocalizedValue<string>(Constants.Localization.FeedbackZoneLocalizationAssembly + LanguageKey);
                }
                else
                {
                    // The item's key is localized through the injected factory and then formatted
                    // with ErrorParameter using the invariant culture. For example, the text "Max
                    // {0}" with the parameter 10 gives "Max 10".
                    description = String.Format(CultureInfo.InvariantCulture, localizationFactory.GetLocalizedValue<string>(Constants.Localization.FeedbackZoneLocalizationAssembly + FeedbackItem.Identifier.ErrorMessageKey), FeedbackItem.Identifier.ErrorParameter);
                }

                return description;
            }
        }

        protected static IDictionary<ErrorIdentifier, Tuple<ErrorLevels, string>> TypesAndMessageKeys { get; }

        protected static IDictionary<ServiceType, string> TypesAndSourceKeys { get; }

        public ErrorLevels MessageType
        {
            [CoverageExcludeAttribute]
            get
            {
                return mMessageType;
            }

            [CoverageExcludeAttribute]
            set
            {
                mMessageType = value;

                NotifyOfPropertyChange(() => MessageType);
            }
        }

        /// <summary>
        /// Alarm and data-logging items choose their key by the item's concrete type: operation-log
        /// items and logging records each get their own label. Every other service is looked up in
        /// TypesAndSourceKeys.
        /// </summary>
        public string SourceDisplayName
        {
            [CoverageExcludeAttribute]
            get
            {
                string languageKey = string.Empty;

                if (FeedbackItem.Service == ServiceType.ALARM)
                {
                    if(FeedbackItem is OperationLogFeedbackItem)
                    {
                        languageKey = Constants.Localization.AlarmLocalizationAssembly + "TXT_ALARM_OPERATIONLOG";
                    }
                    else
                    {
                        languageKey = Constants.Localization.AlarmLocalizationAssembly + "ALARM";
                    }
                }
                else if (FeedbackItem.Service == ServiceType.DATALOGGING)
                {
                    if (FeedbackItem is LoggingRecordFeedbackItem)
                    {
                        languageKey = Constants.Localization.DataLoggingLocalizationAssembly + "TXT_LOGGING_RECORD";
                    }
                    else
                    {
                        languageKey = Constants.Localization.DataLoggingLocalizationAssembly + "BTN_ADD_LABEL";
                    }
                }
                else
                {
                    languageKey = TypesAndSourceKeys[FeedbackItem.Service];
                }

                return LocExtension.GetLocalizedValue<string>(languageKey);
            }
        }

        public string Source
        {
            [CoverageExcludeAttribute]
            get
            {
                return mSource;
            }

            [CoverageExcludeAttribute]
            set
            {
                mSource = value;

                NotifyOfPropertyChange(() => Source);
            }
        }

        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
                NotifyOfPropertyChange(() => Path);
            }
        }

        public string Property
        {
            get
            {
                return property;
            }
            set
            {
                property = value;
                NotifyOfPropertyChange(() => Property);
            }
        }

        /// <summary>
        /// Unlike the neighbouring properties, SourceType and ObjectID do not raise change
        /// notifications, so bound views are not updated when these values change.
        /// </summary>
        public string SourceType
        {
            get
            {
                return sourceType;
            }
            set
            {
                sourceType = value;
            }
        }

        public int MessageID
        {
            get
            {
                return messageID;
            }
            set
            {
                messageID = value;
                NotifyOfPropertyChange(() => MessageID);
            }
        }

        public int ObjectID
        {
            get
            {
                return mobjectID;
            }
            set
            {
                mobjectID = value;
            }
        }
        public IFeedbackItem FeedbackItem
        {
            get { return feedBackItem; }
        }

        /// <summary>
        /// Calls the virtual overload with true so derived types can release their own resources
        /// there, then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Has no body, so calling it does nothing.
        /// </summary>
        public void UpdateOnLanguageChange()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// A null argument is not equal. Otherwise the result is the wrapped items' own Equals, so
        /// two separate messages that wrap equal items compare as equal.
        /// </summary>
        public bool Equals(FeedbackMessage other)
        {
            if (Object.ReferenceEquals(other, null))
            {
                return false;
            }

            if (!Object.ReferenceEquals(other.FeedbackItem, null) && Object.ReferenceEquals(FeedbackItem, null))
            {
                return false;
            }

            if (Object.ReferenceEquals(other.FeedbackItem, null) && !Object.ReferenceEquals(FeedbackItem, null))
            {
                return false;
            }

            if (Object.ReferenceEquals(other.FeedbackItem, null) && Object.ReferenceEquals(FeedbackItem, null))
            {
                return true;
            }

            return FeedbackItem.Equals(other.FeedbackItem);
        }

        /// <summary>
        /// Uses the same item as Equals, so equal messages give equal hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            return FeedbackItem.GetHashCode();
        }
    }
}
