/*
 * Builds the code generator used for Lua output. GetGenerateMode returns New, so
 * CreateCodeGenerator always ends up in CreateNewCodeGenerator, and the Legacy and default
 * branches that construct CodeGenerator are not reached. CreateNewCodeGenerator wires the table
 * generators together. One BindingsGenerator is shared by the recipe, expression and container
 * generators and by NewCodeGenerator, and one ScriptsGenerator is shared by ActionsGenerator and
 * NewCodeGenerator.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers;
using Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator.LuaTableGenerators;

namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator
{
    public static class CodeGeneratorFactory
    {
        public static ICodeGenerator CreateCodeGenerator(Interface.Services.ITargetService accessor, IApplicationEnvService appService)
        {
            // An unrecognised mode falls to the default branch and gets a CodeGenerator, the same
            // as Legacy.
            switch(GetGenerateMode(appService))
            {
                case GenerateMode.Legacy:
                    return new CodeGenerator(accessor);
                case GenerateMode.New:
                    return CreateNewCodeGenerator(accessor);
                default:
                    return new CodeGenerator(accessor);
            }
        }

        internal static ICodeGenerator CreateNewCodeGenerator(Interface.Services.ITargetService accessor)
        {
            // This parser goes only to ActionsGenerator.
            var expressionParser = ExpressionParser.CreateParser(false);

            var variablesGenerator = new VariablesGenerator();

            // The same ScriptsGenerator instance is given to ActionsGenerator and later to
            // NewCodeGenerator.
            var scriptGenerator = new ScriptsGenerator(accessor);

            var actionsGenerator = new ActionsGenerator(expressionParser, accessor, scriptGenerator);

            // The single bindings instance created here is handed to three generators and to
            // NewCodeGenerator.
            var bindingsGenerator = new BindingsGenerator();
            var recipesGenerator = new RecipesGenerator(bindingsGenerator);
            var expressionsGenerator = new ExpressionsGenerator(bindingsGenerator);
            var containersGenerator = new ContainerGenerator(bindingsGenerator);
            var screenListGenerator = new ScreenListGenerator();
            var targetConfigLuaTableGenerator = new TargetConfigLuaTableGenerator();
            var screenInfoGenerator = new ScreenInfoGenerator();
            var systemKeypadGenerator = new SystemKeypadGenerator();

            return new NewCodeGenerator(accessor, containersGenerator, expressionsGenerator, variablesGenerator, recipesGenerator, scriptGenerator, actionsGenerator, bindingsGenerator, screenListGenerator,
                targetConfigLuaTableGenerator, screenInfoGenerator, systemKeypadGenerator);
        }

        private static GenerateMode GetGenerateMode(IApplicationEnvService env = null)
        {
            // The env argument does not affect the result.
            return GenerateMode.New;
        }
    }
}
