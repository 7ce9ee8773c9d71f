namespace Domain.Core.PropertySystem
{
    /// <summary>
    /// The top-level tab of the property inspector that a property is shown under; None for a
    /// property shown in no category tab. The tabs follow the order declared here.
    /// </summary>
    public enum FirstLevelCategory
    {
        None,
        Basic,
        Shape,
        Function,
        Advanced,
    }

    /// <summary>
    /// The tab under a top-level tab that a property is shown under; None for a property shown
    /// directly in its top-level tab. The tabs follow the order declared here.
    /// </summary>
    public enum SecondLevelCategory
    {
        None,
        Basic,
        Size,
        Text,
        Touch,
        DataAccess,
        Options,
        Settings,
        Detail,
    }
}
