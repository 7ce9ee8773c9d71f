/*
 * Generates Lua source files for screens and for compound-object templates. The instance
 * constructor fills two dispatch tables that map trigger and action type names to the methods that
 * emit their Lua text. A static table maps click-operation enum names onto keys of the action
 * table. Generate caches the screen, clears the per-screen inDirects map, renders the screen's
 * data and writes one panel file. Begin clears the pending compound types, and
 * GenerateCompoundObjectTemplates writes one file per pending type. While it runs, it caches the
 * matching compound object, which GenerateExpressionConverter prefers over cachedScreen when
 * choosing the property object to parse against.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator.LuaTableGenerators;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator
{
    /// <summary>
    /// Each instance builds its own dispatch tables, while actionTypeTable is static and shared by
    /// every instance.
    /// </summary>
    public class CodeGenerator : AbstractCodeGenerator
    {
        #region Constructor

        /// <summary>
        /// The runtime runs this once, before the type is first used, so actionTypeTable exists
        /// before any instance emits an action.
        /// </summary>
        static CodeGenerator()
        {
            InitializeActionTypeTable();
        }

        public CodeGenerator(Interface.Services.ITargetService accessor)
        {
            // Checked first because the next lines dereference the accessor's ScriptAccessor and
            // CompoundAccessor.
            if(accessor == null)
            {
                throw new ArgumentNullException("IExternalResourceAccessService");
            }
            externalAccessor = accessor;
            layoutTypes = externalAccessor.ScriptAccessor.ContainerTypes;
            compoundObjectTypes = externalAccessor.CompoundAccessor.CompoundObjectTypes;
            NeedGeneratedCompoundObjectTypes = new Dictionary<string, IScreenModel>();
            inDirects = new Dictionary<string, string>();
            expressionParser = ExpressionParser.CreateParser(false);
            //TriggerGenerator.
            triggerGenerators = new Dictionary<string, Func<IDictionary<string, object>, int, string>>();
            triggerGenerators["Gesture"] = GenerateGestureTrigger;
            triggerGenerators["Periodic"] = GeneratePeriodicTrigger;
            triggerGenerators["ContentStatus"] = GenerateContentStatus;
            triggerGenerators["VariableVariableChange"] = GenerateVariableValueChangeTrigger;
            triggerGenerators["ObjectVariableChange"] = GenerateObjectValueChangeTrigger;
            triggerGenerators["VariableUserInputChange"] = GenerateVariableUserInputTrigger;
            triggerGenerators["UserInput"] = GenerateUserInputTrigger;
            triggerGenerators["Keypad"] = GenerateKeypadTrigger;

            //Action Generator.
            actionGenerators = new Dictionary<string, Func<IDictionary<string, object>, int, string>>();
            actionGenerators["If"] = GenerateIfAction;
            // ArrayCopy and ArraySet share one method, as do Next and Previous, so each of those
            // methods receives both kinds of item.
            actionGenerators["ArrayCopy"] = GenerateArrayAction;
            actionGenerators["ArraySet"] = GenerateArrayAction;
            actionGenerators["Toggle"] = GenerateToggleAction;
            actionGenerators["Next"] = GenerateNextPreviousAction;
            actionGenerators["Previous"] = GenerateNextPreviousAction;

            //Assign Operator.
            actionGenerators["Set"] = GenerateAssignOperatorAction;
            actionGenerators["AddTo"] = GenerateAssignOperatorAction;
            actionGenerators["SubTo"] = GenerateAssignOperatorAction;
            actionGenerators["MulTo"] = GenerateAssignOperatorAction;
            actionGenerators["DivTo"] = GenerateAssignOperatorAction;
            actionGenerators["AndTo"] = GenerateAssignOperatorAction;
            actionGenerators["OrTo"] = GenerateAssignOperatorAction;
            actionGenerators["NandTo"] = GenerateAssignOperatorAction;
            actionGenerators["NorTo"] = GenerateAssignOperatorAction;
            actionGenerators["XorTo"] = GenerateAssignOperatorAction;
            actionGenerators["Concatenation"] = GenerateAssignOperatorAction;

            //Binary Operator.
            actionGenerators["Add"] = GenerateBinaryOperatorAction;
            actionGenerators["Sub"] = GenerateBinaryOperatorAction;
            actionGenerators["Mul"] = GenerateBinaryOperatorAction;
            actionGenerators["Mod"] = GenerateBinaryOperatorAction;
            actionGenerators["And"] = GenerateBinaryOperatorAction;
            actionGenerators["Or"] = GenerateBinaryOperatorAction;
            actionGenerators["Xor"] = GenerateBinaryOperatorAction;
            actionGenerators["Nand"] = GenerateBinaryOperatorAction;
            actionGenerators["Nor"] = GenerateBinaryOperatorAction;
            actionGenerators["Exp"] = GenerateBinaryOperatorAction;

            //Compound statements.
            actionGenerators["CompoundStatements"] = GenerateCompoundStatements;
            actionGenerators["GlobalActionContainer"] = GenerateGlobalAction;
            actionGenerators["BlockTrend"] = GenerateBlockTrend;

            // The four browser navigation commands share GenerateWebBrowserAction.
            actionGenerators["Back"] = GenerateWebBrowserAction;
            actionGenerators["Forward"] = GenerateWebBrowserAction;
            actionGenerators["Home"] = GenerateWebBrowserAction;
            actionGenerators["Refresh"] = GenerateWebBrowserAction;

            DomainServiceLocator.Default.Resolve<IApplicationEnvService>();
        }
        
        #endregion

        public override void Begin()
        {
            // Empties the pending compound types, so a new batch starts with none carried over
            // from the previous one.
            NeedGeneratedCompoundObjectTypes.Clear();
        }

        public override void Generate(IScreenModel screen, string outputDirectory)
        {
            // Cleared for each screen so entries from an earlier screen do not leak into this one.
            inDirects.Clear();
            // Set before rendering because GenerateExpressionConverter falls back to this screen's
            // first property object when no compound object is cached.
            cachedScreen = screen;
            var data = GetGeneratedData(screen);
            string content = GenerateScreen(data);
            // For a screen whose Id is 12 this writes Panel12.lua in outputDirectory, replacing
            // any existing file. The invariant culture keeps the digits the same on every machine.
            File.WriteAllText(Path.Combine(outputDirectory, string.Format(CultureInfo.InvariantCulture, "Panel{0}.lua", screen.Id.ToString(CultureInfo.InvariantCulture))), content);
        }

        public override void GenerateCompoundObjectTemplates(string outputDirectory)
        {
            try
            {
                // Returning here means the output directory is not created when there is nothing
                // to write.
                if(NeedGeneratedCompoundObjectTypes.Count == 0)
                {
                    return;
                }

                // CreateDirectory also creates any missing parent directories.
                if (!Directory.Exists(outputDirectory))
                {
                    Directory.CreateDirectory(outputDirectory);
                }

                foreach (var kvp in NeedGeneratedCompoundObjectTypes)
                {
                    var data = externalAccessor.CompoundAccessor.GetCompoundObjectData(kvp.Key);
                    // Takes the first node in the stored screen tree whose Type equals the key by
                    // ordinal comparison. The result is null if there is no such node or it is not
                    // an ICompoundObject, and then expression parsing falls back to cachedScreen.
                    this.cachedCompoundObject = kvp.Value.DescendantsAndSelf().FirstOrDefault(x => string.Equals(x.Type, kvp.Key, StringComparison.Ordinal)) as ICompoundObject;
                    string content = GenerateCompoundObjectTemplate(data);
                    // An empty result writes no file for that type.
                    if(!string.IsNullOrEmpty(content))
                    {
                        // With outputDirectory "out" and key "Gauge" this writes out\Gauge.lua on
                        // Windows, overwriting any existing file.
                        File.WriteAllText(string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}.lua", outputDirectory, Path.DirectorySeparatorChar, kvp.Key), content);
                    }
                }
            }
            finally
            {
                // Reset even when an exception escapes, so a later screen's expressions are not
                // parsed against a stale compound object.
                this.cachedCompoundObject = null;
            }
        }

        private static void InitializeActionTypeTable()
        {
            // Keys are enum member names and values are keys of actionGenerators. For example,
            // WordClickTriggerOperation.And maps to "AndTo", which goes to
            // GenerateAssignOperatorAction, and both LocalSet and GlobalSet map to "Set". The
            // initializer uses Add, so two enums yielding the same name would make the static
            // constructor throw.
            actionTypeTable = new Dictionary<string, string>
                {
                    //left actionType: bitop, right actionType: Lua generator type
                    //bit click operation
                    { BitClickTriggerOperation.LocalSet.ToString(),"Set"},
                    { BitClickTriggerOperation.GlobalSet.ToString(),"Set"},
                    { BitClickTriggerOperation.Toggle.ToString(),"Toggle"},

                    //word click operation
                    { WordClickTriggerOperation.AddTo.ToString(),"AddTo"},
                    { WordClickTriggerOperation.SubTo.ToString(),"SubTo"},
                    { WordClickTriggerOperation.MulTo.ToString(),"MulTo"},
                    { WordClickTriggerOperation.DivTo.ToString(),"DivTo"},
                    { WordClickTriggerOperation.And.ToString(),"AndTo"},
                    { WordClickTriggerOperation.Nand.ToString(),"NandTo"},
                    { WordClickTriggerOperation.Nor.ToString(),"NorTo"},
                    { WordClickTriggerOperation.Or.ToString(),"OrTo"},
                    { WordClickTriggerOperation.Xor.ToString(),"XorTo"},

                    //string click operation
                    { StringClickTriggerOperation.Concatenate.ToString(),"Concatenation"},
                };

        }

        /// <summary>
        /// Picks the Forward and Reverse values out of data["Properties"] and turns their Lua
        /// operators back. Each non-empty one is parsed and emitted as an ExpressionWrapperEX
        /// entry. The indexer is read without a check, so data must contain a Properties entry.
        /// </summary>
        protected override string GenerateExpressionConverter(IDictionary<string, object> data)
        {
            string expressionConverter = "ExpressionConverter { ";
            string forwardExpression = string.Empty;
            string reverseExpression = string.Empty;
            // If Properties is not a list of objects, both expressions stay empty and the method
            // returns an empty string.
            if(data["Properties"] is IList<object> properties)
            {
                foreach (var item in properties)
                {
                    if (item is IDictionary<string, object> property)
                    {
                        // If a name appears more than once, the last matching entry wins.
                        if ((property["Name"].ToString() == "Forward"))
                        {
                            forwardExpression = property["Value"] as string;
                            // The saved text has Lua operators; ExpressionValue turns them back
                            // as whole words only, so "color" stays as it is.
                            forwardExpression = new ExpressionValue(forwardExpression).Value;
                        }
                        else if ((property["Name"].ToString() == "Reverse"))
                        {
                            reverseExpression = property["Value"] as string;
                            reverseExpression = new ExpressionValue(reverseExpression).Value;
                        }
                    }
                }
            }

            // With neither expression set, no ExpressionConverter table is emitted at all.
            if(string.IsNullOrEmpty(forwardExpression) && string.IsNullOrEmpty(reverseExpression))
            {
                return string.Empty;
            }

            var expParser = ExpressionParser.CreateParser(false);
            if (!string.IsNullOrEmpty(forwardExpression))
            {
                // The parse context is the first compound property object while a template is
                // being generated, otherwise the first property object of cachedScreen. First
                // throws if that sequence is empty.
                var node = expParser.Parse(externalAccessor, this.cachedCompoundObject != null ? this.cachedCompoundObject.CompoundPropertyObjects.First() : cachedScreen.PropertyObjects.First(), forwardExpression);
                // With only Forward set, the result reads ExpressionConverter { Forward =
                // ExpressionWrapperEX { Expression = "<parsed text>" }, },\n.
                expressionConverter += "Forward = ExpressionWrapperEX { Expression = \"";
                expressionConverter += node.ToExpressionString();
                expressionConverter += "\" }, ";
            }
            if (!string.IsNullOrEmpty(reverseExpression))
            {
                var node = expParser.Parse(externalAccessor, this.cachedCompoundObject != null ? this.cachedCompoundObject.CompoundPropertyObjects.First() : cachedScreen.PropertyObjects.First(), reverseExpression);
                expressionConverter += "Reverse = ExpressionWrapperEX { Expression = \"";
                expressionConverter += node.ToExpressionString();
                expressionConverter += "\" }, ";
            }

            // The closing brace and trailing comma close the table opened at the start, whichever
            // of the two expressions is set.
            return expressionConverter + "},\n";
        }
    }
}
