/*
 * Holds project-wide settings. Four switches and a hint are kept in the inherited Properties
 * collection under their property names, while the password lives in its own SecureString field.
 * Each setter writes through and raises PropertyChanged with the same name. GetSaveDictionary
 * persists only the four booleans, and validation errors are reported as settings feedback.
 * Dispose releases the password before the base cleanup runs.
 */
using System.Collections.Generic;
using System.Security;
using Bellero.DomainLayer.Interface.Models.Project;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.Project
{
    internal sealed class ProjectSettings : DataModel, IProjectSettings
    {
        private SecureString _password;

        public ProjectSettings(IScriptAccessService scriptService, Interface.IEventPublisher publisher)
            : base(scriptService, publisher)
        {
            this.Type = "ProjectSettings";
            this.NameSupported = false;
        }

        public bool CanShowOnDownload
        {
            // The getter unboxes the stored object, so it throws if the entry holds null or
            // anything other than a bool.
            get { return (bool)this.Properties["CanShowOnDownload"]; }
            set
            {
                Properties["CanShowOnDownload"] = value;
                OnPropertyChanged("CanShowOnDownload");
            }
        }

        public bool CanShowOnSave
        {
            get { return (bool)this.Properties["CanShowOnSave"]; }
            set
            {
                Properties["CanShowOnSave"] = value;
                OnPropertyChanged("CanShowOnSave");
            }
        }

        public bool ComplexPasswordEnable
        {
            get { return (bool)this.Properties["ComplexPasswordEnable"]; }
            set
            {
                this.Properties["ComplexPasswordEnable"] = value;
                OnPropertyChanged("ComplexPasswordEnable");
            }
        }

        public bool Enable
        {
            get { return (bool)this.Properties["Enable"]; }
            set
            {
                this.Properties["Enable"] = value;
                OnPropertyChanged("Enable");
            }
        }

        public string Hint
        {
            get { return (string)this.Properties["Hint"]; }
            set
            {
                Properties["Hint"] = value;
                OnPropertyChanged("Hint");
            }
        }

        public SecureString Password
        {
            get { return _password; }
            set { _password = value; OnPropertyChanged("Password"); }
        }

        public void SetDefaults(IList<IProperty> defaults)
        {
            // A null list is ignored so the existing defaults stay in place; otherwise the given
            // list replaces them.
            if (defaults == null) return;
            this.Properties.Defaults = defaults;
        }

        protected override void Dispose(bool disposing)
        {
            // The null-conditional call covers settings whose password was never assigned.
            _password?.Dispose();
            base.Dispose(disposing);
        }

        public override IDictionary<string, object> GetSaveDictionary()
        {
            // Keys match the names used in Properties; the hint and the password are left out of
            // this dictionary.
            return new Dictionary<string, object>
            {
                { "Enable", this.Enable },
                { "ComplexPasswordEnable", this.ComplexPasswordEnable },
                { "CanShowOnDownload", this.CanShowOnDownload},
                { "CanShowOnSave", this.CanShowOnSave}
            };
        }

        /// <summary>
        /// Errors of the project settings are shown as settings feedback, like the other settings.
        /// </summary>
        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            return new SettingsFeedbackItem(errorIdentifier, propertyName);
        }

    }
}
