/*
 * Explorer folder node for converters. Its caption shows the localized label followed by the
 * current converter count in parentheses, and the parent view model updates that count.
 */
using System;
using Bellero.Core.ExplorerManagement;
using Bellero.Core.Localization;
using Bellero.UI.Shared.Interfaces;

namespace Bellero.Modules.Converters.ViewModels
{
  public sealed class ConverterExplorerItem : ExplorerItemBase
  {
    #region Fields

    private int _converterCount;

    #endregion

    #region Constructors

    public ConverterExplorerItem(ExplorerItemViewModelBase root, ExplorerNode parent) : base(root, parent)
    {
    }

    #endregion

    #region Properties

    public override string IconName => "Folder";
    /// <summary>
    /// Invariant formatting keeps the count culture-neutral; with a count of 3, the caption ends in
    /// "(3)".
    /// </summary>
    public override string DisplayName => FormattableString.Invariant($"{LocalizationTextProvider.Default.GetLocalizedText("Bellero.Converters.Localization", "TXT_CONVERTERS_UDTCONVERTERS")} ({_converterCount})");

    #endregion

    #region Methods

    internal void UpdateConverterCount(int converterCount)
    {
      _converterCount = converterCount;

      // DisplayName is computed, so its change has to be raised by hand for bound views to refresh
      // the caption.
      OnPropertyChanged(nameof(DisplayName));
    }

    #endregion
  }
} // namespace Bellero.Modules.Converters.ViewModels.ConverterExplorerItem.cs
