/*
 * Enum property item for a storage selector whose offered values are re-checked against the
 * domain's condition rules each time its drop-down opens. The command bound to the opening calls
 * OnDropDownOpenAsync, which asks the condition checker for the actions that apply to this script
 * block in the current store and applies each returned action set to this item.
 */
using Bellero.Core;
using Bellero.Shared.Extensions;
using Bellero.UI.Shared.Common;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.Scripting;
using Domain.Core.ValidationSystem;

using System.Threading.Tasks;

namespace Bellero.Modules.ScreenDesign.Scripting.ViewModels
{
    public class StorageSelectorEnumPropertyItem
        : BlockEnumPropertyItem
    {
        public DelegateCommand DropDownOpenedCommand { get; }

        public StorageSelectorEnumPropertyItem(PropertyDefinition propertyDefinition, IProperty property, EnumDefinition enumDefinition, ScriptPropertyMetadata metadata)
            : base(propertyDefinition, property, enumDefinition, metadata)
        {
            DropDownOpenedCommand = new DelegateCommand((a) => OnDropDownOpenAsync());
        }

        private async Task OnDropDownOpenAsync()
        {
            var conditionChecker = UIServiceProvider.Instance.GetDomainService<IConditionChecker>();

            // The screen id is put into the object info only when a current screen is set.
            var objectInfo = AppContextProvider.CurrentContext.CurrentScreenId != System.Guid.Empty
                ? new ObjectInfo(ScriptBlock.Type, ScriptBlock.SubType, ScriptBlock.UniqueId, AppContextProvider.CurrentContext.CurrentScreenId)
                : new ObjectInfo(ScriptBlock.Type, ScriptBlock.SubType, ScriptBlock.UniqueId);

            var conditionActions =
                await conditionChecker.GetActionsToPerformAsync(objectInfo, AppContextProvider.CurrentContext.CurrentStoreInfo).ConfigureAwait(true);
            if (conditionActions is null)
            {
                return;
            }

            // Each set can change visibility or editability, refresh the item, or replace its
            // supported enums.
            conditionActions.ForEach(action =>
            {
                ScriptBlockHelper.ApplyActionsForBlockItems(this, action);
            });
        }
    }
}
