/*
 * Holds one binding that is being rewritten: the original binding info, its replacement text, and
 * the target object together with its copy. The source variable name is parsed from the new text
 * each time it is read.
 */
using Domain.Core.PropertySystem;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
	internal class VariableBindingInfoHelper
	{
		public VariableBindingInfoHelper(
			VariableBindingInfo bindingInfo,
			string newBindingText,
			PropertyObject target,
			PropertyObject targetCopy)
		{
			BindingInfo = bindingInfo;
			NewBindingText = newBindingText;
			Target = target;
			TargetCopy = targetCopy;
		}

		public VariableBindingInfo BindingInfo { get; }

		public string NewBindingText { get; }

		public string NewBindingSourceVarFullName => VariableDuplicateContext.GetVariableNameFromBindingText(NewBindingText);

		public PropertyObject TargetCopy { get; }

		public PropertyObject Target { get; }
	}
}
