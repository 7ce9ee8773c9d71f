/*
 * Declares a contract for building binding data as string-keyed dictionaries from property objects
 * and properties, plus two int-keyed collections of recipe entries that implementers expose for
 * reading and replacing.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator
{
    public interface IBindingsGenerator
    {
        IDictionary<int, List<IDictionary<string, object>>> PanelRecipeList { get; set; }

        IDictionary<int, List<IDictionary<string, object>>> RecipeList { get; set; }

        Dictionary<string, object> CreateConverterSource(IBindingSource converterSource, String name);

        /// <summary>
        /// screenId defaults to 0 when callers omit it.
        /// </summary>
        IDictionary<string, object> CreateExpression(IPropertyObject propertyObject, IProperty property, int screenId = 0);

        IDictionary<String, Object> CreateSource(IPropertyObject obj, IProperty property, int screenId = 0);
    }
}
