/*
 * Adds an OperationSettings struct property, holding OperateOnImage set to true, to picture
 * displays in screen files that lack it. Each file in the project's Screens folder whose path does
 * not contain "binding" is read through ScreenMigrator, its GraphicalObjects.Children list is
 * scanned, and the file is written back only if a property was added. Files are handled
 * concurrently with Parallel.ForEach; each iteration keeps its own flag and dictionary, so
 * iterations share no state.
 */
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    class Compatibility_HMI_44791 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        private readonly string projectpath;
        private readonly string FolderName = "Screens";

        public Compatibility_HMI_44791(string currentProjectCachePath) : base(currentProjectCachePath)
        {
            this.projectpath = currentProjectCachePath;
        }

        public void Migrate()
        {
            // Contains tests the full path, not just the file name, and is case-sensitive.
            var fileNames = Directory.EnumerateFiles(Path.Combine(this.projectpath, FolderName)).Where(x => !x.Contains("binding"));
            Parallel.ForEach(fileNames, file =>
            {
                bool isModified = false;
                var dataHastable = this.ScreenMigrator.Read(file);
                IDictionary<string, object> graphicalObjects;
                List<object> children;
                if (dataHastable.TryGetValue("GraphicalObjects", out graphicalObjects) && graphicalObjects.TryGetValue("Children", out children))
                {
                    // Each child is cast to IDictionary<string, object>; any other element type
                    // throws, and Parallel.ForEach reports it wrapped in an AggregateException.
                    foreach (IDictionary<string, object> child in children)
                    {
                        var addProperty = false;
                        List<object> properties = null;
                        string type;
                        if (child.TryGetValue("Type", out type) && string.Equals(type, "PictureDisplay") && child.TryGetValue("Properties", out properties))
                        {
                            if (properties.OfType<IDictionary<string, object>>().Any(property => property["Name"].ToString() == "OperationSettings"))
                            {
                                addProperty = true;
                            }
                        }
                        // properties is only filled for a PictureDisplay child, so other types are
                        // skipped; a PictureDisplay that already has OperationSettings sets
                        // addProperty and is skipped as well.
                        if (!addProperty && properties != null)
                        {
                            properties.Add(this.GetOperationSettingsProperty());
                            isModified = true;
                        }
                    }
                }

                if (isModified)
                {
                    this.ScreenMigrator.Write(file, dataHastable);
                }
            });
        }

        /// <summary>
        /// Builds fresh dictionaries on every call, so no two children share the same property
        /// object.
        /// </summary>
        private Dictionary<string, object> GetOperationSettingsProperty()
        {
            var operateOnImage = new Dictionary<string, object>()
                {
                    {"Name",  "OperateOnImage"},
                    {"Type", "Bool"},
                    {"Value", true}
                };
            return new Dictionary<string, object>()
                {
                    {"Name",  "OperationSettings"},
                    {"Type", "Struct"},
                    {
                        "Value", new List<object>() { operateOnImage }
                    }
                };
        }
        }
}
