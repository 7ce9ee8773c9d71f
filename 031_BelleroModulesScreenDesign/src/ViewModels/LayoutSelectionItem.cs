/*
 * Pairs a layout type with the localization key used to show it in layout lists and labels.
 */
using Bellero.Core.Localization;
using Domain.Core.ScreenDesign;

namespace Bellero.Modules.ScreenDesign.ViewModels;

public class LayoutSelectionItem
{
    public LayoutSelectionItem(LayoutType layoutType, string localizationKey)
    {
        LayoutType = layoutType;
        LocalizationKey = localizationKey;
    }

    public string LocalizationKey { get; }
    public LayoutType LayoutType { get; }
    
    /// <summary>
    /// Looks the key up in the screen-design resources first and uses the property-inspector
    /// resources only when that lookup returns null.
    /// </summary>
    public string Value => LocalizationTextProvider.Default.GetLocalizedText("Bellero.ScreenDesign.Localization", LocalizationKey) 
                           ?? LocalizationTextProvider.Default.GetLocalizedText("Bellero.PropertyInspector.Localization", LocalizationKey);
}
