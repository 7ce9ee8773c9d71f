/*
 * Explorer tree node for a recipe control. It holds a fixed Guid identity, a changeable name, a
 * fixed icon and a localized caption. Its ParentId is always null, so nothing attaches it under a
 * family or group.
 */
using System;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Domain.Core.Common;

namespace Bellero.Modules.RecipeManagement
{
    internal sealed class ControlExplorerItem : ExplorerItemBase, IRecipeExplorerItem
    {
        #region Fields

        private string _name;

        #endregion 

        public ControlExplorerItem(Guid objectId, string name, ExplorerItemViewModelBase root, ExplorerNode parent) : base(root, parent)
        {
            ObjectId = objectId;
            _name = name;
        }

        #region Properties

        /// <summary>
        /// The caption comes from the recipe localization resources and does not include Name.
        /// </summary>
        public override string DisplayName => LocalizationTextProvider.Default.GetLocalizedText("Bellero.Recipe.Localization", "TXT_RECIPE_CONTROL");

        public Guid? ParentId => default(Guid?);

        public override string IconName => "RecipeControl";

        public ObjectType ObjectType => ObjectType.RecipeControl;

        public Guid ObjectId { get; }

        public string Name
        {
            get => _name;
            set
            {
                if (SetProperty(ref _name, value))
                    OnPropertyChanged(nameof(DisplayName));
            }
        }

        #endregion
    }
}
