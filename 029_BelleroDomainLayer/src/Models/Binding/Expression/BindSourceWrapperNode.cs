/*
 * Wraps a binding source as an identifier leaf. ToExpressionString defers to CustomExecuter when
 * one is set, otherwise uses the element name; ToString adds a prefix chosen by the source's type.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interfaces.Binding;

namespace Bellero.DomainLayer.Models.Binding.Expression
{
    internal class BindSourceWrapperNode : IdentifierWrapperNode
    {
        public BindSourceWrapperNode(ScriptNode scriptNode, IBinding binding)
            : base(scriptNode)
        {
            Binding = binding;
        }

        public ICustomBindsourceExecuter CustomExecuter { get; set; }

        public IBinding Binding { get; }

        public override string Formula(ref Dictionary<VariableLuaObject, object> luaobject)
        {
            // Only an empty, non-null dictionary gets the placeholder entry and the "Values[1]"
            // slot; with a null or non-empty dictionary the result is an empty string.
            if (luaobject != null && !luaobject.Any())
            {
                luaobject.Add(new VariableLuaObject {VariableName = "Var1", VariableId = 1, PropertyName = "Value"},
                    string.Empty);
                return "Values[" + 1 + "]";
            }
            return string.Empty;
        }
        public override string ToExpressionString()
        {
            if (CustomExecuter != null)
            {
                return CustomExecuter.Execute(this);
            }
            return Binding.Source.ElementName;
        }

        public override string ToString()
        {
            var sourceName = Binding.Source.ElementName;
            // Checked in this order, so a source implementing several interfaces gets the first
            // matching prefix; the prefixes match BindingKey.TargetKey, AlarmKey plus a dot, and
            // RecipeKey.
            if (Binding.Source is ITargetBindingSource)
            {
                return "@target." + sourceName;
            }
            if (Binding.Source is IAlarmBindingSource)
            {
                return "@AllAlarm." + sourceName;
            }
            if (Binding.Source is IRecipeControlBindingSource || Binding.Source is IRecipeIngredientBindingSource)
            {
                return "@recipe." + sourceName;
            }
            return sourceName;
        }
    }
}
