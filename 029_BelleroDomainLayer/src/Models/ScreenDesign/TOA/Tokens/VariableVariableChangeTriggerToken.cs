/*
 * Trigger token that fires on a variable's value change and holds the watched variable as a parsed
 * ScriptNode. The constructor builds that node from the "Target" entry. It either parses a
 * dictionary directly or resolves a numeric variable id through the target service and parses the
 * variable name joined with the optional "Property". Saving writes only the event name and, when a
 * node exists, its save dictionary. Cloning reuses the same root object and service.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.Project;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public class VariableVariableChangeTriggerToken : AbstractTriggerToken
    {

        private ScriptNode node;
        /// <summary>
        /// Kept so clones parse their expression against the same root object.
        /// </summary>
        private IPropertyObject rootObject;

        #region Constructor

        public VariableVariableChangeTriggerToken(TokenNode parentNode, IDictionary<string, object> data, IPropertyObject rootObject, ITargetService service)
            : base(parentNode, data)
        {
            Service = service;
            this.rootObject = rootObject;

            object value = string.Empty;
            var property = string.Empty;

            if (data.TryGetValue("Property", out value))
                property = value as string;

            if (data.TryGetValue("Target", out value))
            {
                var varDict = value as IDictionary<string, object>;
                var scriptParser = ExpressionParser.CreateParser(false);

                // A non-dictionary Target is treated as a variable id; the empty string from
                // CreateDefault, or any non-numeric text, fails TryParse and leaves node null.
                if (varDict == null)
                {
                    var variableId = 0;
                    if (Int32.TryParse(value as string, out variableId))
                    {
                        IVariable variable = null;

                        // An id of -1 skips the lookup, and if no variable comes back the node
                        // also stays null.
                        if (variableId != -1)
                            variable = Service.VariableService.FindById(variableId);

                        if (variable != null)
                            node = scriptParser.Parse(Service, rootObject, variable.Name + (string.IsNullOrEmpty(property) ? string.Empty : "." + property));
                    }
                }
                else
                {
                    node = scriptParser.Parse(Service, rootObject, varDict);
                }
            }

            Type = Interface.TokenTypes.VariableVariableChangeTrigger;
        }

        #endregion

        #region Properties

        public override string Name
        {
            get { return "VariableValueChange"; }
        }

        public ScriptNode Node
        {
            get { return node; }
            set { SetProperty(ref node, value, "Node"); }
        }

        public override ScriptNode ScriptNode
        {
            get { return node; }
        }

        public ITargetService Service { get; private set; }
        #endregion

        public static VariableVariableChangeTriggerToken CreateDefault(TokenNode parentNode, IPropertyObject rootObj, ITargetService service)
        {
            var details = new Dictionary<string, object>
            {
                {"Event", "VariableVariableChange"},
                {"Target", String.Empty}
            };

            return new VariableVariableChangeTriggerToken(parentNode, details, rootObj, service);
        }

        protected override IToken CloneInternal()
        {
            return new VariableVariableChangeTriggerToken(ParentNode, GetCloneDictionary(), rootObject, Service);
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            // The base entries are not written here, and a null node leaves out "Target", so
            // reloading such a dictionary yields a trigger with no node.
            dictionary.Add("Event", "VariableVariableChange");
            if (node != null)
                dictionary.Add("Target", node.GetSaveDictionary());
        }
    }
}
