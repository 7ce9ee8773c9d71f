/*
 * Represents a script variable that points at a property of the current target's configuration
 * objects, written into script as "@Target.<object>.<property>". One constructor restores the
 * token from a saved dictionary and the other parses it from a script node. Both then let a
 * binding's source name replace the target name. Saving splits Property into an object name and a
 * remainder, which the dictionary constructor joins back together. The token also validates its
 * grandparent token whenever the target changes, and it reacts to target rename and remove events.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Interface;
    using Interface.Models.Device;
    using Interface.Models.ScreenDesign;
    using Interface.Models.ScreenDesign.Expression;
    using Interface.Models.ScreenDesign.TOA;
    using Services.Binding;
    using SharedInterfaces.Extensions;
    using Interface.EventHandlers;
    using Interface.Services;
    using Helpers.Extensions;
    using Services.ScreenDesign;
    using SharedInterfaces.Interfaces;
    using Helpers.ScreenDesign;

    public sealed class TargetConfigurationsVariableToken : VariableToken<TargetRenamedEvent, TargetRemoveBindingEvent>
    {
        /// <summary>
        /// Subscription to TargetChangedEvent, released in UnsubscribeEvents.
        /// </summary>
        private IEventSubscriptionToken targetChangedEventToken;

        public TargetConfigurationsVariableToken(ITargetService service, TokenNode parentNode, IDictionary<string, object> data, IPropertyObject rootObject)
            : base(service, parentNode, data, rootObject)
        {
            IsBindingSupport = true;
            Type = TokenTypes.TargetConfigurationsVariable;
            TOAHelper.GetStringPropertiesFromDictionary("SelectedObjectNameBackUp", data, out string backup);
            TOAHelper.GetStringPropertiesFromDictionary("SelectedObjectName", data, out string selectedObject);
            TOAHelper.GetStringPropertiesFromDictionary("Property", data, out string property);

            // Backward compatibility
            if (!string.IsNullOrEmpty(backup))
            {
                // A saved backup of the selected object name takes priority as the target name.
                this.Target = backup;
            }

            if (!string.IsNullOrEmpty(selectedObject))
            {
                if (!string.IsNullOrEmpty(property))
                {
                    // Rejoins the two parts that GetSaveDictionaryInternal splits apart; for
                    // example "Obj" and "Prop" become "Obj.Prop".
                    Property = selectedObject + "." + property;
                }
                else
                {
                    Property = selectedObject;
                }
            }

            string sourceName = GetSourceNameFromBinding();

            if (!string.IsNullOrEmpty(sourceName))
            {
                // A name from a binding overrides the target name whenever the two differ by
                // ordinal comparison.
                if (string.CompareOrdinal(sourceName, this.Target) != 0)
                {
                    this.Target = sourceName;
                }
            }

            // If the target has been changed then the validation has to handle if the Target name is not valid
            // In case the target name is not valid then it has to be replaced with the new selected target
            if (IsInvalidSelectedObjectName(this.Target))
            {
                // Falls back to the service's current target name, and keeps the old name when the
                // service has no target.
                this.Target = Service?.Target?.Name ?? this.Target;
            }

            InitializeAdditionalEvent();
        }

        public TargetConfigurationsVariableToken(ITargetService service, TokenNode parentNode, ScriptNode node)
            : base(service, parentNode, node)
        {
            IsBindingSupport = true;
            Type = TokenTypes.TargetConfigurationsVariable;
            var target = service?.Target;
            var wholeProperty = ScriptNode?.ToString();

            if (target != null && !string.IsNullOrEmpty(wholeProperty))
            {
                // Script text without the target name in front gets it prefixed, so with target
                // "T1" the text "Obj.Prop" becomes "T1.Obj.Prop" before it is split into Target
                // and Property.
                if (!wholeProperty.StartsWith(target.Name, StringComparison.OrdinalIgnoreCase))
                {
                    wholeProperty = target.Name + "." + wholeProperty;
                }
            }

            var pair = GetTargetAndProperty(wholeProperty);
            this.Target = pair.Item1;
            this.Property = pair.Item2;

            string sourceName = GetSourceNameFromBinding();

            if (!string.IsNullOrEmpty(sourceName))
            {
                if (string.CompareOrdinal(sourceName, this.Target) != 0)
                {
                    this.Target = sourceName;
                }
            }

            InitializeAdditionalEvent();
        }

        public override IEnumerable<IPropertyObject> Objects => ObjectTypeHelper.GetPropertyObjectList(Service?.Target);

        protected override string Namespace => "@Target";

        protected override string TypeString => "TargetConfigurations";

        public static TargetConfigurationsVariableToken CreateDefault(ITargetService service, TokenNode parentNode, IPropertyObject rootObject)
        {
            IDictionary<string, object> dict = TOAHelper.CreateDefaultDictionary();
            var token = new TargetConfigurationsVariableToken(service, parentNode, dict, rootObject);
            return token;
        }

        public override string ToScript()
        {
            // Appends a dot only when Property has none, so "Obj" gives "@Target.Obj." and
            // "Obj.Prop" gives "@Target.Obj.Prop".
            string prefix = Namespace + "." + (Property.Contains('.') ? Property : Property + ".");
            return prefix;
        }

        public override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();

            UnsubscribeEventToken(ref targetChangedEventToken);
        }

        protected override IToken CloneInternal()
        {
            // This instance stops receiving events before the clone is built from its clone
            // dictionary.
            UnsubscribeEvents();
            return new TargetConfigurationsVariableToken(Service, ParentNode, GetCloneDictionary(false), this.PropertyObject);
        }

        protected override IDictionary<string, object> GetBindingSourceDictionary()
        {
            IDictionary<string, object> dict = new Dictionary<string, object>();
            // Splits the base script on dots and drops the second piece when it equals Target, so
            // the pieces A, T1, B with Target "T1" become A, B. An "Expression" entry of 1 is then
            // added.
            List<string> stringList = base.ToScript().Split('.').ToList();
            RemoveTargetName(stringList);
            dict = GraphicObjectBindingHelper.DictionaryFromStringList(stringList);
            dict.Add("Expression", 1);
            return dict;
        }

        protected override string GetBindingTypeName()
        {
            return "Target";
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);

            // Reads the SelectedObjectName value already written by the base before overwriting
            // it, and keeps that value as SelectedObjectNameBackUp, which the dictionary
            // constructor reads back into Target.
            TOAHelper.GetStringPropertiesFromDictionary("SelectedObjectName", dictionary, out string selectedObject);
            var propArray = this.Property.Split('.');
            dictionary["SelectedObjectName"] = propArray.First(); // It's the selected object name and the screen don't know about objects so it has to be saved at the first element
            dictionary.Add("SelectedObjectNameBackUp", selectedObject);

            if (dictionary.ContainsKey("Property"))
            {
                // Clean the first element transformed in screen.
                string prefix = propArray.First();
                if (propArray.Length > 1)
                {
                    prefix += ".";
                }

                // Stores Property with its first segment removed, so "Obj.Prop" is saved as
                // SelectedObjectName "Obj" and Property "Prop".
                dictionary["Property"] = this.Property.RemoveIfStartsWith(prefix, StringComparison.OrdinalIgnoreCase);
            }
        }

        protected override void InitializeAdditionalEvent()
        {
            base.InitializeAdditionalEvent();
            // When the target changes, the token held by the parent node's parent is validated
            // again.
            this.targetChangedEventToken = ServiceEventHandler?.Subscribe<TargetChangedEvent>(
            x =>
            {
                (ParentNode.Parent as TokenNode)?.Token?.Validate();
            });
        }

        protected override void UpdateSourceOnRemove(object args)
        {
            if (!(args is TargetRemoveBindingEvent eventArgs))
            {
                return;
            }

            // The modified screen is updated first, then the event's string form is handed to the
            // remove helper.
            UpdateModifiedScreen();
            UpdateSourceOnRemoveInternal(eventArgs.ToString());
        }

        protected override void UpdateSourceOnRename(object args)
        {
            if (!(args is TargetRenamedEvent evt))
            {
                return;
            }

            UpdateSourceOnRenameInternal(evt.NewName, evt.OldName);
        }

        private void RemoveTargetName(List<string> stringList)
        {
            if (stringList == null)
            {
                return;
            }

            // Compares with the current culture and looks only at index 1, the position right
            // after the first piece.
            if (stringList.Count >= 2 && string.Equals(stringList[1], this.Target, StringComparison.CurrentCulture))
            {
                stringList.RemoveAt(1);
            }
        }
    }
}
