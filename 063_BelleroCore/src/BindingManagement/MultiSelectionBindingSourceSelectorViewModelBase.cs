using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bellero.Core.ApplicationServices;
using Domain.Core.BindingSystem;
using Domain.Core.PropertySystem;

namespace Bellero.Core.BindingManagement
{
    /// <summary>
    /// Base of a binding selector in which several objects can be chosen at once when the options allow it
    /// (<see cref="BindingSelectorDialogOptions.AllowMultiSelection"/>): OK then hands back one binding per chosen
    /// object (<see cref="GetSelectedBindingValuesAsync"/>), else the one binding of <see cref="BindingSourceSelectorViewModelBase.BindingText"/>.
    /// </summary>
    public abstract class MultiSelectionBindingSourceSelectorViewModelBase : BindingSourceSelectorViewModelBase
    {
        /// <summary>The bindings of every chosen object.</summary>
        public abstract Task<IList<BindingValue>> GetSelectedBindingValuesAsync(CancellationToken cancellationToken = default);

        /// <summary>What the dialog hands back for the chosen bindings.</summary>
        public virtual BindingDialogResult GetBindingResult(IList<BindingValue> bindingValues)
        {
            return new BindingDialogResult(bindingValues) { DialogResult = true };
        }

        protected override async Task<bool> ExecuteOkAsync(object obj)
        {
            var bindingValues = AllowMultiSelect
                ? await GetSelectedBindingValuesAsync().ConfigureAwait(true)
                : new List<BindingValue> { new BindingValue(Options.BindingType, BindingText) };
            if (bindingValues == null || bindingValues.Count == 0)
            {
                return false;
            }

            // A chosen binding that names no kind is of the kind the dialog was opened for.
            foreach (var bindingValue in bindingValues.Where(v => v.BindingType == BindingType.None))
            {
                bindingValue.BindingType = Options.BindingType;
            }

            DialogContext = GetBindingResult(bindingValues);
            return true;
        }
    }
}
