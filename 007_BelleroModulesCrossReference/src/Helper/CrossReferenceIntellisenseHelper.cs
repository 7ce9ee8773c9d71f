/*
 * Turns a source-type string into a binding dictionary by dispatching to the matching sub-service
 * of the target service, and picks an intellisense filter provider from a binding type. For
 * variables, the dictionary is then corrected in place: if its nested Source/Source entry names a
 * property outside the supported list, it is rewritten to refer to the whole variable by name and,
 * when found, by id. CurrentFilter raises change notification through SetProperty, so bound views
 * see each new filter.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Intellisense;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Unity;

namespace Bellero.Modules.CrossReference.Helper
{
	/// <summary>
	/// IntellisenseHelper for the cross reference module.
	/// </summary>
	public class CrossReferenceIntellisenseHelper : BindableBase
	{
		#region Private Fields

		private readonly ITargetService _targetService;
		private readonly IUnityContainer _unityContainer;
		private IFilterDataProvider<string> _currentFilter;

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the current filter.
		/// </summary>
		public IFilterDataProvider<string> CurrentFilter
		{
			get
			{
				return _currentFilter;
			}

			set
			{
				SetProperty(ref _currentFilter, value);
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="targetService">TargetService</param>
		/// <param name="unityContainer">Unity Container</param>
		public CrossReferenceIntellisenseHelper(ITargetService targetService, IUnityContainer unityContainer)
		{
			_targetService = targetService;
			_unityContainer = unityContainer;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Gets the binding dictionary.
		/// </summary>
		/// <param name="sourceType">Binding type</param>
		/// <param name="expression">Text expression.</param>
		/// <returns>binding dictionary</returns>
		public IDictionary<string, object> GetBindingDictionary(string sourceType, string expression)
		{
			// A sourceType that matches no case leaves this null, so callers get null back.
			IDictionary<string, object> bindingDictionary = null;

			switch (sourceType)
			{
				case "Variable":
					bindingDictionary = _targetService.VariableService.GetBindingDictionary(expression, false, false);
					// Runs after the fetch because it edits the returned dictionary in place
					// rather than replacing it.
					CheckAndCorrectVariableBindingSource(bindingDictionary, expression);
					break;
				case "Alarm":
					bindingDictionary = _targetService.AlarmService.GetBindingDictionary(expression);
					break;
				case "Recipe":
					bindingDictionary = _targetService.RecipeService.GetBindingDictionary(expression);
					break;
				case "Target":
					bindingDictionary = _targetService.GetBindingDictionary(expression);
					break;
				case "GraphicObject":
					bindingDictionary = _targetService.ScreenService.GetBindingDictionary(expression);
					break;
				case "LanguageTable":
					bindingDictionary = _targetService.LanguageService.GetBindingDictionary(expression);
					break;
			}

			return bindingDictionary;
		}

		/// <summary>
		/// Sets the filter property.
		/// </summary>
		/// <param name="bindingType">The binding type.</param>
		public void SetFilterProperty(string bindingType)
		{
			var provider = GetFilterProperty(bindingType);

			// A binding type that does not parse to a filter type yields null, and the current
			// filter is then kept as it is.
			if (provider != null)
			{
				CurrentFilter = provider;
			}
		}
		#endregion

		#region Private Methods
		private void CheckAndCorrectVariableBindingSource(IDictionary<string, object> bindingSource, string expression)
		{
			if (string.IsNullOrEmpty(expression) || expression.Contains("*"))
			{
				// skip checking if the expression is a variable name + wildcard since there will be
				// no matching variable name for the expression.
				return;
			}

			List<string> supportedInitializeTypes = new List<string>
				{
					"InitialValue",
					"Min",
					"Max",
					VariablePropertyNames.Quality,
					"Value",
				};

			if (bindingSource == null)
			{
				return;
			}

			IDictionary<string, object> textBindingSource;
			// At each nesting level a missing key returns early and leaves the dictionary
			// untouched.
			if (!bindingSource.TryGetValue("Source", out textBindingSource))
			{
				return;
			}

			IDictionary<string, object> dataSource;
			if (!textBindingSource.TryGetValue("Source", out dataSource))
			{
				return;
			}

			string property;
			if (!dataSource.TryGetValue("Property", out property))
			{
				return;
			}

			// Example: property "Min" is left as is, while property "Foo" with expression "Motor1"
			// becomes VariableName "Motor1" and an empty Property below.
			if (string.IsNullOrEmpty(property) || supportedInitializeTypes.Contains(property))
			{
				return;
			}

			dataSource["VariableName"] = expression;
			dataSource["Property"] = string.Empty;
			var variable = this._targetService.VariableService.FindByName(expression);
			// If no variable has this name, VariableName and Property are still rewritten but
			// Expression keeps its old value.
			if (variable != null)
			{
				dataSource["Expression"] = variable.Id;
			}
		}

		/// <summary>
		/// Gets the filter property.
		/// </summary>
		/// <param name="bindingType">The binding type.</param>
		/// <returns>The filter data provider</returns>
		private IFilterDataProvider<string> GetFilterProperty(string bindingType)
		{
			// The factory is resolved from the container by the registration name "CrossReference"
			// on every call.
			var filterFactory = _unityContainer.Resolve<IFilterDataProviderFactory>("CrossReference");

			IntellisenseFilterType filterType;

			// Enum.TryParse here is case-sensitive and also accepts numeric strings, so
			// bindingType must match an IntellisenseFilterType name exactly or be a number.
			if (Enum.TryParse(bindingType, out filterType))
			{
				return filterFactory.GetFilterDataProvider(filterType);
			}

			return null;
		}

		#endregion
	}
}
