namespace Bellero.DomainLayer.Interface
{
    /// <summary>
    /// The kind of a screen element, as ContainerTypeHelper classifies its type name. The view
    /// models name some kinds differently (Group, CompoundObject, GraphicObject, ContentDisplay):
    /// those names stand for the same values.
    /// </summary>
    public enum ObjectType
    {
        None,
        Container,
        GroupObject,
        Compound,
        Clipart,
        Frame,
        Slider,
        Screen,
        Content,
        MasterScreen,
        GlobalScript,
        PropertyObject,
        Cell,
        Row,
        StatusPage,
        ActionContainer,
        LayoutContainer,

        Group = GroupObject,
        CompoundObject = Compound,
        GraphicObject = PropertyObject,
        ContentDisplay = Frame,
    }
}
