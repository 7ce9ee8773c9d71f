using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.Variable
{
   internal class VariableObservableCollection : DataModelObservableCollection<IVariable>
   {
      #region Public methods

      /// <summary>
      /// To handle case when referenced Struct moves up a level in the data model.
      /// Change a value in the lookup table to a new value.
      /// </summary>
      /// <param name="oldId">Outtdated Id</param>
      /// <param name="newId">New Id value</param>
      internal void ChangeId(int oldId, int newId)
      {
          // An unknown oldId is ignored rather than reported.
          if (!_idLookUp.ContainsKey(oldId))
          {
              return;
          }

          IVariable var = _idLookUp[oldId];
          // The entry is removed before the Id is changed and re-added under newId, so the lookup
          // never holds the variable under its old key.
          _idLookUp.Remove(oldId);
          var.Id = newId;
          _idLookUp.Add(var.Id, var);          
      }

      #endregion

    protected override void OnNameChanged(object sender, DataModelNameChangedEventArgs e)
    {
         IVariable variable = sender as IVariable;
         if (variable != null)
         {
            // A renamed variable missing from either lookup means the lookups are out of step with
            // the collection, and the else branch throws.
            if (_idLookUp.ContainsKey(variable.ModelId) && _nameLookup.ContainsKey(e.OldValue))
            {
               IVariable value = _nameLookup[e.OldValue];
               _nameLookup.Remove(e.OldValue);
               _nameLookup[e.NewValue] = value;

                //Update the lookup for the composite element variables of this Variable
                //since their name will have changed - remove and add to update their keys
                Dictionary<int,IVariable> changedVariables = new Dictionary<int, IVariable>();
                // Matches are copied out first because RemoveItem and InsertItem change _idLookUp,
                // which cannot be changed while it is being enumerated.
                foreach (IVariable elementVariable in _idLookUp.Values)
                {
                   IVariable elementVar = elementVariable;
                   // Element variables are matched on the old parent name, so only direct elements
                   // of the renamed variable are updated.
                   if (elementVar != null && elementVar.VariableParent == e.OldValue)
                   {
                      changedVariables.Add(elementVar.ModelId, elementVariable);
                   }
                }
                if (changedVariables.Count > 0)
                {
                   foreach (var entry in changedVariables)
                   {
                      if (_idLookUp.ContainsKey(entry.Key))
                      {
                         // The element is removed and put back at the same index so that the
                         // lookups re-key it under its new name and its position is kept.
                         int index = IndexOf(entry.Value);
                         this.RemoveItem(index, entry.Value);
                     
                        //remove the original and insert it again under its new name
                        IVariable variableToChange = entry.Value; // get the variable
                        // Only the leading parent name is changed, so any later occurrence of the
                        // old name inside the element name is kept.
                        variableToChange.Name = entry.Value.Name.StartsWith(e.OldValue, StringComparison.Ordinal)
                           ? e.NewValue + entry.Value.Name.Substring(e.OldValue.Length)
                           : entry.Value.Name.Replace(e.OldValue, e.NewValue);
                        InsertItem(index, variableToChange);
                     }
                  }
               }
            }
            else
            {
               throw new CollectionNotSyncException();
            }
         }
      }

      /// <summary>Raised before the items are cleared; the sender is this collection, still holding them.</summary>
      internal event EventHandler CollectionClearing;

      protected override void ClearItems()
      {
         CollectionClearing?.Invoke(this, EventArgs.Empty);
         base.ClearItems();
      }
   }
}
