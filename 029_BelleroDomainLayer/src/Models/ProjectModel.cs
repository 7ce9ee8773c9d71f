/*
 * Keeps a project's identity and version stamps, loads them from a key/value dictionary and writes
 * them back out on save. InitializeData reads whatever keys are present. Save fills any creation
 * values that are still missing, restamps the modification values and returns the dictionary.
 * Validation produces no feedback items.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models;
using System;
using System.Collections.Generic;
using System.Configuration;

namespace Bellero.DomainLayer.Models
{
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.ScriptServices.Interfaces;

    /// <summary>
    /// Attempt to generically hold 2 known properties: CreatedDateTime and Guid
    /// </summary>
    class ProjectModel : DataModel, IProjectModel
    {
        /// <summary>
        /// Fallback used when the BuildVersion app setting is absent; it must parse as a Version.
        /// </summary>
        private const string _defaultBuildVersion = "3.0.0.0";

        private Brand _brand;
        private IDateAndTime _createdDateTime;
        private Guid _guid;
        private IDateAndTime _modifiedDateTime;
        private Version _versionCreated;
        private Version _versionModified;

        public ProjectModel(IScriptAccessService scriptService, IEventPublisher publisher, Brand brand)
            : base(scriptService, publisher)
        {
            _brand = brand;
        }

        public IDateAndTime CreatedDateTime
        {
            get { return this._createdDateTime; }
        }

        public Guid Guid
        {
            get
            {
                return this._guid;
            }
        }

        public IDateAndTime ModifiedDateTime
        {
            get
            {
                return this._modifiedDateTime;
            }
        }

        public Version VersionCreated
        {
            get
            {
                return this._versionCreated;
            }
            set
            {
                this._versionCreated = value;
            }
        }

        public Version VersionModified
        {
            get
            {
                return this._versionModified;
            }
            set
            {
                this._versionModified = value;
            }
        }

        public void InitializeData(IDictionary<string, object> data)
        {
            // Null data leaves every field as it was, and so does any absent key.
            if (data == null)
            {
                return;
            }
            if (data.ContainsKey("Guid"))
            {
                // Converting to text and then parsing accepts either a Guid object or its string
                // form; text that is not in a Guid format throws FormatException.
                this._guid = new Guid(data["Guid"].ToString());
            }
            if (data.ContainsKey("VersionCreated"))
            {
                // This key and the ones below need exactly a string or a DateTime value; a value
                // of another type throws InvalidCastException.
                this._versionCreated = new Version((string)data["VersionCreated"]);
            }
            if (data.ContainsKey("CreatedDateTime"))
            {
                this._createdDateTime = new DateAndTime((DateTime)data["CreatedDateTime"]);
            }
            if (data.ContainsKey("VersionModified"))
            {
                this._versionModified = new Version((string)data["VersionModified"]);
            }
            if (data.ContainsKey("ModifiedDateTime"))
            {
                this._modifiedDateTime = new DateAndTime((DateTime)data["ModifiedDateTime"]);
            }
            if (data.ContainsKey("ModifiedDateTime"))
            {
                this._modifiedDateTime = new DateAndTime((DateTime)data["ModifiedDateTime"]);
            }
        }

        public IDictionary<string, object> Save()
        {
            // Creation stamps are set only once: the first Save on a model with no loaded values
            // fills them, and later saves keep them.
            if (_versionCreated == null)
            {
                _versionCreated = new Version(ConfigurationManager.AppSettings["BuildVersion"] ?? _defaultBuildVersion);
            }

            if (_createdDateTime == null)
            {
                _createdDateTime = new DateAndTime(DateTime.UtcNow);
            }

            // An unset Guid gets a fresh one here, and later saves keep it.
            if (_guid == Guid.Empty)
            {
                _guid = Guid.NewGuid();
            }

            // Modification stamps are overwritten on every Save, so saving twice gives two
            // different ModifiedDateTime values while the creation values stay the same.
            _versionModified = new Version(ConfigurationManager.AppSettings["BuildVersion"] ?? _defaultBuildVersion);
            _modifiedDateTime = new DateAndTime(DateTime.UtcNow);

            // Brand is written but InitializeData does not read it back. The Guid and both
            // versions are stored as text, which matches what InitializeData parses.
            return new Dictionary<string, object>
                       {
                           { "Brand", _brand.ToString() },
                           { "Guid", this._guid.ToString() },
                           { "VersionCreated", this.VersionCreated.ToString() },
                           { "CreatedDateTime", this.CreatedDateTime.Utc },
                           { "VersionModified", this.VersionModified.ToString() },
                           { "ModifiedDateTime", this.ModifiedDateTime.Utc },
                       };
        }

        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            // Always empty, so no property of this model ever reports an error.
            return new List<IFeedbackItem>();
        }

        /// <summary>
        /// No feedback items are produced for the project model: it validates nothing.
        /// </summary>
        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            return null;
        }
    }

}
