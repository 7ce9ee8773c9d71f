/*
 * Both tests open a project from the shipped template, walk the .scriptdef files under the
 * definition path's ScriptDefinitions folder in PathHelper.EnumerateFilesOrdered order, and map
 * each file to a block type by the top folder it lies under and to a name by its file name. The
 * first makes a block and a tool-chest item per file, then checks the listed order, availability
 * and defaults. The second looks up each file's definition in the script definition store and
 * checks the snippets of the trigger definitions.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Bellero.Modules.ScreenDesign;
using Bellero.Modules.ScreenDesign.Helpers;
using Bellero.Modules.ScreenDesign.Scripting.ViewModels;
using Bellero.Tests.Catalogue;
using Bellero.Tests.DomainLayer;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.Scripting;
using Domain.Core.TargetManagement;
using Xunit;

namespace Bellero.Tests.Scripting
{
    /// <summary>
    /// The block and text-script tool chests list the shipped ScriptDefinitions files by the definitions the designer's domain
    /// services hold, on a project from the shipped template.
    /// </summary>
    [Collection("UIServiceProvider")]
    public class ScriptToolChestTests
    {
        [Fact]
        public async Task TheBlockChestListsTheShippedBlocksAndABlockFromItHasItsDefaults()
        {
            var (provider, _) = await NewProjectTests.CreateFromTemplate();
            var domain = provider.Resolve<IDomainServiceProvider>();
            var definitionPath = domain.GetService<IAppEnvService>().PropertyDefinitionPath;
            var directory = Path.Combine(definitionPath, "ScriptDefinitions");
            var target = (await domain.GetService<ITargetService>().GetCurrentTargetAsync()).TargetDeviceInfo;
            var itemFactory = domain.CreateInstance<ItemViewModelFactory>();

            // BlockToolChestViewModel.EnumerateItemsCategorized, CreateToolChestItem and DefaultFilter (the chest's items hold WPF types).
            var listed = PathHelper.EnumerateFilesOrdered(directory, "*.scriptdef", SearchOption.AllDirectories).Select(file =>
            {
                // The type comes from the first of the three folders the file lies under. A file
                // under none of them makes First throw, which fails the test.
                var type = new[] { ("Triggers", ScriptBlockType.Trigger), ("Values", ScriptBlockType.Value), ("Logic", ScriptBlockType.LogicElement) }
                    .First(t => PathHelper.IsUnder(PathHelper.RemoveOrderFromFile(file, definitionPath), definitionPath, "ScriptDefinitions", t.Item1)).Item2;
                // The block name is the name part that GetNameAndOrder returns for the file name
                // without its extension. The factory fills the block from the definition with that
                // type and name.
                var block = domain.GetService<IPropertyObjectFactory>().CreateScriptObject(type, PathHelper.GetNameAndOrder(Path.GetFileNameWithoutExtension(file)).name);
                var item = itemFactory.CreateItem(block);
                // Every shipped block must be available for the project's current target with the
                // null and false arguments used here. One unavailable block fails the whole test.
                Assert.True(ScreenHelper.IsScriptBlockAvailable(item.Definition, target, null, false));
                // Substring skips the definitions directory and the separator after it, so a file
                // in ScriptDefinitions/Triggers yields Triggers before GetNameAndOrder takes its
                // name part.
                return (Category: PathHelper.GetNameAndOrder(Path.GetDirectoryName(file).Substring(directory.Length + 1)).name, Item: item);
            }).ToList();

            // The expected list follows the enumeration order of the files, so adding, renaming or
            // reordering a shipped definition changes it.
            Assert.Equal(
                new[] { "Triggers/Touch", "Triggers/MouseRightClick", "Triggers/MouseOver", "Triggers/LowSpace", "Logic/If", "Logic/IfElse", "Logic/OperationResult", "Values/Value.Constant" },
                listed.Select(l => l.Category + "/" + l.Item.Block.ScriptTypeName));
            var touch = listed[0].Item;
            // Properties are compared in order (Source, TouchType, EnableDelay), the same order as
            // the editors checked next, with Touch's defaults null, Click and false.
            Assert.Equal(new object[] { null, "Click", false }, touch.Block.Properties.Select(p => p.Value));
            Assert.Equal(new[] { "Source", "TouchType", "EnableDelay" }, touch.PropertyEditors.Select(e => e.PropertyDefinition.PropertyName));
            // Index 3 is LowSpace in the list above.
            Assert.Equal("USBStorage", listed[3].Item.Block.GetValue("StorageType"));
        }

        [Fact]
        public async Task TheTextScriptChestListsTheTriggerSnippetsOfTheShippedDefinitions()
        {
            var (provider, _) = await NewProjectTests.CreateFromTemplate();
            var domain = provider.Resolve<IDomainServiceProvider>();
            var definitionPath = domain.GetService<IAppEnvService>().PropertyDefinitionPath;
            var directory = Path.Combine(definitionPath, "ScriptDefinitions");
            var store = domain.GetService<IScriptDefinitionStore>();

            // TextScriptViewHelper.GetSupportedSnippets as TextScriptEditorViewModel.GetAllActionBlocks reads it (its items hold WPF types):
            // every file has its definition, and the Triggers category holds their snippets.
            var definitions = PathHelper.EnumerateFilesOrdered(directory, "*.scriptdef", SearchOption.AllDirectories).Select(file =>
            {
                var category = PathHelper.GetNameAndOrder(Path.GetDirectoryName(file).Substring(directory.Length + 1)).name;
                // Same folder-to-type mapping as in the first test, here with the Triggers, Values
                // and Logic members.
                var type = new[] { ("Triggers", ScriptBlockType.Triggers), ("Values", ScriptBlockType.Values), ("Logic", ScriptBlockType.Logic) }
                    .First(t => PathHelper.IsUnder(PathHelper.RemoveOrderFromFile(file, definitionPath), definitionPath, "ScriptDefinitions", t.Item1)).Item2;
                // IsType fails when the store has no ScriptBlockDefinition for a file, so every
                // shipped file must have one.
                return (Category: category, Definition: Assert.IsType<ScriptBlockDefinition>(store.GetScriptDefinition(type, PathHelper.GetNameAndOrder(Path.GetFileNameWithoutExtension(file)).name)));
            }).ToList();

            // nameof gives the text Triggers, which equals the category read from the folder name.
            var triggers = definitions.Where(d => d.Category == nameof(ScriptBlockType.Triggers)).SelectMany(d => d.Definition.SupportedSnippets).ToList();
            // The snippets of all trigger files, flattened in file order.
            Assert.Equal(20, triggers.Count);
            Assert.All(triggers, t => Assert.Equal("Trigger", t.Function));
            Assert.Equal(new[] { "Touch", "Click" }, new[] { triggers[0].Action, triggers[0].Name });
            // The files come in the same order as in the first test, with LowSpace after
            // MouseOver, so MouseOver's snippet being last means LowSpace contributes none.
            Assert.Equal(new[] { "MouseOver", "MouseLeaveWithDelay" }, new[] { triggers[19].Action, triggers[19].Name });
        }
    }
}
