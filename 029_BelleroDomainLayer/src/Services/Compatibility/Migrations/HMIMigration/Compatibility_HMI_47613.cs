/*
 * Clears the Converter of click triggers in binding files, once for the panel folder and once for
 * the content folder. Migrate passes each file migrator with its own project path to the private
 * overload, which returns at once if that folder does not exist. For each file it reads, the
 * overload walks Screen, Bindings, each binding's Properties, the property named "ClickTrigger"
 * and its Value list, and sets the "Converter" entry of every value dictionary that has one to
 * null. A file is written back only when at least one Converter was cleared.
 */
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Permissions;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    class Compatibility_HMI_47613 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
       

        /// <summary>
        /// Resolved on first access through the domain service locator and cached in the field;
        /// null when no default locator is set.
        /// </summary>
        [NonSerialized]
        private IPropertyValidationManager validator;

        /// <summary>
        /// Gets the validator.
        /// </summary>
        protected IPropertyValidationManager Validator => this.validator ?? (this.validator = DomainServiceLocator.Default?.Resolve<IPropertyValidationManager>());

        public Compatibility_HMI_47613(string currentProjectCachePath) : base(currentProjectCachePath) { }

        public void Migrate()
        {
            // The panel pass runs before the content pass; each pass reads and writes through the
            // migrator it is given.
            this.Migrate(this.PanelMigrator, this.PanelMigrator.CurrentProjectPath);
            this.Migrate(this.ContentMigrator, this.ContentMigrator.CurrentProjectPath);
        }

        private void Migrate(ICompatibilityFileMigrator fileMigrator, string currentProjectCachePath)
        {
            if (!Directory.Exists(currentProjectCachePath))
            {
                return;
            }

            var binddingFiles = Directory.GetFiles(currentProjectCachePath, "*.binding.dat");

            // File names are rebuilt as panel1..panelN from the count of *.binding.dat files, not
            // taken from the listing. With gaps in the numbering, some files are missed. An
            // unreadable name is skipped and the pass goes on with the next one.
            for (int i = 1; i <= binddingFiles.Length; i++)
            {
                // Example: with three binding files present, the names tried are
                // panel1.binding.dat, panel2.binding.dat and panel3.binding.dat, each handed to
                // the migrator as a bare name.
                string panelFileName = "panel" + i + ".binding.dat";

                var deserializedValidationFeedBackItem = fileMigrator.Read(panelFileName);

                if (deserializedValidationFeedBackItem == null)
                {
                    continue;
                }

                // Reset per file, so a change in one file does not cause another to be written.
                bool isModified = false;
                object screen = new object();
                // A file without a Screen dictionary is skipped without a write.
                if (deserializedValidationFeedBackItem.TryGetValue("Screen", out screen))
                {
                    var screendictionary = screen as IDictionary<string, object>;
                    if (screendictionary != null)
                    {
                        object bindings = new object();
                        if (screendictionary.TryGetValue("Bindings", out bindings))
                        {
                            var bindingList = bindings as List<object>;
                            if (bindingList != null)
                            {
                                // Bindings must be a List<object>; any other type fails the
                                // as-cast and is passed over.
                                foreach (object binding in bindingList)
                                {
                                    var singleBindingHastable = binding as IDictionary<string, object>;
                                    object propertiesObject;
                                    if (singleBindingHastable != null && singleBindingHastable.TryGetValue("Properties", out propertiesObject))
                                    {
                                        var propertiesObjectList = propertiesObject as IList<object>;
                                        foreach (object properties in propertiesObjectList)
                                        {
                                            var singleProperyHastable = properties as IDictionary<string, object>;
                                            string name;
                                            object value;
                                            // Name matching is exact and case-sensitive; other
                                            // properties of the binding are not touched.
                                            if (singleProperyHastable != null && singleProperyHastable.TryGetValue("Name", out name) && name == "ClickTrigger" && singleProperyHastable.TryGetValue("Value", out value))
                                            {
                                                var valudList = value as IList<object>;
                                                foreach (var valu in valudList)
                                                {
                                                    var singleValue = valu as IDictionary<string, object>;
                                                    object vauleObject;
                                                    if (singleValue != null && singleValue.TryGetValue("Value", out vauleObject))
                                                    {
                                                        var triggerValue = vauleObject as IDictionary<string, object>;

                                                        if (triggerValue != null && triggerValue.ContainsKey("Converter"))
                                                        {
                                                            // The key is kept with a null value rather than
                                                            // removed; a value dictionary without a Converter
                                                            // key is left alone.
                                                            triggerValue["Converter"] = null;
                                                            isModified = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // The write sits inside the Bindings branch; a file without
                            // Screen.Bindings cannot reach it, and isModified can only be set
                            // there anyway.
                            if (isModified)
                            {
                                fileMigrator.Write(panelFileName, deserializedValidationFeedBackItem);
                            }

                        }

                    }
                }
            }
            
        }
    }
}
