/*
 * Exposes one shared script service built on two static Lua globals: an ordinary one for loading
 * scripts and lookups, and one whose struct-creation functions return their argument unchanged,
 * used when structs should stay plain tables. The static constructor creates both globals and
 * starts a background build that turns package-definition tables into generated C# source,
 * compiles it with Roslyn and keeps the result as a metadata reference. Activate loads a
 * definitions script into both globals once. Directory listings and enum lookups are cached lazily
 * on first access.
 */
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.ScriptHost;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Emit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading.Tasks;
using System.Reflection;
using Bellero.ScriptServices.Services.Helper;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.SharedInterfaces.Helper;

namespace Bellero.ScriptServices.Services
{
	/// <summary>
	/// Projects each int through the given function; Select is deferred, so the function runs only
	/// as the result is enumerated.
	/// </summary>
	public static class Foo
	{
		public static IEnumerable<double> MySelect( this IEnumerable<int> source, Func<int, double> function )
		{
			return source.Select(x => function(x));
		}
	}

    [Serializable]
    public class ScriptAccessService : IScriptAccessService
    {
        protected static IScriptGlobal scriptGlobal;
        /// <summary>
        /// Second global whose CreateStructFunc and CreateStructListFunc are identity functions; it
        /// serves struct-as-table requests and enum value resolution.
        /// </summary>
        protected static IScriptGlobal scriptGlobalForStruct;
        private static readonly ScriptAccessService instance;
        private static bool _isActivate;
        private static Assembly assembly;
        private static MetadataReference globalActionsMetadata;

        /// <summary>
        /// Per-instance enum cache excluded from serialization, so a deserialized copy starts at
        /// null and GetGlobalEnumValues rebuilds it on demand.
        /// </summary>
        [NonSerialized]
        private IDictionary<string, IEnumerable<IEnumValueItem>> enumValueTable;

        static ScriptAccessService()
        {
            // The private constructor does no work, so the shared instance carries no state of its
            // own and all state sits in the static fields set here.
            instance = new ScriptAccessService(); assembly = Assembly.GetExecutingAssembly();
            scriptGlobal = ScriptService.CreateGlobal(ScriptLanguages.Lua);
            scriptGlobalForStruct = ScriptService.CreateGlobal(ScriptLanguages.Lua);

            if (scriptGlobalForStruct != null)
            {
                // Whatever table a definition script passes to these functions comes back
                // unchanged, so struct values evaluated in this global remain raw tables.
                Func<object, object> func = (t) => { return t; };
                scriptGlobalForStruct.SetMemberValue("CreateStructFunc", func);
                scriptGlobalForStruct.SetMemberValue("CreateStructListFunc", func);
            }

            // Runs off the constructing thread so type initialisation does not wait for
            // compilation; if the build throws, the exception stays in the task, the field stays
            // null, and GlobalActionsMetadata builds it again on first read.
            Task.Factory.StartNew(() => globalActionsMetadata = GlobalActionsHelper.LuaToCSharpBinary(scriptGlobal));
        }

        private ScriptAccessService()
        {
        }

        public static ScriptAccessService Instance
        {
            get
            {
                return instance;
            }
        }

        private IEnumerable<string> cliparts;
        /// <summary>
        /// Scans the clipart folder, resolved against the current working directory, for PNG files
        /// in all subfolders and keeps names without extension, so a/star.png yields star; ToList
        /// fixes the list so the disk is read once.
        /// </summary>
        public IEnumerable<string> ClipartTypes
        {
            get
            {
                if (cliparts == null)
                {
                    cliparts = Directory.EnumerateFiles(@"./BelleroData/Cliparts/", "*.png", SearchOption.AllDirectories).Select(f => Path.GetFileNameWithoutExtension(f)).ToList();
                }
                return cliparts;
            }
        }

        private IEnumerable<string> containers;
        /// <summary>
        /// Computed once from subfolder names under CommonScripts/LayoutObjects; if the lookup
        /// throws, nothing is stored and the next access tries again.
        /// </summary>
        public IEnumerable<string> ContainerTypes
        {
            get
            {
                if (containers != null)
                {
                    return containers;
                }
                containers = GetElementsInCommonDirectory(@"LayoutObjects");
                return containers;
            }
        }

