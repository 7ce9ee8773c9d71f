namespace Bellero.DomainLayer.Models.Variable
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.EventHandlers;
    using Bellero.DomainLayer.Interface.Models;
    using Bellero.DomainLayer.Interface.Models.Binding;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.DomainLayer.Interfaces.Variable;
    using Bellero.DomainLayer.Services;
    using Bellero.DomainLayer.Services.Variable;
    using Bellero.ScriptServices.Interfaces;
    using Bellero.SharedInterfaces.Interfaces;
    using static Bellero.SharedInterfaces.Extensions.PropertyCollectionExtensions;

    using IFeedbackItem = Bellero.DomainLayer.Interface.Models.Validations.IFeedbackItem;
    using VariableFeedbackItem = Bellero.DomainLayer.Interface.Models.Validations.VariableFeedbackItem;

    #endregion

    /// <summary>
    /// A folder of project variables that validates its name, raises rename events, maps its symbol
    /// folder id to an index range and saves itself and its children as nested dictionaries.
    /// </summary>
    [Serializable]
    internal class VariableFolder : DataModel, IVariableFolderInternal
    {
        #region Constants

        private const int ConstOne = 1;

        /// <summary>
        /// Static and reassigned by every constructor call, so all folders share the validator
        /// fetched by the most recently created folder.
        /// </summary>
        private static Func<string, IEnumerable<ErrorIdentifier>> validateName;

        #endregion

        #region Fields

        private string _fileName;

        private bool _isEncrypted;

        private bool _isSymbolFolderId;

        private string _name;

        private int _parentId;

        private string _sourceName;

        private int _symbolFolderId;

        private bool isValidName = true;

        private int id;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="VariableFolder" /> class.
        /// </summary>
        /// <param name="publisher">The publisher.</param>
        /// <param name="scriptService">The script service.</param>
        public VariableFolder(IScriptAccessService scriptService, IEventPublisher publisher)
            : base(scriptService, publisher)
        {
            // The validator comes from the script accessor by name on each construction, which
            // also replaces it for every existing folder.
            validateName = ValidationHelper.GetValidateNameFunc(scriptAccessor, "GetValidateNameFunctionOfDevice");
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the end index of the symbols stored in a SymbolFolder
        /// </summary>
        public int EndIndex
        {
            get
            {
                // Last index of the block, inclusive. With a maximum of 1000, folder 0 ends at
                // 1000 and folder 2 ends at 3000. Large ids can overflow int without an error.
                return (this.SymbolFolderId + 1) * this.FolderIdMaximum;
            }
        }

        /// <summary>
        ///     Gets the feedback item identifier.
        /// </summary>
        /// <value>
        ///     The feedback item identifier.
        /// </value>
        public override string FeedbackItemIdentifier
        {
            get
            {
                // The identifier joins the VariableFolder type name and the ID, so it stays
                // distinct from variable feedback even though FeedbackItemType reports Variable.
                return string.Format(CultureInfo.InvariantCulture, "{0}_{1}", FeedbackItemType.VariableFolder, this.ID);
            }
        }

        /// <summary>
        ///     Gets the type of the feedback item.
        /// </summary>
        /// <value>
        ///     The type of the feedback item.
        /// </value>
        public override FeedbackItemType FeedbackItemType
        {
            get
            {
                return FeedbackItemType.Variable;
            }
        }

        /// <summary>
        ///     Gets or sets the name of the file.
        /// </summary>
        /// <value>
        ///     The name of the file.
        /// </value>
        public string FileName
        {
            get
            {
                return this._fileName;
            }

            set
            {
                this.SetProperty(ref this._fileName, value);
            }
        }

        /// <summary>
        ///     Gets or sets the identifier.
        /// </summary>
        /// <value>
        ///     The identifier.
        /// </value>
        public int ID
        {
            get
            {
                return this.id;
            }

            set
            {
                this.SetProperty(ref this.id, value);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this folder is encrypted or not
        /// </summary>
        public bool IsEncrypted
        {
            get
            {
                return this._isEncrypted;
            }

            set
            {
                this.SetProperty(ref this._isEncrypted, value);
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether we are symbol variable folder
        /// </summary>
        public bool IsSymbolFolder
        {
            get
            {
                return this._isSymbolFolderId;
            }

            set
            {
                this.SetProperty(ref this._isSymbolFolderId, value);
            }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is valid name.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is valid name; otherwise, <c>false</c>.
        /// </value>
        public override bool IsValidName
        {
            get
            {
                return this.isValidName;
            }

            set
            {
                this.isValidName = value;
            }
        }

        /// <summary>
        ///     Gets or sets the model identifier.
        /// </summary>
        /// <value>
        ///     The model identifier.
        /// </value>
        public override int ModelId
        {
            get
            {
                return this.id;
            }
        }

        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        /// <value>
        ///     The name.
        /// </value>
        public override string Name
        {
            get
            {
                return this._name;
            }

            set
            {
                var oldName = _name;
                // Captured before SetProperty changes _name. Rename events fire only for a real
                // change between two non-null names, so the first assignment and clearing to null
                // stay silent.
                bool isUpdated = _name != null && value != null && _name != value;
                // SetProperty comes first so the events are raised only after the new value is
                // stored and the base class has accepted the change.
                if (this.SetProperty(ref this._name, value) && isUpdated)
                {
                    this.RaiseNameChangedEvents(oldName, value);
                }
            }
        }

        /// <summary>
        ///     Gets or sets the parent identifier.
        /// </summary>
        /// <value>
        ///     The parent identifier.
        /// </value>
        public int ParentId
        {
            get
            {
                return this._parentId;
            }

            set
            {
                this.SetProperty(ref this._parentId, value);
            }
        }

        /// <summary>
        ///     Gets or sets the name of the source.
        /// </summary>
        /// <value>
        ///     The name of the source.
        /// </value>
        public string SourceName
        {
            get
            {
                return this._sourceName;
            }

            set
            {
                this.SetProperty(ref this._sourceName, value);
            }
        }

        /// <summary>
        ///     Gets the start index of the symbols stored in a SymbolFolder
        /// </summary>
        public int StartIndex
        {
            get
            {
                // First index of the block, so each folder owns FolderIdMaximum indices that do
                // not overlap the next one. With a maximum of 1000, folder 0 starts at 1 and
                // folder 2 starts at 2001.
                return this.SymbolFolderId * this.FolderIdMaximum + ConstOne;
            }
        }

        /// <summary>
        ///     Gets or sets the symbol folder identifier.
        /// </summary>
        /// <value>
        ///     The symbol folder identifier.
        /// </value>
        public int SymbolFolderId
        {
            get
            {
                return this._symbolFolderId;
            }

            set
            {
                this.SetProperty(ref this._symbolFolderId, value);
            }
        }

        #endregion

        #region Properties

        private int FolderIdMaximum
        {
            get
            {
                // Looked up on every read, so StartIndex and EndIndex always follow the current
                // limit.
                return VariableHelper.GetMaxFolderLimit();
            }
        }

        #endregion

        // ReSharper disable MemberTypeMembersFormatting

        #region Public Methods and Operators

        private void RaiseNameChangedEvents(string oldName, string newName)
        {
            // Local subscribers are notified before the service-located publisher. With no
            // publisher registered, the published events are skipped quietly.
            this.OnNameChanged(oldName, newName);

            var eventPublisher = DomainServiceLocator.Default.Resolve<IEventPublisher>();

            eventPublisher?.Publish(new VariableFolderRenamedEvent(this, oldName));
            
            eventPublisher?.Publish(new VariableFolderChangedArgs());
        }

        /// <summary>
        ///     Gets the save dictionary.
        /// </summary>
        /// <returns></returns>
        public override IDictionary<string, object> GetSaveDictionary()
        {
            // The keys here are the persisted format. Renaming one breaks loading of saved data.
            var saveDictionary = new Dictionary<string, object>();
            saveDictionary["Name"] = this.Name;
            saveDictionary["ID"] = this.ID;
            saveDictionary["ParentId"] = this.ParentId;
            saveDictionary["IsEncrypted"] = this.IsEncrypted;
            saveDictionary["IsSymbolFolder"] = this.IsSymbolFolder;
            saveDictionary["SymbolFolderId"] = this.SymbolFolderId;
            var pCollection = new List<object>();
            if (this.Properties != null)
            {
                // Properties with a null value are left out. Every property and child must
                // implement IDictionarySerializer, or the cast throws.
                foreach (IProperty property in this.Properties.Where(x => x.Value != null))
                {
                    pCollection.Add(property.GetSaveDictionary());
                }
            }

            // Properties is always written, as an empty list if there are none, while Children is
            // written only when at least one child exists.
            saveDictionary.Add("Properties", pCollection);

            if (this.PropertyObjects != null && this.PropertyObjects.Count > 0)
            {
                var hCollection = new List<object>();

                foreach (IPropertyObject h in this.PropertyObjects)
                {
                    hCollection.Add(h.GetSaveDictionary());
                }

                saveDictionary.Add("Children", hCollection);
            }

            return saveDictionary;
        }

        /// <summary>
        ///     Sets the name.
        /// </summary>
        /// <param name="folderName">
        ///     Name of the folder.
        /// </param>
        public void SetNameSkipValidation(string folderName)
        {
            // This bypasses SetProperty, so there is no validation and no property-change
            // notification. It only renames a folder that already has a non-empty name, to a
            // different non-empty name, and ignores everything else.
            var oldName = _name;
            if (!string.IsNullOrEmpty(this._name) && !string.IsNullOrEmpty(folderName) && this._name != folderName)
            {
                this._name = folderName;
                this.RaiseNameChangedEvents(oldName, folderName);
            }
        }

        /// <summary>
        /// Sets the name with validation.
        /// </summary>
        /// <param name="folderName">Name of the folder.</param>
        public void SetNameWithValidation(string folderName)
        {
            this.Name = folderName;
            var feedbackErrors = ValidationHelper.ValidateName(validateName, this.Name, x => this.CreateFeedbackItem("Name", x));
            // Materialized once so the feedback sequence is not enumerated twice.
            var feedbackItems = feedbackErrors as IFeedbackItem[] ?? feedbackErrors.ToArray();
            if (feedbackItems.Any())
            {
                // The flag is true only when every item is Ok. With no feedback items at all, the
                // previous value is kept.
                this.isValidName = !feedbackItems.Any(x => x.Identifier.Level != ErrorLevels.NoError);
            }
        }

        // ReSharper restore MemberTypeMembersFormatting

        #endregion

        #region Methods

        /// <summary>
        ///     Creates the feedback item.
        /// </summary>
        /// <param name="propertyName">
        ///     Name of the property.
        /// </param>
        /// <param name="errorIdentifier">
        ///     The error identifier.
        /// </param>
        /// <returns>
        ///     </returns>
        // ReSharper disable once MemberTypeMembersFormatting
        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            return new VariableFeedbackItem(errorIdentifier, this.ID, 0, propertyName);
        }

        /// <summary>
        ///     Gets the existing errors.
        /// </summary>
        /// <param name="propertyName">
        ///     Name of the property.
        /// </param>
        /// <returns>
        ///     </returns>
        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            // Folders that have not yet been given a positive ID return null here, not an empty
            // list.
            if (this.ID <= 0)
            {
                return null;
            }

            // Only folder-level items are matched: the same folder ID, variable ID 0 and the same
            // property name. A missing target service gives an empty list.
            return
                this.TargetService?.FeedbackItems
                ?.OfType<VariableFeedbackItem>()
                ?.Where(item =>
                item.FolderID == this.ID &&
                item.VariableID == 0 &&
                item.PropertyName == propertyName)?.ToList<IFeedbackItem>() ?? new List<IFeedbackItem>();
        }

        /// <summary>
        ///     Validates the property.
        /// </summary>
        /// <param name="propertyName">
        ///     Name of the property.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     propertyName
        /// </exception>
        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                // An empty name is rejected too, since Split and the property lookup need a real
                // name.
                throw new ArgumentNullException(nameof(propertyName));
            }

            var allFeedbackItems = new List<IFeedbackItem>();
            if (string.Equals(propertyName, "Name", StringComparison.Ordinal))
            {
                allFeedbackItems.AddRange(ValidationHelper.ValidateName(validateName, this.Name, x => this.CreateFeedbackItem(propertyName, x)));
                if (allFeedbackItems.Any())
                {
                    // The same rule as in SetNameWithValidation, kept consistent between the two
                    // paths.
                    isValidName = !allFeedbackItems.Any(x => x.Identifier.Level != ErrorLevels.NoError);
                }
            }

            // Dotted names such as "A.B" are split and resolved as a nested property path.
            var propertyValue = this.Properties?.GetProperty(propertyName.Split('.'));
            if (propertyValue != null)
            {
                if (
                    propertyValue.Value is IBinding
                )
                {
                    // For bound values, stored errors replace the collected list, including any
                    // name feedback. If there is no entry for the name, the out parameter sets the
                    // list to null.
                    errors.TryGetValue(propertyName, out allFeedbackItems);
                }
                else
                {
                    this.UpdatePropertyErrors(this, allFeedbackItems, propertyValue);
                }
            }

            // Runs after validation, whatever branch was taken.
            this.SkipValidation(propertyName);
            return allFeedbackItems;
        }

        #endregion
    }
}
