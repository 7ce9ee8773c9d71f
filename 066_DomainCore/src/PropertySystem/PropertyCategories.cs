namespace Domain.Core.PropertySystem
{
    /// <summary>
    /// The top-level tab of the property inspector that a property is shown under; None for a
    /// property shown in no category tab. The tabs follow the order declared here. Flags: the inspector matches a
    /// property to a tab with HasFlag.
    /// </summary>
    [System.Flags]
    public enum FirstLevelCategory
    {
        None = 0,
        Basic = 1,
        Shape = 2,
        Function = 4,
        Advanced = 8,
    }

    /// <summary>
    /// The tab under a top-level tab that a property is shown under; None for a property shown
    /// directly in its top-level tab. The tabs follow the order declared here. Flags, as <see cref="FirstLevelCategory"/>.
    /// </summary>
    [System.Flags]
    public enum SecondLevelCategory
    {
        None = 0,
        Basic = 1,
        Size = 2,
        Text = 4,
        Touch = 8,
        DataAccess = 16,
        Options = 32,
        Settings = 64,
        Detail = 128,
    }
}
