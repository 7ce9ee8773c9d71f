using Bellero.Infrastructure;
using Bellero.DomainLayer.Interface;
using Bellero.Modules.ScreenDesign.Controls.TOA.Triggers;
using Bellero.Modules.ScreenDesign.Controls.TOA.Actions;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.Generic;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.Modules.ScreenDesign.ViewModels;
using BRASANO.BRASANOCore.Interfaces.ViewModels;

namespace Bellero.Modules.ScreenDesign.ViewModels.Factory
{
    /// <summary>
    /// Builds toolbox entries for the visual script editor. Each entry is a delegate keyed by
    /// TokenTypes. Calling it creates a new BlockContentsViewModel around a new block model, so no
    /// two callers ever share one view model.
    /// </summary>
    public class BlockObjectFactory : IBlockObjectFactory
    {
        /// <summary>
        /// This field is static, so the catalogue is filled once per process and shared by every
        /// factory instance. The lambdas stored in it read the event aggregator, settings service
        /// and script accessor of the instance that first filled it.
        /// </summary>
        private static Dictionary<TokenTypes, Func<Boolean, IToolChestContentsViewModel>> _blockToolsDictionary;
        private IEventAggregator _eventAggregator;
        private global::Bellero.ScriptServices.Interfaces.IScriptAccessService _scriptAccessor;
        private Interfaces.ISettingsAccessService _settingAccessService;
        /// <summary>
        /// The constructor is internal, so instances come from inside this assembly. It only stores
        /// the three services and does not build the catalogue; that waits for the first GetTool
        /// call.
        /// </summary>
        internal BlockObjectFactory(IEventAggregator eventAggregator, Interfaces.ISettingsAccessService settingAccessService, global::Bellero.ScriptServices.Interfaces.IScriptAccessService scriptAccessor)
        {
            _eventAggregator = eventAggregator;
            _settingAccessService = settingAccessService;

            _scriptAccessor = scriptAccessor;
        }


        /// <summary>
        /// Returns a new toolbox item for blockType, or null when no entry exists for that kind.
        /// isLocalOnly is passed straight to the view model, and each call gives a separate
        /// instance. For example, GetTool(TokenTypes.IfToken) and GetTool(TokenTypes.IfToken, true)
        /// return two view models that differ only in that flag.
        /// </summary>
        public IToolChestContentsViewModel GetTool(TokenTypes blockType, bool isLocalOnly=false)
        {
            // The catalogue is built lazily on the first request rather than in the constructor.
            // After that the null test fails, so the build runs once.
            if(_blockToolsDictionary == null)
            {
                LoadBlockToolsDictionary();
            }

            // This second null test guards the lookup in case the catalogue is still missing after
            // the load attempt. In that case the caller gets null, the same answer as for an
            // unknown kind.
            if (_blockToolsDictionary == null)
            {
                return null;
            }

            Func<bool, IToolChestContentsViewModel> func;
            // Any TokenTypes value not added by one of the Add methods falls through to null. A
            // new block kind therefore has to be registered below before the palette can offer it.
            if (_blockToolsDictionary.TryGetValue(blockType, out func))
            {
                return func(isLocalOnly);
            }
            return null;
        }

