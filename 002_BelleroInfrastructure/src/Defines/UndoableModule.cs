/*
 * Lists the editor areas that own undo and redo history. Unlike UndoableAction, no member here is
 * an alias: Variable, Variables and VariableUndoableModule are three distinct modules.
 */
namespace Bellero.Infrastructure.Defines
{
    /// <summary>
    /// The module an undo/redo stack belongs to.
    /// </summary>
    public enum UndoableModule
    {
        Alarm,
        AlarmEditor,
        Converter,
        DataLogging,
        EditScreen,
        ScreenDesign,
        ScreenDesignPerspective,
        Language,
        Recipe,
        RecipeCalc,
        RecipeEditor,
        ControlRecipe,
        SystemArchitecture,
        UserManagement,
        Variable,
        Variables,
        UserVariables,
        VariableUndoableModule,
        VariableTypeManager,
    }
}
