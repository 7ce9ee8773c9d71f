namespace Bellero.SharedInterfaces.Defines
{
    /// <summary>
    /// This is a list of model types supported. 
    /// These are used to populate the former MouseBehaviorStateParameters.ModelType ("Editable", "DisplayObject", "Container", "Group")
    /// They are a limited enumeration of commonly used types so easier lookups are possible
    /// </summary>
    public enum ModelType
    {
        GraphicObject,
        Container,
        ContentDisplay,
        SlideContentDisplay,
        Compound,
        GroupObject,
        WebBrowser,
        /// <summary>
        /// Members rely on implicit numbering, so new entries belong at the end if the values are
        /// ever stored.
        /// </summary>
        Clipart,
        Frame,
        Slider,
        Default,
        RuntimeObject,
        /// <summary>A theme's graphic object in the tool chest (ThemesContentsViewModel).</summary>
        Theme,
        /// <summary>The base element a favourite tool-chest entry stands for (FavoriteContentsViewModel).</summary>
        BaseElement
    }
}
