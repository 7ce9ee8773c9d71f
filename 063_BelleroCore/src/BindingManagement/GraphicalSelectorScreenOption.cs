namespace Bellero.Core.BindingManagement
{
    /// <summary>What the number a screen binding selector is given names: a screen or a content (by these names in <see cref="BindingDialogResult.SelectedScreenOption"/>).</summary>
    public enum GraphicalSelectorScreenOption
    {
        ScreenId,
        ContentId
    }
}