        private IEnumerable<string> converters;
        public IEnumerable<string> ConverterTypes
        {
            get
            {
                if (converters != null)
                {
                    return converters;
                }
                converters = new List<string>();
                return converters;
            }
        }

        /// <summary>
        /// Uses the value stored by the background build when present, otherwise compiles on the
        /// calling thread and stores the result.
        /// </summary>
        public MetadataReference GlobalActionsMetadata {
            get
            {
                if (globalActionsMetadata == null)
                {
                    globalActionsMetadata = GlobalActionsHelper.LuaToCSharpBinary(scriptGlobal);
                }
                return globalActionsMetadata;
            }
        }

        /// <summary>
        /// If SetDefinition throws, the flag stays false and a later call tries again.
        /// </summary>
        public static void Activate()
        {
            if (!_isActivate)
            {
                SetDefinition(@"DesignTimeScripts/RequireDefinitions");

                _isActivate = true;
            }
        }

        public static void SetDefinition(String path)
        {
            // Backslashes are escaped before quotes so the backslash added in front of a quote is
            // not doubled: a'b\c becomes a\'b\\c inside the single-quoted Lua string; null becomes
            // require('').
            string escapedPath = (path ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
            string require_path = "require('" + escapedPath + "')";

            if (scriptGlobal != null)
            {
                scriptGlobal.Execute(require_path);
            }
            if (scriptGlobalForStruct != null)
            {
                scriptGlobalForStruct.Execute(require_path);
            }
        }

        /// <summary>
        /// Returns true for any argument, so the version gate in GetGlobalEnumValues never produces
        /// its empty list.
        /// </summary>
        public bool CheckAPIVersion(object obj)
        {
            return true;
        }

        public IScriptTable Get(Stream stream)
        {
            return scriptGlobal.Require(stream);
        }

        public IScriptTable Get(String resourceName, bool returnStructAsTable = false)
        {
            bool needCompile = true;

            return Get(resourceName, returnStructAsTable, needCompile);
        }

        /// <summary>
        /// Struct-as-table requests go to the global with identity struct functions; all others,
        /// including the stream overload, use the ordinary global.
        /// </summary>
        public IScriptTable Get(String resourceName, bool returnStructAsTable, bool needCompile)
        {
            if (returnStructAsTable)
            {
                return scriptGlobalForStruct.Require(resourceName, needCompile);
            }

            return scriptGlobal.Require(resourceName, needCompile);
        }

        /// <summary>
        /// Only the exact empty string returns the whole global; null is not treated as empty and
        /// goes to the indexer like any other name.
        /// </summary>
        public IScriptTable GetGlobal(string resourceName)
        {
            if (resourceName == "")
            {
                return scriptGlobal;
            }

            return scriptGlobal[resourceName];
        }

        public IEnumerable<IEnumValueItem> GetGlobalEnumValues(string key , string targetTable)
        {
            if (key == null || targetTable == null)
            {
                // Both arguments are checked before any lookup; the cache key combines the key and
                // targetTable.
                throw new ArgumentNullException();
            }
            if (!CheckAPIVersion(null))
            {
                return new List<IEnumValueItem>();
            }

            if (enumValueTable == null)
            {
                this.enumValueTable = new Dictionary<string , IEnumerable<IEnumValueItem>>();
            }
            // The NUL separator keeps pairs apart that plain concatenation would merge, such as
            // (ab, c) and (a, bc).
            string cacheKey = key + "\0" + targetTable;
            if (enumValueTable.ContainsKey(cacheKey))
            {
                return this.enumValueTable[cacheKey];
            }

            // The helper's result is cached as returned, including null or a deferred sequence
            // that is evaluated again on each enumeration; a cached null is still found by
            // ContainsKey on later calls.
            enumValueTable[cacheKey] = EnumValuesHelper.GetEnumValues(scriptGlobalForStruct , key , targetTable);
            return enumValueTable[cacheKey];
        }

        /// <summary>
        /// A null or empty type or property name returns false without calling into the script;
        /// otherwise the named global function receives both and its result is converted to bool.
        /// </summary>
        public bool OnValidateControlProperty(string methodName, string type, string propertyName)
        {
            if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(propertyName))
            {
                return false;
            }

            return GetGlobal("").Invoke(methodName, type, propertyName).ToValue<bool>();
        }

