namespace Domain.Core.ScreenDesign
{
    /// <summary>The layouts a container of the grid kind can change to, by the number the property inspector stores; each name is a <see cref="LayoutType"/> name.</summary>
    public enum GridScreenType
    {
        Grid,
        ScrollGrid,
        DockPanel,
        StackPanel,
        UniformGrid
    }
}