        /// <summary>
        /// Registers the math function blocks. Functions that take one argument use
        /// ExpressionSingle and functions that take two use ExpressionDouble; atan2, IEEEremainder,
        /// max, min and pow are the two-argument ones. The ExpressionType string matches the
        /// display label in each entry. E, PI and random are NamedConstant items identified by
        /// DisplayName instead.
        /// </summary>
        private void AddExpressionContents()
        {
            // Cast is the only expression here with its own model type instead of a configured
            // ExpressionSingle or ExpressionDouble.
            _blockToolsDictionary.Add(TokenTypes.CastToken, isLocalOnly => new BlockContentsViewModel("cast", new CastExpression(), TokenTypes.CastToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.AbsToken, isLocalOnly => new BlockContentsViewModel("abs", new ExpressionSingle{ExpressionType = "abs"}, TokenTypes.AbsToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.AcosToken, isLocalOnly => new BlockContentsViewModel("acos", new ExpressionSingle { ExpressionType = "acos" }, TokenTypes.AcosToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.AsinToken, isLocalOnly => new BlockContentsViewModel("asin", new ExpressionSingle { ExpressionType = "asin" }, TokenTypes.AsinToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.AtanToken, isLocalOnly => new BlockContentsViewModel("atan", new ExpressionSingle { ExpressionType = "atan" }, TokenTypes.AtanToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.Atan2Token, isLocalOnly => new BlockContentsViewModel("atan2", new ExpressionDouble { ExpressionType = "atan2" }, TokenTypes.Atan2Token, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.CeilToken, isLocalOnly => new BlockContentsViewModel("ceil", new ExpressionSingle { ExpressionType = "ceil" }, TokenTypes.CeilToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.CosToken, isLocalOnly => new BlockContentsViewModel("cos", new ExpressionSingle { ExpressionType = "cos" }, TokenTypes.CosToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // E and PI use the ...TokenValue members of TokenTypes rather than ...Token, so they
            // must be looked up under those exact names.
            _blockToolsDictionary.Add(TokenTypes.ETokenValue, isLocalOnly => new BlockContentsViewModel("E", new NamedConstant{DisplayName="E"}, TokenTypes.ETokenValue, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ExpToken, isLocalOnly => new BlockContentsViewModel("exp", new ExpressionSingle { ExpressionType = "exp" }, TokenTypes.ExpToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.FloorToken, isLocalOnly => new BlockContentsViewModel("floor", new ExpressionSingle { ExpressionType = "floor" }, TokenTypes.FloorToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.IEEEremainderToken, isLocalOnly => new BlockContentsViewModel("IEEEremainder", new ExpressionDouble { ExpressionType = "IEEEremainder" }, TokenTypes.IEEEremainderToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.LogToken, isLocalOnly => new BlockContentsViewModel("log", new ExpressionSingle { ExpressionType = "log" }, TokenTypes.LogToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.MaxToken, isLocalOnly => new BlockContentsViewModel("max", new ExpressionDouble { ExpressionType = "max" }, TokenTypes.MaxToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.MinToken, isLocalOnly => new BlockContentsViewModel("min", new ExpressionDouble { ExpressionType = "min" }, TokenTypes.MinToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.PITokenValue, isLocalOnly => new BlockContentsViewModel("PI", new NamedConstant { DisplayName = "PI" }, TokenTypes.PITokenValue, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.PowToken, isLocalOnly => new BlockContentsViewModel("pow", new ExpressionDouble { ExpressionType = "pow" }, TokenTypes.PowToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // Random is registered as a NamedConstant with no arguments, even though its value is
            // not fixed.
            _blockToolsDictionary.Add(TokenTypes.RandomToken, isLocalOnly => new BlockContentsViewModel("random", new NamedConstant { DisplayName = "random" }, TokenTypes.RandomToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.RintToken, isLocalOnly => new BlockContentsViewModel("rint", new ExpressionSingle { ExpressionType = "rint" }, TokenTypes.RintToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.RoundToken, isLocalOnly => new BlockContentsViewModel("round", new ExpressionSingle { ExpressionType = "round" }, TokenTypes.RoundToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.SinToken, isLocalOnly => new BlockContentsViewModel("sin", new ExpressionSingle { ExpressionType = "sin" }, TokenTypes.SinToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.SqrtToken, isLocalOnly => new BlockContentsViewModel("sqrt", new ExpressionSingle { ExpressionType = "sqrt" }, TokenTypes.SqrtToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.TanToken, isLocalOnly => new BlockContentsViewModel("tan", new ExpressionSingle { ExpressionType = "tan" }, TokenTypes.TanToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
        }
        
        /// <summary>
        /// Registers the control flow and operator blocks: conditionals, arithmetic, comparison,
        /// logical combination and negation.
        /// </summary>
        private void AddLogicContents()
        {
            _blockToolsDictionary.Add(TokenTypes.IfToken, isLocalOnly => new BlockContentsViewModel("If", new If(), TokenTypes.IfToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.IfElseToken, isLocalOnly => new BlockContentsViewModel("IfElse", new IfElse(), TokenTypes.IfElseToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.MathToken, isLocalOnly => new BlockContentsViewModel("Math", new MathOperator(), TokenTypes.MathToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The display text "Comparison Condition" belongs to ConditionToken, not to a token
            // named after comparison. Lookups must use ConditionToken.
            _blockToolsDictionary.Add(TokenTypes.ConditionToken, isLocalOnly => new BlockContentsViewModel("Comparison Condition", new ComparisonOperator(), TokenTypes.ConditionToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.LogicToken, isLocalOnly => new BlockContentsViewModel("Logical Condition", new LogicalConditionOperator(), TokenTypes.LogicToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.NotToken, isLocalOnly => new BlockContentsViewModel("Not", new NotOperator(), TokenTypes.NotToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            
        }
        
        /// <summary>
        /// Registers the system and device operation blocks. It is called only from the end of
        /// AddOperationContents, so these entries join the catalogue right after the value-change
        /// and screen operations.
        /// </summary>
        private void AddOperationContent()
        {
            _blockToolsDictionary.Add(TokenTypes.RecipeOperatorToken, isLocalOnly => new BlockContentsViewModel("Recipe", new RecipeOperator(), TokenTypes.RecipeOperatorToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.SecurityToken, isLocalOnly => new BlockContentsViewModel("Security", new SecurityOperator(), TokenTypes.SecurityToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.LanguageChangeToken, isLocalOnly => new BlockContentsViewModel("Language Change", new LanguageChangeOperator(), TokenTypes.LanguageChangeToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.RuntimeApplicationToken, isLocalOnly => new BlockContentsViewModel("Runtime Application", new RuntimeApplicationOperator(), TokenTypes.RuntimeApplicationToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ExternalDeviceToken, isLocalOnly => new BlockContentsViewModel("External Device", new ExternalDeviceOperator(), TokenTypes.ExternalDeviceToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.BeepOperatorToken, isLocalOnly => new BlockContentsViewModel("Beep", new BeepOperator(), TokenTypes.BeepOperatorToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.LaunchControlPanelToken, isLocalOnly => new BlockContentsViewModel("Launch ControlPanel", new LaunchControlPanelOperator(), TokenTypes.LaunchControlPanelToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.LaunchApplicationToken, isLocalOnly => new BlockContentsViewModel("Launch Application", new LaunchApplicationOperator(), TokenTypes.LaunchApplicationToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.FileManagementToken, isLocalOnly => new BlockContentsViewModel("File Management", new FileManagementOperator(), TokenTypes.FileManagementToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ExportAlarmDataToken, isLocalOnly => new BlockContentsViewModel("ExportAlarmData", new ExportAlarmDataOperator(), TokenTypes.ExportAlarmDataToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.InternalStorageToken, isLocalOnly => new BlockContentsViewModel("Internal Storage", new InternalStorageOperator(), TokenTypes.InternalStorageToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.DelayToken, isLocalOnly => new BlockContentsViewModel("Delay", new DelayOperator(), TokenTypes.DelayToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.DebugPrintToken, isLocalOnly => new BlockContentsViewModel("Debug Print", new DebugPrintOperator(), TokenTypes.DebugPrintToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // OperationResult is registered among the operations even though its model type has no
            // Operator suffix.
            _blockToolsDictionary.Add(TokenTypes.OperationResultToken, isLocalOnly => new BlockContentsViewModel("OperationResult", new OperationResult(), TokenTypes.OperationResultToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.DriverTalvizaToken, isLocalOnly => new BlockContentsViewModel("Talviza", new DriverTalvizaOperator(), TokenTypes.DriverTalvizaToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The label says FTPDownload, but the token and model are SelfDownload. Callers look
            // this block up by SelfDownloadToken.
            _blockToolsDictionary.Add(TokenTypes.SelfDownloadToken, isLocalOnly => new BlockContentsViewModel("FTPDownload", new SelfDownloadOperator(), TokenTypes.SelfDownloadToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.PhysicalLEDToken, isLocalOnly => new BlockContentsViewModel("Physical LED", new PhysicalLEDOperator(), TokenTypes.PhysicalLEDToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
        }

        /// <summary>
        /// Registers operations that change variables, screens, controls, alarms and logs, then
        /// adds the remaining operations through AddOperationContent. The two method names differ
        /// only by a final s, so check which one is meant before adding an entry.
        /// </summary>
        private void AddOperationContents()
        {
            // There are three value-change blocks that differ by assignment type: general, bool
            // and string. Each has its own token and operator model.
            _blockToolsDictionary.Add(TokenTypes.ValueChangeToken, isLocalOnly => new BlockContentsViewModel("Value Change", new AssignmentOperator(), TokenTypes.ValueChangeToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.BoolValueChangeToken, isLocalOnly => new BlockContentsViewModel("Value Change (bool)", new BoolAssignmentOperator(), TokenTypes.BoolValueChangeToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.StrValueChangeToken, isLocalOnly => new BlockContentsViewModel("Value Change (string)", new StringAssignmentOperator(), TokenTypes.StrValueChangeToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ArrayToken, isLocalOnly => new BlockContentsViewModel("Array", new ArrayOperator(), TokenTypes.ArrayToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.InitializeVariableToken, isLocalOnly => new BlockContentsViewModel("Initialize Variable", new InitializeVariableOperator(), TokenTypes.InitializeVariableToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ScreenChangeToken, isLocalOnly => new BlockContentsViewModel("Screen Change", new ScreenChangeOperator(), TokenTypes.ScreenChangeToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ContentChangeToken, isLocalOnly => new BlockContentsViewModel("Content Change", new ContentChangeOperator(), TokenTypes.ContentChangeToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.PictureDisplayChangeToken, isLocalOnly => new BlockContentsViewModel("Change PictureDisplay", new PictureDisplayChangeOperator(), TokenTypes.PictureDisplayChangeToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.SlideFrameChangeToken, isLocalOnly => new BlockContentsViewModel("Change SlideFrame", new SlideFrameChangeOperator(), TokenTypes.SlideFrameChangeToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.DataDisplayInputModeChangeToken, isLocalOnly => new BlockContentsViewModel("Data Display", new DataDisplayInputModeChangeOperator(), TokenTypes.DataDisplayInputModeChangeToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // TrendGraph, BlockTrend and WebBrowser are TokenTypes members without the Token
            // suffix. Use their exact names when looking them up.
            _blockToolsDictionary.Add(TokenTypes.TrendGraph, isLocalOnly => new BlockContentsViewModel("TrendGraph", new TrendGraphOperator(), TokenTypes.TrendGraph, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.BlockTrend, isLocalOnly => new BlockContentsViewModel("Block Trend", new BlockTrendOperator(), TokenTypes.BlockTrend, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.WebBrowser, isLocalOnly => new BlockContentsViewModel("Web Browser", new WebBrowserOperator(), TokenTypes.WebBrowser, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ColorBlinkToken, isLocalOnly => new BlockContentsViewModel("Color Blink", new BlinkOperator(), TokenTypes.ColorBlinkToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.CancelColorBlinkToken, isLocalOnly => new BlockContentsViewModel("Cancel Color Blink", new CancelBlinkOperator(), TokenTypes.CancelColorBlinkToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.AlarmSummaryOperatorToken, isLocalOnly => new BlockContentsViewModel("Alarm Summary", new AlarmSummaryOperator(), TokenTypes.AlarmSummaryOperatorToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.AlarmGroupOperatorToken, isLocalOnly => new BlockContentsViewModel("Alarm Group", new AlarmGroupOperator(), TokenTypes.AlarmGroupOperatorToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ExportOperationLogToken, isLocalOnly => new BlockContentsViewModel("Export Operation Log", new ExportOperationLogOperator(), TokenTypes.ExportOperationLogToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.LogCustomMessageToken, isLocalOnly => new BlockContentsViewModel("Log Custom Message", new LogCustomMessageOperator(), TokenTypes.LogCustomMessageToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ClearOperationLogToken, isLocalOnly => new BlockContentsViewModel("Clear Operation Log", new ClearOperationLogOperator(), TokenTypes.ClearOperationLogToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ExportLogDataToken, isLocalOnly => new BlockContentsViewModel("Export DataLogging", new ExportLogDataOperator(), TokenTypes.ExportLogDataToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.DataLoggingOperatorToken, isLocalOnly => new BlockContentsViewModel("DataLogging", new DataLoggingOperator(), TokenTypes.DataLoggingOperatorToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            AddOperationContent();
        }
        
        /// <summary>
        /// Registers trigger blocks. Touch, Right Touch and Hover all create a plain GestureTrigger
        /// model; only the token passed alongside the model tells them apart.
        /// </summary>
        private void AddTriggerContents()
        {
            _blockToolsDictionary.Add(TokenTypes.GestureTrigger, isLocalOnly => new BlockContentsViewModel("Touch", new GestureTrigger(), TokenTypes.GestureTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.RightClickGestureTrigger, isLocalOnly => new BlockContentsViewModel("Right Touch", new GestureTrigger(), TokenTypes.RightClickGestureTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.HoverGestureTrigger, isLocalOnly => new BlockContentsViewModel("Hover", new GestureTrigger(), TokenTypes.HoverGestureTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.PeriodicTrigger, isLocalOnly => new BlockContentsViewModel("Periodic", new PeriodicTrigger(), TokenTypes.PeriodicTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ScheduleTriggerYearly, isLocalOnly => new BlockContentsViewModel("Schedule(Yearly)", new ScheduleYearlyTrigger(), TokenTypes.ScheduleTriggerYearly, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ScheduleTriggerMonthly, isLocalOnly => new BlockContentsViewModel("Schedule(Monthly)", new ScheduleMonthlyTrigger(), TokenTypes.ScheduleTriggerMonthly, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ScheduleTriggerWeekly, isLocalOnly => new BlockContentsViewModel("Schedule(Weekly)", new ScheduleWeeklyTrigger(), TokenTypes.ScheduleTriggerWeekly, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ScheduleTriggerDaily, isLocalOnly => new BlockContentsViewModel("Schedule(Daily)", new ScheduleDailyTrigger(), TokenTypes.ScheduleTriggerDaily, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ScheduleTriggerHourly, isLocalOnly => new BlockContentsViewModel("Schedule(Hourly)", new ScheduleHourlyTrigger(), TokenTypes.ScheduleTriggerHourly, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // "Value Change" is also the label of ValueChangeToken among the operations. The two
            // entries differ only by token and model type, so labels are not unique keys.
            _blockToolsDictionary.Add(TokenTypes.ScreenControlValueChangeTrigger, isLocalOnly => new BlockContentsViewModel("Value Change", new ValueChangeTrigger(), TokenTypes.ScreenControlValueChangeTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.VariableConditionTrigger, isLocalOnly => new BlockContentsViewModel("Condition", new ConditionTrigger(), TokenTypes.VariableConditionTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ScreenStatusTrigger, isLocalOnly => new BlockContentsViewModel("Screen Status", new ScreenStatusTrigger(), TokenTypes.ScreenStatusTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.AlarmOccurrenceTrigger, isLocalOnly => new BlockContentsViewModel("Alarm Occurrence", new AlarmOccurrenceTrigger(), TokenTypes.AlarmOccurrenceTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.AlarmStatusChangeTrigger, isLocalOnly => new BlockContentsViewModel("Alarm Status Change", new AlarmStatusChangeTrigger(), TokenTypes.AlarmStatusChangeTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.VariableUserInputChangeTrigger, isLocalOnly => new BlockContentsViewModel("Input Variable Value", new VariableUserInputChangeTrigger(), TokenTypes.VariableUserInputChangeTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.UserInputTrigger, isLocalOnly => new BlockContentsViewModel("UserInput", new UserInputTrigger(), TokenTypes.UserInputTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.KeypadTrigger, isLocalOnly => new BlockContentsViewModel("Keypad", new KeypadTrigger(), TokenTypes.KeypadTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.RuntimeApplicationTrigger, isLocalOnly => new BlockContentsViewModel("Runtime Application", new RuntimeApplicationTrigger(), TokenTypes.RuntimeApplicationTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.InactivityTrigger, isLocalOnly => new BlockContentsViewModel("Inactivity", new InactivityTrigger(), TokenTypes.InactivityTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ExternalDeviceLowSpaceTrigger, isLocalOnly => new BlockContentsViewModel("External Device Low Space", new ExternalDeviceLowSpaceTrigger(), TokenTypes.ExternalDeviceLowSpaceTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.PhysicalKeyTrigger, isLocalOnly => new BlockContentsViewModel("Physical key", new PhysicalKeyTrigger(), TokenTypes.PhysicalKeyTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.LowSpaceInternalTrigger, isLocalOnly => new BlockContentsViewModel("Low Space Internal", new LowSpaceInternalTrigger(), TokenTypes.LowSpaceInternalTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
        }
        
        /// <summary>
        /// Registers value source blocks. Apart from Constant, every entry wraps a plain Variable
        /// model, and what it refers to is distinguished only by its token. For example, AlarmToken
        /// and RecipeToken both produce a Variable.
        /// </summary>
        private void AddValueContents()
        {
            _blockToolsDictionary.Add(TokenTypes.ConstantToken, isLocalOnly => new BlockContentsViewModel("Constant", new Constant(), TokenTypes.ConstantToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.VariableToken, isLocalOnly => new BlockContentsViewModel("Variable", new Variable(), TokenTypes.VariableToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ScreenObjectToken, isLocalOnly => new BlockContentsViewModel("Screen Object", new Variable(), TokenTypes.ScreenObjectToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.TargetToken, isLocalOnly => new BlockContentsViewModel("Target", new Variable(), TokenTypes.TargetToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.AlarmGroupToken, isLocalOnly => new BlockContentsViewModel("AlarmGroup", new Variable(), TokenTypes.AlarmGroupToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.AlarmToken, isLocalOnly => new BlockContentsViewModel("Alarm", new Variable(), TokenTypes.AlarmToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // "DataLogging" is also the label of DataLoggingOperatorToken among the operations.
            // This entry is the value form, keyed by DataLoggingToken.
            _blockToolsDictionary.Add(TokenTypes.DataLoggingToken, isLocalOnly => new BlockContentsViewModel("DataLogging", new Variable(), TokenTypes.DataLoggingToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // "Recipe" is also the label of RecipeOperatorToken. This entry is the value form,
            // keyed by RecipeToken.
            _blockToolsDictionary.Add(TokenTypes.RecipeToken, isLocalOnly => new BlockContentsViewModel("Recipe", new Variable(), TokenTypes.RecipeToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.RecipeControlToken, isLocalOnly => new BlockContentsViewModel("RecipeControl", new Variable(), TokenTypes.RecipeControlToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.OperationLogToken, isLocalOnly => new BlockContentsViewModel("OperationLog", new Variable(), TokenTypes.OperationLogToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
        }

        /// <summary>
        /// Fills the shared catalogue. The Add methods call Dictionary.Add, which throws
        /// ArgumentException on a duplicate key. Because of that, a TokenTypes value may be
        /// registered in only one of the methods below, across all of them.
        /// </summary>
        private void LoadBlockToolsDictionary()
        {
            // The field is assigned before the entries are added, so the catalogue is non-null
            // from this point even while it is still being filled.
            _blockToolsDictionary = new Dictionary<TokenTypes, Func<bool, IToolChestContentsViewModel>>();

            // The call order decides only the insertion order. Lookups go by key, so GetTool
            // results do not depend on this sequence.
            AddTriggerContents();
            AddOperationContents();
            AddExpressionContents();
            AddLogicContents();
            AddValueContents();
        }
    }
}
