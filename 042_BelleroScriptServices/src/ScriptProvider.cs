/*
 * Provides Lua script tables through one shared instance that owns two Lua globals: one for
 * ordinary requests and one, holding identity struct-creation functions, for callers that want
 * structs as tables. Construction starts background initialization on the thread pool. That work
 * creates both globals, tries to compile the package definitions into a C# assembly, and loads the
 * require definitions into both globals. It then runs and caches every graphic and layout object
 * script. Get and GetGlobal block until that work ends, then resolve names through the chosen
 * global's path-based Require.
 */
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.ScriptServices.ScriptHost;
using Domain;
using Neo.IronLua;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using ScriptTableFactory = Bellero.ScriptServices.ScriptHost.ScriptService;

namespace Bellero.ScriptServices
{
    /// <summary>
    /// スクリプトの提供を行います。
    /// </summary>
    public class ScriptProvider : IScriptProvider
    {
        /// <summary>
        /// Turns the package definitions in a script global into C# source and compiles it in
        /// memory with Roslyn as a library, throwing InvalidOperationException if compilation
        /// fails.
        /// </summary>
        private static class LuaToCSharpConverter
        {
            /// <summary>
            /// Only top-level entries whose key ends with this text, ignoring case, are converted,
            /// for example FooPackageDefinition.
            /// </summary>
            private const string Postfix = "PackageDefinition";

            public static void LuaToCSharpBinary(IScriptTable table)
            {
                if (table == null)
                {
                    throw new ArgumentNullException("table");
                }

                var csharpSyntaxTree = Microsoft.CodeAnalysis.CSharp.CSharpSyntaxTree.ParseText(AsCSharp(table));
                string assemblyName = Path.GetRandomFileName();
                // Only the core library assembly is referenced, so the generated source can use
                // nothing beyond basic types.
                var references = new[]
                {
                    Microsoft.CodeAnalysis.MetadataReference.CreateFromFile(typeof(object).Assembly.Location),
                };
                Microsoft.CodeAnalysis.CSharp.CSharpCompilation compilation = Microsoft.CodeAnalysis.CSharp.CSharpCompilation.Create(
                    assemblyName,
                    new[] { csharpSyntaxTree },
                    references,
                    new Microsoft.CodeAnalysis.CSharp.CSharpCompilationOptions(Microsoft.CodeAnalysis.OutputKind.DynamicallyLinkedLibrary));
                using (var ms = new MemoryStream())
                {
                    var result = compilation.Emit(ms);
                    // Any compile error ends the method with InvalidOperationException, which
                    // Initialize ignores.
                    if (!result.Success)
                    {
                        throw new InvalidOperationException();
                    }

                    ms.Seek(0, SeekOrigin.Begin);
                    var image_ = Microsoft.CodeAnalysis.MetadataReference.CreateFromImage(ms.ToArray());
                }
            }

            private static string AsCSharp(IScriptTable table)
            {
                // Each selected value is a definition table that must have a Name entry.
                var tables = table.ToDictionary()
                    .Where(x => x.Key.EndsWith(Postfix, StringComparison.OrdinalIgnoreCase))
                    .Select(x => x.Value).ToArray();

                var builder = new StringBuilder();
                // Every generated class sits in namespace Dummy beside a generic VariableData<T>
                // holder with Value, InitialValue, Upper and Lower properties.
                builder.Append("namespace Dummy\n{");
                builder.Append("\n\tpublic class VariableData<T>\n");
                builder.Append("\t{\n");
                builder.Append("\t\tpublic T Value { get; set; }\n");
                builder.Append("\t\tpublic T InitialValue { get; set; }\n");
                builder.Append("\t\tpublic T Upper { get; set; }\n");
                builder.Append("\t\tpublic T Lower { get; set; }\n");
                builder.Append("\t}\n");

                // Grouping by Name lets several definitions add members to one static class: two
                // definitions named Foo give one class Foo holding the fields and methods of both.
                foreach (var gs in tables.GroupBy(x => x["Name"].ToValue() as string).ToArray())
                {
                    foreach (var g in gs)
                    {
                        // The class header is written before a group's first definition and the
                        // closing brace after its last; with a single definition both happen in
                        // the same pass.
                        if (g == gs.First())
                        {
                            builder.Append("\n\tpublic static class ");
                            builder.Append(gs.First()["Name"].ToValue() as string);
                            builder.Append("\n\t{");
                        }

                        if (g.ContainsKey("Fields"))
                        {
                            builder.Append(CreateFields(g["Fields"]));
                        }

                        if (g.ContainsKey("Methods"))
                        {
                            builder.Append(CreateMethods(g["Methods"]));
                        }

                        if (g == gs.Last())
                        {
                            builder.Append("\t}\n");
                        }
                    }
                }

                builder.Append("}");
                return builder.ToString();
            }

