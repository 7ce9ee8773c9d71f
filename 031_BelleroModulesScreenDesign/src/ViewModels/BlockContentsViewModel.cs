using Bellero.Infrastructure.Constants;
using Bellero.Infrastructure.Events;
using Bellero.Infrastructure.Interfaces.TOA;
using Bellero.Infrastructure.Utility;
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
	/// Tool chest item for one logic block type; selecting it publishes a create-action request
	/// carrying that type instead of building a screen object model.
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

			// Block items get no context menu and cannot be added to or removed from favorites, so
			// all three menu entries stay hidden.
			ContextMenuVisibility = Visibility.Collapsed;
			AddFavoriteVisibility = Visibility.Collapsed;
			RemoveFavoriteVisibility = Visibility.Collapsed;

			isLocalOnly = _isLocalOnly;

			// Fixed preview width of 120 for every block item; no height is set here.
			ActualWidth = 120;
			this.type = type;
			// Both points start at the origin so an item that was never clicked or dropped still
			// reports a defined position.
			ClickPoint = new Point(0, 0);
			DropPoint = new Point(0, 0);

		}

		public Point ClickPoint { get; set; }

		/// <summary>
		/// 表示文字列
		/// </summary>
		public override string DisplayText
		{
			// A type missing from BlockToolChestNames looks up the bare assembly prefix with no
			// key, so the label is whatever that lookup returns for an empty key.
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
			// Fixed at construction; there is no setter, so the flag cannot change after the item
			// is built.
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
			// Block items never accept drops onto themselves, whatever is being dragged.
			return false;
		}

		/// <summary>
		/// 表示言語変更通知時の処理
		/// </summary>
		public override void OnLanguageChanged()
		{
			// The label is computed on each read, so raising the change notification is enough for
			// bindings to fetch the text in the new language.
			OnPropertyChanged(nameof(DisplayText));
		}

		/// <summary>
		/// オブジェクト追加処理
		/// </summary>
		protected override void AddObjectCore()
		{
			// The request carries only the block type; whoever handles the event decides what
			// block to build.
			eventAggregator.GetEvent<RequestToCreateActionEvent>().Publish(new RequestToCreateActionEventArgs(this.type));
			// Clearing the selection after publishing lets selecting the same item again raise a
			// new request.
			IsSelected = false;
		}

		/// <summary>
		/// Maps each block type to its resource key suffix; a type added to TokenTypes without an
		/// entry here gets no proper label. Keys must be unique or the static initializer throws
		/// when the class is first used.
		/// </summary>
		private static IDictionary<TokenTypes, string> BlockToolChestNames = new Dictionary<TokenTypes, string>()
		{
			{TokenTypes.ObjectGestureTrigger      , "TBL_GESTURE_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.ScreenRightTapTrigger     , "TBL_RIGHT_GESTURE_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.MouseHoverTrigger         , "TBL_HOVER_GESTURE_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.ObjectPeriodicTrigger     , "TBL_PERIODIC_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.ScheduleYearlyTrigger     , "TBL_SCHEDULEYEARLY_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.ScheduleMonthlyTrigger    , "TBL_SCHEDULEMONTHLY_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.ScheduleWeeklyTrigger     , "TBL_SCHEDULEWEEKLY_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.ScheduleDailyTrigger      , "TBL_SCHEDULEDAILY_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.ScheduleHourlyTrigger     , "TBL_SCHEDULEHOURLY_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.ValueChangeBool           , "TBL_VALUECHANGE_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.Condition                 , "TBL_CONDITION_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.StatusChangeBool          , "TBL_STATUS_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.AlarmOccurrenceTrigger    , "TBL_ALARMOCCURRENCE_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.AlarmStatusTrigger        , "TBL_ALARMSTATUS_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.ValueInput                , "TBL_INPUTVARIABLE_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.UserInputTrigger          , "TBL_USERINPUT_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.KeypadInputTrigger        , "TBL_KEYPAD_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.CallbackMessageTrigger    , "TBL_RTAPP_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.InactivityTrigger         , "TBL_INACTIVITY_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.LowSpaceTrigger           , "TBL_LOWSPACE_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.ChangeValue               , "TBL_VALUECHANGE_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ChangeBoolValue           , "TBL_BOOLVALUECHANGE_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ChangeStringValue         , "TBL_STRINGVALUECHANGE_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ChangeArrayValue          , "TBL_ARRAY_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.InitializeLocalVariable   , "TBL_INITIALIZEVARIABLE_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ScreenChange              , "TBL_SCREENCHANGE_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ChangeContent             , "TBL_CONTENTCHANGE_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.PictureDisplay            , "TBL_PICTUREDISPLAY_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ChangeSlider              , "TBL_CHANGESLIDER_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.DataDisplay               , "TBL_DATADISPLAY_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ShowTrend                 , "TBL_TRENDGRAPH_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.BlockTrend                , "TBL_BLOCKTREND_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.OpenWebBrowser            , "TBL_WEBBROWSER_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ColorBlink                , "TBL_COLORBLINK_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.CancelBlink               , "TBL_CANCELBLINK_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.AlarmSummary              , "TBL_ALARMSUMMARY_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.AlarmGroup                , "TBL_ALARMGROUP_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ExportOperationLog        , "TBL_EXPORTOPELOG_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.LogCustomMessage          , "TBL_LOGCUSTOMMESSAGE_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ClearOperationLog         , "TBL_CLEAROPELOG_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ExportDataLogging         , "TBL_EXPORTLOGDATA_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.DataLogging               , "TBL_DATALOGGING_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.RecipeControl             , "TBL_RECIPE_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.SecurityControl           , "TBL_SECURITY_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ChangeLanguage            , "TBL_LANGUAGECHANGE_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.CallbackMessage           , "TBL_RTAPP_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ExternalDevice            , "TBL_EXTERNALDEVICE_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.BeepSound                 , "TBL_BEEP_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ControlPanel              , "TBL_CONTROLPANEL_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.LaunchApp                 , "TBL_LAUNCHAPP_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.FileManagement            , "TBL_FILEMANAGEMENT_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ExportAlarmData           , "TBL_EXPORTALARMDATA_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.ControlTalvizaEquipment     , "TBL_TALVIZA_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.Delay                     , "TBL_DELAY_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.OutputDebugMessage        , "TBL_DEBUGPRINT_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.OperationResult           , "TBL_OPERATIONRESULT_TOOLCHEST_LABEL"},
			{TokenTypes.IfDo                      , "TBL_IFDO_TOOLCHEST_LABEL"},
			{TokenTypes.IfDoElse                  , "TBL_IFELSE_TOOLCHEST_LABEL"},
			{TokenTypes.MathValue                 , "TBL_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.MathComparison            , "TBL_COMPARISON_TOOLCHEST_LABEL"},
			{TokenTypes.MathLogicalCondition      , "TBL_LOGICALCONDITION_TOOLCHEST_LABEL"},
			{TokenTypes.MathLogicalNot            , "TBL_NOT_TOOLCHEST_LABEL"},
			{TokenTypes.ConstantValue             , "TBL_CONSTANT_TOOLCHEST_LABEL"},
			{TokenTypes.VariableValue             , "TBL_VARIABLE_VALUE_TOOLCHEST_LABEL"},
			{TokenTypes.ObjectValue               , "TBL_SCREENOBJECT_VALUE_TOOLCHEST_LABEL"},
			{TokenTypes.TargetValue               , "TBL_TARGET_VALUE_TOOLCHEST_LABEL"},
			{TokenTypes.AlarmValue                , "TBL_ALARM_VALUE_TOOLCHEST_LABEL"},
			{TokenTypes.AlarmGroupValue           , "TBL_ALARMGROUP_VALUE_TOOLCHEST_LABEL"},
			{TokenTypes.DataLoggingValue          , "TBL_DATALOGGING_VALUE_TOOLCHEST_LABEL"},
			{TokenTypes.RecipeControlValue        , "TBL_RECIPEVALUE_VALUE_TOOLCHEST_LABEL"},
			{TokenTypes.RecipeControlType         , "TBL_RECIPECONTROL_VALUE_TOOLCHEST_LABEL"},
			{TokenTypes.OperationLogValue         , "TBL_OPERATIONLOG_VALUE_TOOLCHEST_LABEL"},
			{TokenTypes.MathAbsValue              , "TBL_ABS_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.MathAcosValue             , "TBL_ACOS_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.MathAsinValue             , "TBL_ASIN_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.MathAtanValue             , "TBL_ATAN_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.MathAtan2Value            , "TBL_ATAN2_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.MathCeilValue             , "TBL_CEIL_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.MathCosValue              , "TBL_COS_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.MathExpValue              , "TBL_EXP_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.MathFloorValue            , "TBL_FLOOR_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.MathIEEEremainderValue    , "TBL_IEEEREMAINDER_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.MathEValue                , "TBL_E_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.MathLogValue              , "TBL_LOG_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.MathMaxValue              , "TBL_MAX_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.MathMinValue              , "TBL_MIN_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.MathPIValue               , "TBL_PI_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.MathPowValue              , "TBL_POW_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.MathRandomValue           , "TBL_RANDOM_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.MathRintValue             , "TBL_RINT_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.MathRoundValue            , "TBL_ROUND_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.MathSinValue              , "TBL_SIN_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.MathSqrtValue             , "TBL_SQRT_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.MathTanValue              , "TBL_TAN_MATH_TOOLCHEST_LABEL"},
			{TokenTypes.PhysicalKeyTrigger        , "TBL_PHYSICALKEY_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.PhysicalLed               , "TBL_PHYSICALLED_OPERATION_TOOLCHEST_LABEL"},
			{TokenTypes.SelfDownload              , "TBL_SELFDOWNLOAD_TOOLCHEST_LABEL"},
			{TokenTypes.CastExpression            , "TBL_CAST_EXPRESSION_TOOLCHEST_LABEL"},
			{TokenTypes.LowSpaceTriggerInternal   , "TBL_LOWSPACE_INTERNAL_TRIGGER_TOOLCHEST_LABEL"},
			{TokenTypes.InternalStorageUtilization, "TBL_INTERNALSTORAGE_OPERATION_TOOLCHEST_LABEL"},
		};
	}
}
