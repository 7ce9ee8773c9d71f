/*
 * Adds a "Bindable" flag of 1 to a navigation switch's Label property in saved screen files.
 * Migrate reads each file in the Screens folder of the project cache through ScreenMigrator, finds
 * the property list at the top level or inside the "Screen" object, edits those dictionaries in
 * place and writes a file back only when it changed.
 */
using System.Collections.Generic;
using System.IO;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.DomainLayer.Interface;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    internal class Compatibility_HMI_46564 : BaseCompatibilityMigrator, Bellero.Infrastructure.Interfaces.Compatibility.ICompatibilityMigrator
    {
        string projectpath;
        string FolderName = @"Screens";

        public Compatibility_HMI_46564(string currentProjectCachePath) : base(currentProjectCachePath)
        {
            projectpath = currentProjectCachePath;
        }

        public void Migrate()
        {
            bool isModified = false;
            foreach (string filePath in Directory.GetFiles(Path.Combine(projectpath, FolderName)))
            {
                var value = this.ScreenMigrator.Read(filePath);
                var propertyValue = new List<object>();
                var isRootTemplate = false;
                // A top-level "Properties" list is used as is; otherwise the "Screen" object
                // supplies it, "Properties" before "Bindings".
                if (!value.TryGetValue(@"Properties", out propertyValue))
                {
                    if (value.ContainsKey(@"Screen"))
                    {
                        var parentObject = value[@"Screen"] as IDictionary<string, object>;
                        if (parentObject.ContainsKey(@"Properties")) parentObject.TryGetValue(@"Properties", out propertyValue);
                        else if (parentObject.ContainsKey(@"Bindings")) parentObject.TryGetValue(@"Bindings", out propertyValue);
                        // A missing "ScreenType" counts as a plain screen; any other value marks a
                        // template, which is skipped.
                        isRootTemplate = parentObject.ContainsKey("ScreenType") && parentObject["ScreenType"].ToString() != "Screen";
                    }
                }
                // A null list makes the lifted comparison false, so such files and lists of one
                // entry are left untouched.
                if (!isRootTemplate && propertyValue?.Count > 1)
                {
                    foreach (var item in propertyValue)
                    {
                        var objItem = item as IDictionary<string, object>;
                        // Only the first "NavigationSwitch" entry is handled; the break below ends
                        // the search whether or not it changed.
                        if (objItem.ContainsKey("Name") && objItem["Name"].ToString() == "NavigationSwitch")
                        {
                            var switchProperties = new List<object>();
                            if (objItem.TryGetValue(@"Value", out switchProperties))
                            {
                                foreach (var properties in switchProperties)
                                {
                                    var switchProperty = properties as IDictionary<string, object>;
                                    // A Label that already has "Bindable" is skipped, and at most
                                    // one Label per file gains it.
                                    if (switchProperty["Name"].ToString() == "Label" && !switchProperty.ContainsKey("Bindable"))
                                    {
                                        switchProperty.Add("Bindable", 1);
                                        isModified = true;
                                        break;
                                    }
                                }
                            }
                            break;
                        }
                    }
                }
                if (isModified)
                {
                    this.ScreenMigrator.Write(filePath, value);
                    // Reset so the next file is written only for its own changes.
                    isModified = false;
                }
            }
        }
    }
}