            private static string CreateFields(IScriptTable table)
            {
                var builder = new StringBuilder();

                // Each entry needs Name and Type and becomes a static auto-property such as
                // 'public static int Count{ get; private set; }', since the type text already ends
                // in a space.
                foreach (var item in table.ToList())
                {
                    var name = item["Name"].ToValue() as string;
                    builder.Append("\n\t\tpublic static ");
                    builder.Append(CreateType(item["Type"].ToValue() as string));
                    builder.Append(name);
                    builder.Append("{ get; private set; }\n");
                }

                return builder.ToString();
            }

            private static string CreateMethods(IScriptTable table)
            {
                var builder = new StringBuilder();

                foreach (var item in table.ToList())
                {
                    var name = item["Name"].ToValue() as string;
                    builder.Append("\n\t\tpublic static ");

                    var returns = false;
                    // Only the first Returns entry sets the return type; without Returns the
                    // method is void.
                    if (item.ContainsKey("Returns"))
                    {
                        var typeStr = item["Returns"].ToList().First()["Type"].ToValue() as string;
                        builder.Append(CreateType(typeStr));
                        returns = true;
                    }
                    else
                    {
                        builder.Append("void ");
                    }

                    builder.Append(name);
                    builder.Append("(");

                    if (item.ContainsKey("Params"))
                    {
                        builder.Append(CreateParameter(item["Params"]));
                    }

                    builder.Append(")\n\t\t{\n");
                    // A method with a return type gets a body that returns default of that type,
                    // so it compiles without real logic; Trim drops the space that CreateType
                    // appends.
                    if (returns)
                    {
                        var typeStr = item["Returns"].ToList().First()["Type"].ToValue() as string;
                        builder.Append("return default(");
                        builder.Append(CreateType(typeStr).Trim());
                        builder.Append(");");
                    }

                    builder.Append("\t\t}\n");
                }

                return builder.ToString();
            }

            private static string CreateParameter(IScriptTable table)
            {
                var builder = new StringBuilder();
                var count = 0;
                foreach (var item in table.ToList())
                {
                    var typeStr = item["Type"].ToValue() as string;
                    builder.Append(CreateType(typeStr));

                    // Parameters are named by position: p0, p1 and so on.
                    builder.Append("p");
                    builder.Append(count++);
                    builder.Append(", ");
                }

                // Trimming the characters ',' and ' ' removes the last separator: Int then String
                // gives 'int p0, string p1', and an empty list gives an empty string.
                return builder.ToString().Trim(", ".ToCharArray());
            }

            private static string CreateType(string typeStr)
            {
                // Unknown or missing type names map to object, and Enum maps to int; each result
                // ends in a space so a name can follow it directly.
                switch (typeStr)
                {
                    case "Int": return "int ";
                    case "String": return "string ";
                    case "Boolean": return "bool ";
                    case "Double": return "double ";
                    case "Enum": return "int ";
                    default: return "object ";
                }
            }
        }

        /// <summary>
        /// スクリプトプロバイダのインスタンスです。
        /// </summary>
        public static readonly IScriptProvider Instance = new ScriptProvider();

        /// <summary>
        /// Global used when callers want structs as tables; of the two, only this one receives
        /// CreateStructFunc and CreateStructListFunc here.
        /// </summary>
        private IScriptGlobal scriptGlobalForStruct;
        private IScriptGlobal scriptGlobal;

        /// <summary>
        /// Set to null at the end of Initialize; while it is non-null, the public calls wait on it.
        /// </summary>
        private Task initializationTask;

        private ScriptProvider()
        {
            // Initialization runs on the thread pool, so creating Instance does not block on
            // loading scripts.
            this.initializationTask = Task.Run(this.Initialize);
        }

