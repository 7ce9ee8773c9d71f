namespace Bellero.Infrastructure.FeedbackMessages
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using Bellero.DomainLayer.Interface;
	using Bellero.DomainLayer.Interface.Models.Validations;
	using Bellero.DomainLayer.Interface.Services;
	using Bellero.Infrastructure.Constants;
	using Bellero.SharedInterfaces.Interfaces;
	using Bellero.Utilities;

	/// <summary>
	/// This class represents the base class for feedback messages
	/// </summary>
	public class FeedbackMessage : Caliburn.Micro.PropertyChangedBase, IEquatable<FeedbackMessage>
	{
		#region Fields

		/// <summary>
		/// Target service variable
		/// </summary>
		protected ITargetService TargetService;

		/// <summary>
		/// Message Type
		/// </summary>
		private ErrorLevels mMessageType;

		/// <summary>
		/// File Name that has the error
		/// </summary>
		private string mSource;

		/// <summary>
		/// string variable path
		/// </summary>
		private string path;

		/// <summary>
		/// string variable property
		/// </summary>
		private string property;

		/// <summary>
		/// string variable source type
		/// </summary>
		private string sourceType;

		/// <summary>
		/// int variable ID
		/// </summary>
		private int messageID;

		/// <summary>
		/// int object ID
		/// </summary>
		private int mobjectID;

		/// <summary>
		/// Feedback item
		/// </summary>
		private IFeedbackItem feedBackItem;

		/// <summary>
		/// Localization Factory for updating feedback messages
		/// </summary>
		private ILocalizationFactory localizationFactory;

		/// <summary>
		///  Defines Constant dictionary keys for ErrorMessage
		/// </summary>
		static FeedbackMessage()
		{
			// Only these three ERROR_CODE identifiers have built-in message keys. Description
			// looks up any item without its own ErrorMessageKey here and throws
			// KeyNotFoundException on anything else.
			TypesAndMessageKeys = new Dictionary<ErrorIdentifier, Tuple<ErrorLevels, string>>
			{
				// Types and their corresponding Message keys
				[new ErrorIdentifier(ErrorLevels.ERROR_CODE, 0)] = System.Tuple.Create(ErrorLevels.ERROR_CODE, "ERROR_OUTOFRANGE"),
				[new ErrorIdentifier(ErrorLevels.ERROR_CODE, 1)] = System.Tuple.Create(ErrorLevels.ERROR_CODE, "ERROR_STRINGLENGTHOVER"),
				[new ErrorIdentifier(ErrorLevels.ERROR_CODE, 2)] = System.Tuple.Create(ErrorLevels.ERROR_CODE, "ERROR_INVALIDCHARACTERS"),
			};

			// Be sure to update key and assembly if moved
			TypesAndSourceKeys = new Dictionary<ServiceType, string>()
			{
				{ ServiceType.SCREEN, Localization.ScreenDesignLocalizationAssembly + "TBL_TOOLBAR_LABEL_SCREEN" },
				{ ServiceType.LOCAL_VARIABLE, Localization.VariableLocalizationAssembly + "TXT_VARIABLE_VARIABLE" },
				{ ServiceType.NET_VARIABLE, Localization.VariableLocalizationAssembly + "TXT_VARIABLE_VARIABLE" },
				{ ServiceType.PROJECT, Localization.ScreenDesignLocalizationAssembly + "TARGET" },
				{ ServiceType.TARGET, Localization.ScreenDesignLocalizationAssembly + "TARGET" },
				{ ServiceType.LANGUAGE, Localization.LanguageLocalizationAssembly + "TBL_LANGUAGE_LABEL" },
				{ ServiceType.CONVERTER, Localization.ConverterLocalizationAssembly + "TXT_CONVERTERS_CONVERTER" },
				{ ServiceType.UNIVERSE, Localization.UserManagementLocalizationAssembly + "TXT_USERMANAGEMENT_UNIVERSE" },
				{ ServiceType.SCRIPT, Localization.ScreenDesignLocalizationAssembly + "BLOCKLY" },
				{ ServiceType.RECIPE, Localization.RecipeLocalizationAssembly + "TBL_TOOLBAR_LABEL_RECIPE" },
			{ ServiceType.SYMBOLIC_VARIABLE, Localization.VariableLocalizationAssembly + "SYMBOL_LINK" }
			};
		}
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="FeedbackMessage" /> class.
		/// </summary>
		/// <param name="feedbackItem">FeedBackItem Instance</param>
		/// <param name="source">Source name</param>
		/// <param name="service">Service name</param>
		/// <param name="_localizationFactory">localization Factory</param>
		/// <exception cref="ArgumentNullException">thrown if feedbackItem is null</exception>
		public FeedbackMessage(IFeedbackItem feedbackItem, string source, ITargetService service, ILocalizationFactory _localizationFactory)
		{
			if (feedbackItem == null)
			{
				// The reported parameter name is the property FeedbackItem, not the argument
				// feedbackItem.
				throw new ArgumentNullException(nameof(FeedbackItem));
			}

			this.feedBackItem = feedbackItem;
			this.Source = source;
			this.TargetService = service;
			this.localizationFactory = _localizationFactory;
			// MessageType comes from the item's identifier level, so Identifier must not be null.
			this.MessageType = FeedbackItem.Identifier.Level;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FeedbackMessage"/> class.
		/// </summary>
		/// <param name="feedbackItem">FeedBackItem instance parameter</param>
		/// <exception cref="ArgumentNullException">thrown if feedbackitem is null</exception>
		public FeedbackMessage(IFeedbackItem feedbackItem)
		{
			if (feedbackItem == null)
			{
				throw new ArgumentNullException(nameof(FeedbackItem));
			}

			// This overload leaves Source, TargetService, the localization factory and MessageType
			// unset, so Description with a custom key would fail on a null factory.
			this.feedBackItem = feedbackItem;

		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the Description of the Message   
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			[CoverageExclude]
			get
			{
				var errorMessage = "";
				// An item's own ErrorMessageKey wins. Without one, the identifier must be a key in
				// TypesAndMessageKeys.
				if (string.IsNullOrEmpty(FeedbackItem.Identifier.ErrorMessageKey))
				{
					var key = TypesAndMessageKeys[FeedbackItem.Identifier].Item2;
					errorMessage = WPFLocalizeExtension.Extensions.LocExtension.GetLocalizedValue<string>(Localization.FeedbackZoneLocalizationAssembly + key);
				}
				else
				{
					// The localized text is used as a format string with ErrorParameter as {0}.
					// Braces in the text that are not placeholders make String.Format throw.
					errorMessage = System.String.Format(CultureInfo.InvariantCulture, localizationFactory.GetLocalizedValue<string>(Localization.FeedbackZoneLocalizationAssembly + FeedbackItem.Identifier.ErrorMessageKey), FeedbackItem.Identifier.ErrorParameter);
				}

				return errorMessage;
			}
		}

		/// <summary>
		/// Gets or sets the MessageType of the Message
		/// </summary>
		/// <value>The type of the message.</value>
		public ErrorLevels MessageType
		{
			[CoverageExclude]
			get
			{
				return this.mMessageType;
			}

			[CoverageExclude]
			set
			{
				this.mMessageType = value;
				this.NotifyOfPropertyChange(() => this.MessageType);
			}
		}

		/// <summary>
		/// Gets or sets the Source Name (message parameter)
		/// </summary>
		/// <value>The source.</value>
		public string Source
		{
			[CoverageExclude]
			get
			{
				return this.mSource;
			}

			[CoverageExclude]
			set
			{
				this.mSource = value;
				this.NotifyOfPropertyChange(() => this.Source);
			}
		}

		/// <summary>
		/// Gets the Source Type
		/// </summary>
		/// <value>The type of the source.</value>
		public string SourceDisplayName
		{
			[CoverageExclude]
			get
			{
				// Discern Key from Failing Service
				string key = string.Empty;

				// Alarm
				if (FeedbackItem.Service == ServiceType.ALARM)
				{
					// The operation-log check comes first, so an item that is both kinds is
					// labelled as an operation log.
					if (FeedbackItem is OperationLogFeedbackItem)
					{
						key = Localization.AlarmLocalizationAssembly + "TXT_ALARM_OPERATIONLOG";
					}
					else if (FeedbackItem is AlarmFeedbackItem feedback)
					{
						// Discern Between Alarm and Group
						if (feedback.AlarmID > 0)
						{
							key = Localization.AlarmLocalizationAssembly + "BTN_ADDALARM_LABEL";
						}
						else
						{
							key = Localization.AlarmLocalizationAssembly + "BTN_ADDGROUP1_LABEL";
						}
					}
				}
				else if (FeedbackItem.Service == ServiceType.LOGGING) // Logging
				{
					// Discern Between LoggingRecord and Group
					if (FeedbackItem is LoggingRecordFeedbackItem)
					{
						key = Localization.DataLoggingLocalizationAssembly + "TXT_LOGGING_RECORD";
					}
					else
					{
						key = Localization.DataLoggingLocalizationAssembly + "BTN_ADD_LABEL";
					}
				}
				else // Any other that isn't ad hoc
				{
					// Services other than alarm and logging must appear in TypesAndSourceKeys, or
					// this indexer throws KeyNotFoundException.
					key = TypesAndSourceKeys[FeedbackItem.Service];
				}

				return WPFLocalizeExtension.Extensions.LocExtension.GetLocalizedValue<string>(key);
			}
		}

		/// <summary>
		/// Gets or sets the Path for the message
		/// </summary>
		/// <value>path is the path</value>
		public string Path
		{
			get
			{
				return this.path;
			}

			set
			{
				this.path = value;
				this.NotifyOfPropertyChange(() => this.Path);
			}
		}

		/// <summary>
		/// Gets or sets the property
		/// </summary>
		/// <value>string value of property</value>
		public string Property
		{
			get
			{
				return this.property;
			}

			set
			{
				this.property = value;
				this.NotifyOfPropertyChange(() => this.Property);
			}
		}

		/// <summary>
		/// Gets or sets the SourceType
		/// </summary>
		/// <value>The type of the source.</value>
		public string SourceType
		{
			get
			{
				return this.sourceType;
			}

			set
			{
				// Unlike the other setters, this one raises no change notification, so bindings
				// will not refresh.
				this.sourceType = value;
			}
		}

		/// <summary>
		/// Gets or sets the MessageID
		/// </summary>
		/// <value>The message identifier.</value>
		public int MessageID
		{
			get
			{
				return this.messageID;
			}

			set
			{
				this.messageID = value;
				this.NotifyOfPropertyChange(() => this.MessageID);
			}
		}

		/// <summary>
		/// Gets or sets the ObjectID
		/// </summary>
		/// <value>The object identifier.</value>
		public int ObjectID
		{
			get
			{
				return this.mobjectID;
			}

			set
			{
				// No change notification is raised here either.
				this.mobjectID = value;
			}
		}

		/// <summary>
		/// Gets the Feedback Item Property
		/// </summary>
		/// <value>The feedback item.</value>
		public IFeedbackItem FeedbackItem
		{
			get { return this.feedBackItem; }
		}

		/// <summary>
		/// Gets the Dictionary "TypesAndMessageKeys" 
		/// Defines Constant dictionary keys for ErrorMessage
		/// </summary>
		/// <value>The types and message keys.</value>
		protected static IDictionary<ErrorIdentifier, Tuple<ErrorLevels, string>> TypesAndMessageKeys { get; }

		/// <summary>
		/// Gets the type source keys dictionary
		/// </summary>
		/// <value>The types and source keys.</value>
		protected static IDictionary<ServiceType, string> TypesAndSourceKeys { get; }

		#endregion

		#region Methods

		/// <summary>
		/// Dispose method
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			 GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Equals method
		/// </summary>
		/// <param name="other">feedback message model instance</param>
		/// <returns>boolean</returns>
		public bool Equals(FeedbackMessage other)
		{
			if (other == null)
			{
				return false;
			}

			// Equality and the hash code both come from the wrapped item, so two messages for
			// equal items count as duplicates.
			return this.FeedbackItem.Equals(other.FeedbackItem);
		}

		/// <summary>
		/// GetHashCode
		/// </summary>
		/// <returns> hash code of message id</returns>
		public override int GetHashCode()
		{
			return FeedbackItem.GetHashCode();
		}

		/// <summary>
		/// updates on laungauge change
		/// </summary>
		public void UpdateOnLanguageChange()
		{
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// Dispose the object
		/// </summary>
		/// <param name="disposing">boolean accepts true</param>
		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Checks for value is Numeric.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns>bool</returns>
		public bool IsNumeric(string value)
		{
			// An empty string returns true. char.IsNumber also accepts non-ASCII digits and
			// numeric symbols such as fractions, and a null value throws.
			return value.All(char.IsNumber);
		}

		#endregion
	}
}
