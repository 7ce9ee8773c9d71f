/*
 * Builds toolbox view models for script blocks on demand, keyed by token kind. The first GetTool
 * call fills a per-instance dictionary that maps each TokenTypes value to a lambda. Each lambda
 * takes the local-only flag and builds a fresh BlockContentsViewModel around a fresh model object,
 * passing the display label, the token and the three services the factory got at construction.
 * LoadBlockToolsDictionary creates the dictionary, then runs the trigger, operation, expression,
 * logic and value registration methods in turn; the operation method chains into a second one at
 * its end. After loading, GetTool only reads the dictionary, and a token with no entry yields
 * null.
 */
using Bellero.Infrastructure;
using Bellero.DomainLayer.Interface;
using Bellero.Modules.ScreenDesign.Controls.TOA.Triggers;
using Bellero.Modules.ScreenDesign.Controls.TOA.Actions;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.Generic;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.Modules.ScreenDesign.ViewModels;
using BRASANO.MiviTia.Interfaces.ViewModels;

namespace Bellero.Modules.ScreenDesign.ViewModels.Factory
{
    /// <summary>
    /// The constructor is internal, so instances come only from code in this assembly. Each
    /// instance keeps its own services and its own catalogue. Two factories therefore never share
    /// registered lambdas, even when they are given the same services.
    /// </summary>
    public class BlockObjectFactory : IBlockObjectFactory
    {
        /// <summary>
        /// This field is per instance, so each factory fills its own catalogue once. The lambdas
        /// stored in it read the event aggregator, settings service and script accessor of this
        /// instance.
        /// </summary>
        private Dictionary<TokenTypes, Func<Boolean, IToolChestContentsViewModel>> _blockToolsDictionary;
        /// <summary>
        /// Set once in the constructor and only read afterwards. Every lambda reads it through this
        /// instance when it runs, and passes it to the view model it builds.
        /// </summary>
        private IEventAggregator _eventAggregator;
        /// <summary>
        /// The global:: prefix makes name lookup start at the root namespace rather than at the
        /// enclosing Bellero.Modules namespaces. The value is forwarded unchanged, as the last
        /// service argument, to each view model built.
        /// </summary>
        private global::Bellero.ScriptServices.Interfaces.IScriptAccessService _scriptAccessor;
        /// <summary>
        /// The relative name Interfaces.ISettingsAccessService is resolved against the enclosing
        /// namespaces. Like the other services, it is stored here and passed to each view model,
        /// between the event aggregator and the script accessor.
        /// </summary>
        private Interfaces.ISettingsAccessService _settingAccessService;
        /// <summary>
        /// Only stores the three services; the catalogue is not built here. A null service is not
        /// checked and would only surface later, inside the view models created by GetTool.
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
        /// instance. For example, GetTool(TokenTypes.If) and GetTool(TokenTypes.If, true)
        /// return two view models that differ only in that flag.
        /// </summary>
        public IToolChestContentsViewModel GetTool(TokenTypes blockType, bool isLocalOnly=false)
        {
            // The catalogue is built on the first call rather than in the constructor. A factory
            // that is never asked for a tool never allocates the lambdas. Later calls see a
            // non-null field and go straight to the lookup.
            if(_blockToolsDictionary == null)
            {
                LoadBlockToolsDictionary();
            }

            // LoadBlockToolsDictionary assigns the field before it registers anything, so after a
            // normal return the field is set. When the field is still null, the method returns
            // null rather than failing on the lookup below.
            if (_blockToolsDictionary == null)
            {
                return null;
            }

            Func<bool, IToolChestContentsViewModel> func;
            // TryGetValue avoids the KeyNotFoundException the indexer would throw for a token that
            // has no entry, such as a TokenTypes member that none of the Add methods register.
            if (_blockToolsDictionary.TryGetValue(blockType, out func))
            {
                // The stored lambda runs now, so every call builds a new model object and a new
                // view model. Only the lambdas are cached. Two calls with the same token and flag
                // still give two independent instances.
                return func(isLocalOnly);
            }
            // Null means the token has no toolbox entry; callers have to check for it before using
            // the result.
            return null;
        }

