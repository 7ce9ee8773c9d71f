/*
 * Builds the parse step that handles script tokens whose "Type" entry is "CompoundStatements", as
 * one link in a chain of parse handlers. The constructor fills two name-keyed dispatch tables:
 * nodeTable, keyed by script node type name, and invocationTable, keyed by operation names such as
 * "Recipe.Save" or "Math.sin". Parse wraps a matching token in a CompoundStatementsToken and walks
 * its script tree. It goes down first children until a node's runtime type name is found in
 * nodeTable, then calls that entry's action with the original token. Tokens of any other type are
 * handed to the next handler in the chain.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.DomainLayer.Services.ScreenDesign.TOA.Helpers
{
    public static partial class ToaParser
    {
        /// <summary>
        /// Handles Compound Statements.
        /// </summary>
        private partial class CompoundStatementsHandler : AbstractParseHandler
        {
            /// <summary>
            /// Each construction replaces nodeTable and invocationTable with new dictionaries. The
            /// static ParseFromCompoundStatement reads nodeTable, so it sees whatever the most
            /// recently built handler loaded.
            /// </summary>
            public CompoundStatementsHandler()
            {
                // Names of built-in constants, kept as exact, case-sensitive strings.
                namedConstantList = new List<string>
                {
                    "_Math_PI", "_Math_Napier", "_Math_Random", "___FromData___", "___ToData___"
                };
                // The table is created before the OnLoad calls below, so they run against an
                // empty, existing dictionary.
                nodeTable = new Dictionary<string, Action<ScriptNode, TokenNode>>();
                // These five loaders run in this order. A later loader that writes a key already
                // set replaces the earlier entry, because dictionary index assignment overwrites
                // rather than throws.
                OnLoadSimpleExpressionNode();
                OnLoadArthmeticExpressionNode();
                OnLoadShiftExpressionNode();
                OnLoadConditionalExpressionNode();
                OnLoadLogicalExpressionNode();

                // xml tokens operation table.
                invocationTable = new Dictionary<string, Action<ScriptNode, TokenNode>>();

                // beep token.
                invocationTable["BeepOn"] = CreateBeep;
                // Several keys share one action, and the action receives only the script node and
                // token, never the key that matched. CreateBeep must therefore tell BeepOn,
                // BeepOff and BeepOneShot apart from its own arguments.
                invocationTable["BeepOff"] = CreateBeep;
                invocationTable["BeepOneShot"] = CreateBeep;

                // target token
                invocationTable["Target.Reboot"] = CreateRuntimeApp;
                invocationTable["Target.Shutdown"] = CreateRuntimeApp;

                // alarm token.
                invocationTable["AlarmGroup.Ack"] = CreateAlarmGroup;
                // All six AlarmGroup operations go to CreateAlarmGroup. The AlarmSummary
                // operations below use their own builder.
                invocationTable["AlarmGroup.Delete"] = CreateAlarmGroup;
                invocationTable["AlarmGroup.SetHideFlag"] = CreateAlarmGroup;
                invocationTable["AlarmGroup.ResetHideFlag"] = CreateAlarmGroup;
                invocationTable["AlarmGroup.DeleteHiddenLog"] = CreateAlarmGroup;
                invocationTable["AlarmGroup.ResetCounter"] = CreateAlarmGroup;
                invocationTable["AlarmSummary.Ack"] = CreateAlarmSummary;
                invocationTable["AlarmSummary.Delete"] = CreateAlarmSummary;
                invocationTable["AlarmSummary.SetHideFlag"] = CreateAlarmSummary;

                // Blink
                invocationTable["Blink"] = CreateBlink;

                // security
                invocationTable["Security.Login"] = CreateSecurity;
                invocationTable["Security.Logout"] = CreateSecurity;
                invocationTable["Security.PopupSystemLoginDialog"] = CreateSecurity;
                invocationTable["Security.Export"] = CreateSecurity;
                invocationTable["Security.Import"] = CreateSecurity;

                // WebBrowser
                invocationTable["WebBrowser.Back"] = CreateWebBrowserChange;
                invocationTable["WebBrowser.Forward"] = CreateWebBrowserChange;
                invocationTable["WebBrowser.Home"] = CreateWebBrowserChange;
                invocationTable["WebBrowser.Refresh"] = CreateWebBrowserChange;

                // InitializeVariable
                invocationTable["InitializeVariable"] = CreateInitializeVariable;

                // Recipe
                invocationTable["Recipe.Create"] = CreateRecipe;
                // Every Recipe operation, from Create to Import, shares CreateRecipe, so adding a
                // new Recipe verb only needs a new key here if that method can handle it.
                invocationTable["Recipe.Delete"] = CreateRecipe;
                invocationTable["Recipe.Save"] = CreateRecipe;
                invocationTable["Recipe.Load"] = CreateRecipe;
                invocationTable["Recipe.Send"] = CreateRecipe;
                invocationTable["Recipe.Snapshot"] = CreateRecipe;
                invocationTable["Recipe.Compare"] = CreateRecipe;
                invocationTable["Recipe.Export"] = CreateRecipe;
                invocationTable["Recipe.Import"] = CreateRecipe;

                // ScreenChange
                invocationTable["ScreenChange"] = CreateScreenChange;

                // ContentChange
                invocationTable["ContentChange"] = CreateContentChange;

                // TrendGraph
                invocationTable["TrendGraph"] = CreateTrendGraph;

                // DataLogging
                invocationTable["DataLogging"] = CreateDataLogging;

                // ExportLogData
                invocationTable["ExportLogData"] = CreateExportLogData;

                // ExternalDevice
                invocationTable["ExternalDevice.Eject"] = CreateExternalDevice;
                invocationTable["ExternalDevice.Upload"] = CreateExternalDevice;
                invocationTable["ExternalDevice.Download"] = CreateExternalDevice;

                // CancelBlink
                invocationTable["CancelBlink"] = CreateCancelBlink;

                // BlockTrend
                invocationTable["BlockTrend"] = CreateBlockTrend;

                // Delay
                invocationTable["Delay"] = CreateDelay;

                // Array
                invocationTable["Array.Copy"] = CreateArray;
                // Array.Copy and Array.Set share one builder, like the other dotted pairs in this
                // table.
                invocationTable["Array.Set"] = CreateArray;

                // Driver.Talviza
                invocationTable["Driver.Talviza"] = CreateDriverTalviza;

                // PictureDisplay
                invocationTable["PictureDisplay"] = CreatePictureDisplayChange;

                // SlideFrame
                invocationTable["SlideFrame"] = CreateSlideFrameChange;

                // DataDisplayInputModeChange
                invocationTable["DataDisplayInputModeChange"] = CreateDataDisplay;

                // Launch
                invocationTable["Launch.ControlPanel"] = CreateLaunchControlPanel;
                // The two Launch keys, unlike most groups, map to different builders.
                invocationTable["Launch.App"] = CreateLaunchApplication;

                // ExportOperationLog
                invocationTable["ExportOperationLog.New"] = CreateExportOperationLog;
                invocationTable["ExportOperationLog.Append"] = CreateExportOperationLog;

                // LogCustomMessage.
                invocationTable["LogCustomMessage"] = CreateLogCustomMessage;

                // ClearOperationLog.
                invocationTable["ClearOperationLog"] = CreateClearOperationLog;

                // LanguageChange.
                invocationTable["LanguageChange"] = CreateLanguageChange;

                // Debug Print
                invocationTable["DebugPrint"] = CreateDebugPrint;

                // Cancel
                invocationTable["Cancel"] = CreateCancel;

                // Assign
                invocationTable["Set"] = CreateAssignment;
                // The compound assignment forms (AddTo through NorTo) all reuse CreateAssignment,
                // alongside plain Set.
                invocationTable["AddTo"] = CreateAssignment;
                invocationTable["SubTo"] = CreateAssignment;
                invocationTable["MulTo"] = CreateAssignment;
                invocationTable["DivTo"] = CreateAssignment;
                invocationTable["AndTo"] = CreateAssignment;
                invocationTable["OrTo"] = CreateAssignment;
                invocationTable["XorTo"] = CreateAssignment;
                invocationTable["NandTo"] = CreateAssignment;
                invocationTable["NorTo"] = CreateAssignment;

                // BoolAssign
                invocationTable["BoolSet"] = CreateBoolAssignment;
                // Reset and Toggle share the boolean builder with BoolSet. StringSet and StringAdd
                // below have their own string builder.
                invocationTable["Reset"] = CreateBoolAssignment;
                invocationTable["Toggle"] = CreateBoolAssignment;

                // StringAssign
                invocationTable["StringSet"] = CreateStringAssignment;
                invocationTable["StringAdd"] = CreateStringAssignment;

                // Constant
                invocationTable["Float"] = CreateConstant;
                // Typed constant keywords (Float, Time, Date, TimeOfDay, DateAndTime) all go to
                // CreateConstant.
                invocationTable["Time"] = CreateConstant;
                invocationTable["Date"] = CreateConstant;
                invocationTable["TimeOfDay"] = CreateConstant;
                invocationTable["DateAndTime"] = CreateConstant;

                // Operation
                invocationTable["Concat"] = CreateBinaryOperation;
                invocationTable["URightShift"] = CreateBinaryOperation;
                // OperationResult maps to its own builder, while Concat and URightShift share the
                // binary-operation builder.
                invocationTable["OperationResult"] = CreateOperationResult;

                // Math Library
                invocationTable["Math.abs"] = CreateMathExpression;
                // Lookups are ordinal and case-sensitive, so "Math.abs" matches but "Math.Abs"
                // does not.
                invocationTable["Math.acos"] = CreateMathExpression;
                invocationTable["Math.asin"] = CreateMathExpression;
                invocationTable["Math.atan"] = CreateMathExpression;
                invocationTable["Math.atan2"] = CreateMathExpression;
                invocationTable["Math.ceil"] = CreateMathExpression;
                invocationTable["Math.cos"] = CreateMathExpression;
                invocationTable["Math.exp"] = CreateMathExpression;
                invocationTable["Math.floor"] = CreateMathExpression;
                invocationTable["Math.IEEEremainder"] = CreateMathExpression;
                invocationTable["Math.log"] = CreateMathExpression;
                invocationTable["Math.max"] = CreateMathExpression;
                invocationTable["Math.min"] = CreateMathExpression;
                invocationTable["Math.pow"] = CreateMathExpression;
                invocationTable["Math.rint"] = CreateMathExpression;
                invocationTable["Math.round"] = CreateMathExpression;
                invocationTable["Math.sin"] = CreateMathExpression;
                invocationTable["Math.sqrt"] = CreateMathExpression;
                invocationTable["Math.tan"] = CreateMathExpression;

                // PhysicalLED
                invocationTable["PhysicalLED.On"] = CreatePhysicalLedOperator;
                invocationTable["PhysicalLED.Off"] = CreatePhysicalLedOperator;

                // SelfDownload
                invocationTable["SelfDownload"] = CreateSelfDownload;
            }

            /// <summary>
            /// Follows only the first child at each level, so siblings of that path are never
            /// visited here. For a root whose type name is missing from nodeTable and whose first
            /// child's type name is present, the child's action runs with the same tokenNode.
            /// </summary>
            public static void ParseFromCompoundStatement(ScriptNode rootNode, TokenNode tokenNode)
            {
                // Stops on a null node or a node without a children collection, which also ends
                // the recursion.
                if (rootNode?.Children == null)
                {
                    return;
                }

                // Dispatch is by the node's runtime class name, not the declared type, so
                // subclasses need their own nodeTable entries.
                var node = rootNode.GetType()
                    .Name ?? string.Empty;
                // When the type name is found, that action alone runs and the walk goes no deeper.
                if (nodeTable.TryGetValue(node, out var result))
                {
                    result.Invoke(rootNode, tokenNode);
                }
                else
                {
                    switch (node)
                    {
                        // An unmatched IfStatementNode ends the walk at this level instead of
                        // descending into its first child.
                        case "IfStatementNode":
                        case "":
                            break;
                        // Any other unmatched node is treated as a wrapper, and the walk moves to
                        // its first child.
                        default:
                            ParseFromCompoundStatement(rootNode.Children.FirstOrDefault()
                                    .As<ScriptNode>(),
                                tokenNode);
                            break;
                    }
                }
            }

            /// <summary>
            /// Only tokens whose data holds a "Type" entry are handled or forwarded. When the key
            /// is missing, the method does nothing and Next is not called.
            /// </summary>
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                if (data.TryGetValue("Type", out var typeObj))
                {
                    // A non-string value becomes null here, fails the comparison below and is
                    // passed down the chain.
                    var type = typeObj as string;
                    if (type == "CompoundStatements")
                    {
                        // The token is built from the handler's accessor and rootObject together
                        // with the incoming token and its data. Its ScriptNode is then walked with
                        // the same raw token.
                        var compoundStatement =
                            new CompoundStatementsToken(accessor, rootObject, token, data);
                        ParseFromCompoundStatement(compoundStatement.ScriptNode, token);
                    }
                    else
                    {
                        // Call next link on chain of tokens
                        Next?.Parse(token, data);
                    }
                }
            }
        }
    }
}
