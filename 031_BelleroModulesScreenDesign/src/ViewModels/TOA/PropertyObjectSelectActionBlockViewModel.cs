/*
 * Generic base for action blocks that pick a named object from the token's object list.
 * ObjectNames is worked out from the token on every read. DropDownOpenedCommand raises ObjectNames
 * again, so an opening drop-down shows the token's current objects.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Microsoft.Practices.Prism.Commands;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public abstract class PropertyObjectSelectActionBlockViewModel<T1, T2> :
        AbstractActionBlockViewModel
        where T1 : IEventSubscribeBase
        where T2 : IEventSubscribeBase
    {
        public PropertyObjectSelectActionBlockViewModel(AbstractToken token) : base(token)
        {
            DropDownOpenedCommand = new DelegateCommand<object>(ResetObjectNames);
        }

        public IEnumerable<string> ObjectNames
        {
            get
            {
                // Null entries become empty names. Union adds the current selection and also drops
                // duplicate names. Example: objects A, null and A with selection B give A, "" and
                // B, so a selection missing from the list still appears.
                var result = Model.Objects.Select(x => x?.Name ?? string.Empty);
                if (!string.IsNullOrEmpty(SelectedObjectName))
                {
                    result = result.Union(new string[] { SelectedObjectName });
                }
                return result;
            }
        }

        public virtual string SelectedObjectName
        {
            get { return Model.SelectedObjectName; }
            set { Model.SelectedObjectName = value; }
        }

        private PropertyObjectSelectActionToken<T1, T2> Model
        {
            get { return GetModel<PropertyObjectSelectActionToken<T1, T2>>(); }
        }

        public ICommand DropDownOpenedCommand { get; set; }

        /// <summary>
        /// This method is virtual so derived blocks can refresh more on opening; the sender
        /// argument is not used here.
        /// </summary>
        protected virtual void ResetObjectNames(object sender)
        {
            OnPropertyChanged(() => ObjectNames);
        }
    }
}
