using System;
using System.Collections.Concurrent;
using System.Windows.Media;

namespace BRASANO.Core.GraphicObjects
{
    /// <summary>
    /// What the editor knows of a kind of graphic object (its tool name) beyond its properties: whether the tool chest offers it,
    /// the size it is placed in and shown in the tool chest, and how its preview fills that size.
    /// </summary>
    public class ObjectSettings
    {
        /// <summary>The size an object is placed in when its kind gives none.</summary>
        public const int DefaultSize = 100;

        private static readonly ConcurrentDictionary<string, ObjectSettings> Settings =
            new ConcurrentDictionary<string, ObjectSettings>(StringComparer.OrdinalIgnoreCase);

        private ObjectSettings(string typeName)
        {
            TypeName = typeName;
        }

        public string TypeName { get; }

        /// <summary>Whether the tool chest offers the kind.</summary>
        public bool IsToolChestItem { get; set; } = true;

        public int DesiredWidth { get; set; } = DefaultSize;

        public int DesiredHeight { get; set; } = DefaultSize;

        /// <summary>How the tool chest's preview of the kind fills its size.</summary>
        public Stretch ToolChestItemStretch { get; set; } = Stretch.Fill;

        /// <summary>The settings of the kind <paramref name="typeName"/>: one instance per kind, which the editor and the tool chest share.</summary>
        public static ObjectSettings GetSettings(string typeName) =>
            Settings.GetOrAdd(typeName ?? string.Empty, name => new ObjectSettings(name));
    }
}
