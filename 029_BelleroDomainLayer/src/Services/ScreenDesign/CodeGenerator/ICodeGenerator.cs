using System;
using System.Security.Policy;
using System.Windows;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.Services;

namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator
{
    /// <summary>
    /// Call Begin() before Generate(..), since Begin() initializes variables that generation uses,
    /// and call CleanUp() once code generation is finished.
    /// </summary>
    public interface ICodeGenerator
    {
        /// <summary>
        /// Gets associated 'IExpressionGeneratorService'
        /// </summary>
        IExpressionGeneratorService ExpressionGeneratorService { get; }

        /// <summary>
        /// Gets associated 'IVariablesGeneratorService'
        /// </summary>
        IVariablesGeneratorService VariablesGeneratorService { get; }

        /// <summary>
        /// Includes all 'IToken's generated under 'IPropertyObject'
        /// </summary>
        /// <param name="screen">Panel</param>
        /// <param name="outputDirectory">Output directory for generateing the screen code</param>
        void Generate(IScreenModel screen, String outputDirectory);

        /// <summary>
        /// Performs any setup that is necessary to generate screen code. Begin() must be called before
        /// using Generate(..) because there are variables that are initialized within the Begin()
        /// method.
        /// </summary>
        void Begin();

        /// <summary>
        /// Any cleanup that is done after code generation.
        /// </summary>
        void CleanUp();

        /// <summary>
        /// Generates associated 'RecipeInformation' files
        /// </summary>
        /// <param name="outputDirectory">output directory for generated file</param>
        void GenerateRecipe(String outputDirectory);

        /// <summary>
        /// Generates compound object templates
        /// </summary>
        /// <param name="outputDirectory">output directory for generated file</param>
        void GenerateCompoundObjectTemplates(String outputDirectory);

        /// <summary>
        /// Generate ScreenList.lua file
        /// </summary>
        /// <param name="panelTree"></param>
        /// <param name="outputDirectory"></param>
        void GenerateScreenList(IScreenFolderModel panelTree, String outputDirectory);

        /// <summary>
        /// Writes the system keypad file from the screens in the given keypad folder into
        /// outputDirectory.
        /// </summary>
        void GenerateSystemKeypadFile(IScreenFolderModel keypadFolder, String outputDirectory);

        /// <summary>
        /// Generate TargetConfig.lua file
        /// </summary>
        /// <param name="targetService"></param>
        /// <param name="outputDirectory"></param>
        void GenerateTargetConfig(ITargetService targetService, string outputDirectory);

        /// <summary>
        /// Add resources entries to ResourceMap
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="outputDirectory"></param>
        void GenerateResources(IPropertyObject obj, String outputDirectory);
        
        /// <summary>
        /// Generates image.lua file
        /// </summary>
        /// <param name="projectImagePath">Path to UI Project Images</param>
        /// <param name="outputDirectory">Output directory</param>
        void ResourceGeneratorImage(String projectImagePath, String outputDirectory);
    }
}