        public void UpdateImagePath(string path)
        {
            // Appends /Resource/ to the given path, so data becomes data/Resource/, and stores it
            // under both member names in both globals so scripts in either see the same value.
            string t = path + "/Resource/";
            scriptGlobal.SetMemberValue("ImageAppPath", t);
            scriptGlobalForStruct.SetMemberValue("ImageAppPath", t);

            scriptGlobal.SetMemberValue("PictureAppPath", t);
            scriptGlobalForStruct.SetMemberValue("PictureAppPath", t);
        }

        private IEnumerable<string> GetElementsInCommonDirectory(string targetDir)
        {
            try
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;

                // Lists only direct subfolders of base/CommonScripts/target and keeps each one's
                // last path segment; ToArray forces enumeration here, so a missing folder throws
                // inside the try and is rethrown as a general exception.
                return Directory.EnumerateDirectories(string.Format(System.Globalization.CultureInfo.InvariantCulture, @"{0}{1}CommonScripts{1}{2}", dir, Path.DirectorySeparatorChar, targetDir), "*", SearchOption.TopDirectoryOnly).Select(x => x.Split(Path.DirectorySeparatorChar).Last()).ToArray();
            }
            catch (Exception)
            {
                throw new Exception("failed to find layout file");
            }
        }

        /// <summary>
        /// Converts the package definitions held in a script table into stub C# source and compiles
        /// it in memory so they can be referenced as metadata.
        /// </summary>
        private static class GlobalActionsHelper
        {
            private const string POSTFIX = "PackageDefinition";

            /// <summary>
            /// The source is compiled against the core library only, under a random assembly name;
            /// any compile error throws InvalidOperationException without the diagnostics.
            /// </summary>
            public static MetadataReference LuaToCSharpBinary(IScriptTable table)
            {
                if (table == null)
                {
                    throw new ArgumentNullException();
                }
                // build C# tree
                var tree = CSharpSyntaxTree.ParseText(AsCSharp(table));
                var assemblyName = Path.GetRandomFileName();
                MetadataReference[] references = new MetadataReference[]
                {
                    MetadataReference.CreateFromFile(typeof(object).Assembly.Location),
                };

                CSharpCompilation compilation = CSharpCompilation.Create(
                    assemblyName,
                    syntaxTrees: new[] { tree },
                    references: references,
                    options: new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));

                using (var ms = new MemoryStream())
                {
                    EmitResult result = compilation.Emit(ms);
                    if (!result.Success)
                    {
                        throw new InvalidOperationException();
                    }
                    ms.Seek(0, SeekOrigin.Begin);
                    return MetadataReference.CreateFromImage(ms.ToArray());
                }
            }

            private static string AsCSharp(IScriptTable table)
            {
                // Keeps only entries whose key ends with PackageDefinition in any case, such as
                // UiPackageDefinition; all other globals are left out of the generated code.
                var rows = table
                    .ToDictionary()
                    .Where(x => x.Key.EndsWith(POSTFIX, StringComparison.OrdinalIgnoreCase))
                    .Select(x => x.Value)
                    .ToArray();

                var sb = new StringBuilder();
                sb.Append("namespace Dummy\n{");
                //general variable data structure
                sb.Append("\n\tpublic class VariableData<T>\n");
                sb.Append("\t{\n");
                sb.Append("\t\tpublic T Value { get; set; }\n");
                sb.Append("\t\tpublic T InitialValue { get; set; }\n");
                sb.Append("\t\tpublic T Upper { get; set; }\n");
                sb.Append("\t\tpublic T Lower { get; set; }\n");
                sb.Append("\t}\n");

                // Definitions sharing a Name merge into one static class: the first opens it, the
                // last closes it, and each contributes its fields and methods in between, so two
                // entries named Ui yield a single class Ui.
                foreach (var packages in rows.GroupBy(x => x["Name"].ToValue() as string).ToArray())
                {
                    foreach (var package in packages)
                    {
                        if (package == packages.First())
                        {
                            sb.Append("\n\tpublic static class ");
                            sb.Append(packages.First()["Name"].ToValue() as string);
                            sb.Append("\n\t{");
                        }

                        //create Fields
                        if (package.ContainsKey("Fields"))
                        {
                            sb.Append(CreateFields(package["Fields"]));
                        }

                        //create Methods
                        if (package.ContainsKey("Methods"))
                        {
                            sb.Append(CreateMethods(package["Methods"]));
                        }

                        //close
                        if (package == packages.Last())
                        {
                            sb.Append("\t}\n");
                        }
                    }
                }
                sb.Append("}");

                return sb.ToString();
            }