        private void Initialize()
        {
            this.scriptGlobal = ScriptTableFactory.CreateGlobal(ScriptLanguages.Lua);
            this.scriptGlobalForStruct = ScriptTableFactory.CreateGlobal(ScriptLanguages.Lua);
            if (this.scriptGlobalForStruct != null)
            {
                // Both functions return their argument unchanged, so in this global struct
                // creation yields the input value itself.
                this.scriptGlobalForStruct.SetMemberValue("CreateStructFunc", new Func<object, object>(t => t));
                this.scriptGlobalForStruct.SetMemberValue("CreateStructListFunc", new Func<object, object>(t => t));
            }

            // Errors from the C# compilation are ignored so they cannot stop the script loading
            // that follows.
            try
            {
                this.CreateMetadataReferenceAsync();
            }
            catch
            {
            }

            // The definitions are loaded into both globals before any object script runs.
            this.SetRequiredDefinitions();

            this.LoadGraphicObjectScripts();
            // This line is reached only if every step succeeded; if a step throws, the field keeps
            // the faulted task, so every later Wait throws.
            this.initializationTask = null;
        }

        private void LoadGraphicObjectScripts()
        {
            var graphicObjectsScriptPath = Path.Combine(FilePaths.BelleRoScriptsPath, FilePaths.GraphicObjectFolderName);
            var layoutObjectScriptPath = Path.Combine(FilePaths.BelleRoScriptsPath, FilePaths.LayoutObjectFolderName);

            // Union drops paths that occur in more than one folder, so no file is loaded twice.
            // Common scripts come before the BelleRoScripts ones.
            var luaFilePaths =
                EnumerateLuaFiles(FilePaths.GraphicObjectsBaseDirPath)
                .Union(EnumerateLuaFiles(FilePaths.LayoutObjectsScriptRootPath))
                .Union(EnumerateLuaFiles(graphicObjectsScriptPath))
                .Union(EnumerateLuaFiles(layoutObjectScriptPath))
                .Union(EnumerateLuaFiles(FilePaths.BelleRoScriptsThemePath));

            foreach (var luaFilePath in luaFilePaths)
            {
                // Each file runs in scriptGlobal with caching on, so a later Get with the same
                // path string returns the stored table.
                this.GetCore(luaFilePath, false, true);
            }
        }

        private static IEnumerable<string> EnumerateLuaFiles(string directory)
        {
            // A missing folder adds no files instead of throwing, and subfolders are searched too.
            if (!Directory.Exists(directory))
            {
                return Enumerable.Empty<string>();
            }

            return Directory.EnumerateFiles(directory, "*.lua", SearchOption.AllDirectories);
        }

        private void CreateMetadataReferenceAsync()
        {
            LuaToCSharpConverter.LuaToCSharpBinary(this.scriptGlobal);
        }

        private void SetRequiredDefinitions()
        {
            // Builds the text require('DesignTimeScripts/RequireDefinitions') with invariant
            // formatting.
            var requireDefinitions = FormattableString.Invariant(FormattableStringFactory.Create("require('{0}')", @"DesignTimeScripts/RequireDefinitions"));
            this.scriptGlobal.Execute(requireDefinitions);
            this.scriptGlobalForStruct.Execute(requireDefinitions);
        }

        private void WaitForInitializationCompletion()
        {
            // Once Initialize finishes, the field is null and this returns at once; before that
            // callers block, and a faulted task rethrows its error wrapped in AggregateException.
            this.initializationTask?.Wait();
        }

        /// <summary>
        /// リソースを取得します。
        /// </summary>
        /// <param name="resourceName">リソースの名前です。</param>
        /// <param name="returnStructAsTable">Structをテーブルとして返す場合はtrueを指定してください。</param>
        /// <param name="useCache">スクリプトのキャッシュを行う場合はtrueを指定してください。</param>
        /// <returns>リソースのスクリプトです。</returns>
        public IScriptTable Get(string resourceName, bool returnStructAsTable = false, bool useCache = true)
        {
            this.WaitForInitializationCompletion();
            return this.GetCore(resourceName, returnStructAsTable, useCache);
        }

        /// <summary>
        /// グローバルスクリプトを取得します。
        /// </summary>
        /// <param name="resourceName">リソースの名前です。</param>
        /// <returns>リソースのスクリプトです。</returns>
        public IScriptTable GetGlobal(string resourceName)
        {
            this.WaitForInitializationCompletion();

            // A null or empty name returns the whole global table; any other name returns the
            // member of that name.
            if (!String.IsNullOrEmpty(resourceName))
            {
                return this.scriptGlobal[resourceName];
            }

            return this.scriptGlobal;
        }

        private IScriptTable GetCore(string resourceName, bool returnStructAsTable, bool needCompile)
        {
            // needCompile is passed on as Require's useCache: true reads and fills the path cache,
            // while false compiles and runs the file anew.
            return returnStructAsTable
                ? this.scriptGlobalForStruct.Require(resourceName, needCompile)
                : this.scriptGlobal.Require(resourceName, needCompile);
        }
    }
}
