using Domain.Core.Common;

namespace Domain.Core.BindingSystem
{
    /// <summary>A project object a binding reads from.</summary>
    public class BindingSource
    {
        public ObjectType ObjectType { get; set; }

        /// <summary>The variant of the object (an equipment's model, for instance).</summary>
        public string SubType { get; set; }

        /// <summary>The id of the object read from; null while the binding names an object the project does not hold.</summary>
        public System.Guid? ObjectId { get; set; }

        /// <summary>The full name of the object read from (a variable's "Folder.Name", an alarm group's name).</summary>
        public string ObjectFullName { get; set; }

        /// <summary>The property of the object the binding reads.</summary>
        public string PropertyFullName { get; set; }

        /// <summary>The screen that holds the object read from, when it is a graphic object.</summary>
        public System.Guid? ScreenId { get; set; }
    }
}
