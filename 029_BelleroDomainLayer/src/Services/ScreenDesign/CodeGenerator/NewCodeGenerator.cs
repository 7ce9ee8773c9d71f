/*
 * Writes the Lua output for a screen design. It produces one panel file per screen, a screen list,
 * a system keypad file and a target config file, and it mirrors .png images from the project
 * folder into the output. A panel file is assembled by running the injected table generators
 * against the screen into one shared buffer. Before each panel, the expression, variable and
 * trigger registries are cleared. It also walks a property-object tree and runs any script-defined
 * ResourceGenerator function on each node.
 */
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.Utilities;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;
using Bellero.ScriptServices.ScriptHost.Helper;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;

namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator
{
    internal class NewCodeGenerator : ICodeGenerator
    {
        /// <summary>
        /// This buffer is reused and cleared by every GeneratePanel call, so panel generations must
        /// not overlap.
        /// </summary>
        private readonly StringBuilder generation_buffer = new StringBuilder();
        private ILuaTableGenerator actionsGenerator;
        private ILuaTableGenerator bindingsGenerator;

        private ILuaTableGenerator containerGenerator;

        private ILuaTableGenerator expressionsGenerator;
        private LuaCompiler LuaCompiler = new LuaCompiler();
        private ILuaTableGenerator recipesGenerator;
        private ILuaTableGenerator screenInfoGenerator;
        private ILuaTableGenerator screenListGenerator;

        private ILuaTableGenerator targetConfigGenerator;
        private ILuaTableGenerator triggersGenerator;
        private ILuaTableGenerator variablesGenerator;
        private ILuaTableGenerator systemKeypadGenerator;

        /// <summary>
        /// This yields null when the injected generator does not implement the service interface.
        /// </summary>
        public IExpressionGeneratorService ExpressionGeneratorService => this.expressionsGenerator as IExpressionGeneratorService;
        public IVariablesGeneratorService VariablesGeneratorService => this.variablesGenerator as IVariablesGeneratorService;
        /// <summary>
        /// Only these extensions are copied or deleted. Extensions are lowercased before
        /// comparison, so ".PNG" also matches.
        /// </summary>
        private readonly string[] supportedImages = new [] { ".png" };

        /// <summary>
        /// Every argument must be non-null or an ArgumentNullException is thrown. The generators
        /// are stored for later calls.
        /// </summary>
        public NewCodeGenerator(ITargetService targetService, ILuaTableGenerator container, ILuaTableGenerator expressions, ILuaTableGenerator variables, ILuaTableGenerator recipes, ILuaTableGenerator triggers, ILuaTableGenerator actions, ILuaTableGenerator bindings, ILuaTableGenerator screenList, ILuaTableGenerator targetConfig, ILuaTableGenerator screenInfo, ILuaTableGenerator systemKeypad)
        {
            if (targetService == null)
            {
                throw new ArgumentNullException(nameof(targetService));
            }
            if (container == null)
            {
                throw new ArgumentNullException("containers");
            }
            if (expressions == null)
            {
                throw new ArgumentNullException(nameof(expressions));
            }
            if (variables == null)
            {
                throw new ArgumentNullException(nameof(variables));
            }
            if (recipes == null)
            {
                throw new ArgumentNullException(nameof(recipes));
            }
            if (triggers == null)
            {
                throw new ArgumentNullException(nameof(triggers));
            }
            if (actions == null)
            {
                throw new ArgumentNullException(nameof(actions));
            }
            if (bindings == null)
            {
                throw new ArgumentNullException("bidings");
            }
            if (screenList == null)
            {
                throw new ArgumentNullException(nameof(screenList));
            }
            if (targetConfig == null)
            {
                throw new ArgumentNullException(nameof(targetConfig));
            }
            if (screenInfo == null)
            {
                throw new ArgumentNullException(nameof(screenInfo));
            }
            if (systemKeypad == null)
            {
                throw new ArgumentNullException(nameof(systemKeypad));
            }

            this.containerGenerator = container;
            this.expressionsGenerator = expressions;
            this.variablesGenerator = variables;
            this.recipesGenerator = recipes;
            this.triggersGenerator = triggers;
            this.actionsGenerator = actions;
            this.bindingsGenerator = bindings;
            this.screenListGenerator = screenList;
            this.targetConfigGenerator = targetConfig;
            this.screenInfoGenerator = screenInfo;
            this.systemKeypadGenerator = systemKeypad;
        }

        public void Begin()
        {
        }

        public void CleanUp()
        {
            // Only the bindings generator is given a chance to release its state here.
            this.bindingsGenerator.CleanUp();
        }

        public void Generate(IScreenModel screen, string outputDirectory)
        {
            string content = this.GeneratePanel(screen);
            // The screen Id is formatted with the invariant culture, so Id 7 gives "Panel7.lua"
            // under outputDirectory.
            string file = Path.Combine(outputDirectory, string.Format(CultureInfo.InvariantCulture, "Panel{0}.lua", screen.Id.ToString(CultureInfo.InvariantCulture)));

            this.LuaCompiler.WriteFile(file, content);
        }

        public void GenerateCompoundObjectTemplates(string outputDirectory)
        {
            
        }

        public void GenerateRecipe(string outputDirectory)
        {
            
        }

        /// <summary>
        /// The tree is walked depth-first: a node's resource generator runs before its children are
        /// visited. A null node ends that branch.
        /// </summary>
        public void GenerateResources(IPropertyObject obj, string outputDirectory)
        {
            if (obj == null)
            {
                return;
            }

            IScriptTable generator = Generator(obj);
            if (generator != null)
            {
                // The Lua function returned by Generator is called with a null first argument and
                // the output directory.
                generator.Invoke(null, outputDirectory);
            }

            foreach (IPropertyObject child in obj.PropertyObjects)
            {
                this.GenerateResources(child, outputDirectory);
            }
        }

        /// <summary>
        /// Generate Panel List.
        /// </summary>
        /// <param name="panelTree"></param>
        /// <param name="outputDirectory"></param>
        public void GenerateScreenList(IScreenFolderModel panelTree, string outputDirectory)
        {
            string content = this.screenListGenerator.Generate(panelTree, 0);
            string file = Path.Combine(outputDirectory, "ScreenList.lua");

            this.LuaCompiler.WriteFile(file, content);
        }


        #region UseCase_KEYPADS

        /// <summary>
        /// UseCase_KEYPADS : Generate system keypad file
        /// </summary>
        /// <param name="keypadFolder">keypad objects in the design JXSP. <see cref="IScreenFolderModel"/></param>
        /// <param name="outputDirectory">location where lua file will be generated</param>
        public void GenerateSystemKeypadFile(IScreenFolderModel keypadFolder, string outputDirectory)
        {
            var systemKeypadData = new Dictionary<ScreenDesignItemType, IPropertyObject>();
            // FirstOrDefault gives null when no child has the type. The key is still added, so the
            // keypad generator emits an empty table for that keypad rather than nothing.
            systemKeypadData.Add(ScreenDesignItemType.SystemNumericKeypad ,keypadFolder.Children.FirstOrDefault(x => CommonHelper.Parse(x.Type) == ScreenDesignItemType.SystemNumericKeypad) as IPropertyObject);
            systemKeypadData.Add(ScreenDesignItemType.SystemStringKeypad ,keypadFolder.Children.FirstOrDefault(x => CommonHelper.Parse(x.Type) == ScreenDesignItemType.SystemStringKeypad) as IPropertyObject);
            string content = systemKeypadGenerator.Generate(systemKeypadData, 0);
            string file = Path.Combine(outputDirectory, "SystemKeypad.lua");

            this.LuaCompiler.WriteFile(file, content);
        }
        /// <summary>
        /// UseCase_KEYPADS : End
        /// </summary>
        #endregion

        public void GenerateTargetConfig(ITargetService targetService, string outputDirectory)
        {
            string content = targetConfigGenerator.Generate(targetService, 0);
            // Unlike the other outputs, this file is written directly with File.WriteAllText, not
            // through the LuaCompiler.
            File.WriteAllText(Path.Combine(outputDirectory, "TargetConfigData.lua"), content);
        }

        public void ResourceGeneratorImage(string projectImagePath, string outputDirectory)
        {
            if (!Directory.Exists(projectImagePath))
            {
                // When there is no image source folder, the method returns early and the output is
                // left untouched.
                return;//-avoid command line exception.
            }

            if (Directory.Exists(outputDirectory))
            {
                // The cleanup can remove outputDirectory itself if it ends up empty, so the
                // directory is recreated before copying.
                this.RecursiveDeletetImage(outputDirectory);
                Directory.CreateDirectory(outputDirectory);
            }
            this.RecursiveCopyImage(projectImagePath, outputDirectory);
        }

        private void CopyFiles(string source, string destination, string extension)
        {
            // File.Copy without overwrite throws when the destination file exists, which is why
            // ResourceGeneratorImage deletes old images first. The extension match ignores case.
            Directory.GetFiles(source)
                .Where(file => Path.GetExtension(file).ToLowerInvariant() == extension.ToLowerInvariant())
                .Select(file => Path.GetFullPath(file))
                .ToList()
                .ForEach(file => File.Copy(file, Path.Combine(destination, Path.GetFileName(file))));
        }

        private void RecursiveCopyImage(string sourcePath, string targetPath)
        {
            // Subfolders are mirrored first. The path returned by the helper becomes the target
            // for the recursive copy of that subfolder.
            foreach (string subDirectory in Directory.EnumerateDirectories(sourcePath))
            {
                string directory = ObjectTypeHelper.CreateDirectoryatSpecificPath(subDirectory, targetPath);
                this.RecursiveCopyImage(subDirectory, directory);
            }
            // After the subfolders, the files directly in this folder are copied, once per
            // supported extension.
            this.supportedImages.ForEach(extention => this.CopyFiles(sourcePath, targetPath, extention));
        }

        private void RecursiveDeletetImage(string targetPath)
        {
            //-delete image in current diretory
            Directory.EnumerateFiles(targetPath)
                .Where(file => this.supportedImages.Contains(Path.GetExtension(file)?.ToLowerInvariant()))
                .ForEach(file => File.Delete(file));

            foreach (string subDirectory in Directory.EnumerateDirectories(targetPath))
            {
                // The child path is rebuilt from its last segment. For example, "out\icons" gives
                // "icons", which is combined back with targetPath.
                string directory = subDirectory.Substring(subDirectory.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                string subPath = Path.Combine(targetPath, directory);
                this.RecursiveDeletetImage(subPath);
            }

            //-delete directory if doesn't have any item inside it.
            if (!Directory.EnumerateFiles(targetPath).Concat(Directory.EnumerateDirectories(targetPath)).Any())
            {
                Directory.Delete(targetPath);
                return;
            }
        }

        private static IScriptTable Generator(IPropertyObject obj)
        {
            // The script's ResourceGenerator entry is invoked with the object. Only a result whose
            // Lua type is "function" is returned, and every other case gives null.
            var script = obj?.Script as IScriptTable;
            if (script == null)
            {
                return null;
            }

            if (!script.ContainsKey(@"ResourceGenerator"))
            {
                return null;
            }

            var method = script.Invoke(@"ResourceGenerator", obj);
            if (method == null || method.Type() != @"function")
            {
                return null;
            }

            return method;
        }

        private string GeneratePanel(IScreenModel screen)
        {
            (this.expressionsGenerator as IExpressionGeneratorService)?.ClearRegisteredExpressions();
            (this.variablesGenerator as IVariablesGeneratorService)?.ClearRegisteredVariables();
            (this.triggersGenerator as IScriptsGenerator)?.ClearRegisteredScript();

            this.generation_buffer.Clear();
            int indentation = 1;

            // Actions and triggers are generated before the other tables are built, although they
            // are placed last in the output.
            string actions = this.actionsGenerator.Generate(screen, indentation);
            string triggers = this.triggersGenerator.Generate(screen, indentation);

            // The result is a single Lua chunk that returns one table, with the sections in this
            // fixed order inside the braces.
            this.generation_buffer.AppendLine("return {")
                .AppendLine(this.screenInfoGenerator.Generate(screen, indentation))
                .AppendLine(this.containerGenerator.Generate(screen, indentation))
                .AppendLine(this.bindingsGenerator.Generate(screen, indentation))
                .AppendLine(this.expressionsGenerator.Generate(screen, indentation))
                .AppendLine(this.variablesGenerator.Generate(screen, indentation))
                .AppendLine(this.recipesGenerator.Generate(screen, indentation))
                .AppendLine(triggers)
                .AppendLine(actions)
                .AppendLine("}");

            return this.generation_buffer.ToString();
        }
    }
}
