/*
 * Variable token that selects one of the recipe control's property objects and saves it as a
 * two-way Recipe binding. Both constructors turn on binding support and set the token type, and
 * the script-node constructor also splits the script text into Target and Property. The binding
 * source carries the property, the RecipeControl identifier, a fixed Expression of 1 and the
 * selected name, and saving adds the recipe control's ID.
 */
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
	public sealed class RecipeControlVariableToken : VariableToken<PropertyObjectNameChanged, ScreenServiceObjectDeletedArgs>
	{
		#region Constructors
		public RecipeControlVariableToken(ITargetService service, TokenNode parentNode, IDictionary<string, object> data, IPropertyObject rootObject) : base(service, parentNode, data, rootObject)
		{
			IsBindingSupport = true;
			Type = TokenTypes.RecipeControlVariable;
		}
		public RecipeControlVariableToken(ITargetService service, TokenNode parentNode, ScriptNode node) : base(service, parentNode, node)
		{
			this.IsBindingSupport = true;
			this.Type = TokenTypes.RecipeControlVariable;
			// GetTargetAndProperty receives null when there is no script node; Target and Property
			// take the tuple's first and second items.
			var targetandProp = GetTargetAndProperty(ScriptNode?.ToString());
			this.Target = targetandProp.Item1;
			this.Property = targetandProp.Item2;
		}
		#endregion

		#region Properties	
		public override IEnumerable<IPropertyObject> Objects => ObjectTypeHelper.GetPropertyObjectList(Service.RecipeService.RecipeControl);
		protected override string Namespace => "@RecipeControl";
		protected override string TypeString => "RecipeControl";
		#endregion
		
		#region Public Methods		
		public static RecipeControlVariableToken CreateDefault(ITargetService service, TokenNode parentNode, IPropertyObject rootObject)
		{
			var defaultData = TOAHelper.CreateDefaultDictionary();
			return new RecipeControlVariableToken(service, parentNode, defaultData, rootObject);
		}		
		#endregion	
		
		#region Protected Methods	
		protected override IToken CloneInternal()
		{
			// This instance's subscriptions are released before the copy is built, so only the
			// clone, which subscribes in its constructor, keeps receiving events.
			UnsubscribeEvents();
			return new RecipeControlVariableToken(Service, ParentNode, GetCloneDictionary(false), PropertyObject);
		}
		protected override IDictionary<string, object> GetBindingSourceDictionary()
		{
			// Name comes from SelectedObjectName, so an unresolved selection is written with its
			// "[undefined]" prefix.
			IDictionary<string, object> sourceDictionary = new Dictionary<string, object>
			{
                ["Property"] = Property,
                ["RecipeBindingIdentifier"] = RecipeBindingType.RecipeControl.ToString(),
                ["Expression"] = 1,
                ["Name"] = SelectedObjectName
            };
			return sourceDictionary;
		}	
		protected override string GetBindingTypeName()
		{
			 return "Recipe";
		}
		protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
		{
			base.GetSaveDictionaryInternal(dictionary, needValidationID);
			// Falls back to 1 when the service, recipe service or recipe control is null.
			int controlId = Service?.RecipeService?.RecipeControl?.ID ?? 1;
			dictionary.Add("ControlId", controlId);
		}
        protected override void UpdateSourceOnRemove(object args)
        {
            
        }
        protected override void UpdateSourceOnRename(object args)
        {
           
        }
        #endregion		
	}
}
