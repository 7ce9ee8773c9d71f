/*
 * Tests the Lua script host. Globals from ScriptService.CreateGlobal run files through Require and
 * code through Execute, and the resulting tables are read by key, converted with ToValue and
 * merged. Each test instance gets its own temporary folder: the constructor creates it,
 * WriteScript fills it with script files, and Dispose deletes it with all its contents. The last
 * tests cover the designer's ScriptProvider, NeoLuaHelper and LuaCompiler.
 */
namespace Bellero.Tests.Script
{
    using System;
    using System.IO;
    using System.Linq;
    using Bellero.ScriptServices.Interfaces.ScriptHost;
    using Bellero.ScriptServices.ScriptHost;
    using Bellero.ScriptServices.ScriptHost.Helper;
    using Xunit;

    public class ScriptHostTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, and each instance draws a fresh GUID, so no
        /// two tests share a folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "ScriptHostTests" + Guid.NewGuid().ToString("N"));

        public ScriptHostTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The recursive delete also removes the .luac files that LuaCompiler writes next to
            // its sources.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Overwrites any file of that name and returns the full path that Require and the provider
        /// take.
        /// </summary>
        private string WriteScript(string name, string code)
        {
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, code);
            return path;
        }

        [Fact]
        public void RequireRunsAScriptFileAndGivesItsTable()
        {
            var path = WriteScript("Button.lua", "return { Name = 'Button', Width = 120, Ratio = 0.5, Items = { 'a', 'b' } }");
            var global = ScriptService.CreateGlobal(ScriptLanguages.Lua);

            // false bypasses the cache, as the cache test below shows.
            var table = global.Require(path, false);

            Assert.True(table.IsTable());
            Assert.Equal("Button", table["Name"].ToValue<string>());
            Assert.Equal(120, table["Width"].ToValue<int>());
            // Type gives the Lua type name. 0.5 is a number, and a missing key gives a nil value
            // instead of throwing.
            Assert.Equal("number", table["Ratio"].Type());
            // ToList gives the array part in its order.
            Assert.Equal(new[] { "a", "b" }, table["Items"].ToList().Select(x => x.ToValue<string>()));
            Assert.Equal("nil", table["Missing"].Type());
        }

        [Fact]
        public void RequireWithCacheKeepsTheFirstResult()
        {
            var path = WriteScript("Cached.lua", "return { Value = 1 }");
            var global = ScriptService.CreateGlobal(ScriptLanguages.Lua);

            var first = global.Require(path);
            File.WriteAllText(path, "return { Value = 2 }");

            // After the file changes, a cached Require still returns the first table object.
            // Require with false runs the new file and sees 2.
            Assert.Same(first, global.Require(path));
            Assert.Equal(2, global.Require(path, false)["Value"].ToValue<int>());
        }

        [Fact]
        public void AScriptThatOneGlobalRequiredRunsAgainInTheNextGlobalThatRequiresIt()
        {
            var path = WriteScript("Owner.lua", "return { Name = Owner }");
            var first = ScriptService.CreateGlobal(ScriptLanguages.Lua);
            var second = ScriptService.CreateGlobal(ScriptLanguages.Lua);
            first.SetMemberValue("Owner", "first");
            second.SetMemberValue("Owner", "second");

            // The cache is not shared between globals: each global runs the file itself, and the
            // script reads that global's own Owner.
            Assert.Equal("first", first.Require(path)["Name"].ToValue<string>());
            Assert.Equal("second", second.Require(path)["Name"].ToValue<string>());
        }

        [Fact]
        public void TheDesignersScriptProviderRunsAResource()
        {
            var path = WriteScript("Lamp.lua", "return { Name = 'Lamp' }");
            Bellero.ScriptServices.IScriptProvider provider = Bellero.ScriptServices.ScriptProvider.Instance;

            // The provider runs the file like Require, and its result is read the same way.
            // GetGlobal with an empty string still gives a table.
            Assert.Equal("Lamp", provider.Get(path, false, false)["Name"].ToValue<string>());
            Assert.True(provider.GetGlobal(string.Empty).IsTable());
        }

        [Fact]
        public void ExecuteDefinesGlobalsThatInvokeCalls()
        {
            var global = ScriptService.CreateGlobal(ScriptLanguages.Lua);
            global.Execute("function Join(a, b) return a .. '-' .. b end");

            Assert.Equal("x-y", global.Invoke("Join", "x", "y").ToValue<string>());
        }

        [Fact]
        public void ExecuteGivesNullForAScriptError()
        {
            var global = ScriptService.CreateGlobal(ScriptLanguages.Lua);

            // A runtime error gives null rather than an exception, and so does a script that
            // returns nil, so a null result cannot tell the two apart.
            Assert.Null(global.Execute("error('broken')"));
            Assert.Null(global.Execute("return nil"));
        }

        [Fact]
        public void MembersSetFromTheHostAreSeenByScripts()
        {
            var global = ScriptService.CreateGlobal(ScriptLanguages.Lua);
            // SetMemberValue puts a delegate in as a callable value, and SetMemberFunction makes
            // Version() return the constant 7. The two results come back as 42 and 7.
            global.SetMemberValue("Twice", new Func<object, object>(x => (int)x * 2));
            global.SetMemberFunction("Version", 7);

            var result = global.Execute("return { Twice(21), Version() }");

            Assert.Equal(new object[] { 42, 7 }, result.ToList().Select(x => x.ToValue()));
        }

        [Fact]
        public void WrappingATableTakesInItsMetatableWithoutOverwriting()
        {
            var global = ScriptService.CreateGlobal(ScriptLanguages.Lua);
            var table = global.Execute("return setmetatable({ A = 1 }, { A = 2, B = 3 })");

            // The table's own A wins over the metatable's A, while B, held only by the metatable,
            // is taken in.
            Assert.Equal(1, table["A"].ToValue<int>());
            Assert.Equal(3, table["B"].ToValue<int>());
        }

        [Fact]
        public void MergeKeepsExistingKeysAndMergeTableLetsLaterOnesWin()
        {
            var global = ScriptService.CreateGlobal(ScriptLanguages.Lua);
            var first = global.Execute("return { A = 1, B = 1 }");
            var second = global.Execute("return { B = 2, C = 2 }");

            // MergeTable gives a table in which second's B of 2 replaces first's. first still
            // holds B of 1 afterwards, and its own Merge then only adds the missing C.
            var merged = NeoLuaHelper.MergeTable(first, second);
            first.Merge(second);

            Assert.Equal(2, merged["B"].ToValue<int>());
            Assert.Equal(1, first["B"].ToValue<int>());
            Assert.Equal(2, first["C"].ToValue<int>());
        }

        [Fact]
        public void MergeTakesInNestedTablesAndArrayItemsUnderTheirOwnKeys()
        {
            var global = ScriptService.CreateGlobal(ScriptLanguages.Lua);
            var first = global.Execute("return { 'a' }");
            var second = global.Execute("return { 'x', 'y', Settings = { Width = 5 } }");

            first.Merge(second);

            // Array items merge by index. Index 1 already exists, so 'a' stays and 'x' is dropped,
            // while index 2 adds 'y'. ToList counts three because it also holds the nested
            // Settings, which Children leaves out.
            Assert.Equal(new object[] { "a", "y" }, first.Children.Select(x => x.ToValue()));
            Assert.Equal(3, first.ToList().Count);
            Assert.Equal(5, first["Settings"]["Width"].ToValue<int>());
        }

        [Fact]
        public void ToValueRefusesATable()
        {
            var table = NeoLuaHelper.CreateTable();

            // A table has no plain value. Assert.Throws requires exactly Exception, not a subclass
            // of it.
            Assert.Throws<Exception>(() => table.ToValue());
        }

        [Fact]
        public void OnlyLuaHasAScriptHost()
        {
            // None and JavaScript give null from both factory methods.
            Assert.Null(ScriptService.CreateGlobal(ScriptLanguages.None));
            Assert.Null(ScriptService.CreateTable(ScriptLanguages.JavaScript));
        }

        [Fact]
        public void LuaCompilerWritesLuacOnlyForCodeThatLoads()
        {
            var compiler = new LuaCompiler();
            var good = Path.Combine(folder, "Good.lua");
            var bad = Path.Combine(folder, "Bad.lua");

            compiler.WriteFile(good, "return { 1, 2 }");
            compiler.WriteFile(bad, "return {");

            // The compiled file is the source path with "c" appended. Bad.lua's unfinished table
            // constructor does not load, so no Bad.luac is written.
            Assert.True(File.Exists(good + "c"));
            Assert.False(File.Exists(bad + "c"));
        }
    }
}
