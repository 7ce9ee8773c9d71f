/*
 * Collects duplicate check messages and decides whether they block the operation. AddItem puts
 * each item whose ErrorType is exactly "Error" at the front and appends all others. Validate
 * therefore only needs the first item: it fails when that item is an error and passes when the
 * list is empty or holds only other types.
 */
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Services.Variable;
using Microsoft.Practices.Prism.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Bellero.Modules.Variables.ViewModels
{
    public class DuplicateErrorViewModel : BindableBase, IDuplicateErrorInfo
    {
        public DuplicateErrorViewModel()
        {
            ErrorCollection = new ObservableCollection<IDuplicateErrorItemInfo>();
        }

        public IList<IDuplicateErrorItemInfo> ErrorCollection { get; }

        public void AddItem(string message, string errorType)
        {
            DuplicateErrorItemViewModel item = new DuplicateErrorItemViewModel { ErrorInfo = message, ErrorType = errorType };
            if (item.ErrorType == "Error")
            {
                // Inserting at index 0 places later errors before earlier ones.
                ErrorCollection.Insert(0, item);
            }
            else
            {
                ErrorCollection.Add(item);
            }
        }

        public bool Validate()
        {
            if (ErrorCollection.Count > 0 && ErrorCollection.First().ErrorType == "Error")
                return false;
            return true;
        }
    }
}
