/*
 * An explorer tree node for symbol links: it shows the localized SYMBOL_LINK text, names its icon,
 * and reports SymbolLink as its object type.
 */
namespace Bellero.Modules.Variables.ViewModels
{
    using System;
    using System.Runtime.CompilerServices;

    using Bellero.Core;
    using Bellero.Core.Annotations;
    using Bellero.Core.ExplorerManagement;
    using Bellero.Core.Localization;

    using Domain.Core.Common;

    internal class SymbolExplorerItem : ExplorerItemBase
    {
        public SymbolExplorerItem(ExplorerItemViewModelBase root, ExplorerNode parent)
            : base(root, parent)
        {
        }

        public override string DisplayName
        {
            [return: NotNull]
            get
            {
                // The interpolation wraps only the single localized string, so the result equals
                // that text.
                return FormattableString.Invariant($"{LocalizationTextProvider.Default.GetLocalizedText("Bellero.Variable.Localization", "SYMBOL_LINK")}");
            }
        }

        public override string? IconName => "UserDataTypes";

        public ObjectType ObjectType => global::Domain.Core.Common.ObjectType.SymbolLink;
    }
}