        /// <summary>
        /// Registers the cast, math-function and named-constant expression blocks. For each
        /// function entry, the label equals the ExpressionType string given to the model; for
        /// example, label "sqrt" goes with ExpressionType "sqrt". For each constant, the label
        /// equals its DisplayName. Changing one without the other makes the toolbox text and the
        /// model's stored type disagree.
        /// </summary>
        private void AddExpressionContents()
        {
            // Cast is the only expression entry whose model is built with no initializer and no
            // type string.
            _blockToolsDictionary.Add(TokenTypes.Cast, isLocalOnly => new BlockContentsViewModel("cast", new CastExpression(), TokenTypes.Cast, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The ExpressionSingle instance is created inside the lambda, so each view model gets
            // its own model. Setting ExpressionType on one instance never changes another, even
            // though abs and many other entries share the class.
            _blockToolsDictionary.Add(TokenTypes.Abs, isLocalOnly => new BlockContentsViewModel("abs", new ExpressionSingle{ExpressionType = "abs"}, TokenTypes.Abs, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.Acos, isLocalOnly => new BlockContentsViewModel("acos", new ExpressionSingle { ExpressionType = "acos" }, TokenTypes.Acos, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.Asin, isLocalOnly => new BlockContentsViewModel("asin", new ExpressionSingle { ExpressionType = "asin" }, TokenTypes.Asin, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.Atan, isLocalOnly => new BlockContentsViewModel("atan", new ExpressionSingle { ExpressionType = "atan" }, TokenTypes.Atan, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // ExpressionDouble is used for atan2, IEEEremainder, max, min and pow. Every other
            // function entry in this method uses ExpressionSingle, so moving a function between
            // the two means changing the model class, not just the string.
            _blockToolsDictionary.Add(TokenTypes.Atan2, isLocalOnly => new BlockContentsViewModel("atan2", new ExpressionDouble { ExpressionType = "atan2" }, TokenTypes.Atan2, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.Ceil, isLocalOnly => new BlockContentsViewModel("ceil", new ExpressionSingle { ExpressionType = "ceil" }, TokenTypes.Ceil, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.Cos, isLocalOnly => new BlockContentsViewModel("cos", new ExpressionSingle { ExpressionType = "cos" }, TokenTypes.Cos, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // E and PI use the Napier_S_Constant and PI members of TokenTypes, so they must be
            // looked up under those exact names.
            _blockToolsDictionary.Add(TokenTypes.Napier_S_Constant, isLocalOnly => new BlockContentsViewModel("E", new NamedConstant{DisplayName="E"}, TokenTypes.Napier_S_Constant, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.Exp, isLocalOnly => new BlockContentsViewModel("exp", new ExpressionSingle { ExpressionType = "exp" }, TokenTypes.Exp, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.Floor, isLocalOnly => new BlockContentsViewModel("floor", new ExpressionSingle { ExpressionType = "floor" }, TokenTypes.Floor, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The label and ExpressionType both keep the exact mixed-case spelling
            // "IEEEremainder", as do the token name and the lookup key.
            _blockToolsDictionary.Add(TokenTypes.IEEEremainder, isLocalOnly => new BlockContentsViewModel("IEEEremainder", new ExpressionDouble { ExpressionType = "IEEEremainder" }, TokenTypes.IEEEremainder, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.Log, isLocalOnly => new BlockContentsViewModel("log", new ExpressionSingle { ExpressionType = "log" }, TokenTypes.Log, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.Max, isLocalOnly => new BlockContentsViewModel("max", new ExpressionDouble { ExpressionType = "max" }, TokenTypes.Max, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.Min, isLocalOnly => new BlockContentsViewModel("min", new ExpressionDouble { ExpressionType = "min" }, TokenTypes.Min, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // NamedConstant with a DisplayName carries E, PI and random. Only DisplayName, label
            // and token tell the three apart; the model class is the same.
            _blockToolsDictionary.Add(TokenTypes.PI, isLocalOnly => new BlockContentsViewModel("PI", new NamedConstant { DisplayName = "PI" }, TokenTypes.PI, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.Pow, isLocalOnly => new BlockContentsViewModel("pow", new ExpressionDouble { ExpressionType = "pow" }, TokenTypes.Pow, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // Random is registered as a NamedConstant like E and PI, not as an ExpressionSingle
            // function, so its model has a DisplayName and no ExpressionType.
            _blockToolsDictionary.Add(TokenTypes.Random, isLocalOnly => new BlockContentsViewModel("random", new NamedConstant { DisplayName = "random" }, TokenTypes.Random, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.Rint, isLocalOnly => new BlockContentsViewModel("rint", new ExpressionSingle { ExpressionType = "rint" }, TokenTypes.Rint, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.Round, isLocalOnly => new BlockContentsViewModel("round", new ExpressionSingle { ExpressionType = "round" }, TokenTypes.Round, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.Sin, isLocalOnly => new BlockContentsViewModel("sin", new ExpressionSingle { ExpressionType = "sin" }, TokenTypes.Sin, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.Sqrt, isLocalOnly => new BlockContentsViewModel("sqrt", new ExpressionSingle { ExpressionType = "sqrt" }, TokenTypes.Sqrt, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.Tan, isLocalOnly => new BlockContentsViewModel("tan", new ExpressionSingle { ExpressionType = "tan" }, TokenTypes.Tan, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
        }
        
        /// <summary>
        /// Registers the control-flow and operator blocks: If, IfElse, arithmetic, comparison,
        /// logical condition and negation. Each has its own model class, created fresh on every
        /// GetTool call.
        /// </summary>
        private void AddLogicContents()
        {
            _blockToolsDictionary.Add(TokenTypes.If, isLocalOnly => new BlockContentsViewModel("If", new If(), TokenTypes.If, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.IfElse, isLocalOnly => new BlockContentsViewModel("IfElse", new IfElse(), TokenTypes.IfElse, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The arithmetic block is keyed by IntOperatorToken, while its label is "Math" and its
            // model is MathOperator. A lookup must use IntOperatorToken; no MathOperator token is
            // registered here.
            _blockToolsDictionary.Add(TokenTypes.IntOperatorToken, isLocalOnly => new BlockContentsViewModel("Math", new MathOperator(), TokenTypes.IntOperatorToken, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The display text "Comparison Condition" belongs to ComparisonOperator. Lookups
            // must use ComparisonOperator.
            _blockToolsDictionary.Add(TokenTypes.ComparisonOperator, isLocalOnly => new BlockContentsViewModel("Comparison Condition", new ComparisonOperator(), TokenTypes.ComparisonOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // Label, token and model all use the LogicalConditionOperator name, apart from the
            // label's spacing.
            _blockToolsDictionary.Add(TokenTypes.LogicalConditionOperator, isLocalOnly => new BlockContentsViewModel("Logical Condition", new LogicalConditionOperator(), TokenTypes.LogicalConditionOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The token is NotOperator and the label is the single word "Not".
            _blockToolsDictionary.Add(TokenTypes.NotOperator, isLocalOnly => new BlockContentsViewModel("Not", new NotOperator(), TokenTypes.NotOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            
        }
        
        /// <summary>
        /// Registers further operation blocks. It is called only at the end of
        /// AddOperationContents, so its tokens share one rule with every other registration method:
        /// none may appear a second time, in this method or in any other.
        /// </summary>
        private void AddOperationContent()
        {
            // "Recipe" is used both here and for RecipeVariable among the value blocks. The token
            // passed to GetTool decides which of the two is built.
            _blockToolsDictionary.Add(TokenTypes.RecipeOperator, isLocalOnly => new BlockContentsViewModel("Recipe", new RecipeOperator(), TokenTypes.RecipeOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.SecurityOperator, isLocalOnly => new BlockContentsViewModel("Security", new SecurityOperator(), TokenTypes.SecurityOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The label has a space ("Language Change") while token and model are one word; the
            // lookup goes by token.
            _blockToolsDictionary.Add(TokenTypes.LanguageChangeOperator, isLocalOnly => new BlockContentsViewModel("Language Change", new LanguageChangeOperator(), TokenTypes.LanguageChangeOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // "Runtime Application" also labels RuntimeApplicationTrigger. This entry is the
            // operation form, keyed by RuntimeApplicationOperator.
            _blockToolsDictionary.Add(TokenTypes.RuntimeApplicationOperator, isLocalOnly => new BlockContentsViewModel("Runtime Application", new RuntimeApplicationOperator(), TokenTypes.RuntimeApplicationOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ExternalDeviceOperator, isLocalOnly => new BlockContentsViewModel("External Device", new ExternalDeviceOperator(), TokenTypes.ExternalDeviceOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // Token, model and label all use the Beep name.
            _blockToolsDictionary.Add(TokenTypes.BeepOperator, isLocalOnly => new BlockContentsViewModel("Beep", new BeepOperator(), TokenTypes.BeepOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The label reads "Launch ControlPanel" and the token and model are both
            // LaunchControlPanelOperator.
            _blockToolsDictionary.Add(TokenTypes.LaunchControlPanelOperator, isLocalOnly => new BlockContentsViewModel("Launch ControlPanel", new LaunchControlPanelOperator(), TokenTypes.LaunchControlPanelOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // Keyed by PCApplicationOperator, with label "Launch Application" and model
            // LaunchApplicationOperator. The three names differ, so lookups must use
            // PCApplicationOperator.
            _blockToolsDictionary.Add(TokenTypes.PCApplicationOperator, isLocalOnly => new BlockContentsViewModel("Launch Application", new LaunchApplicationOperator(), TokenTypes.PCApplicationOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The token FileManagement has no Operator suffix, while its model class
            // FileManagementOperator does.
            _blockToolsDictionary.Add(TokenTypes.FileManagement, isLocalOnly => new BlockContentsViewModel("File Management", new FileManagementOperator(), TokenTypes.FileManagement, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The label "ExportAlarmData" has no spaces, unlike most labels in this method.
            _blockToolsDictionary.Add(TokenTypes.ExportAlarmDataOperator, isLocalOnly => new BlockContentsViewModel("ExportAlarmData", new ExportAlarmDataOperator(), TokenTypes.ExportAlarmDataOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.InternalStorageOperator, isLocalOnly => new BlockContentsViewModel("Internal Storage", new InternalStorageOperator(), TokenTypes.InternalStorageOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // Token, model and label all use the Delay name.
            _blockToolsDictionary.Add(TokenTypes.DelayOperator, isLocalOnly => new BlockContentsViewModel("Delay", new DelayOperator(), TokenTypes.DelayOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.DebugPrintOperator, isLocalOnly => new BlockContentsViewModel("Debug Print", new DebugPrintOperator(), TokenTypes.DebugPrintOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // OperationResult uses the same name for token, label and model, with no Operator
            // suffix on any of them.
            _blockToolsDictionary.Add(TokenTypes.OperationResult, isLocalOnly => new BlockContentsViewModel("OperationResult", new OperationResult(), TokenTypes.OperationResult, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The label is the short form "Talviza", while the token and model are both
            // DriverTalvizaOperator.
            _blockToolsDictionary.Add(TokenTypes.DriverTalvizaOperator, isLocalOnly => new BlockContentsViewModel("Talviza", new DriverTalvizaOperator(), TokenTypes.DriverTalvizaOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The label says FTPDownload, but the token and model are SelfDownload. Callers look
            // this block up by SelfDownload.
            _blockToolsDictionary.Add(TokenTypes.SelfDownload, isLocalOnly => new BlockContentsViewModel("FTPDownload", new SelfDownloadOperator(), TokenTypes.SelfDownload, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The token is spelled PhysicalLedOperator, while the model class is
            // PhysicalLEDOperator; the label is "Physical LED".
            _blockToolsDictionary.Add(TokenTypes.PhysicalLedOperator, isLocalOnly => new BlockContentsViewModel("Physical LED", new PhysicalLEDOperator(), TokenTypes.PhysicalLedOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
        }

        /// <summary>
        /// Registers the assignment, screen-object, alarm and logging operation blocks, then calls
        /// AddOperationContent for the rest. Together the two methods form the operation group
        /// added by LoadBlockToolsDictionary, right after the triggers.
        /// </summary>
        private void AddOperationContents()
        {
            // The three assignment entries each have their own token and model. The bool and
            // string forms add "(bool)" and "(string)" to the label so they can be told apart in
            // the toolbox.
            _blockToolsDictionary.Add(TokenTypes.AssignmentOperator, isLocalOnly => new BlockContentsViewModel("Value Change", new AssignmentOperator(), TokenTypes.AssignmentOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.BoolAssignmentOperator, isLocalOnly => new BlockContentsViewModel("Value Change (bool)", new BoolAssignmentOperator(), TokenTypes.BoolAssignmentOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.StringAssignmentOperator, isLocalOnly => new BlockContentsViewModel("Value Change (string)", new StringAssignmentOperator(), TokenTypes.StringAssignmentOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // Token, model and label all use the Array name.
            _blockToolsDictionary.Add(TokenTypes.ArrayOperator, isLocalOnly => new BlockContentsViewModel("Array", new ArrayOperator(), TokenTypes.ArrayOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // Token and model are both InitializeVariableOperator; the label is "Initialize
            // Variable".
            _blockToolsDictionary.Add(TokenTypes.InitializeVariableOperator, isLocalOnly => new BlockContentsViewModel("Initialize Variable", new InitializeVariableOperator(), TokenTypes.InitializeVariableOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The label "Screen Change" goes with token and model ScreenChangeOperator.
            _blockToolsDictionary.Add(TokenTypes.ScreenChangeOperator, isLocalOnly => new BlockContentsViewModel("Screen Change", new ScreenChangeOperator(), TokenTypes.ScreenChangeOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The label "Content Change" goes with token and model ContentChangeOperator.
            _blockToolsDictionary.Add(TokenTypes.ContentChangeOperator, isLocalOnly => new BlockContentsViewModel("Content Change", new ContentChangeOperator(), TokenTypes.ContentChangeOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The token ChangePictureDisplayOperator builds a PictureDisplayChangeOperator model;
            // the word order differs between the two names.
            _blockToolsDictionary.Add(TokenTypes.ChangePictureDisplayOperator, isLocalOnly => new BlockContentsViewModel("Change PictureDisplay", new PictureDisplayChangeOperator(), TokenTypes.ChangePictureDisplayOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // Likewise, ChangeSlideFrameOperator builds a SlideFrameChangeOperator model.
            _blockToolsDictionary.Add(TokenTypes.ChangeSlideFrameOperator, isLocalOnly => new BlockContentsViewModel("Change SlideFrame", new SlideFrameChangeOperator(), TokenTypes.ChangeSlideFrameOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The token DataDisplayOperator builds a DataDisplayInputModeChangeOperator model
            // under the label "Data Display".
            _blockToolsDictionary.Add(TokenTypes.DataDisplayOperator, isLocalOnly => new BlockContentsViewModel("Data Display", new DataDisplayInputModeChangeOperator(), TokenTypes.DataDisplayOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // WebBrowser is a TokenTypes member without the Operator suffix. Use its exact name
            // when looking it up.
            _blockToolsDictionary.Add(TokenTypes.TrendGraphOperator, isLocalOnly => new BlockContentsViewModel("TrendGraph", new TrendGraphOperator(), TokenTypes.TrendGraphOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // Token, model and label all use the BlockTrend name, with the label spaced as "Block
            // Trend".
            _blockToolsDictionary.Add(TokenTypes.BlockTrendOperator, isLocalOnly => new BlockContentsViewModel("Block Trend", new BlockTrendOperator(), TokenTypes.BlockTrendOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.WebBrowser, isLocalOnly => new BlockContentsViewModel("Web Browser", new WebBrowserOperator(), TokenTypes.WebBrowser, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The token ColorBlinkOperator builds a BlinkOperator model. The next entry,
            // CancelBlinkOperator, uses the same name for token and model.
            _blockToolsDictionary.Add(TokenTypes.ColorBlinkOperator, isLocalOnly => new BlockContentsViewModel("Color Blink", new BlinkOperator(), TokenTypes.ColorBlinkOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.CancelBlinkOperator, isLocalOnly => new BlockContentsViewModel("Cancel Color Blink", new CancelBlinkOperator(), TokenTypes.CancelBlinkOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // Alarm Summary and Alarm Group are separate operation entries, each with its own
            // model class.
            _blockToolsDictionary.Add(TokenTypes.AlarmSummaryOperator, isLocalOnly => new BlockContentsViewModel("Alarm Summary", new AlarmSummaryOperator(), TokenTypes.AlarmSummaryOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.AlarmGroupOperator, isLocalOnly => new BlockContentsViewModel("Alarm Group", new AlarmGroupOperator(), TokenTypes.AlarmGroupOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // Export, log-message and clear entries each have their own token and model, with
            // labels spaced from the class names.
            _blockToolsDictionary.Add(TokenTypes.ExportOperationLogOperator, isLocalOnly => new BlockContentsViewModel("Export Operation Log", new ExportOperationLogOperator(), TokenTypes.ExportOperationLogOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.LogCustomMessageOperator, isLocalOnly => new BlockContentsViewModel("Log Custom Message", new LogCustomMessageOperator(), TokenTypes.LogCustomMessageOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ClearOperationLogOperator, isLocalOnly => new BlockContentsViewModel("Clear Operation Log", new ClearOperationLogOperator(), TokenTypes.ClearOperationLogOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The token ExportDataLoggingOperator builds an ExportLogDataOperator model.
            _blockToolsDictionary.Add(TokenTypes.ExportDataLoggingOperator, isLocalOnly => new BlockContentsViewModel("Export DataLogging", new ExportLogDataOperator(), TokenTypes.ExportDataLoggingOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // "DataLogging" is the label here and for DataLoggingVariable among the value blocks;
            // the token decides which GetTool returns.
            _blockToolsDictionary.Add(TokenTypes.DataLoggingOperator, isLocalOnly => new BlockContentsViewModel("DataLogging", new DataLoggingOperator(), TokenTypes.DataLoggingOperator, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // Runs after the entries above are already in the dictionary. A token that both
            // methods register makes the Add in AddOperationContent throw ArgumentException.
            AddOperationContent();
        }
        
        /// <summary>
        /// Registers the trigger blocks, the first group LoadBlockToolsDictionary adds. Each entry
        /// pairs a label with a trigger model built fresh on every GetTool call.
        /// </summary>
        private void AddTriggerContents()
        {
            // The three touch entries all build a plain GestureTrigger model. Only the token
            // (GestureTrigger, RightGestureTrigger or HoverGestureTrigger) and the label differ,
            // so the token alone tells which gesture kind was picked.
            _blockToolsDictionary.Add(TokenTypes.GestureTrigger, isLocalOnly => new BlockContentsViewModel("Touch", new GestureTrigger(), TokenTypes.GestureTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.RightGestureTrigger, isLocalOnly => new BlockContentsViewModel("Right Touch", new GestureTrigger(), TokenTypes.RightGestureTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.HoverGestureTrigger, isLocalOnly => new BlockContentsViewModel("Hover", new GestureTrigger(), TokenTypes.HoverGestureTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // Periodic has its own model, separate from the calendar-based schedule triggers that
            // follow.
            _blockToolsDictionary.Add(TokenTypes.PeriodicTrigger, isLocalOnly => new BlockContentsViewModel("Periodic", new PeriodicTrigger(), TokenTypes.PeriodicTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // Each schedule period, from yearly down to hourly, has its own token and its own
            // model class. The period in the label is written in parentheses with no space before
            // it.
            _blockToolsDictionary.Add(TokenTypes.ScheduleYearlyTrigger, isLocalOnly => new BlockContentsViewModel("Schedule(Yearly)", new ScheduleYearlyTrigger(), TokenTypes.ScheduleYearlyTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ScheduleMonthlyTrigger, isLocalOnly => new BlockContentsViewModel("Schedule(Monthly)", new ScheduleMonthlyTrigger(), TokenTypes.ScheduleMonthlyTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ScheduleWeeklyTrigger, isLocalOnly => new BlockContentsViewModel("Schedule(Weekly)", new ScheduleWeeklyTrigger(), TokenTypes.ScheduleWeeklyTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ScheduleDailyTrigger, isLocalOnly => new BlockContentsViewModel("Schedule(Daily)", new ScheduleDailyTrigger(), TokenTypes.ScheduleDailyTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.ScheduleHourlyTrigger, isLocalOnly => new BlockContentsViewModel("Schedule(Hourly)", new ScheduleHourlyTrigger(), TokenTypes.ScheduleHourlyTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // "Value Change" is also the label of AssignmentOperator among the operations. The two
            // entries differ only by token and model type, so labels are not unique keys.
            _blockToolsDictionary.Add(TokenTypes.ValueChangeTrigger, isLocalOnly => new BlockContentsViewModel("Value Change", new ValueChangeTrigger(), TokenTypes.ValueChangeTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The label "Condition" goes with ConditionTrigger.
            _blockToolsDictionary.Add(TokenTypes.ConditionTrigger, isLocalOnly => new BlockContentsViewModel("Condition", new ConditionTrigger(), TokenTypes.ConditionTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // Screen status, alarm occurrence and alarm status change each have their own trigger
            // model.
            _blockToolsDictionary.Add(TokenTypes.ScreenStatusTrigger, isLocalOnly => new BlockContentsViewModel("Screen Status", new ScreenStatusTrigger(), TokenTypes.ScreenStatusTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.AlarmOccurrenceTrigger, isLocalOnly => new BlockContentsViewModel("Alarm Occurrence", new AlarmOccurrenceTrigger(), TokenTypes.AlarmOccurrenceTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.AlarmStatusChangeTrigger, isLocalOnly => new BlockContentsViewModel("Alarm Status Change", new AlarmStatusChangeTrigger(), TokenTypes.AlarmStatusChangeTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The label "Input Variable Value" goes with token and model
            // VariableUserInputChangeTrigger, so the lookup name does not match the label text.
            _blockToolsDictionary.Add(TokenTypes.VariableUserInputChangeTrigger, isLocalOnly => new BlockContentsViewModel("Input Variable Value", new VariableUserInputChangeTrigger(), TokenTypes.VariableUserInputChangeTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // UserInputTrigger and KeypadTrigger are separate entries with separate models.
            _blockToolsDictionary.Add(TokenTypes.UserInputTrigger, isLocalOnly => new BlockContentsViewModel("UserInput", new UserInputTrigger(), TokenTypes.UserInputTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.KeypadTrigger, isLocalOnly => new BlockContentsViewModel("Keypad", new KeypadTrigger(), TokenTypes.KeypadTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // "Runtime Application" also labels RuntimeApplicationOperator. This entry is the
            // trigger form, keyed by RuntimeApplicationTrigger.
            _blockToolsDictionary.Add(TokenTypes.RuntimeApplicationTrigger, isLocalOnly => new BlockContentsViewModel("Runtime Application", new RuntimeApplicationTrigger(), TokenTypes.RuntimeApplicationTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.InactivityTrigger, isLocalOnly => new BlockContentsViewModel("Inactivity", new InactivityTrigger(), TokenTypes.InactivityTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The external-device and internal low-space triggers are separate tokens with
            // separate models; their names put "LowSpace" in different positions.
            _blockToolsDictionary.Add(TokenTypes.ExternalDeviceLowSpaceTrigger, isLocalOnly => new BlockContentsViewModel("External Device Low Space", new ExternalDeviceLowSpaceTrigger(), TokenTypes.ExternalDeviceLowSpaceTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The label writes "key" in lower case ("Physical key"), unlike most labels here.
            _blockToolsDictionary.Add(TokenTypes.PhysicalKeyTrigger, isLocalOnly => new BlockContentsViewModel("Physical key", new PhysicalKeyTrigger(), TokenTypes.PhysicalKeyTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The last trigger entry: label "Low Space Internal", with token and model
            // LowSpaceInternalTrigger.
            _blockToolsDictionary.Add(TokenTypes.LowSpaceInternalTrigger, isLocalOnly => new BlockContentsViewModel("Low Space Internal", new LowSpaceInternalTrigger(), TokenTypes.LowSpaceInternalTrigger, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
        }
        
        /// <summary>
        /// Registers value source blocks. Apart from Constant, every entry wraps a plain Variable
        /// model, and what it refers to is distinguished only by its token. For example, AlarmVariable
        /// and RecipeVariable both produce a Variable.
        /// </summary>
        private void AddValueContents()
        {
            // Constant is the only value entry with its own model class.
            _blockToolsDictionary.Add(TokenTypes.Constant, isLocalOnly => new BlockContentsViewModel("Constant", new Constant(), TokenTypes.Constant, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The token VariableVariable is labelled just "Variable".
            _blockToolsDictionary.Add(TokenTypes.VariableVariable, isLocalOnly => new BlockContentsViewModel("Variable", new Variable(), TokenTypes.VariableVariable, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // Screen objects and target configurations also get a plain Variable, told apart only
            // by the tokens ScreenObjectVariable and TargetConfigurationsVariable.
            _blockToolsDictionary.Add(TokenTypes.ScreenObjectVariable, isLocalOnly => new BlockContentsViewModel("Screen Object", new Variable(), TokenTypes.ScreenObjectVariable, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.TargetConfigurationsVariable, isLocalOnly => new BlockContentsViewModel("Target", new Variable(), TokenTypes.TargetConfigurationsVariable, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // AlarmGroupVariable and AlarmVariable are separate tokens that build the same model
            // class.
            _blockToolsDictionary.Add(TokenTypes.AlarmGroupVariable, isLocalOnly => new BlockContentsViewModel("AlarmGroup", new Variable(), TokenTypes.AlarmGroupVariable, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            _blockToolsDictionary.Add(TokenTypes.AlarmVariable, isLocalOnly => new BlockContentsViewModel("Alarm", new Variable(), TokenTypes.AlarmVariable, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // "DataLogging" is also the label of DataLoggingOperator among the operations.
            // This entry is the value form, keyed by DataLoggingVariable.
            _blockToolsDictionary.Add(TokenTypes.DataLoggingVariable, isLocalOnly => new BlockContentsViewModel("DataLogging", new Variable(), TokenTypes.DataLoggingVariable, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // "Recipe" is also the label of RecipeOperator. This entry is the value form,
            // keyed by RecipeVariable.
            _blockToolsDictionary.Add(TokenTypes.RecipeVariable, isLocalOnly => new BlockContentsViewModel("Recipe", new Variable(), TokenTypes.RecipeVariable, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The label "RecipeControl" goes with RecipeControlVariable; it is separate from the
            // RecipeVariable entry above.
            _blockToolsDictionary.Add(TokenTypes.RecipeControlVariable, isLocalOnly => new BlockContentsViewModel("RecipeControl", new Variable(), TokenTypes.RecipeControlVariable, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
            // The last value entry, and the last Add of the whole load sequence.
            _blockToolsDictionary.Add(TokenTypes.OperationLogVariable, isLocalOnly => new BlockContentsViewModel("OperationLog", new Variable(), TokenTypes.OperationLogVariable, _eventAggregator, _settingAccessService, _scriptAccessor, isLocalOnly));
        }

        /// <summary>
        /// Fills this instance's catalogue. The Add methods call Dictionary.Add, which throws
        /// ArgumentException on a duplicate key. Because of that, a TokenTypes value may be
        /// registered in only one of the methods below, across all of them.
        /// </summary>
        private void LoadBlockToolsDictionary()
        {
            // The new dictionary is assigned to the field before any entry is added. If an Add
            // throws, the exception leaves GetTool and the field keeps the entries already added.
            // Later calls then skip loading, because the field is no longer null.
            _blockToolsDictionary = new Dictionary<TokenTypes, Func<bool, IToolChestContentsViewModel>>();

            // Triggers go in first. The call order affects only which Add throws on a duplicate
            // (the later one), not lookups, since entries are found by key.
            AddTriggerContents();
            // Also registers the entries from AddOperationContent, which runs at its end.
            AddOperationContents();
            // The math functions, cast and named constants.
            AddExpressionContents();
            // The If, IfElse and operator blocks.
            AddLogicContents();
            // The value blocks are added last. Once this returns, the catalogue is complete, and
            // GetTool never adds to it again.
            AddValueContents();
        }
    }
}
