/*
 * Backs up variables by id and records in metadata whether any of them is a primitive, non-color
 * variable. Enumerating the objects streams them from the variable service and sets the flag at
 * the first match. The flag is therefore known only for the part of the stream that has been read.
 * When asked to ignore equipment properties, it installs a transformer. That transformer rewrites
 * source, device address and scan rate for variables bound to the equipment subtype checked below.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.CutCopyPaste;
using Bellero.Shared;
using Bellero.Shared.Extensions;
using Domain.Core.BindingSystem;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.Serialization;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels
{
    public sealed class VariableBackupData : PropertyObjectBackupData
    {
        private readonly IVariableService _service;
        /// <summary>
        /// Written only as bool.TrueString and never set to false, so a missing key means no
        /// primitive variable was seen in what was enumerated.
        /// </summary>
        private const string HasPrimitiveVariableKey = "HasPrimitiveVariable";

        public VariableBackupData(IVariableService service, IList<Guid> ids, bool ignoreEquipmentPropertiesForTia = false)
        {
            _service = service;
            Ids = ids;
            ObjectType = ObjectType.Variable;
            Metadata = new Dictionary<string, string>();

            // Without the flag, PropertyTransformer is left as the base type sets it.
            if (ignoreEquipmentPropertiesForTia)
            {
                PropertyTransformer = new VariableSourceTransformer();
            }
        }


        private sealed class VariableSourceTransformer : IPropertyValueTransformer
        {
            private static readonly HashSet<string> EquipmentProps = new ()
            {
                nameof(Variable.Source),
                nameof(Variable.DeviceAddress),
                nameof(Variable.ScanRate)
            };

            public TransformResult Transform(PropertyObject propertyObject,
                string propertyName,
                string propertyType,
                object value)
            {
                var variable = propertyObject.Cast<Variable>();
                // Gives null for any property outside the three, or when the variable's own Source
                // is not that equipment binding. The check reads the object, not the incoming
                // value.
                if (!EquipmentProps.Contains(propertyName) || !IsTiaEquipment(variable.Source))
                {
                    return null;
                }

                // Source becomes "Internal", while DeviceAddress and ScanRate become an empty
                // string. For example, ScanRate of such a variable yields string.Empty.
                return new TransformResult(propertyName == nameof(Variable.Source)
                    ? "Internal"
                    : string.Empty);
            }

            /// <summary>
            /// True only for a binding value with a non-null source list that holds at least one
            /// Equipment source of that subtype. Any other value, null included, gives false.
            /// </summary>
            private static bool IsTiaEquipment(object value) => value is BindingValue { BindingSources: not null } bindingValue &&
                                                                bindingValue.BindingSources.Any(x => x.ObjectType == ObjectType.Equipment
                                                            && x.SubType == "SiemensTIAEquipment");
        }

        public sealed override ObjectType ObjectType { get; set; }
        public override Dictionary<string, string> Metadata { get; set; }

        public override async IAsyncEnumerable<PropertyObject> GetPropertyObjectsAsync(
            [EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            // After the first primitive variable is found, the check is skipped for the rest,
            // since the flag is only ever set once.
            var doCheckForPrimitiveVariables = true;
            await foreach (var variable in _service
                .GetByIdsAsync<Variable>(Ids, GetOptions.Backup(), cancellationToken)
                .WithCancellation(cancellationToken))
            {
                if (doCheckForPrimitiveVariables && IsPrimitiveVariable(variable))
                {
                    doCheckForPrimitiveVariables = false;
                    Metadata[HasPrimitiveVariableKey] = bool.TrueString;
                }

                yield return variable;
            }
        }

        /// <summary>
        /// Any primitive data type counts except color, which is excluded by comparing against its
        /// name string.
        /// </summary>
        private static bool IsPrimitiveVariable(Variable variable) =>
            VariableType.IsPrimitiveType(variable.DataType) && variable.DataType != VariableTypes.Color.ToString();
    }
}
