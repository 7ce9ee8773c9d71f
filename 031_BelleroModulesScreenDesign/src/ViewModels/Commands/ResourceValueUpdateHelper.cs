/*
 * Restores graphic-object properties from a backup folder and resets font types to the application
 * language's font. UpdateResourceValue reads a serialized map from object id to property/file-name
 * pairs. It then replaces each matching ResourceValue with a ResourceFileNameMap that points into
 * the backup's resource folder. UpdateFontValue works on its own and shares no state with it.
 */
using BelleRo.ScreenDesigner.Core.Contracts;
using Bellero.Core.Localization;
using Bellero.Shared.Serialization;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.ScreenDesign;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Bellero.Modules.ScreenDesign.ViewModels.Commands
{
    internal static class ResourceValueUpdateHelper
    {
        internal static void UpdateResourceValue(ICollection<GraphicObject> graphicObjects, string backupFolderPath)
        {
            // A null or empty folder means there is no backup, so the objects are left unchanged.
            if (string.IsNullOrEmpty(backupFolderPath))
            {
                return;
            }

            string filePath = Path.Combine(backupFolderPath, GraphicObjectBackupData.ResourceValueFilePath);
            if (!File.Exists(filePath))
            {
                return;
            }

            // The map is keyed by each object's UniqueId; a file that yields no map changes
            // nothing.
            var map = Serializer.DeserializeFromFile<Dictionary<Guid, List<PropertyFileNameMap>>>(filePath);
            if (map is null)
            {
                return;
            }

            // Nested GraphicObject children are visited as well, whereas UpdateFontValue only
            // visits the objects passed in.
            foreach (var gObj in graphicObjects.EnumerateSelfAndDescendants(x => x.Children.OfType<GraphicObject>()))
            {
                if (map.TryGetValue(gObj.UniqueId, out var props))
                {
                    foreach (var prop in props)
                    {
                        // Only properties that currently hold a ResourceValue are replaced, and
                        // their display value is kept on the new map.
                        if (gObj.TryGetValue(prop.PropertyFullName, out ResourceValue? val))
                        {
                            gObj.SetValue(prop.PropertyFullName, new ResourceFileNameMap(Path.Combine(backupFolderPath, GraphicObjectBackupData.ResourceValueFolder, prop.FileName), val.DisplayValue));
                        }
                    }
                }
            }
        }

        internal static void UpdateFontValue(ICollection<GraphicObject> graphicObjects)
        {
            var appFontType = LocalizationTextProvider.GetAppLanguageFontType();
            foreach (var gObj in graphicObjects)
            {
                // Names such as "Title.Font.Type" or "LabelFontType" match, and every match gets
                // the same font type.
                foreach (var item in gObj.EnumerateAllProperties().Where(x => x.FullName.EndsWith("Font.Type") || x.FullName.EndsWith("FontType")))
                {
                    gObj.SetValue(item.FullName, appFontType);
                }
            }
        }
    }
}
