/*
 * Clears the Source value of variable bindings in the project's variable binding .dat file when
 * that value is itself a binding. The constructor fixes the file path, Migrate returns when the
 * file does not exist, and the helper loads the JSON list. The helper edits the matching entries
 * in place and writes the whole list back once, only if something changed.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.Utilities;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    [ExcludeFromCodeCoverage]
    internal class Compatibility_HMIIMG_2348 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        #region Public Constructors

        public Compatibility_HMIIMG_2348(string currentProjectCachePath)
            : base(currentProjectCachePath)
        {
            // With a null cache path the field stays null; File.Exists(null) returns false, so
            // Migrate then does nothing.
            if (currentProjectCachePath != null)
            {
                _variableDatFilePath = Path.Combine(currentProjectCachePath, DomainConstants.Misc.VariableBindingDatFileName);
            }
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Migrates this instance.
        /// </summary>
        public void Migrate()
        {
            if (!File.Exists(_variableDatFilePath))
            {
                return;
            }

            // Update Source property.
            VariableBindingSourcePropertyMigration();
        }

        #endregion Public Methods

        #region Private Fields

        private readonly string _variableDatFilePath;

        #endregion Private Fields

        #region Private Methods

        /// <summary>
        /// Variables the binding source property migration.
        /// </summary>
        private void VariableBindingSourcePropertyMigration()
        {
            // The file root must be a JSON array; any other shape ends the migration without
            // writing.
            if (!(JsonHelper.Deserialize(File.ReadAllText(_variableDatFilePath)) is IList<object> variableBinding))
            {
                return;
            }

            bool isModified = false;
            // Each list entry describes one variable; entries without a Properties list are
            // skipped.
            foreach (IDictionary<string, object> info in variableBinding.OfType<IDictionary<string, object>>())
            {
                if (!info.TryGetValue(DataLoggingConstants.Properties.PropertiesKey, out IList<object> properties))
                {
                    continue;
                }

                foreach (var prop in properties.OfType<IDictionary<string, object>>())
                {
                    // Only the property whose Name is the Source property name is considered.
                    if (!prop.TryGetValue(DataLoggingConstants.Properties.NameKey, out string name) || !name.Equals(DataLoggingConstants.Variable.SourcePropName))
                    {
                        continue;
                    }

                    // The value entry is read from the Source entry itself.
                    IDictionary<string, object> valuePropObj = prop;

                    // Read out the value prop.
                    if (valuePropObj == null ||
                        !valuePropObj.TryGetValue(DataLoggingConstants.Properties.ValueKey, out IDictionary<string, object> valuedic) ||
                        !valuedic.TryGetValue(DataLoggingConstants.Properties.ValueKey, out IDictionary<string, object> valuedata))
                    {
                        // Skips Source entries that lack a nested Value dictionary holding another
                        // Value dictionary.
                        continue;
                    }

                    // When the innermost dictionary's Type equals the binding key, the Source
                    // entry's whole Value is replaced with an empty string. For example, Value
                    // {Value {Type: binding key}} becomes "".
                    if (valuedata.TryGetValue(DataLoggingConstants.Properties.TypeKey, out string valueType) &&
                        valueType.Equals(DataLoggingConstants.Properties.BindingKey))
                    {
                        valuePropObj[DataLoggingConstants.Properties.ValueKey] = string.Empty;
                        isModified = true;
                    }
                }
            }

            // A single write after the loop covers every Source entry changed in the file.
            if (isModified)
            {
                ScreenMigrator.Write(_variableDatFilePath, variableBinding);
            }
        }

        #endregion Private Methods
    }
}
