/*
 * Checks how the value editor for local variables prepares for several selected objects at once.
 * Each object is offered in turn to CheckAndPrepareForObject, which narrows the shared editing
 * kind and limits, and refuses an object that can't be edited with the others.
 */
namespace Bellero.Tests.ScreenDesign
{
    using System.Collections.Generic;
    using Bellero.Core.PropertyInspector;
    using Bellero.Modules.ScreenDesign.ViewModels;
    using global::Domain.Core.Common;
    using global::Domain.Core.PropertySystem;
    using global::Domain.Core.VariableManagement;
    using Xunit;

    /// <summary>The value editor of the screen's local variables edits the selected ones together.</summary>
    public class LocalVariableValueEditorTests
    {
        [Fact]
        public void TwoSelectedIntegersAreEditedAsTheirCommonKindFromTheLowerValueAndAStructureIsLeftOut()
        {
            var count = new LocalVariable { Name = "Count", DataType = "INT", Value = "7" };
            var limit = new LocalVariable { Name = "Limit", DataType = "UDINT", Value = 30 };
            var recipe = new LocalVariable { Name = "Recipe", DataType = "RecipeUdt" };
            var objects = new List<PropertyObject> { count, limit, recipe };
            var context = new ValuePropertyEditorItemContext("Value", "Value", "Object", objects, null);
            var editorContext = new PropertyEditorContext(objects);

            // The first object is offered with true, and each later one with false.
            Assert.True(context.CheckAndPrepareForObject(count, editorContext, true));
            Assert.True(context.CheckAndPrepareForObject(limit, editorContext, false));

            // A variable of type INT and one of type UDINT are edited together as Int64.
            Assert.Equal(PrimitiveType.Int64, context.PrimitiveType);
            // MinValue is 7, the lower of 7 (given as a string) and 30. Converting it to decimal
            // keeps the assert independent of the boxed number type.
            Assert.Equal(7m, System.Convert.ToDecimal(context.MinValue, System.Globalization.CultureInfo.InvariantCulture));
            // The RecipeUdt variable is refused: the call returns false and leaves it out.
            Assert.False(context.CheckAndPrepareForObject(recipe, editorContext, false));
        }
    }
}