            /// <summary>
            /// Each row becomes a static property with a private setter; Name=Count, Type=Int gives
            /// public static int Count{ get; private set; }.
            /// </summary>
            private static string CreateFields(IScriptTable table)
            {
                var sb = new StringBuilder();

                var rows = table.ToList();
                foreach (var package in rows)
                {
                    var name = package["Name"].ToValue() as string;
                    sb.Append("\n\t\tpublic static ");
                    sb.Append(CreateType(package["Type"].ToValue() as string, package));
                    sb.Append(name);
                    sb.Append("{ get; private set; }\n");
                }

                return sb.ToString();
            }

            /// <summary>
            /// Return type comes from the first Returns entry only, otherwise void; the body
            /// returns the type's default so the stub compiles.
            /// </summary>
            private static string CreateMethods(IScriptTable table)
            {
                var sb = new StringBuilder();
                var rows = table.ToList();
                foreach (var package in rows)
                {
                    var name = package["Name"].ToValue() as string;

                    sb.Append("\n\t\tpublic static ");
                    var hasRetParams = false;
                    if (package.ContainsKey("Returns"))
                    {
                        string retParam = package["Returns"].ToList().First()["Type"].ToValue() as string;
                        sb.Append(CreateType(retParam, null));
                        hasRetParams = true;
                    }
                    else
                    {
                        sb.Append("void ");
                    }
                    sb.Append(name);
                    sb.Append("(");
                    if (package.ContainsKey("Params"))
                    {			
                        sb.Append(CreateParameter(package["Params"]));
                    }
                    sb.Append(")\n\t\t{\n");
                    if (hasRetParams)
                    {
                        string retParam = package["Returns"].ToList().First()["Type"].ToValue() as string;
                        sb.Append("return default(");
                        // Trim drops the trailing space CreateType adds, giving default(int).
                        sb.Append(CreateType(retParam, null).Trim());
                        sb.Append(");");
                    }
                    sb.Append("\t\t}\n");
                }
                return sb.ToString();
            }

            /// <summary>
            /// Parameters are named by position; the final Trim strips the trailing comma and
            /// space, giving for example int p0, string p1.
            /// </summary>
            private static string CreateParameter(IScriptTable table)
            {
                var sb = new StringBuilder();
                var rows = table.ToList();

                var paramNum = 0;
                foreach (var package in rows)
                {
                    var type = package["Type"].ToValue() as string;
                    sb.Append(CreateType(type, null));

                    sb.Append("p");
                    sb.Append(paramNum++);
                    sb.Append(", ");
                }

                return sb.ToString().Trim(", ".ToCharArray());
            }

            /// <summary>
            /// Each result ends in a space for direct concatenation; Enum maps to int, and any
            /// other name, null included, maps to object. The table argument is not read.
            /// </summary>
            private static string CreateType(string typeStr, IScriptTable table)
            {
                switch (typeStr)
                {
                    case "Int":
                        return "int ";
                    case "String":
                        return "string ";
                    case "Boolean":
                        return "bool ";
                    case "Double":
                        return "double ";
                    case "Enum":
                        return "int ";
                    default:
                        return "object ";
                }
            }

        }
    }
}
