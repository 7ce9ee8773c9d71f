using System;
using Bellero.DomainLayer.Interface.Models.Recipe;

namespace Bellero.DomainLayer.Models.Recipe
{
    /// <summary>
    /// This class represent a collection object for a list of ingredient models
    /// </summary>
    [Serializable]
    class IngredientObservableCollection : DataModelObservableCollection<IIngredient>
    {
        /// <summary>
        /// Method to add data model into the collection
        /// </summary>
        /// <param name="item">Data Model to be added</param>
        public override void Add(IIngredient item)
        {
            // A null item is ignored without an error, so the collection never holds a null and no
            // id is consumed for it.
            if (item != null)
            {
                // The id is assigned before the base add so that the item already carries its id
                // when the collection raises its change notification.
                item.InternalId = GetNextAvailableId();
                base.Add(item);
            }
        }

        /// <summary>
        /// Method to add data model into the collection at the specified position
        /// </summary>
        /// <param name="index">Position index where the item will placed</param>
        /// <param name="item">Data Model to be added</param>
        public override void Insert(int index, IIngredient item)
        {
            if (item != null)
            {
                // Insert overwrites any existing InternalId just like Add, so the position index
                // has no effect on the id given.
                item.InternalId = GetNextAvailableId();
                base.Insert(index, item);
            }
        }
    }
}
