/*
 * Provides one toolbox entry for a script block, tied to a single TokenTypes value that is fixed
 * at construction. The label comes from a static table that maps each block type to a localization
 * key, and it is resolved again every time DisplayText is read. When the entry is added, it
 * publishes a RequestToCreateActionEvent carrying that type through the Prism event aggregator,
 * then clears its own selection. The constructor hides every menu item, sets the width and puts
 * both stored points at the origin. Drop checks on this entry return false, and a language change
 * only re-raises DisplayText so bindings fetch the new text.
 */
using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Interfaces.TOA;
using Bellero.DomainLayer.Interface;
using Bellero.Modules.ScreenDesign.Interfaces;
using Bellero.ScriptServices.Interfaces;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.Generic;
using System.Windows;
using WPFLocalizeExtension.Extensions;

namespace Bellero.Modules.ScreenDesign.ViewModels
{
	/// <summary>
	/// Combines the toolbox contents base with IBlockDropData; ClickPoint and DropPoint are plain
	/// settable points, and this class never changes them after the constructor.
	/// </summary>
	public class BlockContentsViewModel : AbstractToolChestContentsViewModel, IBlockDropData
	{
		// ========================= フィールド =========================

		// メッセージ送信用
		private IEventAggregator eventAggregator;
		// プロジェクトの作成・編集時のみ使用可能なブロックか
		bool isLocalOnly;
		// ブロックの種類
		TokenTypes type;

		/// <summary>
		/// BlockContentsViewModelクラス
		/// </summary>
		/// <param name="name">オブジェクト名</param>
		/// <param name="contents">オブジェクト</param>
		/// <param name="type">ブロックの種類</param>
		/// <param name="eventAggregator">プリズムのイベント集約サービス</param>
		/// <param name="settingAccessor">設定アクセスサービス</param>
		/// <param name="_scriptAccessor">スクリプトアクセスサービス</param>
		/// <param name="_isLocalOnly">プロジェクトの作成・編集時のみ使用可能ブロック(プロジェクト作成・変更・自動変換時のスクリプト生成でのみ参照する)</param>
		public BlockContentsViewModel(string name, object contents, TokenTypes type, IEventAggregator eventAggregator, ISettingsAccessService settingAccessor, IScriptAccessService _scriptAccessor, bool _isLocalOnly = false)
			: base(name, contents, settingAccessor, _scriptAccessor, eventAggregator)
		{
			// メッセージブローカインスタンス格納
			this.eventAggregator = eventAggregator;

			// All three visibilities are collapsed, so a block entry offers no context menu and no
			// add or remove favorite command, unlike the compound object entry, which shows the
			// menu and the add-favorite item.
			ContextMenuVisibility = Visibility.Collapsed;
			AddFavoriteVisibility = Visibility.Collapsed;
			RemoveFavoriteVisibility = Visibility.Collapsed;

			// The flag is only stored here and read back through IsLocalOnly; nothing else in this
			// class branches on it.
			isLocalOnly = _isLocalOnly;

			// Every block entry gets the same fixed width of 120, and ActualHeight is not set
			// here, so it keeps whatever the base gives it.
			ActualWidth = 120;
			// The type is never reassigned after this line, so the label key and the type in the
			// published event always come from this constructor argument.
			this.type = type;
			// Both points start at (0,0) so that a reader gets a defined point before any other
			// code assigns one.
			ClickPoint = new Point(0, 0);
			DropPoint = new Point(0, 0);

		}

		/// <summary>
		/// Point recorded for a click on this block entry; this class only initializes it and never
		/// reads it.
		/// </summary>
		public Point ClickPoint { get; set; }

		/// <summary>
		/// 表示文字列
		/// </summary>
		public override string DisplayText
		{
			// The key is the localization assembly prefix followed by the table entry for Type;
			// for example, TokenTypes.If gives the prefix plus "TBL_IFDO_TOOLCHEST_LABEL". A type
			// with no table entry gives the bare prefix, and there is no fallback to Name here,
			// unlike the compound and container entries.
			get
			{
				// リソース文字列から取得
				return LocExtension.GetLocalizedValue<string>(
					Bellero.Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + (BlockToolChestNames.ContainsKey(Type) ? BlockToolChestNames[Type] : string.Empty));
			}
		}

		/// <summary>
		/// ドロップ座標
		/// </summary>
		public Point DropPoint { get; set; }

		/// <summary>
		/// プロジェクトの作成時または変更時のみ使用可能なブロック
		/// </summary>
		public bool IsLocalOnly
		{
			// Read-only; the value can only be set through the optional constructor argument,
			// which defaults to false.
			get { return this.isLocalOnly; }
		}

