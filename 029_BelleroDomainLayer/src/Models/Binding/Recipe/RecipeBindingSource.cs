/*
 * Serves as the base for recipe binding sources. From a saved dictionary it builds the concrete
 * source, recipe control or ingredient, that RecipeBindType selects. It holds the source object
 * and property, raises a change for ElementName whenever the object is set, and hands the property
 * out through GetSourceClass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.Binding.Recipe
{
    [Serializable]
    class RecipeBindingSource : BindingSource
    {
        /// <summary>
        /// Source Property : Recipe Ingredient Value
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Data mirrors ElementName, which is empty unless a subclass overrides it.
        /// </summary>
        public virtual object Data => ElementName;
        public virtual string ElementName => string.Empty;

        // values of bindObjectType are "Recipe Control" or "Ingredient"
        public RecipeBindingType RecipeBindType { get; set; }

        private IPropertyObject sourceObject;
        public virtual IPropertyObject SourceObject
        {
            get => sourceObject;
            set
            {
                sourceObject = value;
                OnPropertyChanged(nameof(ElementName));
            }
        }

        private IProperty sourceProperty;
        public virtual IProperty SourceProperty
        {
            get => sourceProperty;
            set => sourceProperty = value;
        }

        public RecipeBindingSource(RecipeBindingType recipeBindObjectType)
        {
            RecipeBindType = recipeBindObjectType;
        }

        /// <summary>
        /// Returns null at this level; Clone is virtual so that subclasses can supply a copy.
        /// </summary>
        public virtual IBindingSource Clone() => null;

        //replace to new RecipeBindingSource after converts saved dictionary to binding
        public IBindingSource GetBindingSource(IDictionary<string, object> sourceData)
        {
            // Only RecipeControl and Ingredient are handled; any other type value gives null.
            IBindingSource source = null;
            switch (RecipeBindType)
            {
                case RecipeBindingType.RecipeControl:
                        source = new RecipeControlBindingSource(sourceData, RecipeBindType);
                    break;
                case RecipeBindingType.Ingredient:
                        source = new RecipeIngredientBindingSource(sourceData, RecipeBindType);
                    break;
            }

            return source;
        }

        /// <summary>
        /// Only the source property is checked, unlike the alarm source, which also tries
        /// SourceValue; null is returned when the property is not a TSource.
        /// </summary>
        public override TSource GetSourceClass<TSource>()
        {
            if(sourceProperty is TSource target)
            {
                return target;
            }

            return null;
        }

        public void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public virtual void Synchronize()
        {
        }

        /// <summary>
        /// Clears both references, which raises the ElementName change through the SourceObject
        /// setter, then hands off to the base Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SourceObject = null;
                SourceProperty = null;
            }

            base.Dispose(disposing);
        }
    }
}
