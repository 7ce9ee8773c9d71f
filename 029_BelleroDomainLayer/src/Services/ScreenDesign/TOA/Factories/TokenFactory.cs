/*
 * Builds a new expression-tree fragment for a requested TokenTypes value. The fragment is a root
 * TokenNode that holds a freshly defaulted token, plus any empty child nodes that act as operand
 * or argument slots. A static dictionary, filled once in the static constructor, maps each token
 * type to a builder method. Create looks up the builder, falls back to a constant token for
 * unregistered types, and then stamps the root token with the next id from the current screen.
 * Most builders differ only in which CreateDefault overload they call, which of the
 * ExternalAccessor and CurrentScreen values they pass, and how many empty child slots they attach.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories
{
    /// <summary>
    /// TokenNode生成クラス
    /// </summary>
    public static class TokenFactory
    {
        /// <summary>
        /// トークン作成ディクショナリ
        /// </summary>
        private static IDictionary<TokenTypes, Func<ITokenCreateInformation, TokenNode>> createTokenFuncDictionary;

        /// <summary>
        /// 静的コンストラクタ
        /// </summary>
        static TokenFactory()
        {
            // The static constructor is the only code that writes to this dictionary, so every
            // later call only reads it. Dictionary.Add throws ArgumentException when a key is
            // added twice. If any TokenTypes value below were registered twice, the type
            // initializer would fail, and every later use of TokenFactory would throw
            // TypeInitializationException. A type left out of this list does not fail. Create
            // silently builds a ConstantToken for it instead.
            createTokenFuncDictionary = new Dictionary<TokenTypes, Func<ITokenCreateInformation, TokenNode>>();

            // If and IfElse map to public builders, so callers can also reach them directly. A
            // direct call skips the token id that Create assigns.
            createTokenFuncDictionary.Add(TokenTypes.If, CreateIfToken);
            createTokenFuncDictionary.Add(TokenTypes.IfElse, CreateIfElseToken);

            // Assignment, ArrayCopy, ArraySet and Toggle all go through CreateOperatorToken and
            // get two empty operand slots. ContentChange gets a single slot from its own builder.
            createTokenFuncDictionary.Add(TokenTypes.AssignmentOperator, CreateAssignmentOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.ArrayCopyOperator, CreateArrayCopyOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.ArraySetOperator, CreateArraySetOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.ToggleOperator, CreateToggleOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.ContentChangeOperator, CreateContentChangeOperatorToken);

            // These eleven types, from IntOperatorToken through TimeArrayOperatorToken, share one
            // builder. BinaryOperatorToken.CreateDefault receives only the root node and not the
            // requested type, so from this factory they all get the same default token and the
            // same two-slot layout.
            createTokenFuncDictionary.Add(TokenTypes.IntOperatorToken, CreateBinaryOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.ShortOperatorToken, CreateBinaryOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.FloatOperatorToken, CreateBinaryOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.DoubleOperatorToken, CreateBinaryOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.TimeOperatorToken, CreateBinaryOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.ArrayIndexToken, CreateBinaryOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.IntArrayOperatorToken, CreateBinaryOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.ShortArrayOperatorToken, CreateBinaryOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.FloatArrayOperatorToken, CreateBinaryOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.DoubleArrayOperatorToken, CreateBinaryOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.TimeArrayOperatorToken, CreateBinaryOperatorToken);

            // Comparison uses the shared two-operand shape: a root token with a left slot and a
            // right slot.
            createTokenFuncDictionary.Add(TokenTypes.ComparisonOperator, CreateComparisonOperatorToken);

            // The logical condition operator takes two operand slots. Not is built separately with
            // only one.
            createTokenFuncDictionary.Add(TokenTypes.LogicalConditionOperator, CreateLogicalConditionOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.NotOperator, CreateNotOepratorToken);

            // InitializeVariable and Recipe become leaf nodes with no slots. ScreenChange gets one
            // slot. TrendGraph, BlockTrend and DataLogging need the current screen or the external
            // accessor from info.
            createTokenFuncDictionary.Add(TokenTypes.InitializeVariableOperator, CreateInitializeVariableOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.RecipeOperator, CreateRecipeOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.ScreenChangeOperator, CreateScreenChangeOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.TrendGraphOperator, CreateTrendGraphOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.BlockTrendOperator, CreateBlockTrendOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.DataLoggingOperator, CreateDataLoggingOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.ExportDataLoggingOperator, CreateExportLogDataOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.ExternalDeviceOperator, CreateExternalDeviceOperatorToken);
            // Next and Previous share one two-slot builder. Nothing here passes the requested type
            // on, so both produce whatever NextPreviousOperatorToken.CreateDefault returns by
            // default.
            createTokenFuncDictionary.Add(TokenTypes.NextOperator, CreateNextPreviousOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.PreviousOperator, CreateNextPreviousOperatorToken);

            // Each of these variable types becomes a single leaf node. Its CreateDefault receives
            // the external accessor, the node and the current screen, in that order.
            createTokenFuncDictionary.Add(TokenTypes.VariableVariable, CreateVariableVariableToken);
            createTokenFuncDictionary.Add(TokenTypes.ScreenObjectVariable, CreateScreenObjectVariableToken);
            createTokenFuncDictionary.Add(TokenTypes.TargetConfigurationsVariable, CreateTargetConfigurationsVariableToken);
            createTokenFuncDictionary.Add(TokenTypes.AlarmGroupVariable, CreatAlarmGroupVariableToken);
            createTokenFuncDictionary.Add(TokenTypes.AlarmVariable, CreatAlarmVariableToken);
            createTokenFuncDictionary.Add(TokenTypes.RecipeControlVariable, CreatRecipeControlVariableToken);
            createTokenFuncDictionary.Add(TokenTypes.RecipeVariable, CreatRecipeVariableToken);
            createTokenFuncDictionary.Add(TokenTypes.OperationLogVariable, CreatOperationLogVariableToken);
            createTokenFuncDictionary.Add(TokenTypes.DataLoggingVariable, CreatDataLoggingVariableToken);


            // A lambda is used because the dictionary value accepts only the info argument, while
            // CreateNamedConstantToken also needs the token type. The lambda captures the type it
            // was registered under and passes it through.
            createTokenFuncDictionary.Add(TokenTypes.NamedIntConstantToken, (x) => { return CreateNamedConstantToken(x, TokenTypes.NamedIntConstantToken); });
            createTokenFuncDictionary.Add(TokenTypes.NamedDoubleConstantToken, (x) => { return CreateNamedConstantToken(x, TokenTypes.NamedDoubleConstantToken); });
            // GlobalAction gets only the external accessor and its node, not the current screen.
            createTokenFuncDictionary.Add(TokenTypes.GlobalAction, CreateGlobalActionToken);

            // Empty
            createTokenFuncDictionary.Add(TokenTypes.ContainerToken, CreateEmptyToken);

            // Content and screen status triggers are leaf nodes whose CreateDefault takes only the
            // node.
            createTokenFuncDictionary.Add(TokenTypes.ContentStatusTrigger, CreateContentStatusTriggerToken);
            createTokenFuncDictionary.Add(TokenTypes.ScreenStatusTrigger, CreateScreenStatusTriggerToken);
            // ObjectVariableChangeTrigger is a leaf. VariableVariableChangeTrigger reads the first
            // property object of the current screen. VariableUserInputChangeTrigger gets one empty
            // child slot.
            createTokenFuncDictionary.Add(TokenTypes.ObjectVariableChangeTrigger, CreateObjectVariableChangeTriggerToken);
            createTokenFuncDictionary.Add(TokenTypes.VariableVariableChangeTrigger, CreateVariableVariableChangeTriggerToken);
            createTokenFuncDictionary.Add(TokenTypes.VariableUserInputChangeTrigger, CreateVariableUserInputChangeTriggerToken);
            createTokenFuncDictionary.Add(TokenTypes.UserInputTrigger, CreateUserInputTriggerToken);
            createTokenFuncDictionary.Add(TokenTypes.KeypadTrigger, CreateKeypadTriggerToken);
            // GestureTrigger, RightGestureTrigger and HoverGestureTrigger all end in one overload
            // that takes the type, so they share the same one-slot layout and differ only by the
            // type handed to GestureTriggerTokenBase.CreateDefault.
            createTokenFuncDictionary.Add(TokenTypes.GestureTrigger, CreateGestureTriggerToken);
            createTokenFuncDictionary.Add(TokenTypes.RightGestureTrigger, CreateRightGestureTriggerToken);
            createTokenFuncDictionary.Add(TokenTypes.HoverGestureTrigger, CreateHoverGestureTriggerToken);
            // Periodic, keypad and user-input triggers are leaves built from the node alone.
            createTokenFuncDictionary.Add(TokenTypes.PeriodicTrigger, CreatePeriodicTriggerToken);

            // CompoundStatements and OneLineFreehand dereference info.CurrentScreen and call
            // First() on its PropertyObjects. For these types the screen must be non-null and must
            // have at least one property object, otherwise a NullReferenceException or
            // InvalidOperationException is thrown before Create reaches the id step.
            createTokenFuncDictionary.Add(TokenTypes.CompoundStatements, CreateCompoundStatementsToken);
            createTokenFuncDictionary.Add(TokenTypes.OneLineFreehand, CreateOneLineFreehandToken);
            // ValueChangeTrigger gets one empty slot. ConditionTrigger gets three.
            createTokenFuncDictionary.Add(TokenTypes.ValueChangeTrigger, CreateValueChangeTriggerToken);
            createTokenFuncDictionary.Add(TokenTypes.ConditionTrigger, CreateConditionTriggerToken);

            // ResultOperationTrigger has one slot. RuntimeApplication, AlarmOccurrence and
            // Inactivity triggers are leaves. AlarmStatusChangeTrigger has one slot and ignores
            // info entirely.
            createTokenFuncDictionary.Add(TokenTypes.ResultOperationTrigger, CreateResultOperationTriggerToken);
            createTokenFuncDictionary.Add(TokenTypes.RuntimeApplicationTrigger, CreateRuntimeApplicationTriggerToken);
            createTokenFuncDictionary.Add(TokenTypes.AlarmOccurrenceTrigger, CreateAlarmOccurrenceTriggerToken);
            createTokenFuncDictionary.Add(TokenTypes.InactivityTrigger, CreateInactivityTriggerToken);
            createTokenFuncDictionary.Add(TokenTypes.AlarmStatusChangeTrigger, CreateAlarmStatusChangeTriggerToken);

            // The external-device low-space trigger uses only its node. The internal low-space
            // trigger also receives the external accessor.
            createTokenFuncDictionary.Add(TokenTypes.ExternalDeviceLowSpaceTrigger, CreateExternalDeviceLowSpaceTriggerToken);
            createTokenFuncDictionary.Add(TokenTypes.LowSpaceInternalTrigger, CreateLowSpaceInternalTrigger);

            // Every schedule trigger, from yearly to hourly, becomes a leaf node with no child
            // slots.
            createTokenFuncDictionary.Add(TokenTypes.ScheduleYearlyTrigger, CreateScheduleYearlyTriggerToken);
            createTokenFuncDictionary.Add(TokenTypes.ScheduleMonthlyTrigger, CreateScheduleMonthlyTriggerToken);
            createTokenFuncDictionary.Add(TokenTypes.ScheduleWeeklyTrigger, CreateScheduleWeeklyTriggerToken);
            createTokenFuncDictionary.Add(TokenTypes.ScheduleDailyTrigger, CreateScheduleDailyTriggerToken);
            createTokenFuncDictionary.Add(TokenTypes.ScheduleHourlyTrigger, CreateScheduleHourlyTriggerToken);

            // Beep and RuntimeApplicationOperator have no argument slots.
            createTokenFuncDictionary.Add(TokenTypes.BeepOperator, CreateBeepOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.RuntimeApplicationOperator, CreateRuntimeOperatorToken);

            // AlarmGroupOperator takes the accessor and the screen, and AlarmSummary takes only
            // the screen. ColorBlink and CancelBlink each get one empty argument slot.
            createTokenFuncDictionary.Add(TokenTypes.AlarmGroupOperator, CreateAlarmGroupOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.AlarmSummaryOperator, CreateAlarmSummaryOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.ColorBlinkOperator, CreateBlinkOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.CancelBlinkOperator, CreateCancelBlinkOperatorToken);

            // Despite the similar type names, BoolAssignmentOperator gets a single slot from its
            // own builder, while StringAssignmentOperator uses the shared two-operand shape.
            createTokenFuncDictionary.Add(TokenTypes.BoolAssignmentOperator, CreateboolOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.StringAssignmentOperator, CreateStringOperatorToken);
            // Delay gets one argument slot. DriverTalviza, PCApplication and LaunchControlPanel
            // are leaves. FileManagement gets two slots.
            createTokenFuncDictionary.Add(TokenTypes.DelayOperator, CreateDelayOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.DriverTalvizaOperator, CreateDriverTalvizaOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.ChangePictureDisplayOperator, CreatePictureDisplayChangeOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.ChangeSlideFrameOperator, CreateSlideFrameChangeOperatorToken);
            // DataDisplayOperator is served by the input-mode-change builder, which passes the
            // current screen.
            createTokenFuncDictionary.Add(TokenTypes.DataDisplayOperator, CreateDataDisplayInputModeChangeOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.PCApplicationOperator, CreateLaunchApplicationOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.LaunchControlPanelOperator, CreateLaunchControlPanelOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.FileManagement, CreateFileManagementOperatorToken);

            // ExportAlarmData is a leaf. InternalStorage receives the external accessor.
            createTokenFuncDictionary.Add(TokenTypes.ExportAlarmDataOperator, CreateExportAlarmDataOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.InternalStorageOperator, CreateInternalStorageOperatorToken);

            // ArrayOperator is a different shape from ArrayIndexToken at the binary group. Its
            // root comes from ArrayOperatorToken and its two children are added as an index slot
            // followed by an array slot.
            createTokenFuncDictionary.Add(TokenTypes.ArrayOperator, CreateArrayToken);

            // Security, ExportOperationLog and ClearOperationLog are leaves. LanguageChange and
            // LogCustomMessage each get one slot. WebBrowser needs the current screen.
            createTokenFuncDictionary.Add(TokenTypes.SecurityOperator, CreateSecurityOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.LanguageChangeOperator, CreateLanguageChangeOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.ExportOperationLogOperator, CreateExportOperationLogOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.LogCustomMessageOperator, CreateLogCustomMessageOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.ClearOperationLogOperator, CreateClearOperationLogOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.WebBrowser, CreateWebBrowserOperatorToken);
            // DebugPrint gets one argument slot. Cancel is a leaf built from its node alone.
            createTokenFuncDictionary.Add(TokenTypes.DebugPrintOperator, CreateDebugPrintOperatorToken);
            createTokenFuncDictionary.Add(TokenTypes.CancelOperator, CreateCancelOperatorToken);
           
            // OperationResult gets two empty argument slots.
            createTokenFuncDictionary.Add(TokenTypes.OperationResult, CreateOperationResultToken);

            // Every math function uses MathExpressionToken and passes the requested type along.
            // Single builders add one operand slot and Double builders add two. For example, Abs
            // yields a root with one child. Atan2, IEEEremainder, Max, Min and
            // MathExpressionLogBsToken each yield a root with two children.
            createTokenFuncDictionary.Add(TokenTypes.Abs, (x) => CreateMathExpressionSingleToken(x, TokenTypes.Abs));
            createTokenFuncDictionary.Add(TokenTypes.Acos, (x) => CreateMathExpressionSingleToken(x, TokenTypes.Acos));
            createTokenFuncDictionary.Add(TokenTypes.Asin, (x) => CreateMathExpressionSingleToken(x, TokenTypes.Asin));
            createTokenFuncDictionary.Add(TokenTypes.Atan, (x) => CreateMathExpressionSingleToken(x, TokenTypes.Atan));
            createTokenFuncDictionary.Add(TokenTypes.Atan2, (x) => CreateMathExpressionDoubleToken(x, TokenTypes.Atan2));
            createTokenFuncDictionary.Add(TokenTypes.Ceil, (x) => CreateMathExpressionSingleToken(x, TokenTypes.Ceil));
            createTokenFuncDictionary.Add(TokenTypes.Cos, (x) => CreateMathExpressionSingleToken(x, TokenTypes.Cos));
            createTokenFuncDictionary.Add(TokenTypes.Exp, (x) => CreateMathExpressionSingleToken(x, TokenTypes.Exp));
            createTokenFuncDictionary.Add(TokenTypes.Floor, (x) => CreateMathExpressionSingleToken(x, TokenTypes.Floor));
            createTokenFuncDictionary.Add(TokenTypes.IEEEremainder, (x) => CreateMathExpressionDoubleToken(x, TokenTypes.IEEEremainder));
            createTokenFuncDictionary.Add(TokenTypes.Log, (x) => CreateMathExpressionSingleToken(x, TokenTypes.Log));
            createTokenFuncDictionary.Add(TokenTypes.Max, (x) => CreateMathExpressionDoubleToken(x, TokenTypes.Max));
            createTokenFuncDictionary.Add(TokenTypes.Min, (x) => CreateMathExpressionDoubleToken(x, TokenTypes.Min));
            createTokenFuncDictionary.Add(TokenTypes.MathExpressionSignToken, (x) => CreateMathExpressionSingleToken(x, TokenTypes.MathExpressionSignToken));
            createTokenFuncDictionary.Add(TokenTypes.Sin, (x) => CreateMathExpressionSingleToken(x, TokenTypes.Sin));
            createTokenFuncDictionary.Add(TokenTypes.Sqrt, (x) => CreateMathExpressionSingleToken(x, TokenTypes.Sqrt));
            createTokenFuncDictionary.Add(TokenTypes.Tan, (x) => CreateMathExpressionSingleToken(x, TokenTypes.Tan));
            // This is the one named-constant type registered among the math entries. Like the two
            // at the earlier block, its lambda captures the type for CreateNamedConstantToken.
            createTokenFuncDictionary.Add(TokenTypes.NamedDoubleConstantTagToken, (x) => CreateNamedConstantToken(x, TokenTypes.NamedDoubleConstantTagToken));
            createTokenFuncDictionary.Add(TokenTypes.MathExpressionLogBsToken, (x) => CreateMathExpressionDoubleToken(x, TokenTypes.MathExpressionLogBsToken));
            // Random is registered with the single-operand builder, so it also gets exactly one
            // child slot.
            createTokenFuncDictionary.Add(TokenTypes.Random, (x) => CreateMathExpressionSingleToken(x, TokenTypes.Random));

            // The physical key trigger and the physical LED operator are both leaf nodes.
            createTokenFuncDictionary.Add(TokenTypes.PhysicalKeyTrigger, CreatePhysicalKeyTriggerToken);
            createTokenFuncDictionary.Add(TokenTypes.PhysicalLedOperator, CreatePhysicalLEDOperatorToken);

            // SelfDownload gets four ordered empty slots, built further down.
            createTokenFuncDictionary.Add(TokenTypes.SelfDownload, CreateSelfDownloadToken);

            // Cast is a root CastExpressionToken with one operand slot.
            createTokenFuncDictionary.Add(TokenTypes.Cast, CreateCastExpressionToken);
        }

        /// <summary>
        /// トークン作成メソッド
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static TokenNode Create(TokenTypes type, ITokenCreateInformation info)
        {
            // Receives the builder looked up for the requested type. It stays null when the lookup
            // fails, and the else branch then handles that case.
            Func<ITokenCreateInformation, TokenNode> func;
            TokenNode node;
            // Any type without a registered builder falls through to a ConstantToken rather than
            // failing. For example, a new TokenTypes value that nobody adds to the constructor
            // silently produces a constant node. The info argument must not be null, because the
            // next line reads info.CurrentScreen even on this fallback path.
            if (createTokenFuncDictionary.TryGetValue(type, out func)) node = func(info);
            else node = CreateConstantToken(info);
            // Only the root token receives an id, and only when both the token and the current
            // screen exist. The empty child slots carry no token from this factory and get no id.
            // With no current screen, the node is returned without an id. For example,
            // Create(TokenTypes.Max, info) builds a math root with two slots, and that root alone
            // takes the screen's next id.
            if (node.Token != null && info.CurrentScreen != null) node.Token.TokenId = info.CurrentScreen.GetNextTokenId();
            return node;
        }

        // ここから各トークンの作成処理
        public static TokenNode CreateIfElseToken(ITokenCreateInformation info)
        {
            // The root holds an IfElseToken and owns the whole if/else fragment returned to the
            // caller.
            TokenNode ifElseRootNode = new TokenNode();
            ifElseRootNode.Token = IfElseToken.CreateDefault(ifElseRootNode, info.ExternalAccessor, info.CurrentScreen);

            // The two argument nodes are empty slots, filled in later with the condition's
            // operands.
            var argNode0 = new TokenNode();
            var argNode1 = new TokenNode();
            var container = new TokenNode();
            // The container node holds an IfElseStatementsToken, which appears to carry the else
            // branch beside the then branch below.
            container.Token = IfElseStatementsToken.CreateDefault(container, info.ExternalAccessor, info.CurrentScreen);
            var ifThenNode0 = new TokenNode();
            // The then branch is its own node with an IfDoToken, created before being attached so
            // that CreateDefault can receive that node.
            ifThenNode0.Token = IfDoToken.CreateDefault(ifThenNode0, info.ExternalAccessor, info.CurrentScreen);

            // Children are attached in a fixed order: then branch, first argument, second
            // argument, container. Code that reads this fragment by child position depends on that
            // order, so the additions must stay in this sequence.
            ifElseRootNode.AddChild(ifThenNode0);
            ifElseRootNode.AddChild(argNode0);
            ifElseRootNode.AddChild(argNode1);
            ifElseRootNode.AddChild(container);

            return ifElseRootNode;
        }

        /// <summary>
        /// Builds the plain if fragment. It matches IfElse but has no else container, and it is
        /// public like its sibling.
        /// </summary>
        public static TokenNode CreateIfToken(ITokenCreateInformation info)
        {
            // The IfToken's CreateDefault receives its own root node, so the token is bound to the
            // node before any child is added.
            TokenNode ifRootNode = new TokenNode();
            ifRootNode.Token = IfToken.CreateDefault(ifRootNode, info.ExternalAccessor, info.CurrentScreen);

            // These two empty nodes are the argument slots of the condition.
            var argNode0 = new TokenNode();
            var argNode1 = new TokenNode();


            var narrowNode = new TokenNode();
            // The narrow node carries the IfDoToken for the body of the if.
            narrowNode.Token = IfDoToken.CreateDefault(narrowNode, info.ExternalAccessor, info.CurrentScreen);

            // The order is the same as IfElse without the container: body node first, then the two
            // argument slots.
            ifRootNode.AddChild(narrowNode);
            ifRootNode.AddChild(argNode0);
            ifRootNode.AddChild(argNode1);

            return ifRootNode;
        }

        /// <summary>
        /// Builds a leaf alarm-group variable node. Like the other variable builders, it passes the
        /// accessor first, then the node, then the current screen.
        /// </summary>
        private static TokenNode CreatAlarmGroupVariableToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            // There is no null check on info.CurrentScreen here. What happens with a null screen
            // depends on AlarmGroupVariableToken.CreateDefault.
            node.Token = AlarmGroupVariableToken.CreateDefault(info.ExternalAccessor, node, info.CurrentScreen);
            return node;
        }

        /// <summary>
        /// Builds a leaf alarm variable node with the same accessor, node and screen argument
        /// order.
        /// </summary>
        private static TokenNode CreatAlarmVariableToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = AlarmVariableToken.CreateDefault(info.ExternalAccessor, node, info.CurrentScreen);
            return node;
        }

        /// <summary>
        /// Builds a leaf data-logging variable node with the same argument order as the other
        /// variable builders.
        /// </summary>
        private static TokenNode CreatDataLoggingVariableToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = DataLoggingVariableToken.CreateDefault(info.ExternalAccessor, node, info.CurrentScreen);
            return node;
        }

        /// <summary>
        /// Alarmグループオペレータトークンを作成します
        /// </summary>
        /// <returns></returns>
        private static TokenNode CreateAlarmGroupOperatorToken(ITokenCreateInformation info)
        {
            // Builds a leaf node with no operand slots. The token is created with the accessor and
            // the current screen.
            var node = new TokenNode();
            node.Token = AlarmGroupOperatorToken.CreateDefault(info.ExternalAccessor, node, info.CurrentScreen);
            return node;
        }

        /// <summary>
        /// AlarmOccurrenceTriggerトークンを作成します
        /// </summary>
        /// <returns></returns>
        private static TokenNode CreateAlarmOccurrenceTriggerToken(ITokenCreateInformation info)
        {
            // Builds a leaf alarm-occurrence trigger node, with the same arguments as the alarm
            // group operator.
            var node = new TokenNode();
            node.Token = AlarmOccurrenceTriggerToken.CreateDefault(info.ExternalAccessor, node, info.CurrentScreen);
            return node;
        }

        /// <summary>
        /// The info argument is named arg here and is not read, so this builder works the same for
        /// any info.
        /// </summary>
        private static TokenNode CreateAlarmStatusChangeTriggerToken(ITokenCreateInformation arg)
        {
            TokenNode alarmStatusChangeTriggerRootNode = new TokenNode();
            alarmStatusChangeTriggerRootNode.Token = AlarmStatusChangeTriggerToken.CreateDefault(alarmStatusChangeTriggerRootNode);

            // This is the single empty child slot that every alarm status change trigger starts
            // with.
            TokenNode alarmStatusChangeTriggerNode1 = new TokenNode();

            alarmStatusChangeTriggerRootNode.AddChild(alarmStatusChangeTriggerNode1);

            return alarmStatusChangeTriggerRootNode;
        }

        /// <summary>
        /// Builds a leaf node. Only the node and the screen are passed, with no accessor.
        /// </summary>
        private static TokenNode CreateAlarmSummaryOperatorToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = AlarmSummaryOperatorToken.CreateDefault(node, info.CurrentScreen);
            return node;
        }

        /// <summary>
        /// The method group ArrayCopyOperatorToken.CreateDefault is passed as the Func that
        /// CreateOperatorToken calls with its new root node.
        /// </summary>
        private static TokenNode CreateArrayCopyOperatorToken(ITokenCreateInformation arg)
        {
            return CreateOperatorToken(ArrayCopyOperatorToken.CreateDefault);
        }

        /// <summary>
        /// The array set operator gets the same two-slot shape through the shared helper.
        /// </summary>
        private static TokenNode CreateArraySetOperatorToken(ITokenCreateInformation arg)
        {
            return CreateOperatorToken(ArraySetOperatorToken.CreateDefault);
        }

        /// <summary>
        /// Builds the array operator from its own root, not through CreateOperatorToken.
        /// </summary>
        private static TokenNode CreateArrayToken(ITokenCreateInformation info)
        {
            TokenNode arrayRootNode = new TokenNode();
            arrayRootNode.Token = ArrayOperatorToken.CreateDefault(arrayRootNode);

            TokenNode arrayIndexNode = new TokenNode();
            TokenNode arrayNode = new TokenNode();

            // The index slot is attached before the array slot, so consumers find the index first.
            arrayRootNode.AddChild(arrayIndexNode);
            arrayRootNode.AddChild(arrayNode);

            return arrayRootNode;
        }

        /// <summary>
        /// The assignment operator is built by the shared two-slot helper, which supplies its own
        /// root node to CreateDefault.
        /// </summary>
        private static TokenNode CreateAssignmentOperatorToken(ITokenCreateInformation arg)
        {
            return CreateOperatorToken(AssignmentOperatorToken.CreateDefault);
        }

        /// <summary>
        /// Beep takes no arguments, so the root is returned with no children.
        /// </summary>
        private static TokenNode CreateBeepOperatorToken(ITokenCreateInformation info)
        {
            TokenNode beepRootNode = new TokenNode();
            beepRootNode.Token = BeepOperatorToken.CreateDefault(beepRootNode);

            return beepRootNode;
        }


        /// <summary>
        /// This one builder serves all eleven typed operator and array-index entries registered in
        /// the constructor.
        /// </summary>
        private static TokenNode CreateBinaryOperatorToken(ITokenCreateInformation arg)
        {
            return CreateOperatorToken(BinaryOperatorToken.CreateDefault);
        }

        /// <summary>
        /// Builds the color blink operator with a root token and one empty argument slot.
        /// </summary>
        private static TokenNode CreateBlinkOperatorToken(ITokenCreateInformation info)
        {
            TokenNode blinkRootNode = new TokenNode();
            blinkRootNode.Token = BlinkOperatorToken.CreateDefault(blinkRootNode);

            TokenNode argRoot = new TokenNode();
            blinkRootNode.AddChild(argRoot);

            return blinkRootNode;
        }

        /// <summary>
        /// Builds a leaf node that uses the current screen but not the accessor.
        /// </summary>
        private static TokenNode CreateBlockTrendOperatorToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = BlockTrendOperatorToken.CreateDefault(node, info.CurrentScreen);
            return node;
        }

        /// <summary>
        /// The bool assignment keeps a single argument slot, unlike the two-operand assignment
        /// builders.
        /// </summary>
        private static TokenNode CreateboolOperatorToken(ITokenCreateInformation arg)
        {
            TokenNode boolRootNode = new TokenNode();
            boolRootNode.Token = BoolAssignmentOperatorToken.CreateDefault(boolRootNode);

            TokenNode argRoot = new TokenNode();
            boolRootNode.AddChild(argRoot);

            return boolRootNode;
        }

        /// <summary>
        /// Cancel blink mirrors the blink operator: a root token with one argument slot.
        /// </summary>
        private static TokenNode CreateCancelBlinkOperatorToken(ITokenCreateInformation info)
        {
            TokenNode cancelBlinkRootNode = new TokenNode();
            cancelBlinkRootNode.Token = CancelBlinkOperatorToken.CreateDefault(cancelBlinkRootNode);

            TokenNode argRoot = new TokenNode();
            cancelBlinkRootNode.AddChild(argRoot);

            return cancelBlinkRootNode;
        }

        /// <summary>
        /// Cancelオペレータトークンを作成します
        /// </summary>
        /// <returns></returns>
        private static TokenNode CreateCancelOperatorToken(ITokenCreateInformation info)
        {
            // The cancel operator is a leaf whose token is bound to its node.
            var node = new TokenNode();
            node.Token = CancelOperatorToken.CreateDefault(node);
            return node;
        }

        /// <summary>
        /// The cast has a single child slot for the expression being converted.
        /// </summary>
        private static TokenNode CreateCastExpressionToken(ITokenCreateInformation info)
        {
            TokenNode node = new TokenNode();
            node.Token = CastExpressionToken.CreateDefault(node);

            TokenNode childNode = new TokenNode();

            node.AddChild(childNode);
            return node;
        }

        /// <summary>
        /// Builds a leaf node with no arguments.
        /// </summary>
        private static TokenNode CreateClearOperationLogOperatorToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = ClearOperationLogOperatorToken.CreateDefault(node);
            return node;
        }

        /// <summary>
        /// The comparison operator uses the shared two-slot shape, which holds its left and right
        /// operands.
        /// </summary>
        private static TokenNode CreateComparisonOperatorToken(ITokenCreateInformation arg)
        {
            return CreateOperatorToken(ComparisonOperatorToken.CreateDefault);
        }

        /// <summary>
        /// The screen's first property object is handed to the token. First() throws
        /// InvalidOperationException when PropertyObjects is empty, and a null CurrentScreen throws
        /// before that.
        /// </summary>
        private static TokenNode CreateCompoundStatementsToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = CompoundStatementsToken.CreateDefault(info.ExternalAccessor, info.CurrentScreen.PropertyObjects.First(), node);
            return node;
        }

        /// <summary>
        /// The info argument is not read. The root always gets exactly three empty slots.
        /// </summary>
        private static TokenNode CreateConditionTriggerToken(ITokenCreateInformation arg)
        {
            TokenNode conditionTriggerRootNode = new TokenNode();
            conditionTriggerRootNode.Token = ConditionTriggerToken.CreateDefault(conditionTriggerRootNode);

            TokenNode conditionTriggerNode0 = new TokenNode();
            TokenNode conditionTriggerNode1 = new TokenNode();
            TokenNode conditionTriggerNode2 = new TokenNode();
            // The three slots are attached in order 0, 1, 2, and their positions may carry meaning
            // for whatever reads the trigger.
            conditionTriggerRootNode.AddChild(conditionTriggerNode0);
            conditionTriggerRootNode.AddChild(conditionTriggerNode1);
            conditionTriggerRootNode.AddChild(conditionTriggerNode2);

            return conditionTriggerRootNode;
        }

        /// <summary>
        /// This is the fallback builder Create uses for unregistered types. It ignores info and
        /// builds a leaf ConstantToken node.
        /// </summary>
        private static TokenNode CreateConstantToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = ConstantToken.CreateDefault(node);
            return node;
        }

        /// <summary>
        /// Builds a root with one empty slot. The local name indexNode suggests the slot takes an
        /// index expression.
        /// </summary>
        private static TokenNode CreateContentChangeOperatorToken(ITokenCreateInformation arg)
        {
            TokenNode rootNode = new TokenNode();
            rootNode.Token = ContentChangeOperatorToken.CreateDefault(rootNode);

            TokenNode indexNode = new TokenNode();
            rootNode.AddChild(indexNode);

            return rootNode;
        }

        /// <summary>
        /// Builds a leaf content status trigger from the node alone.
        /// </summary>
        private static TokenNode CreateContentStatusTriggerToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = ContentStatusTriggerToken.CreateDefault(node);
            return node;
        }

        /// <summary>
        /// This builder backs the DataDisplayOperator registration and passes the current screen to
        /// the token.
        /// </summary>
        private static TokenNode CreateDataDisplayInputModeChangeOperatorToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = DataDisplayInputModeChangeOperatorToken.CreateDefault(node, info.CurrentScreen);
            return node;
        }

        /// <summary>
        /// Builds a leaf data-logging operator with the accessor, the node and the screen.
        /// </summary>
        private static TokenNode CreateDataLoggingOperatorToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = DataLoggingOperatorToken.CreateDefault(info.ExternalAccessor, node, info.CurrentScreen);
            return node;
        }

        /// <summary>
        /// Debug print gets one argument slot for the value to print.
        /// </summary>
        private static TokenNode CreateDebugPrintOperatorToken(ITokenCreateInformation info)
        {
            TokenNode debugPrintRootNode = new TokenNode();
            debugPrintRootNode.Token = DebugPrintOperatorToken.CreateDefault(debugPrintRootNode);

            TokenNode debugPrintNode = new TokenNode();
            debugPrintRootNode.AddChild(debugPrintNode);

            return debugPrintRootNode;
        }

        /// <summary>
        /// Delay gets one argument slot, presumably for the duration expression.
        /// </summary>
        private static TokenNode CreateDelayOperatorToken(ITokenCreateInformation info)
        {
            TokenNode delayRootNode = new TokenNode();
            delayRootNode.Token = DelayOperatorToken.CreateDefault(delayRootNode);

            TokenNode delayArgRoot = new TokenNode();
            delayRootNode.AddChild(delayArgRoot);

            return delayRootNode;
        }

        /// <summary>
        /// Builds a leaf node with no argument slots.
        /// </summary>
        private static TokenNode CreateDriverTalvizaOperatorToken(ITokenCreateInformation info)
        {
            TokenNode ddcRootNode = new TokenNode();
            ddcRootNode.Token = DriverTalvizaOperatorToken.CreateDefault(ddcRootNode);

            return ddcRootNode;
        }

        /// <summary>
        /// Emptyトークンを作成します
        /// </summary>
        /// <returns></returns>
        private static TokenNode CreateEmptyToken(ITokenCreateInformation info)
        {
            // This builder is registered for ContainerToken, yet its root holds a
            // GlobalActionContainerToken with one empty child slot.
            TokenNode rootNode = new TokenNode();
            rootNode.Token = GlobalActionContainerToken.CreateDefault(rootNode);

            TokenNode treeNode = new TokenNode();
            rootNode.AddChild(treeNode);

            return rootNode;
        }

        /// <summary>
        /// Builds a leaf export-alarm-data node.
        /// </summary>
        private static TokenNode CreateExportAlarmDataOperatorToken(ITokenCreateInformation info)
        {
            TokenNode alarmLogRootNode = new TokenNode();
            alarmLogRootNode.Token = ExportAlarmDataOperatorToken.CreateDefault(alarmLogRootNode);

            return alarmLogRootNode;
        }

        /// <summary>
        /// This builder backs ExportDataLoggingOperator and passes the accessor and the screen.
        /// </summary>
        private static TokenNode CreateExportLogDataOperatorToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = ExportLogDataOperatorToken.CreateDefault(info.ExternalAccessor, node, info.CurrentScreen);
            return node;
        }

        /// <summary>
        /// Builds a leaf export-operation-log node.
        /// </summary>
        private static TokenNode CreateExportOperationLogOperatorToken(ITokenCreateInformation info)
        {
            TokenNode rootNode = new TokenNode();
            rootNode.Token = ExportOperationLogOperatorToken.CreateDefault(rootNode);

            return rootNode;
        }

        /// <summary>
        /// Builds a leaf node from the node alone.
        /// </summary>
        private static TokenNode CreateExternalDeviceLowSpaceTriggerToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = ExternalDeviceLowSpaceTriggerToken.CreateDefault(node);
            return node;
        }

        /// <summary>
        /// The argument order here is node first, then accessor, which is the reverse of the
        /// variable builders.
        /// </summary>
        private static TokenNode CreateExternalDeviceOperatorToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = ExternalDeviceOperatorToken.CreateDefault(node, info.ExternalAccessor);
            return node;
        }

        /// <summary>
        /// File management gets two empty argument slots, attached in declaration order.
        /// </summary>
        private static TokenNode CreateFileManagementOperatorToken(ITokenCreateInformation info)
        {
            TokenNode rootNode = new TokenNode();
            rootNode.Token = FileManagementOperatorToken.CreateDefault(rootNode);

            TokenNode nodeArg = new TokenNode();
            TokenNode nodeArg1 = new TokenNode();

            rootNode.AddChild(nodeArg);
            rootNode.AddChild(nodeArg1);

            return rootNode;
        }

        /// <summary>
        /// This shared gesture builder receives the concrete trigger type and hands it to the base
        /// token's CreateDefault, so one layout serves all three gesture kinds.
        /// </summary>
        private static TokenNode CreateGestureTriggerToken(ITokenCreateInformation info, TokenTypes type)
        {
            TokenNode gestureTriggerRootNode = new TokenNode();
            gestureTriggerRootNode.Token = GestureTriggerTokenBase.CreateDefault(gestureTriggerRootNode, type);

            TokenNode gestureTriggerNode = new TokenNode();

            // Every gesture trigger gets exactly one empty child slot.
            gestureTriggerRootNode.AddChild(gestureTriggerNode);

            return gestureTriggerRootNode;
        }

        /// <summary>
        /// Plain gesture triggers pass GestureTrigger into the shared overload.
        /// </summary>
        private static TokenNode CreateGestureTriggerToken(ITokenCreateInformation info)
        {
            return CreateGestureTriggerToken(info, TokenTypes.GestureTrigger);
        }

        /// <summary>
        /// Builds a global action leaf. The current screen is not used.
        /// </summary>
        private static TokenNode CreateGlobalActionToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = GlobalActionToken.CreateDefault(info.ExternalAccessor, node);
            return node;
        }

        /// <summary>
        /// Hover gestures pass HoverGestureTrigger into the shared overload.
        /// </summary>
        private static TokenNode CreateHoverGestureTriggerToken(ITokenCreateInformation info)
        {
            return CreateGestureTriggerToken(info, TokenTypes.HoverGestureTrigger);
        }

        /// <summary>
        /// Builds a leaf inactivity trigger.
        /// </summary>
        private static TokenNode CreateInactivityTriggerToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = InactivityTriggerToken.CreateDefault(node);
            return node;
        }

        /// <summary>
        /// Builds a leaf node with no operand slots, even though the type is named as an operator.
        /// </summary>
        private static TokenNode CreateInitializeVariableOperatorToken(ITokenCreateInformation arg)
        {
            var node = new TokenNode();
            node.Token = InitializeVariableOperatorToken.CreateDefault(node);
            return node;
        }

        /// <summary>
        /// As with the external device operator, the node comes before the accessor in this call.
        /// </summary>
        private static TokenNode CreateInternalStorageOperatorToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = InternalStorageOperatorToken.CreateDefault(node, info.ExternalAccessor);
            return node;
        }

        /// <summary>
        /// Builds a leaf keypad trigger.
        /// </summary>
        private static TokenNode CreateKeypadTriggerToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = KeypadTriggerToken.CreateDefault(node);
            return node;
        }

        /// <summary>
        /// Language change gets one slot. The local name indexNode suggests it holds the language
        /// index.
        /// </summary>
        private static TokenNode CreateLanguageChangeOperatorToken(ITokenCreateInformation info)
        {
            TokenNode rootNode = new TokenNode();
            rootNode.Token = LanguageChangeOperatorToken.CreateDefault(rootNode);

            TokenNode indexNode = new TokenNode();
            rootNode.AddChild(indexNode);

            return rootNode;
        }

        /// <summary>
        /// Builds a leaf launch-application node with no argument slots.
        /// </summary>
        private static TokenNode CreateLaunchApplicationOperatorToken(ITokenCreateInformation info)
        {
            TokenNode launchApplicationRootNode = new TokenNode();
            launchApplicationRootNode.Token = LaunchApplicationOperatorToken.CreateDefault(launchApplicationRootNode);

            return launchApplicationRootNode;
        }

        /// <summary>
        /// Builds a leaf control-panel node.
        /// </summary>
        private static TokenNode CreateLaunchControlPanelOperatorToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = LaunchControlPanelOperatorToken.CreateDefault(node);
            return node;
        }

        /// <summary>
        /// LogCustomMessageオペレータトークンを作成します。
        /// </summary>
        /// <returns></returns>
        private static TokenNode CreateLogCustomMessageOperatorToken(ITokenCreateInformation info)
        {
            // The root gets one slot, named for the message argument.
            TokenNode configRootNode = new TokenNode();
            configRootNode.Token = LogCustomMessageOperatorToken.CreateDefault(configRootNode);

            TokenNode messageArgRoot = new TokenNode();
            configRootNode.AddChild(messageArgRoot);

            return configRootNode;
        }

        /// <summary>
        /// The logical condition operator uses the shared two-operand shape.
        /// </summary>
        private static TokenNode CreateLogicalConditionOperatorToken(ITokenCreateInformation arg)
        {
            return CreateOperatorToken(LogicalConditionOperatorToken.CreateDefault);
        }

        /// <summary>
        /// The internal low-space trigger passes the node first, then the accessor.
        /// </summary>
        private static TokenNode CreateLowSpaceInternalTrigger(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = LowSpaceInternalTriggerToken.CreateDefault(node, info.ExternalAccessor);
            return node;
        }

        /// <summary>
        /// コンテナに作成します
        /// </summary>
        /// <param name="info"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private static TokenNode CreateMathExpressionDoubleToken(ITokenCreateInformation info, TokenTypes type)
        {
            // Both the single and double math builders call the same
            // MathExpressionToken.CreateDefault with the requested type. They differ only in the
            // number of operand slots: two here.
            TokenNode rootNode = new TokenNode();
            rootNode.Token = MathExpressionToken.CreateDefault(rootNode, type);
            var node0 = new TokenNode();
            var node1 = new TokenNode();

            // The first operand slot is added before the second. For two-argument functions such
            // as Atan2, that order sets which operand is which.
            rootNode.AddChild(node0);
            rootNode.AddChild(node1);

            return rootNode;
        }

        private static TokenNode CreateMathExpressionSingleToken(ITokenCreateInformation info, TokenTypes type)
        {
            // The single-operand variant adds exactly one child. For example, Sqrt produces a root
            // plus one slot.
            TokenNode rootNode = new TokenNode();
            rootNode.Token = MathExpressionToken.CreateDefault(rootNode, type);
            var node = new TokenNode();
            rootNode.AddChild(node);

            return rootNode;
        }

        /// <summary>
        /// Builds a leaf node. The type decides which kind of named constant the token represents.
        /// </summary>
        private static TokenNode CreateNamedConstantToken(ITokenCreateInformation info, TokenTypes type)
        {
            var node = new TokenNode();
            node.Token = NamedConstantToken.CreateDefault(node, type);
            return node;
        }

        /// <summary>
        /// Next and Previous both end up here, so the two types get identical default fragments
        /// from this factory.
        /// </summary>
        private static TokenNode CreateNextPreviousOperatorToken(ITokenCreateInformation arg)
        {
            return CreateOperatorToken(NextPreviousOperatorToken.CreateDefault);
        }

        /// <summary>
        /// Not is built by hand with one operand slot, where the other logical operator gets two.
        /// </summary>
        private static TokenNode CreateNotOepratorToken(ITokenCreateInformation arg)
        {
            var rootNode = new TokenNode();
            rootNode.Token = NotOperatorToken.CreateDefault(rootNode);

            var node = new TokenNode();
            rootNode.AddChild(node);

            return rootNode;
        }

        /// <summary>
        /// Builds a leaf object-variable-change trigger.
        /// </summary>
        private static TokenNode CreateObjectVariableChangeTriggerToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = ObjectVariableChangeTriggerToken.CreateDefault(node);
            return node;
        }

        /// <summary>
        /// Like CompoundStatements, this builder requires a non-null current screen with at least
        /// one property object.
        /// </summary>
        private static TokenNode CreateOneLineFreehandToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = OneLineFreehandToken.CreateDefault(info.ExternalAccessor, info.CurrentScreen.PropertyObjects.First(), node);
            return node;
        }

        private static TokenNode CreateOperationResultToken(ITokenCreateInformation info)
        {
            // The operation result has two empty argument slots.
            TokenNode rootNode = new TokenNode();
            rootNode.Token = OperationResultToken.CreateDefault(rootNode);

            TokenNode argRoot0 = new TokenNode();
            TokenNode argRoot1 = new TokenNode();
            rootNode.AddChild(argRoot0);
            rootNode.AddChild(argRoot1);

            return rootNode;
        }

        /// <summary>
        /// 引数を２つ持つオペレータを作成します
        /// </summary>
        /// <param name="createDefault"></param>
        /// <returns></returns>
        private static TokenNode CreateOperatorToken(Func<TokenNode, IToken> createDefault)
        {
            // The root node is created first and passed into createDefault, so each token is built
            // already bound to the node that holds it.
            var rootNode = new TokenNode();
            rootNode.Token = createDefault(rootNode);

            // Exactly two empty operand slots are added, in order. Every operator routed through
            // this helper shares that layout.
            var node0 = new TokenNode();
            var node1 = new TokenNode();
            rootNode.AddChild(node0);
            rootNode.AddChild(node1);

            return rootNode;
        }

        /// <summary>
        /// Builds a leaf periodic trigger.
        /// </summary>
        private static TokenNode CreatePeriodicTriggerToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = PeriodicTriggerToken.CreateDefault(node);
            return node;
        }

        /// <summary>
        /// Builds a leaf physical key trigger.
        /// </summary>
        private static TokenNode CreatePhysicalKeyTriggerToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = PhysicalKeyTriggerToken.CreateDefault(node);
            return node;
        }

        /// <summary>
        /// Builds a leaf LED operator with no argument slots.
        /// </summary>
        private static TokenNode CreatePhysicalLEDOperatorToken(ITokenCreateInformation info)
        {
            TokenNode rootNode = new TokenNode();
            rootNode.Token = PhysicalLEDOperatorToken.CreateDefault(rootNode);

            return rootNode;
        }

        /// <summary>
        /// Builds a leaf node that uses the current screen.
        /// </summary>
        private static TokenNode CreatePictureDisplayChangeOperatorToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = PictureDisplayChangeOperatorToken.CreateDefault(node, info.CurrentScreen);
            return node;
        }

        /// <summary>
        /// Builds a leaf recipe operator. The info argument is not read.
        /// </summary>
        private static TokenNode CreateRecipeOperatorToken(ITokenCreateInformation arg)
        {
            var node = new TokenNode();
            node.Token = RecipeOperatorToken.CreateDefault(node);
            return node;
        }

        /// <summary>
        /// Builds the trigger with one empty slot.
        /// </summary>
        private static TokenNode CreateResultOperationTriggerToken(ITokenCreateInformation arg)
        {
            TokenNode resultOperationTriggerRootNode = new TokenNode();
            resultOperationTriggerRootNode.Token = ResultOperationTriggerToken.CreateDefault(resultOperationTriggerRootNode);

            TokenNode resultOperationTriggerNode0 = new TokenNode();
            resultOperationTriggerRootNode.AddChild(resultOperationTriggerNode0);

            return resultOperationTriggerRootNode;
        }

        /// <summary>
        /// Right gestures pass RightGestureTrigger into the shared overload.
        /// </summary>
        private static TokenNode CreateRightGestureTriggerToken(ITokenCreateInformation info)
        {
            return CreateGestureTriggerToken(info, TokenTypes.RightGestureTrigger);
        }

        /// <summary>
        /// Builds a leaf trigger. The info argument is not read.
        /// </summary>
        private static TokenNode CreateRuntimeApplicationTriggerToken(ITokenCreateInformation arg)
        {
            TokenNode runtimeApplicationTriggerRootNode = new TokenNode();
            runtimeApplicationTriggerRootNode.Token = RuntimeApplicationTriggerToken.CreateDefault(runtimeApplicationTriggerRootNode);

            return runtimeApplicationTriggerRootNode;
        }

        /// <summary>
        /// This builder is registered for RuntimeApplicationOperator and creates a leaf node.
        /// </summary>
        private static TokenNode CreateRuntimeOperatorToken(ITokenCreateInformation info)
        {
            TokenNode runtimeCaptureRootNode = new TokenNode();
            runtimeCaptureRootNode.Token = RuntimeApplicationOperatorToken.CreateDefault(runtimeCaptureRootNode);
            return runtimeCaptureRootNode;
        }

        /// <summary>
        /// Each schedule builder creates a leaf root holding only its trigger token.
        /// </summary>
        private static TokenNode CreateScheduleDailyTriggerToken(ITokenCreateInformation info)
        {
            TokenNode scheduleDailyTriggerRootNode = new TokenNode();
            scheduleDailyTriggerRootNode.Token = ScheduleDailyTriggerToken.CreateDefault(scheduleDailyTriggerRootNode);

            return scheduleDailyTriggerRootNode;
        }

        /// <summary>
        /// Builds the hourly schedule trigger as a leaf; the local variable name refers to daily
        /// but the token is ScheduleHourlyTriggerToken.
        /// </summary>
        private static TokenNode CreateScheduleHourlyTriggerToken(ITokenCreateInformation info)
        {
            TokenNode scheduleDailyTriggerRootNode = new TokenNode();
            scheduleDailyTriggerRootNode.Token = ScheduleHourlyTriggerToken.CreateDefault(scheduleDailyTriggerRootNode);

            return scheduleDailyTriggerRootNode;
        }

        /// <summary>
        /// Builds a leaf monthly schedule trigger.
        /// </summary>
        private static TokenNode CreateScheduleMonthlyTriggerToken(ITokenCreateInformation info)
        {
            TokenNode scheduleMonthlyTriggerRootNode = new TokenNode();
            scheduleMonthlyTriggerRootNode.Token = ScheduleMonthlyTriggerToken.CreateDefault(scheduleMonthlyTriggerRootNode);

            return scheduleMonthlyTriggerRootNode;
        }

        /// <summary>
        /// Builds a leaf weekly schedule trigger.
        /// </summary>
        private static TokenNode CreateScheduleWeeklyTriggerToken(ITokenCreateInformation info)
        {
            TokenNode scheduleWeeklyTriggerRootNode = new TokenNode();
            scheduleWeeklyTriggerRootNode.Token = ScheduleWeeklyTriggerToken.CreateDefault(scheduleWeeklyTriggerRootNode);

            return scheduleWeeklyTriggerRootNode;
        }

        /// <summary>
        /// Builds a leaf yearly schedule trigger.
        /// </summary>
        private static TokenNode CreateScheduleYearlyTriggerToken(ITokenCreateInformation info)
        {
            TokenNode scheduleYearlyTriggerRootNode = new TokenNode();
            scheduleYearlyTriggerRootNode.Token = ScheduleYearlyTriggerToken.CreateDefault(scheduleYearlyTriggerRootNode);

            return scheduleYearlyTriggerRootNode;
        }

        private static TokenNode CreateScreenChangeOperatorToken(ITokenCreateInformation info)
        {
            // Screen change gets one slot. The local name indexNode suggests it holds the target
            // screen index.
            TokenNode rootNode = new TokenNode();
            rootNode.Token = ScreenChangeOperatorToken.CreateDefault(rootNode);

            TokenNode indexNode = new TokenNode();
            rootNode.AddChild(indexNode);

            return rootNode;
        }

        /// <summary>
        /// Builds a leaf screen-object variable with the accessor, node and screen argument order.
        /// </summary>
        private static TokenNode CreateScreenObjectVariableToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = ScreenObjectVariableToken.CreateDefault(info.ExternalAccessor, node, info.CurrentScreen);
            return node;
        }

        /// <summary>
        /// Builds a leaf screen status trigger.
        /// </summary>
        private static TokenNode CreateScreenStatusTriggerToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = ScreenStatusTriggerToken.CreateDefault(node);
            return node;
        }

        /// <summary>
        /// Builds a leaf security operator.
        /// </summary>
        private static TokenNode CreateSecurityOperatorToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = SecurityOperatorToken.CreateDefault(node);
            return node;
        }

        private static TokenNode CreateSelfDownloadToken(ITokenCreateInformation info)
        {
            // Self download gets four ordered slots, named for the PC name, two object names and a
            // property value.
            TokenNode rootNode = new TokenNode();
            rootNode.Token = SelfDownloadToken.CreateDefault(rootNode);

            TokenNode pcName = new TokenNode();
            TokenNode objectName0 = new TokenNode();
            TokenNode objectName1 = new TokenNode();
            TokenNode objectPropertyValue = new TokenNode();

            // The additions follow the order the locals are declared in, so anything that reads
            // this fragment by position relies on it.
            rootNode.AddChild(pcName);
            rootNode.AddChild(objectName0);
            rootNode.AddChild(objectName1);
            rootNode.AddChild(objectPropertyValue);

            return rootNode;
        }

        /// <summary>
        /// Builds a leaf node that uses the current screen.
        /// </summary>
        private static TokenNode CreateSlideFrameChangeOperatorToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = SlideFrameChangeOperatorToken.CreateDefault(node, info.CurrentScreen);
            return node;
        }

        /// <summary>
        /// Unlike the bool assignment, string assignment uses the shared two-operand shape.
        /// </summary>
        private static TokenNode CreateStringOperatorToken(ITokenCreateInformation arg)
        {
            return CreateOperatorToken(StringAssignmentOperatorToken.CreateDefault);
        }

        /// <summary>
        /// Builds a leaf configuration variable with the accessor, node and screen.
        /// </summary>
        private static TokenNode CreateTargetConfigurationsVariableToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = TargetConfigurationsVariableToken.CreateDefault(info.ExternalAccessor, node, info.CurrentScreen);
            return node;
        }

        /// <summary>
        /// The toggle operator gets two operand slots through the shared helper.
        /// </summary>
        private static TokenNode CreateToggleOperatorToken(ITokenCreateInformation arg)
        {
            return CreateOperatorToken(ToggleOperatorToken.CreateDefault);
        }

        /// <summary>
        /// Builds a leaf trend graph operator that receives the current screen.
        /// </summary>
        private static TokenNode CreateTrendGraphOperatorToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = TrendGraphOperatorToken.CreateDefault(node, info.CurrentScreen);
            return node;
        }

        /// <summary>
        /// Builds a leaf user-input trigger.
        /// </summary>
        private static TokenNode CreateUserInputTriggerToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = UserInputTriggerToken.CreateDefault(node);
            return node;
        }

        /// <summary>
        /// The trigger gets one empty slot.
        /// </summary>
        private static TokenNode CreateValueChangeTriggerToken(ITokenCreateInformation arg)
        {
            TokenNode valueChangeTriggerRootNode = new TokenNode();
            valueChangeTriggerRootNode.Token = ValueChangeTriggerToken.CreateDefault(valueChangeTriggerRootNode);
            TokenNode valueChangeTriggerNode0 = new TokenNode();

            valueChangeTriggerRootNode.AddChild(valueChangeTriggerNode0);

            return valueChangeTriggerRootNode;
        }

        /// <summary>
        /// The root gets one child slot, created after the token is bound to the root.
        /// </summary>
        private static TokenNode CreateVariableUserInputChangeTriggerToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = VariableUserInputChangeTriggerToken.CreateDefault(node);

            var childNode = new TokenNode();
            node.AddChild(childNode);

            return node;
        }

        /// <summary>
        /// Reads the first property object of the current screen, so it shares the non-empty
        /// PropertyObjects requirement of the compound and freehand builders. The argument order is
        /// node, property object, accessor.
        /// </summary>
        private static TokenNode CreateVariableVariableChangeTriggerToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = VariableVariableChangeTriggerToken.CreateDefault(node, info.CurrentScreen.PropertyObjects.First(), info.ExternalAccessor);
            return node;
        }

        /// <summary>
        /// Builds a leaf variable reference with the accessor, node and screen.
        /// </summary>
        private static TokenNode CreateVariableVariableToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = VariableVariableToken.CreateDefault(info.ExternalAccessor, node, info.CurrentScreen);
            return node;
        }

        /// <summary>
        /// Builds a leaf web browser operator that receives the current screen.
        /// </summary>
        private static TokenNode CreateWebBrowserOperatorToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = WebBrowserOperatorToken.CreateDefault(node, info.CurrentScreen);
            return node;
        }

        /// <summary>
        /// Builds a leaf operation-log variable with the accessor, node and screen.
        /// </summary>
        private static TokenNode CreatOperationLogVariableToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = OperationLogVariableToken.CreateDefault(info.ExternalAccessor, node, info.CurrentScreen);
            return node;
        }

        /// <summary>
        /// Builds a leaf recipe-control variable with the accessor, node and screen.
        /// </summary>
        private static TokenNode CreatRecipeControlVariableToken(ITokenCreateInformation info)
        {
            var node = new TokenNode();
            node.Token = RecipeControlVariableToken.CreateDefault(info.ExternalAccessor, node, info.CurrentScreen);
            return node;
        }

        /// <summary>
        /// RecipeVariableトークンを作成します
        /// </summary>
        /// <returns></returns>
        private static TokenNode CreatRecipeVariableToken(ITokenCreateInformation info)
        {
            // Builds a leaf recipe variable node that takes the accessor, the node and the screen,
            // in the same order as the other variable builders.
            var node = new TokenNode();
            node.Token = RecipeVariableToken.CreateDefault(info.ExternalAccessor, node, info.CurrentScreen);
            return node;
        }
    }
}
