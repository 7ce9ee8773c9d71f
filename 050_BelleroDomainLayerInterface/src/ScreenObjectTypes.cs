namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// The screen object types that an action block names as its target object type.
    /// </summary>
    public enum ScreenObjectTypes
    {
        TrendGraph
    }
}
