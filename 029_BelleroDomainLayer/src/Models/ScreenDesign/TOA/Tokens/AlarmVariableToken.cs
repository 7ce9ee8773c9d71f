/*
 * Represents an alarm variable as a token in a screen-design token tree, built either from a saved
 * dictionary or from a parsed script node. Its binding output is a two-way binding whose source is
 * labelled "Alarm" and carries the dotted Property path as nested dictionaries. Its save output is
 * the base output with the object name marked hidden. Remove and rename notifications leave the
 * token unchanged.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Helpers.ScreenDesign;



namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public sealed class AlarmVariableToken : VariableToken<AlarmGroupChangedArgs, AlarmRemoveBindingEvent>
    {
        private readonly ITargetService _targetService;

        public AlarmVariableToken(ITargetService service, TokenNode parentNode, IDictionary<string, object> data, IPropertyObject rootObject) : base(service, parentNode, data, rootObject)
        {
            IsBindingSupport = true;
            Type = TokenTypes.AlarmVariable;
            _targetService = service;
        }

        public AlarmVariableToken(ITargetService service, TokenNode parentNode, ScriptNode node) : base(service, parentNode, node)
        {
            IsBindingSupport = true;
            Type = TokenTypes.AlarmVariable;
            // Splits the text of the base-held ScriptNode into target and property; the dictionary
            // constructor does not set these two here.
            var values = GetTargetAndProperty(ScriptNode?.ToString());
            Target = values.Item1;
            Property = values.Item2;
            _targetService = service;
        }

        /// <summary>
        /// The selectable objects are the list built from the dummy alarm property object for the
        /// target service.
        /// </summary>
        public override IEnumerable<IPropertyObject> Objects => ObjectTypeHelper.GetPropertyObjectList(ObjectTypeHelper.DummyAlarmPropertyObject(_targetService));

        protected override string Namespace => "@Alarm";

        protected override string TypeString => "Alarm";

        public static AlarmVariableToken CreateDefault(ITargetService service, TokenNode parentNode, IPropertyObject rootObject)
        {
            var keyValues = TOAHelper.CreateDefaultDictionary();
            return new AlarmVariableToken(service, parentNode, keyValues, rootObject);
        }

        protected override IToken CloneInternal()
        {
            // This instance drops its event subscriptions before the copy is built from
            // GetCloneDictionary(false) with the same service, parent node and property object.
            UnsubscribeEvents();
            return new AlarmVariableToken(Service, ParentNode, GetCloneDictionary(false), PropertyObject);
        }

        protected override IDictionary<string, object> GetBindingDictionary()
        {
            var sourceDictionary = GetBindingSourceDictionary();
            // Only a non-empty source produces a binding. In this sealed class the source
            // dictionary always holds seven entries, so the TwoWay binding with an IntValue
            // fallback and the Alarm bind object type is returned.
            if (sourceDictionary.Count > 0)
            {
                return new Dictionary<string, object>
                       {
                           {"Type", "Binding"},
                           {"BindingType", GetBindingTypeName()},
                           {"Source", sourceDictionary},
                           {"FallbackValue", new IntValue()},
                           {"Mode", BindingMode.TwoWay},
                           {"AlarmBindObjectType", AlarmBindObjectType.Alarm.ToString()}
                       };
            }
            return new Dictionary<string, object>();   
        }

        protected override IDictionary<string, object> GetBindingSourceDictionary()
        {
            return GetBindingSourceDictionaryInternal();
        }

        protected override string GetBindingTypeName()
        {
            return "Alarm";
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            // Set after the base call so it overwrites any HideObjectName value the base already
            // wrote.
            dictionary["HideObjectName"] = true;
        }

        /// <summary>
        /// Remove and rename notifications change nothing, because the binding source is rebuilt
        /// from Property on each call.
        /// </summary>
        protected override void UpdateSourceOnRemove(object args)
        {
        }

        protected override void UpdateSourceOnRename(object args)
        {
        }

        private IDictionary<string, object> GetBindingSourceDictionaryInternal()
        {
            // Group name, level and variable name stay empty and AlarmGroupId and Expression are
            // -1; only Name and the nested Property carry data.
            var sourceDictionary = new Dictionary<string,object>();
            sourceDictionary.Add("Name", "Alarm");
            sourceDictionary.Add("AlarmGroupName", string.Empty);
            sourceDictionary.Add("Level", string.Empty);
            sourceDictionary.Add("VariableName", string.Empty);
            sourceDictionary.Add("AlarmGroupId", -1);
            sourceDictionary.Add("Expression", -1);
            sourceDictionary.Add("Property", GetProperty(Property?.Split('.')));
            return sourceDictionary;
        }

        /// <summary>
        /// Builds the nesting from the last segment outward, so each earlier segment wraps the
        /// later ones: ["A","B","C"] gives {Name:A, Property:{Name:B, Property:{Name:C}}}. A null
        /// list, which is what a null Property produces, or an empty list yields an empty
        /// dictionary; a Property of "" gives {Name:""}.
        /// </summary>
        private IDictionary<string, object> GetProperty(IList<string> properties)
        {
            var property = new Dictionary<string, object>();
            if (properties == null) return property;
            for (int i = properties.Count - 1; i >= 0; i--)
            {
                if (property.Count == 0)
                {
                    property.Add("Name", properties[i]);
                }
                else
                {
                    var innerProperty = property;
                    property = new Dictionary<string, object>
                    {
                        {"Name", properties[i]},
                        {"Property", innerProperty}
                    };
                }
            }
            return property;
        }


    }
}
