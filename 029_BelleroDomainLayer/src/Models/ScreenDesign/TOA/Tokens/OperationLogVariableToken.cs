/*
 * Represents an operation-log variable in a token tree. It converts between script text of the
 * form "@OperationLog.<target>.<property>" and a saved dictionary, and it builds an alarm binding
 * for the value. The script constructor splits the parsed text into target and property and maps
 * script property names back to internal names through PropertyTable, and ToScript maps them the
 * other way. The binding source nests the dot-separated property path as Name/Property
 * dictionaries. Renames are handled only when the event source identifier is "OperationLogGroup",
 * and deletions are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;

using ScriptNode = Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression.ScriptNode;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// Definition class for the token of the OperationLog variable.
    /// </summary>
    public sealed class OperationLogVariableToken : VariableToken<PropertyObjectNameChanged, ScreenServiceObjectDeletedArgs>
    {
        public OperationLogVariableToken(ITargetService service, TokenNode parentNode, IDictionary<string, object> data, IPropertyObject rootObject)
            : base(service, parentNode, data, rootObject)
        {
            IsBindingSupport = true;
            Type = TokenTypes.OperationLogVariable;
        }

        public OperationLogVariableToken(ITargetService service, TokenNode parentNode, ScriptNode node)
            : base(service, parentNode, node)
        {
            IsBindingSupport = true;
            Type = TokenTypes.OperationLogVariable;

            // Item1 of the returned pair becomes the target and Item2 becomes the property; a null
            // script node passes null text to the splitter.
            var target = GetTargetAndProperty(ScriptNode?.ToString());
            Target = target.Item1;
            // Reverse lookup by value. For example, "ExportData.OutputFolderName" is stored as
            // "ExportData.FolderName", and a name not found in the table is kept unchanged.
            Property = PropertyTable.Any(x => x.Value == target.Item2)
                ? PropertyTable.First(x => x.Value == target.Item2).Key
                : target.Item2;
        }

        public override IEnumerable<IPropertyObject> Objects
        {
            // The candidate objects come from the alarm service's OperationLogGroup; if the
            // service or alarm service is null, null is passed on to the helper.
            get { return ObjectTypeHelper.GetPropertyObjectList(Service?.AlarmService?.OperationLogGroup); }
        }

        protected override string Namespace
        {
            get { return "@OperationLog"; }
        }

        protected override string TypeString
        {
            get { return "OperationLog"; }
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            // Set after the base call, so it replaces any "HideObjectName" value the base wrote.
            dictionary["HideObjectName"] = true;
        }

        public static OperationLogVariableToken CreateDefault(ITargetService service, TokenNode parentNode, IPropertyObject rootObject)
        {
            var defaultData = TOAHelper.CreateDefaultDictionary();
            return new OperationLogVariableToken(service, parentNode, defaultData, rootObject);
        }

        public override string ToScript()
        {
            // Example: Target "Group1" with Property "ExportData.FolderName" gives
            // "@OperationLog.Group1.ExportData.OutputFolderName"; properties not in the table are
            // written as they are.
            return Namespace + "." + Target + "." + (PropertyTable.ContainsKey(Property) ? PropertyTable[Property] : Property);
        }

        protected override IToken CloneInternal()
        {
            // Detaches this instance's event subscriptions before the copy is built; the copy
            // reuses this token's service, parent node and property object.
            UnsubscribeEvents();
            return new OperationLogVariableToken(Service, ParentNode, GetCloneDictionary(false), PropertyObject);
        }

        protected override IDictionary<string, object> GetBindingDictionary()
        {
            var source = GetBindingSourceDictionary();
            if (source.Count > 0)
            {
                // The binding is one-way from an alarm group, named "Alarm", with an empty
                // DoubleValue as fallback.
                return new Dictionary<string, object>
                {
                    { "Type", "Binding" },
                    { "BindingType", GetBindingTypeName() },
                    { "Source", source },
                    { "Mode", BindingMode.OneWay },
                    { "AlarmBindObjectType", AlarmBindObjectType.AlarmGroup.ToString() },
                    { "FallbackValue", new DoubleValue() },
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

        /// <summary>
        /// Deletion events leave the binding source unchanged.
        /// </summary>
        protected override void UpdateSourceOnRemove(object args)
        {
        }

        protected override void UpdateSourceOnRename(object args)
        {
            var e = args as PropertyObjectNameChanged;
            if (e == null) return;

            const string typename = "OperationLogGroup";

            // A missing identifier is compared as an empty string, so it never matches; the
            // comparison is ordinal and case-sensitive.
            if (string.CompareOrdinal(e.EventArgs?.Source?.Identifier ?? string.Empty, typename) == 0)
            {
                UpdateSourceOnRenameInternal(e.EventArgs?.Source?.Name, e.EventArgs?.OldName);
            }
        }

        private IDictionary<string, object> GetBindingSourceDictionaryInternal()
        {
            var dic = new Dictionary<string, object>();
            dic.Add("Name", "OperationLog");
            dic.Add("Expression", (int)ExpressionType.FEEDBACK);
            // The internal property name is used, not its script form; a null Property gives null
            // here and therefore an empty Property dictionary.
            dic.Add("Property", GetProperty(Property?.Split('.')));

            return dic;
        }

        private IDictionary<string, object> GetProperty(IList<string> properties)
        {
            var dic = new Dictionary<string, object>();

            if (properties == null)
            {
                return dic;
            }

            // Builds from the last segment outward, so "ExportData.FolderName" becomes
            // {Name:"ExportData", Property:{Name:"FolderName"}}; an empty list returns an empty
            // dictionary.
            for (var i = properties.Count - 1; i >= 0; i--)
            {
                if (dic.Count == 0)
                {
                    dic.Add("Name", properties[i]);
                }
                else
                {
                    var d = dic;
                    dic = new Dictionary<string, object>
                    {
                        { "Name", properties[i] },
                        { "Property", d },
                    };
                }
            }

            return dic;
        }

        /// <summary>
        /// Keys are internal property names and values are their script spellings, shared by all
        /// instances.
        /// </summary>
        private static IDictionary<string, string> PropertyTable = new Dictionary<string, string>
        {
            { "ExportData.FolderName", "ExportData.OutputFolderName" },
        };
    }
}