		/// <summary>
		/// ブロックの種類
		/// </summary>
		public TokenTypes Type
		{
			get { return this.type; }
		}

		/// <summary>
		/// ドロップ可能な状況であるかを判定
		/// </summary>
		public override bool CheckDropAllowed()
		{
			// Refuses drops unconditionally, whatever the entry's state or the drag data.
			return false;
		}

		/// <summary>
		/// 表示言語変更通知時の処理
		/// </summary>
		public override void OnLanguageChanged()
		{
			// Nothing is cached, so raising the change for DisplayText makes bindings rerun the
			// getter, which resolves the same key in the newly selected language.
			OnPropertyChanged(nameof(DisplayText));
		}

		/// <summary>
		/// オブジェクト追加処理
		/// </summary>
		protected override void AddObjectCore()
		{
			// Only the block type travels with the event, and subscribers decide what to build
			// from it. Selection is cleared after publishing, so the entry is left unselected
			// after each successful add; if Publish throws, IsSelected stays as it was.
			eventAggregator.GetEvent<RequestToCreateActionEvent>().Publish(new RequestToCreateActionEventArgs(this.type));
			IsSelected = false;
		}

		/// <summary>
		/// The table is static and shared by all instances, with one key per block type. A
		/// duplicate key in this initializer would make Dictionary.Add throw while the type is
		/// being initialized, which would break every use of the class. A type left out of the
		/// table still works but shows the bare-prefix lookup as its label.
		/// </summary>
		private static IDictionary<TokenTypes, string> BlockToolChestNames = new Dictionary<TokenTypes, string>()
		{
			{TokenTypes.GestureTrigger      , "TBL_GESTURE_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.RightGestureTrigger     , "TBL_RIGHT_GESTURE_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.HoverGestureTrigger         , "TBL_HOVER_GESTURE_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.PeriodicTrigger     , "TBL_PERIODIC_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.ScheduleYearlyTrigger     , "TBL_SCHEDULEYEARLY_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.ScheduleMonthlyTrigger    , "TBL_SCHEDULEMONTHLY_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.ScheduleWeeklyTrigger     , "TBL_SCHEDULEWEEKLY_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.ScheduleDailyTrigger      , "TBL_SCHEDULEDAILY_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.ScheduleHourlyTrigger     , "TBL_SCHEDULEHOURLY_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.ValueChangeTrigger           , "TBL_VALUECHANGE_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.ConditionTrigger                 , "TBL_CONDITION_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.ScreenStatusTrigger          , "TBL_STATUS_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.AlarmOccurrenceTrigger    , "TBL_ALARMOCCURRENCE_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.AlarmStatusChangeTrigger        , "TBL_ALARMSTATUS_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.VariableUserInputChangeTrigger                , "TBL_INPUTVARIABLE_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.UserInputTrigger          , "TBL_USERINPUT_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.KeypadTrigger        , "TBL_KEYPAD_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.RuntimeApplicationTrigger    , "TBL_RTAPP_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.InactivityTrigger         , "TBL_INACTIVITY_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.ExternalDeviceLowSpaceTrigger           , "TBL_LOWSPACE_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.AssignmentOperator               , "TBL_VALUECHANGE_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.BoolAssignmentOperator           , "TBL_BOOLVALUECHANGE_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.StringAssignmentOperator         , "TBL_STRINGVALUECHANGE_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ArrayOperator          , "TBL_ARRAY_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.InitializeVariableOperator   , "TBL_INITIALIZEVARIABLE_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ScreenChangeOperator              , "TBL_SCREENCHANGE_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ContentChangeOperator             , "TBL_CONTENTCHANGE_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ChangePictureDisplayOperator            , "TBL_PICTUREDISPLAY_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ChangeSlideFrameOperator              , "TBL_CHANGESLIDER_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.DataDisplayOperator               , "TBL_DATADISPLAY_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.TrendGraphOperator                 , "TBL_TRENDGRAPH_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.BlockTrendOperator                , "TBL_BLOCKTREND_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.WebBrowser            , "TBL_WEBBROWSER_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ColorBlinkOperator                , "TBL_COLORBLINK_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.CancelBlinkOperator               , "TBL_CANCELBLINK_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.AlarmSummaryOperator              , "TBL_ALARMSUMMARY_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.AlarmGroupOperator                , "TBL_ALARMGROUP_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ExportOperationLogOperator        , "TBL_EXPORTOPELOG_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.LogCustomMessageOperator          , "TBL_LOGCUSTOMMESSAGE_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ClearOperationLogOperator         , "TBL_CLEAROPELOG_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ExportDataLoggingOperator         , "TBL_EXPORTLOGDATA_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.DataLoggingOperator               , "TBL_DATALOGGING_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.RecipeOperator             , "TBL_RECIPE_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.SecurityOperator           , "TBL_SECURITY_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.LanguageChangeOperator            , "TBL_LANGUAGECHANGE_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.RuntimeApplicationOperator           , "TBL_RTAPP_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ExternalDeviceOperator            , "TBL_EXTERNALDEVICE_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.BeepOperator                 , "TBL_BEEP_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.LaunchControlPanelOperator              , "TBL_CONTROLPANEL_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.PCApplicationOperator                 , "TBL_LAUNCHAPP_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.FileManagement            , "TBL_FILEMANAGEMENT_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ExportAlarmDataOperator           , "TBL_EXPORTALARMDATA_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.DriverTalvizaOperator     , "TBL_TALVIZA_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.DelayOperator                     , "TBL_DELAY_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.DebugPrintOperator        , "TBL_DEBUGPRINT_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.OperationResult           , "TBL_OPERATIONRESULT_TOOLCHEST_LABEL"},
			{TokenTypes.If                        , "TBL_IFDO_TOOLCHEST_LABEL"},
			{TokenTypes.IfElse                  , "TBL_IFELSE_TOOLCHEST_LABEL"},
			{TokenTypes.IntOperatorToken                 , "TBL_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.ComparisonOperator            , "TBL_COMPARISON_TOOLCHEST_LABEL"},
			{TokenTypes.LogicalConditionOperator      , "TBL_LOGICALCONDITION_TOOLCHEST_LABEL"},
			{TokenTypes.NotOperator            , "TBL_NOT_TOOLCHEST_LABEL"},
			{TokenTypes.Constant             , "TBL_CONSTANT_TOOLCHEST_LABEL"},
			{TokenTypes.VariableVariable             , "TBL_VARIABLE_VALUE_TOOLCHEST_LABEL"},
			{TokenTypes.ScreenObjectVariable               , "TBL_SCREENOBJECT_VALUE_TOOLCHEST_LABEL"},
			{TokenTypes.TargetConfigurationsVariable               , "TBL_TARGET_VALUE_TOOLCHEST_LABEL"},
			{TokenTypes.AlarmVariable                , "TBL_ALARM_VALUE_TOOLCHEST_LABEL"},
			{TokenTypes.AlarmGroupVariable           , "TBL_ALARMGROUP_VALUE_TOOLCHEST_LABEL"},
			{TokenTypes.DataLoggingVariable          , "TBL_DATALOGGING_VALUE_TOOLCHEST_LABEL"},
			{TokenTypes.RecipeVariable        , "TBL_RECIPEVALUE_VALUE_TOOLCHEST_LABEL"},
			{TokenTypes.RecipeControlVariable         , "TBL_RECIPECONTROL_VALUE_TOOLCHEST_LABEL"},
			{TokenTypes.OperationLogVariable         , "TBL_OPERATIONLOG_VALUE_TOOLCHEST_LABEL"},
			{TokenTypes.Abs              , "TBL_ABS_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.Acos             , "TBL_ACOS_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.Asin             , "TBL_ASIN_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.Atan             , "TBL_ATAN_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.Atan2            , "TBL_ATAN2_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.Ceil             , "TBL_CEIL_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.Cos              , "TBL_COS_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.Exp              , "TBL_EXP_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.Floor            , "TBL_FLOOR_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.IEEEremainder    , "TBL_IEEEREMAINDER_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.Napier_S_Constant                , "TBL_E_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.Log              , "TBL_LOG_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.Max              , "TBL_MAX_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.Min              , "TBL_MIN_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.PI               , "TBL_PI_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.Pow              , "TBL_POW_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.Random           , "TBL_RANDOM_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.Rint             , "TBL_RINT_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.Round            , "TBL_ROUND_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.Sin              , "TBL_SIN_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.Sqrt             , "TBL_SQRT_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.Tan              , "TBL_TAN_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.PhysicalKeyTrigger        , "TBL_PHYSICALKEY_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.PhysicalLedOperator               , "TBL_PHYSICALLED_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.SelfDownload              , "TBL_SELFDOWNLOAD_TOOLCHEST_LABEL"},
			{TokenTypes.Cast            , "TBL_CAST_EXPRESSION_TOOLCHEST_LABEL"},
			{TokenTypes.LowSpaceInternalTrigger   , "TBL_LOWSPACE_INTERNAL_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.InternalStorageOperator, "TBL_INTERNALSTORAGE_OPERATION_TOOLCHEST_LABEL"},
		};
	}
}
