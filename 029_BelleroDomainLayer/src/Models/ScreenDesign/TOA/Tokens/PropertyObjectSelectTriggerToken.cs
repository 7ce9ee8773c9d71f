/*
 * Trigger variant of the property object select token. It reports IsTrigger and uses ScriptName as
 * its binding ID in place of the generated one. It saves Type and ScriptName after the base
 * entries, and adds a connection warning when the parent's parent node has exactly one child.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public abstract class PropertyObjectSelectTriggerToken<T1, T2> :PropertyObjectSelectToken<T1, T2>, ITrigger where T1 : IEventSubscribeBase where T2 : IEventSubscribeBase
    {      
        #region Constructor
        public PropertyObjectSelectTriggerToken(ITargetService service, TokenNode parentNode, IDictionary<string, object> data, IPropertyObject rootObject) : base(service, parentNode, data, rootObject)
        {
            // Only the data constructor restores ScriptName. A token built from a script node
            // keeps it null, and so has a null binding ID, until it is assigned.
            ScriptName = GetData("ScriptName", data);
        }
        public PropertyObjectSelectTriggerToken(ITargetService service, TokenNode parentNode, ScriptNode node) : base(service, parentNode, node)
        {

        }
        #endregion	

        #region Properties
		public string ScriptName { get; set; }
		public override bool IsTrigger => true;		
        #endregion

        #region Public methods  
		public override string GetBindingID()
		{
			return ScriptName;
		}
		#endregion

		#region Protected Methods
		protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
		{
			base.GetSaveDictionaryInternal(dictionary, needValidationID);
			dictionary.Add("Type", Type);
			dictionary.Add("ScriptName", ScriptName);
		}
        /// <summary>
        /// ParentNode must be non-null here. When the grandparent node has exactly one child, a
        /// warning is added and false is returned; a null grandparent or more children count as
        /// connected.
        /// </summary>
        protected override bool ValidateConnection(ref IList<ErrorIdentifier> errors)
        {
            TreeNodeBase<TokenNode> parent = ParentNode.Parent;
            if(parent !=null&& (parent.Children.Count == 1))
            {
                errors.Add(new ErrorIdentifier(ErrorLevels.Warning, "BUILD_WARNING_MESSAGE_NOTCONNECTED"));
                return false;
            }
            return true;
        }
        #endregion		
    }
}
