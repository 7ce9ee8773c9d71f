namespace Bellero.DomainLayer.Interface.Services.Intellisense
{
    /// <summary>
    /// The kinds of items the intellisense can offer, each served by its own filter.
    /// </summary>
    public enum IntellisenseFilterType
    {
        Variable,
        Alarm,
        Language,
        Recipe,
        RecipePlacement,
        Target,
        TargetControl,
        ScreenLink,
        GraphicObject,
        Converter,
        Binding,
        CrossReference,
        Guid
    }
}
