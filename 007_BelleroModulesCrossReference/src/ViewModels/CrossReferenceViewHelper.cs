/*
 * Supplies the choices for the cross-reference search: the list of source types and, for a chosen
 * source type, the scope tree to offer. GetSupportedScopeTypes looks the source name up in a fixed
 * table. It puts the Screens and Contents groups first, then adds one item for each supported
 * scope, expanding AllScripts into a Scripts group.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Domain.Core.Common;
using Bellero.Core.BindingManagement;
using Bellero.Modules.CrossReference.Constants;

namespace Bellero.Modules.CrossReference.ViewModels
{
	public static class CrossReferenceViewHelper
	{
		/// <summary>
		/// Keyed by source-type name with the default case-sensitive string comparison; the order
		/// within each list is the order in which scope items are added.
		/// </summary>
		private static readonly IReadOnlyDictionary<string, List<TargetScope>> SourceToScopeTypeMapper = new Dictionary<string, List<TargetScope>>
								  {
									  { "Variable", new List<TargetScope>{TargetScope.PrimaryButtonScript,TargetScope.Formula, TargetScope.Indirect,TargetScope.Path,TargetScope.NamedValue,TargetScope.Expression,TargetScope.Unit} }, 
									  { "LocalVariable", new List<TargetScope>{TargetScope.PrimaryButtonScript}},
									  { "GraphicObject", new List<TargetScope>{TargetScope.PrimaryButtonScript}},
									  { "Converter", new List<TargetScope>{TargetScope.Formula,TargetScope.Expression,TargetScope.Path,TargetScope.Unit,TargetScope.NamedValue}},
									  { "Recipe", new List<TargetScope>{TargetScope.PrimaryButtonScript,TargetScope.Formula,TargetScope.Expression,TargetScope.NamedValue,TargetScope.Indirect} },
									  { "LanguageTableText", new List<TargetScope>{TargetScope.Path,TargetScope.Indirect,TargetScope.LanguageIndex} },
									  { "SecurityLevel", new List<TargetScope>{TargetScope.Expression,TargetScope.SecurityDefinition} },
									  { "DirectText", new List<TargetScope>{TargetScope.PrimaryButtonScript,TargetScope.Formula,TargetScope.Indirect,TargetScope.Path,TargetScope.FilterExpression,TargetScope.NamedValue,TargetScope.LanguageIndex,TargetScope.Unit} },
									  { "Alarm", new List<TargetScope>{TargetScope.PrimaryButtonScript,TargetScope.Formula,TargetScope.Expression,TargetScope.Indirect,TargetScope.NamedValue} },
									  { "Target", new List<TargetScope>{TargetScope.PrimaryButtonScript,TargetScope.Formula,TargetScope.Expression,TargetScope.NamedValue,TargetScope.Indirect} },
									  { "Equipment", new List<TargetScope>{TargetScope.PrimaryButtonScript,TargetScope.Formula,TargetScope.Expression,TargetScope.NamedValue,TargetScope.Indirect} }
,
								  };
		/// <summary>
		/// Returns null for a name not in the table, because TryGetValue leaves the out value at
		/// its default; a null name would make TryGetValue throw.
		/// </summary>
		public static IList<TargetScope> GetSupportedScope(string sourceType)
		{
			List<TargetScope> supportedScope;
			SourceToScopeTypeMapper.TryGetValue(sourceType, out supportedScope);
			return supportedScope;
		}

		/// <summary>
		/// Eight binding markers, each named after its binding type, followed by three non-binding
		/// markers.
		/// </summary>
		public static IEnumerable<MarkerItem> SourceTypes { get; } = new List<MarkerItem>()
		{
			new BindingMarkerItem{BindingType = Domain.Core.BindingSystem.BindingType.Variable, Name = @"Variable"},
			new BindingMarkerItem{BindingType = Domain.Core.BindingSystem.BindingType.LocalVariable, Name = @"LocalVariable"},
			new BindingMarkerItem{BindingType = Domain.Core.BindingSystem.BindingType.GraphicObject, Name = @"GraphicObject"},
			new BindingMarkerItem{BindingType = Domain.Core.BindingSystem.BindingType.Target, Name = @"Target"},
			new BindingMarkerItem{BindingType = Domain.Core.BindingSystem.BindingType.Equipment, Name = @"Equipment"},
			new BindingMarkerItem{BindingType = Domain.Core.BindingSystem.BindingType.Alarm, Name = @"Alarm"},
			new BindingMarkerItem{BindingType = Domain.Core.BindingSystem.BindingType.Recipe, Name = @"Recipe"},
			new BindingMarkerItem{BindingType = Domain.Core.BindingSystem.BindingType.LanguageTableText, Name = @"LanguageTableText"},
			new NonBindingMarkerItem(Domain.Core.BindingSystem.NonBindingType.Converter),
			new NonBindingMarkerItem(Domain.Core.BindingSystem.NonBindingType.LanguageTable),
			new NonBindingMarkerItem(Domain.Core.BindingSystem.NonBindingType.SecurityMatrix)
		};

		/// <summary>
		/// There are three outcomes: null input gives an empty collection, a name missing from the
		/// table gives null, and a known name gives the grouped list. Example: "SecurityLevel"
		/// yields Screens (Screen, SharedScreen), Contents (ScreenContent, SharedContent), then
		/// Expression and SecurityDefinition, four top-level items.
		/// </summary>
		public static ObservableCollection<ScopeTypeItem> GetSupportedScopeTypes(string selectedSourceType)
		{
			var scopeTypeItems = new ObservableCollection<ScopeTypeItem>();
			// Checked first so GetSupportedScope never receives null.
			if (selectedSourceType == null)
			{
				return scopeTypeItems;
			}

			var supportedScopeTypes = GetSupportedScope(selectedSourceType);
			if (supportedScopeTypes == null)
			{
				return null;
			}

			// Screens and Contents are added for every known source type, ahead of the table
			// entries.
			LoadScreenAndContentScopeTypes(scopeTypeItems);
			foreach (var scopeType in supportedScopeTypes)
			{
				// Matched by enum name; an AllScripts entry becomes a single Scripts group rather
				// than a flat item.
				if (scopeType.ToString() == "AllScripts")
				{
					LoadScriptScopeTypes(scopeTypeItems);
					continue;
				}

				var scopeItem = new ScopeTypeItem(scopeType);
				scopeTypeItems.Add(scopeItem);
			}
			return scopeTypeItems;
		}

		private static void LoadScreenAndContentScopeTypes(ObservableCollection<ScopeTypeItem> scopeTypeItems)
		{
			// Each group holds its screen-level and shared variants as children.
			var screenScopeType = new ScopeTypeItem(Constants.Constants.Screens, new List<ScopeTypeItem> { new ScopeTypeItem(TargetScope.Screen), new ScopeTypeItem(TargetScope.SharedScreen) });
			var contentScopeType = new ScopeTypeItem(Constants.Constants.Contents, new List<ScopeTypeItem> { new ScopeTypeItem(TargetScope.ScreenContent), new ScopeTypeItem(TargetScope.SharedContent) });

			scopeTypeItems.Add(screenScopeType);
			scopeTypeItems.Add(contentScopeType);
		}

		private static void LoadScriptScopeTypes(ObservableCollection<ScopeTypeItem> scopeTypeItems)
		{
			// The Scripts group bundles primary and secondary button scripts with init and
			// terminate scripts.
			var scriptScopeType = new ScopeTypeItem(Constants.Constants.Scripts, new List<ScopeTypeItem> { new ScopeTypeItem(TargetScope.PrimaryButtonScript), new ScopeTypeItem(TargetScope.SecondaryButtonScript), new ScopeTypeItem(TargetScope.InitScript), new ScopeTypeItem(TargetScope.TerminateScript) });
			scopeTypeItems.Add(scriptScopeType);
		}
	}
}
