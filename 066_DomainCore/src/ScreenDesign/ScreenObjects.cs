using System;
using Domain.Core.Common;
using Domain.Core.PropertySystem;

namespace Domain.Core.ScreenDesign
{
    /// <summary>
    /// Where a graphic object stands in its parent: on a canvas by its top-left corner, in a grid by its cell and span. Each value is
    /// a number, a <see cref="BindingValue"/> (its fallback is the number shown in the editor) or null while it is not set.
    /// </summary>
    public class PositionProperty
    {
        public object Left { get; set; }

        public object Top { get; set; }

        public object Row { get; set; }

        public object Column { get; set; }

        public object RowSpan { get; set; } = 1;

        public object ColumnSpan { get; set; } = 1;
    }

    /// <summary>An object placed on a screen (a switch, a lamp, a group of objects, …); <see cref="PropertyObject.SubType"/> names its tool.</summary>
    public class GraphicObject : PropertyObject
    {
        public GraphicObject()
        {
            Type = ObjectType.GraphicObject;
        }

        public PositionProperty Location { get; set; } = new PositionProperty();

        public object Width { get; set; }

        public object Height { get; set; }

        /// <summary>The clockwise rotation in whole degrees (0 to 359).</summary>
        public int Angle { get; set; }

        /// <summary>Whether the system placed the object (the navigation's switches of a master screen): its name is not the user's to edit.</summary>
        public bool IsSystem { get; set; }

        /// <summary>Whether the editor shows the object (the layer browser hides and shows it).</summary>
        public bool IsVisible { get; set; } = true;

        /// <summary>Whether the user can move the object on its screen.</summary>
        public bool IsMovable { get; set; } = true;

        /// <summary>Whether the user can put other objects into the object.</summary>
        public bool CanUserAddChildren { get; set; } = true;

        /// <summary>Whether the property inspector shows the object's properties to edit when it is selected.</summary>
        public bool ArePropertiesEditable { get; set; } = true;

        /// <summary>Whether the user can delete the object from its screen.</summary>
        public bool IsRemovable { get; set; } = true;
    }

    /// <summary>The alarm summary object: it lists the alarms of the groups it is bound to.</summary>
    public class AlarmSummary : GraphicObject
    {
        /// <summary>The alarm groups shown, a binding to their names.</summary>
        public object AlarmGroups { get; set; }
    }

    /// <summary>The content display object: it shows the content whose number <see cref="ScreenId"/> holds.</summary>
    public class ContentDisplay : GraphicObject
    {
        /// <summary>The number of the content shown, or a binding to it.</summary>
        public object ScreenId { get; set; }
    }

    /// <summary>A screen of the panel; its first child is its root container, which holds its graphic objects.</summary>
    public class Screen : PropertyObject
    {
        public Screen()
        {
            Type = ObjectType.Screen;
        }

        public LayoutType LayoutType { get; set; }

        /// <summary>The place of the screen among the others of its folder (1 first).</summary>
        public int Order { get; set; }
    }

    /// <summary>The screen whose objects stand on every screen of its folder.</summary>
    public class MasterScreen : PropertyObject
    {
        public MasterScreen()
        {
            Type = ObjectType.MasterScreen;
        }

        /// <summary>How the screens of its folder navigate (the navigation its switches serve).</summary>
        public NavigationType MasterScreenType { get; set; }
    }

    /// <summary>A content: a set of graphic objects that screens show in a content holder.</summary>
    public class Content : PropertyObject
    {
        public Content()
        {
            Type = ObjectType.Content;
        }

        public LayoutType LayoutType { get; set; }

        /// <summary>The place of the content among the others of its folder (1 first).</summary>
        public int Order { get; set; }
    }

    /// <summary>A folder of screens: the screens in it navigate as <see cref="NavigationType"/> tells, starting at <see cref="InitialScreenId"/>.</summary>
    public class ScreenFolder : PropertyObject
    {
        public ScreenFolder()
        {
            Type = ObjectType.ScreenFolder;
        }

        public Guid MasterScreenId { get; set; }

        public int InitialScreenId { get; set; } = -1;

        public NavigationType NavigationType { get; set; }

        public int Order { get; set; }
    }

    public class ContentFolder : PropertyObject
    {
        public ContentFolder()
        {
            Type = ObjectType.ContentFolder;
        }

        public int Order { get; set; }
    }
}
