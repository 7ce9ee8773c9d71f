using System.Runtime.Serialization;

namespace Domain.Core.PropertySystem
{
    /// <summary>Where the data of a resource value lies: a file of the project, data held in the project, or a file outside it.</summary>
    public enum ResourceType
    {
        File,
        Embedded,
        NonProjectResource
    }

    /// <summary>
    /// A property value that names a resource (an image, a file) of the project by the name shown for it; the
    /// resource provider of the project's store finds its data.
    /// </summary>
    [DataContract]
    [KnownType(typeof(ResourceFileNameMap))]
    public class ResourceValue
    {
        public ResourceValue(string displayValue)
            : this(displayValue, ResourceType.File)
        {
        }

        public ResourceValue(string displayValue, ResourceType type)
        {
            DisplayValue = displayValue;
            Type = type;
        }

        [DataMember]
        public string DisplayValue { get; private set; }

        [DataMember]
        public ResourceType Type { get; private set; }

        /// <summary>The hash of a non-project resource's file (a certificate), by which the same file is found again under another name.</summary>
        [DataMember]
        public string Value { get; set; }
    }

    /// <summary>
    /// A file resource still to be taken into the project: the file the user (or a backup) holds at
    /// <see cref="UserFilePath"/>, to be stored under <see cref="ResourceValue.DisplayValue"/>.
    /// </summary>
    [DataContract]
    public class ResourceFileNameMap : ResourceValue
    {
        public ResourceFileNameMap(string userFilePath, string displayValue)
            : base(displayValue, ResourceType.File)
        {
            UserFilePath = userFilePath;
        }

        [DataMember]
        public string UserFilePath { get; private set; }
    }

    /// <summary>
    /// One file resource of a backed-up object: the property that holds it, its value, and the file name its copy
    /// got in the backup folder.
    /// </summary>
    [DataContract]
    public class PropertyFileNameMap
    {
        [DataMember]
        public string PropertyFullName { get; set; }

        [DataMember]
        public string FileName { get; set; }

        [DataMember]
        public ResourceValue ResourceValue { get; set; }
    }
}
