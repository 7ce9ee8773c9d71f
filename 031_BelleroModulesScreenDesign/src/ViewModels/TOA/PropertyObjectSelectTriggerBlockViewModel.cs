/*
 * Generic base for trigger blocks that pick a named object from the token's object list. Names are
 * worked out from the token on every read, and the selection is passed straight through. Unlike
 * the action counterpart, it has no drop-down command to raise ObjectNames again.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public abstract class PropertyObjectSelectTriggerBlockViewModel<T1, T2> :
        AbstractTriggerBlockViewModel
        where T1 : IEventSubscribeBase
        where T2 : IEventSubscribeBase
    {
        public PropertyObjectSelectTriggerBlockViewModel(AbstractToken token)
            : base(token)
        {
        }

        public IEnumerable<string> ObjectNames
        {
            get
            {
                // Null entries become empty names. Union appends the current selection and removes
                // duplicates, so a selection no longer among the objects still shows once.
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

        private PropertyObjectSelectTriggerToken<T1, T2> Model
        {
            get { return GetModel<PropertyObjectSelectTriggerToken<T1, T2>>(); }
        }
    }
}
