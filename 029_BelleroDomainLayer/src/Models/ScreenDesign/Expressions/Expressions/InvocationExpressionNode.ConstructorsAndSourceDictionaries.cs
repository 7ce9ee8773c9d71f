/*
 * Turns an invocation node into a source dictionary by looking up its first child's text in static
 * name-keyed tables. Each table entry pairs a builder function, which receives this node, with an
 * operation type tag. The lookup methods call the builder, add the tag under "OperationType" when
 * it is non-empty, and return the dictionary. AddKeApi fills sourceDicFuncs with the KE entries,
 * so those names resolve only after it has run. The constructors only forward to the base class
 * and cache the expression generator service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;
using Bellero.DomainLayer.Interface.Services;
using Microsoft.CodeAnalysis;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions
{
    internal partial class InvocationExpressionNode : IntermediateNode
    {
        #region Constructors
        /// <summary>
        /// Builds the node from a serialized property dictionary, as opposed to the SyntaxNode
        /// overload below.
        /// </summary>
        public InvocationExpressionNode(ITargetService service, SharedInterfaces.Interfaces.IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser parser)
           : base(service, rootNode, data, parser)
        {
            // The null-conditional chain leaves expressionService null instead of throwing when
            // the service or its ScreenService is missing, so later code must tolerate a null
            // value.
            expressionService = service?.ScreenService?.ExpressionGeneratorService;
        }

        /// <summary>
        /// Builds the node from a Roslyn SyntaxNode and passes true as the extra base argument;
        /// expressionService is resolved the same way as in the other constructor.
        /// </summary>
        public InvocationExpressionNode(ITargetService service, SharedInterfaces.Interfaces.IPropertyObject rootNode, SyntaxNode node, IExpressionParser parser)
            : base(service, rootNode, node, parser, true)
        {
            expressionService = service?.ScreenService?.ExpressionGeneratorService;
        }
        #endregion

        #region Utilities
        /// <summary>
        /// Registers each KE invocation name with a builder and a tag. The indexer assignment
        /// replaces an existing key rather than throwing, so a repeated call just rewrites the same
        /// entries.
        /// </summary>
        private static void AddKeApi()
        {
            //Add API
            sourceDicFuncs["KEApi.ChangeFileAttribute"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.CopyItem"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.CopyStep"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.CreateEditBuffer"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.CreateEditBufferFromSystemLog"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.DeleteEditBuffer"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.DeleteStep"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.GetEditPaneParts"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.GetEditPanePartsList"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.GetPresentValue"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.GetRecipeTime"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.InsertStep"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.MakeClass"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.NoticeUserLanguage"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.PasteFile"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.PasteItem"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.PasteStep"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.Redo"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.RemoveFile"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.RenameFile"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.SaveRecipe"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.Undo"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.UpdateEditPane"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            // These lambdas capture the operation name for the shared KEObject builder and are
            // tagged "KEObject" rather than "KEApi". For example, "KETracelogLegend.Filter"
            // resolves to GetKEObjectOperationsDictionary(node, "Filter").
            sourceDicFuncs["KEFileManager.Open"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(x => GetKEObjectOperationsDictionary(x, "Open"), "KEObject");
            // FitOrigin uses the tracelog graph builder instead of the generic KEObject builder,
            // but it keeps the "KEObject" tag.
            sourceDicFuncs["KETracelogGraph.FitOrigin"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(x => GetTracelogGraphOperationsDictionary(x, "FitOrigin"), "KEObject");
            sourceDicFuncs["KETracelogLegend.Expand"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(x => GetKEObjectOperationsDictionary(x, "Expand"), "KEObject");
            sourceDicFuncs["KETracelogLegend.Collapse"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(x => GetKEObjectOperationsDictionary(x, "Collapse"), "KEObject");
            sourceDicFuncs["KETracelogLegend.AllClear"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(x => GetKEObjectOperationsDictionary(x, "AllClear"), "KEObject");
            sourceDicFuncs["KETracelogLegend.Filter"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(x => GetKEObjectOperationsDictionary(x, "Filter"), "KEObject");

            // TemplateFunc is the only KEApi name shown here with its own builder; every other
            // KEApi key uses GetKEApiOperationsDictionary.
            sourceDicFuncs["KEApi.TemplateFunc"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiTemplateFuncDictionary, "KEApi");

            // The typed Subscribe variants and Unsubscribe share the generic KEApi builder, so the
            // method name in the key is the only thing that sets them apart.
            sourceDicFuncs["KEApi.SubscribeBool"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.SubscribeInt8"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.SubscribeUInt8"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.SubscribeInt16"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.SubscribeUInt16"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.SubscribeInt32"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.SubscribeUInt32"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.SubscribeInt64"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.SubscribeUInt64"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.SubscribeFloat"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.SubscribeDouble"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.SubscribeString"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.SubscribeWString"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
            sourceDicFuncs["KEApi.Unsubscribe"] = new Tuple<Func<ScriptNode, IDictionary<string, object>>, string>(GetKEApiOperationsDictionary, "KEApi");
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns the expression table itself, not a copy, so changes made through this property
        /// affect every node that uses the table.
        /// </summary>
        public IDictionary<string, Tuple<Func<ScriptNode, IDictionary<string, object>>, string>> GetExpressionSourceDictionaryFunction
        {
            get { return exprSourceDicFuncs; }
        }

        public bool IsValidInvocation
        {
            // The lookup key is the first child's text. With no children or a null first child the
            // key becomes string.Empty, which matches none of the names registered above.
            get { return sourceDicFuncs.TryGetValue(Children?.FirstOrDefault()?.ToString() ?? string.Empty, out var func); }
        }
        #endregion

        #region Methods

        #region Override Methods

        /// <summary>
        /// Uses the same sourceDicFuncs table and steps as GetSourceDictionary, so for a given node
        /// both methods produce equivalent dictionaries.
        /// </summary>
        public override IDictionary<string, object> GetArrayIndirectSourceDictionary()
        {
            if (sourceDicFuncs.TryGetValue(Children?.FirstOrDefault()?.ToString() ?? string.Empty, out var func))
            {
                // Passing this lets the builder read the node's own children and arguments to fill
                // the dictionary.
                var dic = func.Item1(this);
                // Builders must not set "OperationType" themselves, because Dictionary.Add throws
                // on a duplicate key. A null or empty tag skips the entry entirely.
                if (!string.IsNullOrEmpty(func.Item2))
                    dic.Add("OperationType", func.Item2);
                return dic;

            }
            // An unrecognised name returns a new empty dictionary instead of null, so callers can
            // enumerate the result without a null check.
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Uses exprSourceDicFuncs, the table exposed by GetExpressionSourceDictionaryFunction, not
        /// the KE table that AddKeApi fills.
        /// </summary>
        public override IDictionary<string, object> GetExpressionSourceDictionary()
        {
            if (exprSourceDicFuncs.TryGetValue(Children?.FirstOrDefault()?.ToString() ?? string.Empty, out var func))
            {
                var dic = func.Item1(this);
                // The tag step matches the other lookups: the tag is added only when non-empty,
                // and an existing key would make Add throw.
                if (!string.IsNullOrEmpty(func.Item2))
                    dic.Add("OperationType", func.Item2);
                return dic;
            }
            // Unknown names fall back to an empty dictionary here as well.
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// Example: a first child whose text is "KEApi.Undo" calls
        /// GetKEApiOperationsDictionary(this), then adds "OperationType" = "KEApi" to the result.
        /// "KEFileManager.Open" instead yields GetKEObjectOperationsDictionary(this, "Open") with
        /// "OperationType" = "KEObject".
        /// </summary>
        public override IDictionary<string, object> GetSourceDictionary()
        {
            if (sourceDicFuncs.TryGetValue(Children?.FirstOrDefault()?.ToString() ?? string.Empty, out var func))
            {
                // The builder's dictionary is returned as it is after the tag is added, so the
                // caller receives the same instance the builder created.
                var dic = func.Item1(this);
                if (!string.IsNullOrEmpty(func.Item2))
                    dic.Add("OperationType", func.Item2);
                return dic;

            }
            return new Dictionary<string, object>();
        }
        #endregion

        #endregion
    }
}
