namespace Bellero.DomainLayer.Services.Resource
{
    /// <summary>
    /// This class is containing all the default values for the resource services.
    /// </summary>
    public class Defaults
    {
        /// <summary>
        /// File Name
        /// </summary>
        public const string FileName = "FileName";
        /// <summary>
        /// Font
        /// </summary>
        public const string Font = "Font";
        /// <summary>
        /// Font Code
        /// </summary>
        public const string FontCode = "FontCode";
        /// <summary>
        /// Font Information
        /// </summary>
        public const string FontInfo = "FontInfo";
        /// <summary>
        /// Font MetaData File
        /// </summary>
        public const string FontMetadataFile = "FontMetadata.xml";
        /// <summary>
        /// Fonts
        /// </summary>
        public const string Fonts = "Fonts";
        /// <summary>
        /// Font Type
        /// </summary>
        public const string FontType = "FontType";
        /// <summary>
        /// ID
        /// </summary>
        public const string ID = "ID";
        /// <summary>
        /// Image
        /// </summary>
        public const string Image = "Image";
        /// <summary>
        /// Image Path
        /// </summary>
        public const string ImagePath = "ImagePath";
        /// <summary>
        /// Path
        /// </summary>
        public const string Path = "Path";
        /// <summary>
        /// Project Guid
        /// </summary>
        public const string ProjectGuid = "ProjectGuid";
        /// <summary>
        /// Property
        /// </summary>
        public const string Property = "Property";
        /// <summary>
        /// Resource
        /// </summary>
        public const string Resource = "Resource";
        /// <summary>
        /// Resource ID
        /// </summary>
        public const string ResourceID = "ResourceID";
        /// <summary>
        /// Resources
        /// </summary>
        public const string Resources = "Resources";
        /// <summary>
        /// Resource Type
        /// </summary>
        public const string ResourceType = "ResourceType";
        /// <summary>
        /// Source
        /// </summary>
        public const string Source = "Source";
        /// <summary>
        /// Type
        /// </summary>
        public const string Type = "Type";
        /// <summary>
        /// Value
        /// </summary>
        public const string Value = "Value";
        /// <summary>
        /// Icon Path
        /// </summary>
        public const string IconPath = "IconPath";
    }
}
