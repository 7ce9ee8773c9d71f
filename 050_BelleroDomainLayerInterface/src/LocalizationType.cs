#region

using System;

#endregion

namespace Bellero.DomainLayer.Interface
{
    using Description = System.ComponentModel.DescriptionAttribute;

    /// <summary>
    /// Serializable lets values of this type pass through binary serialization.
    /// </summary>
    [Serializable]
    public enum LocalizationType
    {
        [Description("Device XML")] DeviceXml,
        [Description("Resource File")] ResourceFile,

        /// <summary>
        /// The designer's own texts, which stand in its resource file.
        /// </summary>
        [Description("Design Time")] DesignTime = ResourceFile,

        /// <summary>The property inspector's texts (its property names).</summary>
        [Description("Property Manager")] PropertyManager = ResourceFile + 1
    }
}
