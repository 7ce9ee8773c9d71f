/*
 * Holds one duplicate check message and its ErrorType, which DuplicateErrorViewModel uses to put
 * "Error" items first.
 */
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Services.Variable;
using Bellero.Infrastructure.Helpers;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Modules.Variables.ViewModels
{
    public class DuplicateErrorItemViewModel : BindableBase, IDuplicateErrorItemInfo
    {
        public string ErrorInfo { get; set; }
        public string ErrorType { get; set; }
    }
}
