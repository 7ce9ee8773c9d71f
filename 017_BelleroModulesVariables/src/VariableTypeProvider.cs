using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Core;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Domain.Core.PropertySystem;
using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables
{
    /// <summary>
    /// The data types a new variable can take: the elementary types and the user-defined types (structures and arrays)
    /// of the open project, read again by <see cref="RefreshAsync"/> when the project opens and its types change.
    /// </summary>
    public class VariableTypeProvider
    {
        private readonly IUIServiceProvider _uiServiceProvider;

        public VariableTypeProvider(IUIServiceProvider uiServiceProvider)
        {
            _uiServiceProvider = uiServiceProvider ?? throw new ArgumentNullException(nameof(uiServiceProvider));
            SupportedVariableTypes = VariableType.PrimitiveTypeNames.ToList();
        }

        /// <summary>The values of a variable's data sharing, as the grid shows them.</summary>
        public static IEnumerable<EnumValueDefinition> DataSharingTypes { get; } =
            Enum.GetValues(typeof(DataSharing)).Cast<DataSharing>().Select(v => new EnumValueDefinition { Name = v.ToString(), Value = (int)v }).ToList();

        /// <summary>The elementary types, then the names of the project's user-defined types.</summary>
        public IList<string> SupportedVariableTypes { get; private set; }

        /// <summary>Raised when <see cref="SupportedVariableTypes"/> was read again.</summary>
        public event EventHandler VariableTypesModified;

        /// <summary>Reads the user-defined types of the open project.</summary>
        public async Task RefreshAsync()
        {
            var service = _uiServiceProvider.Resolve<IServiceClientFactory>()?.GetInstance<IVariableService>();
            var types = VariableType.PrimitiveTypeNames.ToList();
            if (service != null)
            {
                var udts = await service.GetNamesAndIdsAsync<VariableType>(t => t.ParentId == null).ToListAsync().ConfigureAwait(true);
                types.AddRange(udts.Select(u => u.Name).OrderBy(n => n, StringComparer.OrdinalIgnoreCase));
            }

            SupportedVariableTypes = types;
            VariableTypesModified?.Invoke(this, EventArgs.Empty);
        }
    }
}
