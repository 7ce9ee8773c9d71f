 /*
  * Adds a Hover property, a Bool set to false, to one object in master-screen files, rewriting a
  * file only when the property was missing. Migrate lists the *.dat files in the project's Screens
  * folder, and TryReadFile keeps only those whose names match panel-number files and reads their
  * text. A nested Editor parses that JSON, walks down to the target object and records serialized
  * output only if it added the property. A file is replaced only when Editor reports Success, so
  * screens that are not master screens, lack the expected path or already have Hover stay
  * unchanged.
  */
 using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Permissions;
using System.Text.RegularExpressions;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    class Compatibility_HMI_47177 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        private string projectPath;

        public Compatibility_HMI_47177(string currentProjectCachePath) : base(currentProjectCachePath) 
        {
            this.projectPath = currentProjectCachePath;
        }

        public void Migrate()
        {
            var dirs = Directory.EnumerateFiles(Path.Combine(projectPath, "Screens"), "*.dat").Select(x=>new FileInfo(x));
            foreach (var file in dirs)
            {
                string content;
                if (this.TryReadFile(file, out content))
                {
                    // Edit runs outside the try block below; only the write and the replace are
                    // guarded.
                    var editor = new Editor(content);
                    editor.Edit();
                    if (editor.Success)
                    {
                        // The JSON is written to a temporary file first and then replaces the
                        // screen file, so a failed write leaves the original untouched; the catch
                        // skips only to the next file.
                        string tempPath = file.FullName + ".tmp";
                        try
                        {
                            using (StreamWriter sw = new StreamWriter(tempPath))
                            {
                                sw.Write(editor.Json); 
                            }
                            File.Replace(tempPath, file.FullName, null);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        
                    }
                }
                
            }
            
        }

        private bool TryReadFile(FileInfo fileInfo, out string output)
        {
            output = string.Empty;
            // The pattern is not anchored, its dot matches any character, and case is ignored:
            // "panel12.dat" and "Panel3.dat" match, while "screen1.dat" yields no content and is
            // skipped.
            if (Regex.Match(fileInfo.Name, "panel\\d+.dat", RegexOptions.IgnoreCase).Success)
            {
                try
                {
                    using (StreamReader sr = new StreamReader(fileInfo.FullName))
                    {
                        output = sr.ReadToEnd();
                    }
                }
                catch
                {
                    // A read failure is turned into empty output, which the return below reports
                    // as false.
                    output = string.Empty;
                }
            }
            // An empty file also yields false, so there is nothing to edit.
            return !string.IsNullOrEmpty(output);
        }

        /// <summary>
        /// Holds the input JSON text and, after an Edit that added Hover, the re-serialized
        /// document.
        /// </summary>
        class Editor
        {
            string _input;
            string _output;

            public Editor(string input)
            {
                this._input = input;
            }

            public string Json 
            {
                get
                {
                    // Falls back to the unchanged input when Edit produced nothing.
                    return this._output ?? this._input;
                }
            }

            public bool Success
            {
                get
                {
                    // True only when Edit added Hover and serialized the result.
                    return !string.IsNullOrEmpty(this._output);
                }
            }

            public void Edit()
            {
                // A root that is not a dictionary becomes null, which IsMasterScreen turns into a
                // failed lookup instead of an exception.
                var dic = (JsonHelper.Deserialize(this._input) as IDictionary<string, object>);
                object hoverToggleToKaction = null;

                if (this.TryGetTargetObject(dic, out hoverToggleToKaction))
                {


                    if (hoverToggleToKaction is IDictionary<string, object>)
                    {
                        var hoverToggleToKactionHashmap = (hoverToggleToKaction as IDictionary<string, object>);
                        object props;
                        if (hoverToggleToKactionHashmap.TryGetValue("Properties", out props) && props is IList<object>)
                        {
                            var propsList = (props as IList<object>);

                            // Name matching is ordinal and case-sensitive; a property named
                            // "hover" does not count as present, so Hover would be added beside
                            // it.
                            if (!propsList.OfType<IDictionary<string, object>>().Any(x => x.ContainsKey("Name") && x["Name"].ToString().Equals("Hover")))
                            { 
                                var toAdd = new Dictionary<string, object>()
                                {
                                    {"Name","Hover"},
                                    {"Type","Bool" },
                                    {"Value",false }
                                };
                                propsList.Add(toAdd);
                                // The whole root is re-serialized, since propsList is part of dic
                                // and the new entry is already inside it.
                                this._output = JsonHelper.Serialize(dic, false);
                            }
                            
                        }
                    }

                }
            }

            private object ExtractBlank1(object data)
            {
                object result = null;
                if (data is IList<object>)
                {
                    // FirstOrDefault takes the first child named "Blank1"; later children with the
                    // same name are not looked at.
                    result = (data as IList<object>).OfType<IDictionary<string, object>>().FirstOrDefault(x => x.ContainsKey("Name") && x["Name"].ToString().Equals("Blank1"));
                }
                return result;
            }

            private object ExtractBlank1Children(object data)
            {
                object result = null;
                if (data is IDictionary<string, object> && (data as IDictionary<string, object>).TryGetValue("Children", out result) && result is IList<object>)
                {
                    return result;
                }
                return null;
            }

            private object ExtractContentViewBox(object data)
            {
                object result = null;
                if (data is IList<object>)
                {
                    result = (data as IList<object>).OfType<IDictionary<string, object>>().FirstOrDefault(x => x.ContainsKey("Name") && x["Name"].ToString().Equals("_ContentViewBox"));
                }
                return result;
            }

            private object ExtractGraphicalObjects(object data)
            {
                object result = null;
                if (data is IDictionary<string, object> && (data as IDictionary<string, object>).TryGetValue("GraphicalObjects", out result) && result is IDictionary<string, object>)
                {
                    return result;
                }
                return null;
            }

            private object ExtractGraphicalObjectsChildren(object data)
            {
                object result = null;
                if (data is IDictionary<string, object> && (data as IDictionary<string, object>).TryGetValue("Children", out result) && result is IList<object>)
                {
                    return result;
                }
                return null;
            }

            /// <summary>
            /// Acts as a gate in the chain: it passes the same dictionary on when its Type is
            /// "MasterScreen" and returns null otherwise.
            /// </summary>
            private object IsMasterScreen(object data)
            {
                object result = null;
                if (data is IDictionary<string, object> && (data as IDictionary<string, object>).TryGetValue("Type", out result) && result is string && (result.ToString()).Equals("MasterScreen"))
                {
                    return data;
                }
                return null;
            }

            /// <summary>
            /// Runs the getters as a pipeline, each receiving the previous result: the root checked
            /// as MasterScreen, then GraphicalObjects, its Children, the child named Blank1, its
            /// Children, and finally the child named _ContentViewBox. The first null stops the
            /// chain and leaves result null, so true means all six steps succeeded and result is
            /// the _ContentViewBox dictionary.
            /// </summary>
            private bool TryGetTargetObject(object data,out object result)
            {
                result = null;
                // The order of these getters is the path taken through the document; reordering
                // them breaks the walk.
                var getters = new List<Func<object,object>>();
                getters.Add(this.IsMasterScreen);
                getters.Add(this.ExtractGraphicalObjects);
                getters.Add(this.ExtractGraphicalObjectsChildren);
                getters.Add(this.ExtractBlank1);
                getters.Add(this.ExtractBlank1Children);
                getters.Add(this.ExtractContentViewBox);
                
                var pipe = data;
                foreach (var item in getters)
                {
                    result = item.Invoke(pipe);
                    if (result == null)
                    {
                        break;
                    }
                    pipe = result;
                }

                return result != null;
            }
        }
    }
}
