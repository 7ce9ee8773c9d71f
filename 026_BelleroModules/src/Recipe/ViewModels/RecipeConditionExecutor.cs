/*
 * Decides, for one property-inspector entry, whether related entries accept input or are shown,
 * using the condition kind fixed at construction. Execute reads the determining entry's value and
 * writes IsPropertyInputEnabled or IsPropertyVisible on each impacted entry. The variable-type
 * check resolves a variable by ID and asks the recipe service whether its data type is numeric.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.ViewModels;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Unity;

namespace Bellero.Modules.Recipe.ViewModels
{
	/// <summary>
	/// Applies recipe specific conditions on property inspector entries.
	/// </summary>
	public class RecipeConditionExecutor : SharedInterfaces.Interfaces.PropertyInspectorMetadataInfo.IConditionExecutor
	{
		#region Attributes

		private RecipeConditionTypes recipeConditionType;

		private IVariableService variableService;

		private IRecipeService recipeService;

		#endregion

		#region Ctor

		/// <summary>
		/// Constructor
		/// </summary>
		public RecipeConditionExecutor(RecipeConditionTypes conditionType)
		{
			// Services come from the container resource; if that resource is missing, both stay
			// null.
			var ioc = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
			variableService = ioc?.Resolve<IVariableService>();
			recipeService = ioc?.Resolve<IRecipeService>();
			recipeConditionType = conditionType;
		}

		#endregion

		#region Public Methods

		public void Execute(IConditionParticipant conditionDeterminer, List<IConditionParticipant> conditionImpactedProperties)
		{
			switch (recipeConditionType)
			{
				case RecipeConditionTypes.VariableType:
					{
						// The variable reference is the ID stored under "Expression" in the bound
						// source; a missing or non-integer value leaves variable null, so every
						// impacted entry is disabled.
						var expression = (conditionDeterminer as AbstractPropertyViewModel)?.Binding?.Source?.SourceValue["Expression"];
						IVariable variable = null;
						if (expression != null && int.TryParse(expression.ToString(), out int variableId))
						{
							variable = variableService.FindById(variableId);
						}
						string varType = variable?.DataType;
						conditionImpactedProperties?.ForEach(prop =>
							((AbstractPropertyViewModel)prop).IsPropertyInputEnabled = CanInputEnable(varType));
						break;
					}
				case RecipeConditionTypes.OverwriteInputRange:
					{
						// Nothing changes while the checkbox itself is disabled; when it is
						// enabled, a checked box (true) disables the impacted entries and an
						// unchecked one enables them.
						if (conditionDeterminer is PropertyViewModel propertyViewModel && propertyViewModel.IsPropertyInputEnabled)
						{
							bool checkState = (bool)propertyViewModel.Data;
							conditionImpactedProperties.ForEach(prop =>
								((AbstractPropertyViewModel)prop).IsPropertyInputEnabled = !checkState);
						}
						break;
					}
				case RecipeConditionTypes.All:
					{
						if (conditionDeterminer is TargetToDataLocationViewModel targetViewModel)
						{
							var dataLocation = (DataLocation)targetViewModel.Data;
							// Entries that are not AbstractPropertyViewModel are skipped; the rest
							// become visible exactly when the data location is nonzero.
							conditionImpactedProperties.ForEach(properties =>
							{
								if (properties is AbstractPropertyViewModel property)
								{
									property.IsPropertyVisible = dataLocation != 0;
								}
							});
						}
						break;
					}
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Input is enabled only for numeric variable types.
		/// </summary>
		private bool CanInputEnable(string varType)
		{
			if (string.IsNullOrEmpty(varType))
			{
				return false;
			}

			// The type string is matched to a VariableTypes member by name; an unmatched string,
			// or no recipe service, yields false.
			if (System.Enum.TryParse<VariableTypes>(varType, out var variableType))
			{
				return recipeService?.IsNumericVariableType(variableType) ?? false;
			}

			return false;
		}

		#endregion

		public enum RecipeConditionTypes
		{
			VariableType = 0,
			OverwriteInputRange = 1,
			All = 2,
		}
	}
}
