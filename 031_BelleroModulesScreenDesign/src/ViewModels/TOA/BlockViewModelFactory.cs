/*
 * Turns domain tokens of a block-based script into block view models, which are themselves
 * returned as IToken. A static constructor fills one private table that maps each TokenTypes value
 * to a small factory delegate, and Create looks up the incoming token's Type in that table and
 * invokes the matching delegate. Each delegate casts the token with as to the token class its view
 * model expects and passes it to that view model's constructor. Any token type with no entry falls
 * through to a constant block view model. The table is written only during static construction, so
 * every later call reads the same fixed mapping.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>
    /// Holds no state apart from the lookup table, and each Create call constructs a new view
    /// model, so a caller gets a fresh wrapper for every token it passes in rather than a cached or
    /// shared instance.
    /// </summary>
    public static class BlockViewModelFactory
    {
        #region Static Fields

        /// <summary>
        /// Keyed by token type, with one delegate per key. Several keys may share the same
        /// delegate, as the eleven arithmetic, bitwise and shift operator types all do with
        /// CreateBinaryOperatorBlockViewModel, but a key can be registered only once. The field is
        /// not readonly, yet only the static constructor writes to it, so the mapping does not
        /// change after the class is initialized.
        /// </summary>
        private static IDictionary<TokenTypes, Func<IToken, IToken>> createViewModelFuncDictionary = new Dictionary<TokenTypes, Func<IToken, IToken>>();

        #endregion

        #region Constructors

        /// <summary>
        /// Runs once, before the first use of the class. Dictionary.Add throws ArgumentException
        /// for a key that is already present, so registering the same TokenTypes value twice makes
        /// this constructor fail, and the type initialization error then surfaces on every later
        /// access to the factory. The entries are grouped by kind only for reading; lookups do not
        /// depend on the order of these calls.
        /// </summary>
        static BlockViewModelFactory()
        {
            // Conditional blocks: each of the four if forms has its own view model and its own
            // token class.
            createViewModelFuncDictionary.Add(TokenTypes.If, CreateIfBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.IfElse, CreateIfElseBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.IfElseStatements, CreateIfElseStatementsBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.IfDo, CreateIfDoBlockViewModel);

            // Assignment, array copy, array set and toggle are cast only to the base
            // OperatorToken, so any OperatorToken subclass tagged with one of these types is
            // accepted. Content change is the exception in this group and needs a
            // ContentChangeOperatorToken, otherwise its view model receives null.
            createViewModelFuncDictionary.Add(TokenTypes.AssignmentOperator, CreateAssignmentOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ArrayCopyOperator, CreateArrayCopyOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ArraySetOperator, CreateArraySetOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ToggleOperator, CreateToggleOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ContentChangeOperator, CreateContentChangeOperatorBlockViewModel);

            // Variable-reference blocks, each source kind with its own factory and dedicated token
            // class.
            createViewModelFuncDictionary.Add(TokenTypes.ScreenObjectVariable, CreateScreenObjectVariableBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.AlarmGroupVariable, CreateAlarmGroupVariableBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.AlarmVariable, CreateAlarmVariableBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.RecipeControlVariable, CreateRecipeControlVariableBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.RecipeVariable, CreateRecipeVariableBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.OperationLogVariable, CreateOperationLogVariableBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.DataLoggingVariable, CreateDataLoggingVariableBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.TargetConfigurationsVariable, CreateTargetConfigurationsVariableBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.VariableVariable, CreateVariableVariableBlockViewModel);

            // Global action and trigger blocks. The five schedule triggers, from yearly down to
            // hourly, each get a dedicated view model and token class rather than one shared view
            // model.
            createViewModelFuncDictionary.Add(TokenTypes.GlobalAction, CreateGlobalActionBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ContentStatusTrigger, CreateContentStatusTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ObjectVariableChangeTrigger, CreateObjectVariableChangeTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.VariableVariableChangeTrigger, CreateVariableVariableChangeTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.VariableUserInputChangeTrigger, CreateVariableUserInputChangeTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.UserInputTrigger, CreateUserInputTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.KeypadTrigger, CreateKeypadTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.GestureTrigger, CreateGestureTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.RightGestureTrigger, CreateRightGestureTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.HoverGestureTrigger, CreateHoverGestureTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.PeriodicTrigger, CreatePeriodicTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ValueChangeTrigger, CreateValueChangeTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ConditionTrigger, CreateConditionTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ResultOperationTrigger, CreateResultOperationTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.RuntimeApplicationTrigger, CreateRuntimeApplicationTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ScreenStatusTrigger, CreateScreenStatusTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.AlarmOccurrenceTrigger, CreateAlarmOccurrenceTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.InactivityTrigger, CreateInactivityTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.AlarmStatusChangeTrigger, CreateAlarmStatusChangeTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ExternalDeviceLowSpaceTrigger, CreateExternalDeviceLowSpaceTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.LowSpaceInternalTrigger, CreateLowSpaceInternalTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ScheduleYearlyTrigger, CreateScheduleYearlyTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ScheduleMonthlyTrigger, CreateScheduleMonthlyTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ScheduleWeeklyTrigger, CreateScheduleWeeklyTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ScheduleDailyTrigger, CreateScheduleDailyTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ScheduleHourlyTrigger, CreateScheduleHourlyTriggerBlockViewModel);

            // All eleven arithmetic, bitwise and shift operator types share one factory and one
            // view model class. Whatever distinguishes, for example, Add from Xor in the built
            // view model must therefore come from the token instance passed in, not from the
            // choice made here.
            createViewModelFuncDictionary.Add(TokenTypes.AddOperator, CreateBinaryOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.SubOperator, CreateBinaryOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.MulOperator, CreateBinaryOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.DivOperator, CreateBinaryOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ModOperator, CreateBinaryOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.OrOperator, CreateBinaryOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.AndOperator, CreateBinaryOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.XorOperator, CreateBinaryOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.LeftShiftOperator, CreateBinaryOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.RightShiftOperator, CreateBinaryOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.UnsignedRightShiftOperator, CreateBinaryOperatorBlockViewModel);
            // Comparison, logical condition and not are kept out of the binary group and are cast
            // to their own token classes.
            createViewModelFuncDictionary.Add(TokenTypes.ComparisonOperator, CreateComparisonOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.LogicalConditionOperator, CreateLogicalConditionOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.NotOperator, CreateNotOperatorBlockViewModel);

            // Action operators that each map to one view model and one dedicated token class.
            createViewModelFuncDictionary.Add(TokenTypes.InitializeVariableOperator, CreateInitializeVariableOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.RecipeOperator, CreateRecipeOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ScreenChangeOperator, CreateScreenChangeOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.TrendGraphOperator, CreateTrendGraphOperatorBlockViewModel);
            // The factory method name is used as it stands; it builds a
            // BlockTrendOperatorBlockViewModel from a BlockTrendOperatorToken.
            createViewModelFuncDictionary.Add(TokenTypes.BlockTrendOperator, CreateBlockTrendOperatiorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.DataLoggingOperator, CreateDataLoggingOperatorBlockViewModel);
            // ExportDataLoggingOperator tokens become ExportLogDataOperatorBlockViewModel
            // instances cast from ExportLogDataOperatorToken. The type name and class names differ
            // here, so follow the delegate rather than the names when changing this pairing.
            createViewModelFuncDictionary.Add(TokenTypes.ExportDataLoggingOperator, CreateExportLogDataOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ExternalDeviceOperator, CreateExternalDeviceOperatorBlockViewModel);
            // Next and previous share one view model and, like the assignment group, accept any
            // OperatorToken. The direction can only be told apart through the token itself.
            createViewModelFuncDictionary.Add(TokenTypes.NextOperator, CreateNextPreviousOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.PreviousOperator, CreateNextPreviousOperatorBlockViewModel);

            createViewModelFuncDictionary.Add(TokenTypes.GlobalActionContainer, CreateGlobalActionContainerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.CompoundStatements, CreateCompoundStatementsBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.OneLineFreehand, CreateOneLineFreehandBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.BeepOperator, CreateBeepOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.RuntimeApplicationOperator, CreateRuntimeApplicationOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.AlarmGroupOperator, CreateAlarmGroupOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.AlarmSummaryOperator, CreateAlarmSummaryOperatorBlockViewModel);
            // ColorBlinkOperator is served by the plain blink factory and must arrive as a
            // BlinkOperatorToken.
            createViewModelFuncDictionary.Add(TokenTypes.ColorBlinkOperator, CreateBlinkOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.CancelBlinkOperator, CreateCancelBlinkOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.BoolAssignmentOperator, CreateBoolAssignmentOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.StringAssignmentOperator, CreateStringAssignmentOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.DelayOperator, CreateDelayOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.DriverTalvizaOperator, CreateDriverTalvizaOperatorBlockViewModel);
            // Several entries from here on use factories whose names differ from their token
            // types: picture display, slide frame, data display input mode, launch application for
            // PCApplicationOperator, and the file management operator for FileManagement.
            createViewModelFuncDictionary.Add(TokenTypes.ChangePictureDisplayOperator, CreatePictureDisplayChangeOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ChangeSlideFrameOperator, CreateSlideFrameChangeOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.DataDisplayOperator, CreateDataDisplayInputModeChangeOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.LaunchControlPanelOperator, CreateLaunchControlPanelOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.PCApplicationOperator, CreateLaunchApplicationOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.FileManagement, CreateFileManagementOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ExportAlarmDataOperator, CreateExportAlarmDataOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.InternalStorageOperator, CreateInternalStorageOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ArrayOperator, CreateArrayOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.SecurityOperator, CreateSecurityOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ExportOperationLogOperator, CreateExportOperationLogOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.LogCustomMessageOperator, CreateLogCustomMessageOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ClearOperationLogOperator, CreateClearOperationLogOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.LanguageChangeOperator, CreateLanguageChangeOperatorBlockViewModel);
            // The WebBrowser type is handled by the web browser operator factory and its
            // WebBrowserOperatorToken.
            createViewModelFuncDictionary.Add(TokenTypes.WebBrowser, CreateWebBrowserOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.DebugPrintOperator, CreateDebugPrintOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.CancelOperator, CreateCancelOperatorBlockViewModel);
            // Named constants: besides NamedConstant itself, PI, Napier_S_Constant, Random,
            // FromData and ToData are all routed to the same factory. Each must therefore arrive
            // as a NamedConstantToken, or the cast yields null.
            createViewModelFuncDictionary.Add(TokenTypes.NamedConstant, CreateNamedConstantBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.PI, CreateNamedConstantBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.OperationResult, CreateOperationResultBlockViewModel);
            // Math functions share one factory regardless of how many operands the function takes.
            // Atan2, IEEEremainder, Max, Min and Pow go through the same
            // MathExpressionBlockViewModel constructor as Abs or Sqrt.
            createViewModelFuncDictionary.Add(TokenTypes.Abs, CreateMathExpressionBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.Acos, CreateMathExpressionBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.Asin, CreateMathExpressionBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.Atan, CreateMathExpressionBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.Atan2, CreateMathExpressionBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.Ceil, CreateMathExpressionBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.Cos, CreateMathExpressionBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.Exp, CreateMathExpressionBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.Floor, CreateMathExpressionBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.IEEEremainder, CreateMathExpressionBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.Log, CreateMathExpressionBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.Max, CreateMathExpressionBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.Min, CreateMathExpressionBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.Pow, CreateMathExpressionBlockViewModel);
            // These four entries sit among the math functions but are registered with the
            // named-constant factory, not the math-expression one. Only the delegate decides the
            // behaviour, so their position in this list has no effect.
            createViewModelFuncDictionary.Add(TokenTypes.Napier_S_Constant, CreateNamedConstantBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.Random, CreateNamedConstantBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.FromData, CreateNamedConstantBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.ToData, CreateNamedConstantBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.Rint, CreateMathExpressionBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.Round, CreateMathExpressionBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.Sin, CreateMathExpressionBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.Sqrt, CreateMathExpressionBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.Tan, CreateMathExpressionBlockViewModel);

            // Physical key, physical LED, self download and cast entries. Cast tokens become a
            // CastExpressionBlockViewModel built from a CastExpressionToken.
            createViewModelFuncDictionary.Add(TokenTypes.PhysicalKeyTrigger, CreatePhysicalKeyTriggerBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.PhysicalLedOperator, CreatePhysicalLEDOperatorBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.SelfDownload, CreateSelfDownloadBlockViewModel);
            createViewModelFuncDictionary.Add(TokenTypes.Cast, CreateCastExpressionBlockViewModel);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Maps a domain token to its view model. The token must not be null, because its Type is
        /// read first and a null token throws NullReferenceException there. Example: a token whose
        /// Type is TokenTypes.SubOperator finds CreateBinaryOperatorBlockViewModel, is cast to
        /// OperatorToken, and comes back wrapped in a new BinaryOperatorBlockViewModel.
        /// </summary>
        public static IToken Create(IToken token)
        {
            // TryGetValue avoids the KeyNotFoundException that the indexer would raise for an
            // unregistered type, and that is what lets the fallback below take over.
            if (createViewModelFuncDictionary.TryGetValue(token.Type, out Func<IToken, IToken> createVmFunc))
            {
                // The delegate's cast uses as, so a token object whose class does not match the
                // one the delegate expects reaches the view model constructor as null; no cast
                // exception is raised at this point.
                return createVmFunc(token);
            }

            // Constants have no registration in the table and reach their view model only through
            // this fallback, as does any other type without an entry. A token that lands here but
            // is not a ConstantToken reaches ConstantBlockViewModel as null.
            return CreateConstantBlockViewModel(token);
        }

        /// <summary>
        /// Each factory below has the Func&lt;IToken, IToken&gt; shape so it can be stored in the
        /// table. It performs a single as cast to the token class named in it and constructs one
        /// view model, with no checks of its own.
        /// </summary>
        private static IToken CreateAlarmGroupOperatorBlockViewModel(IToken token) => new AlarmGroupOperatorBlockViewModel(token as AlarmGroupOperatorToken);
        private static IToken CreateAlarmGroupVariableBlockViewModel(IToken token) => new AlarmGroupVariableBlockViewModel(token as AlarmGroupVariableToken);
        private static IToken CreateAlarmOccurrenceTriggerBlockViewModel(IToken token) => new AlarmOccurrenceTriggerBlockViewModel(token as AlarmOccurrenceTriggerToken);
        private static IToken CreateAlarmStatusChangeTriggerBlockViewModel(IToken token) => new AlarmStatusChangeTriggerBlockViewModel(token as AlarmStatusChangeTriggerToken);
        private static IToken CreateAlarmSummaryOperatorBlockViewModel(IToken token) => new AlarmSummaryOperatorBlockViewModel(token as AlarmSummaryOperatorToken);
        private static IToken CreateAlarmVariableBlockViewModel(IToken token) => new AlarmVariableBlockViewModel(token as AlarmVariableToken);
        /// <summary>
        /// Casts to the shared base OperatorToken rather than to a dedicated class, as the
        /// assignment, binary, next/previous, array set and toggle factories also do.
        /// </summary>
        private static IToken CreateArrayCopyOperatorBlockViewModel(IToken token) => new ArrayCopyOperatorBlockViewModel(token as OperatorToken);
        private static IToken CreateArrayOperatorBlockViewModel(IToken token) => new ArrayOperatorBlockViewModel(token as ArrayOperatorToken);
        private static IToken CreateArraySetOperatorBlockViewModel(IToken token) => new ArraySetOperatorBlockViewModel(token as OperatorToken);
        private static IToken CreateAssignmentOperatorBlockViewModel(IToken token) => new AssignmentOperatorBlockViewModel(token as OperatorToken);
        private static IToken CreateBeepOperatorBlockViewModel(IToken token) => new BeepOperatorBlockViewModel(token as BeepOperatorToken);
        /// <summary>
        /// This single method is registered under eleven keys, from AddOperator through
        /// UnsignedRightShiftOperator.
        /// </summary>
        private static IToken CreateBinaryOperatorBlockViewModel(IToken token) => new BinaryOperatorBlockViewModel(token as OperatorToken);
        private static IToken CreateBlinkOperatorBlockViewModel(IToken token) => new BlinkOperatorBlockViewModel(token as BlinkOperatorToken);
        /// <summary>
        /// The method name is used as it stands; the view model it builds is
        /// BlockTrendOperatorBlockViewModel.
        /// </summary>
        private static IToken CreateBlockTrendOperatiorBlockViewModel(IToken token) => new BlockTrendOperatorBlockViewModel(token as BlockTrendOperatorToken);
        private static IToken CreateBoolAssignmentOperatorBlockViewModel(IToken token) => new BoolAssignmentOperatorBlockViewModel(token as BoolAssignmentOperatorToken);
        private static IToken CreateCancelBlinkOperatorBlockViewModel(IToken token) => new CancelBlinkOperatorBlockViewModel(token as CancelBlinkOperatorToken);
        private static IToken CreateCancelOperatorBlockViewModel(IToken token) => new CancelOperatorBlockViewModel(token as CancelOperatorToken);
        private static IToken CreateCastExpressionBlockViewModel(IToken token) => new CastExpressionBlockViewModel(token as CastExpressionToken);
        private static IToken CreateClearOperationLogOperatorBlockViewModel(IToken token) => new ClearOperationLogOperatorBlockViewModel(token as ClearOperationLogOperatorToken);
        private static IToken CreateComparisonOperatorBlockViewModel(IToken token) => new ComparisonOperatorBlockViewModel(token as ComparisonOperatorToken);
        private static IToken CreateCompoundStatementsBlockViewModel(IToken token) => new CompoundStatementsBlockViewModel(token as CompoundStatementsToken);
        private static IToken CreateConditionTriggerBlockViewModel(IToken token) => new ConditionTriggerBlockViewModel(token as ConditionTriggerToken);
        /// <summary>
        /// Not registered in the table; Create calls it directly as the default for every unmatched
        /// token type.
        /// </summary>
        private static IToken CreateConstantBlockViewModel(IToken token) => new ConstantBlockViewModel(token as ConstantToken);
        private static IToken CreateContentChangeOperatorBlockViewModel(IToken token) => new ContentChangeOperatorBlockViewModel(token as ContentChangeOperatorToken);
        private static IToken CreateContentStatusTriggerBlockViewModel(IToken token) => new ContentStatusTriggerBlockViewModel(token as ContentStatusTriggerToken);
        /// <summary>
        /// Registered under TokenTypes.DataDisplayOperator, even though its name refers to an input
        /// mode change.
        /// </summary>
        private static IToken CreateDataDisplayInputModeChangeOperatorBlockViewModel(IToken token) => new DataDisplayInputModeChangeOperatorBlockViewModel(token as DataDisplayInputModeChangeOperatorToken);
        private static IToken CreateDataLoggingOperatorBlockViewModel(IToken token) => new DataLoggingOperatorBlockViewModel(token as DataLoggingOperatorToken);
        private static IToken CreateDataLoggingVariableBlockViewModel(IToken token) => new DataLoggingVariableBlockViewModel(token as DataLoggingVariableToken);
        private static IToken CreateDebugPrintOperatorBlockViewModel(IToken token) => new DebugPrintOperatorBlockViewModel(token as DebugPrintOperatorToken);
        private static IToken CreateDelayOperatorBlockViewModel(IToken token) => new DelayOperatorBlockViewModel(token as DelayOperatorToken);
        private static IToken CreateDriverTalvizaOperatorBlockViewModel(IToken token) => new DriverTalvizaOperatorBlockViewModel(token as DriverTalvizaOperatorToken);
        private static IToken CreateExportAlarmDataOperatorBlockViewModel(IToken token) => new ExportAlarmDataOperatorBlockViewModel(token as ExportAlarmDataOperatorToken);
        /// <summary>
        /// Registered under TokenTypes.ExportDataLoggingOperator.
        /// </summary>
        private static IToken CreateExportLogDataOperatorBlockViewModel(IToken token) => new ExportLogDataOperatorBlockViewModel(token as ExportLogDataOperatorToken);
        private static IToken CreateExportOperationLogOperatorBlockViewModel(IToken token) => new ExportOperationLogOperatorBlockViewModel(token as ExportOperationLogOperatorToken);
        private static IToken CreateExternalDeviceLowSpaceTriggerBlockViewModel(IToken token) => new ExternalDeviceLowSpaceTriggerBlockViewModel(token as ExternalDeviceLowSpaceTriggerToken);
        private static IToken CreateExternalDeviceOperatorBlockViewModel(IToken token) => new ExternalDeviceOperatorBlockViewModel(token as ExternalDeviceOperatorToken);
        private static IToken CreateFileManagementOperatorBlockViewModel(IToken token) => new FileManagementOperatorBlockViewModel(token as FileManagementOperatorToken);
        private static IToken CreateGestureTriggerBlockViewModel(IToken token) => new GestureTriggerBlockViewModel(token as GestureTriggerToken);
        private static IToken CreateGlobalActionBlockViewModel(IToken token) => new GlobalActionBlockViewModel(token as GlobalActionToken);
        private static IToken CreateGlobalActionContainerBlockViewModel(IToken token) => new GlobalActionContainerBlockViewModel(token as GlobalActionContainerToken);
        private static IToken CreateHoverGestureTriggerBlockViewModel(IToken token) => new HoverGestureTriggerBlockViewModel(token as HoverGestureTriggerToken);
        private static IToken CreateIfBlockViewModel(IToken token) => new IfBlockViewModel(token as IfToken);
        private static IToken CreateIfDoBlockViewModel(IToken token) => new IfDoBlockViewModel(token as IfDoToken);
        private static IToken CreateIfElseBlockViewModel(IToken token) => new IfElseBlockViewModel(token as IfElseToken);
        private static IToken CreateIfElseStatementsBlockViewModel(IToken token) => new IfElseStatementsBlockViewModel(token as IfElseStatementsToken);
        private static IToken CreateInactivityTriggerBlockViewModel(IToken token) => new InactivityTriggerBlockViewModel(token as InactivityTriggerToken);
        private static IToken CreateInitializeVariableOperatorBlockViewModel(IToken token) => new InitializeVariableOperatorBlockViewModel(token as InitializeVariableOperatorToken);
        private static IToken CreateInternalStorageOperatorBlockViewModel(IToken token) => new InternalStorageOperatorBlockViewModel(token as InternalStorageOperatorToken);
        private static IToken CreateKeypadTriggerBlockViewModel(IToken token) => new KeypadTriggerBlockViewModel(token as KeypadTriggerToken);
        private static IToken CreateLanguageChangeOperatorBlockViewModel(IToken token) => new LanguageChangeOperatorBlockViewModel(token as LanguageChangeOperatorToken);
        /// <summary>
        /// Registered under TokenTypes.PCApplicationOperator.
        /// </summary>
        private static IToken CreateLaunchApplicationOperatorBlockViewModel(IToken token) => new LaunchApplicationOperatorBlockViewModel(token as LaunchApplicationOperatorToken);
        /// <summary>
        /// Registered under TokenTypes.LaunchControlPanelOperator and cast to that operator's own
        /// token class.
        /// </summary>
        private static IToken CreateLaunchControlPanelOperatorBlockViewModel(IToken token) => new LaunchControlPanelOperatorBlockViewModel(token as LaunchControlPanelOperatorToken);
        private static IToken CreateLogCustomMessageOperatorBlockViewModel(IToken token) => new LogCustomMessageOperatorBlockViewModel(token as LogCustomMessageOperatorToken);
        /// <summary>
        /// Builds LogicalConditionBlockViewModel, whose name leaves out the Operator part that the
        /// token class and the token type have.
        /// </summary>
        private static IToken CreateLogicalConditionOperatorBlockViewModel(IToken token) => new LogicalConditionBlockViewModel(token as LogicalConditionOperatorToken);
        private static IToken CreateLowSpaceInternalTriggerBlockViewModel(IToken token) => new LowSpaceInternalTriggerBlockViewModel(token as LowSpaceInternalTriggerToken);
        /// <summary>
        /// Shared by nineteen math function keys, from Abs through Tan, each of which must be a
        /// MathExpressionToken.
        /// </summary>
        private static IToken CreateMathExpressionBlockViewModel(IToken token) => new MathExpressionBlockViewModel(token as MathExpressionToken);
        /// <summary>
        /// Shared by six keys: NamedConstant, PI, Napier_S_Constant, Random, FromData and ToData.
        /// </summary>
        private static IToken CreateNamedConstantBlockViewModel(IToken token) => new NamedConstantBlockViewModel(token as NamedConstantToken);
        /// <summary>
        /// Shared by the NextOperator and PreviousOperator keys, and cast only to the base
        /// OperatorToken.
        /// </summary>
        private static IToken CreateNextPreviousOperatorBlockViewModel(IToken token) => new NextPreviousOperatorBlockViewModel(token as OperatorToken);
        private static IToken CreateNotOperatorBlockViewModel(IToken token) => new NotOperatorBlockViewModel(token as NotOperatorToken);
        private static IToken CreateObjectVariableChangeTriggerBlockViewModel(IToken token) => new ObjectVariableChangeTriggerBlockViewModel(token as ObjectVariableChangeTriggerToken);
        private static IToken CreateOneLineFreehandBlockViewModel(IToken token) => new OneLineFreehandBlockViewModel(token as OneLineFreehandToken);
        private static IToken CreateOperationLogVariableBlockViewModel(IToken token) => new OperationLogVariableBlockViewModel(token as OperationLogVariableToken);
        private static IToken CreateOperationResultBlockViewModel(IToken token) => new OperationResultBlockViewModel(token as OperationResultToken);
        private static IToken CreatePeriodicTriggerBlockViewModel(IToken token) => new PeriodicTriggerBlockViewModel(token as PeriodicTriggerToken);
        private static IToken CreatePhysicalKeyTriggerBlockViewModel(IToken token) => new PhysicalKeyTriggerBlockViewModel(token as PhysicalKeyTriggerToken);
        private static IToken CreatePhysicalLEDOperatorBlockViewModel(IToken token) => new PhysicalLEDOperatorBlockViewModel(token as PhysicalLEDOperatorToken);
        /// <summary>
        /// Registered under TokenTypes.ChangePictureDisplayOperator.
        /// </summary>
        private static IToken CreatePictureDisplayChangeOperatorBlockViewModel(IToken token) => new PictureDisplayChangeOperatorBlockViewModel(token as PictureDisplayChangeOperatorToken);
        private static IToken CreateRecipeControlVariableBlockViewModel(IToken token) => new RecipeControlVariableBlockViewModel(token as RecipeControlVariableToken);
        private static IToken CreateRecipeOperatorBlockViewModel(IToken token) => new RecipeOperatorBlockViewModel(token as RecipeOperatorToken);
        private static IToken CreateRecipeVariableBlockViewModel(IToken token) => new RecipeVariableBlockViewModel(token as RecipeVariableToken);
        private static IToken CreateResultOperationTriggerBlockViewModel(IToken token) => new ResultOperationTriggerBlockViewModel(token as ResultOperationTriggerToken);
        private static IToken CreateRightGestureTriggerBlockViewModel(IToken token) => new RightGestureTriggerBlockViewModel(token as RightGestureTriggerToken);
        private static IToken CreateRuntimeApplicationOperatorBlockViewModel(IToken token) => new RuntimeApplicationOperatorBlockViewModel(token as RuntimeApplicationOperatorToken);
        private static IToken CreateRuntimeApplicationTriggerBlockViewModel(IToken token) => new RuntimeApplicationTriggerBlockViewModel(token as RuntimeApplicationTriggerToken);
        private static IToken CreateScheduleDailyTriggerBlockViewModel(IToken token) => new ScheduleDailyTriggerBlockViewModel(token as ScheduleDailyTriggerToken);
        private static IToken CreateScheduleHourlyTriggerBlockViewModel(IToken token) => new ScheduleHourlyTriggerBlockViewModel(token as ScheduleHourlyTriggerToken);
        private static IToken CreateScheduleMonthlyTriggerBlockViewModel(IToken token) => new ScheduleMonthlyTriggerBlockViewModel(token as ScheduleMonthlyTriggerToken);
        private static IToken CreateScheduleWeeklyTriggerBlockViewModel(IToken token) => new ScheduleWeeklyTriggerBlockViewModel(token as ScheduleWeeklyTriggerToken);
        private static IToken CreateScheduleYearlyTriggerBlockViewModel(IToken token) => new ScheduleYearlyTriggerBlockViewModel(token as ScheduleYearlyTriggerToken);
        private static IToken CreateScreenChangeOperatorBlockViewModel(IToken token) => new ScreenChangeOperatorBlockViewModel(token as ScreenChangeOperatorToken);
        private static IToken CreateScreenObjectVariableBlockViewModel(IToken token) => new ScreenObjectVariableBlockViewModel(token as ScreenObjectVariableToken);
        private static IToken CreateScreenStatusTriggerBlockViewModel(IToken token) => new ScreenStatusTriggerBlockViewModel(token as ScreenStatusTriggerToken);
        private static IToken CreateSecurityOperatorBlockViewModel(IToken token) => new SecurityOperatorBlockViewModel(token as SecurityOperatorToken);
        private static IToken CreateSelfDownloadBlockViewModel(IToken token) => new SelfDownloadBlockViewModel(token as SelfDownloadToken);
        /// <summary>
        /// Registered under TokenTypes.ChangeSlideFrameOperator.
        /// </summary>
        private static IToken CreateSlideFrameChangeOperatorBlockViewModel(IToken token) => new SlideFrameChangeOperatorBlockViewModel(token as SlideFrameChangeOperatorToken);
        private static IToken CreateStringAssignmentOperatorBlockViewModel(IToken token) => new StringAssignmentOperatorBlockViewModel(token as StringAssignmentOperatorToken);
        private static IToken CreateTargetConfigurationsVariableBlockViewModel(IToken token) => new TargetConfigurationsVariableBlockViewModel(token as TargetConfigurationsVariableToken);
        /// <summary>
        /// Like assignment and the array operators, toggle needs only the base OperatorToken.
        /// </summary>
        private static IToken CreateToggleOperatorBlockViewModel(IToken token) => new ToggleOperatorBlockViewModel(token as OperatorToken);
        private static IToken CreateTrendGraphOperatorBlockViewModel(IToken token) => new TrendGraphOperatorBlockViewModel(token as TrendGraphOperatorToken);
        private static IToken CreateUserInputTriggerBlockViewModel(IToken token) => new UserInputTriggerBlockViewModel(token as UserInputTriggerToken);
        private static IToken CreateValueChangeTriggerBlockViewModel(IToken token) => new ValueChangeTriggerBlockViewModel(token as ValueChangeTriggerToken);
        private static IToken CreateVariableUserInputChangeTriggerBlockViewModel(IToken token) => new VariableUserInputChangeTriggerBlockViewModel(token as VariableUserInputChangeTriggerToken);
        private static IToken CreateVariableVariableBlockViewModel(IToken token) => new VariableVariableBlockViewModel(token as VariableVariableToken);
        private static IToken CreateVariableVariableChangeTriggerBlockViewModel(IToken token) => new VariableVariableChangeTriggerBlockViewModel(token as VariableVariableChangeTriggerToken);
        /// <summary>
        /// Registered under TokenTypes.WebBrowser, the last of the delegates stored by the static
        /// constructor.
        /// </summary>
        private static IToken CreateWebBrowserOperatorBlockViewModel(IToken token) => new WebBrowserOperatorBlockViewModel(token as WebBrowserOperatorToken);

        #endregion
    }
}
