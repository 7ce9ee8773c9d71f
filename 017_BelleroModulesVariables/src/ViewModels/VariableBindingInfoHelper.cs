using Domain.Core.VariableManagement;

namespace Bellero.Modules.Variables.ViewModels;

internal class VariableBindingInfoHelper
{
    public VariableBindingInfoHelper(VariableBindingInfo bindingInfo, string newBindingText, Variable target, Variable targetCopy)
    {
        this.BindingInfo = bindingInfo;
        this.NewBindingText = newBindingText;
        this.Target = target;
        this.TargetCopy = targetCopy;
    }

    public VariableBindingInfo BindingInfo { get; }

    public string NewBindingText { get; }

    public Variable TargetCopy { get; }

    public Variable Target { get; }

    /// <summary>
    /// Everything before the last dot of the binding text, so "Motor1.Speed" gives "Motor1". Text
    /// with no dot is the variable's name itself.
    /// </summary>
    public string NewBindingSourceVarFullName
    {
        get
        {
            var index = this.NewBindingText.LastIndexOf('.');
            return index < 0 ? this.NewBindingText : this.NewBindingText.Substring(0, index);
        }
    }
}
