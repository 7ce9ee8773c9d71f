using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models;
using Bellero.SharedInterfaces.Interfaces;
using IActionBuilder = Bellero.DomainLayer.Interface.Models.IActionBuilder;

namespace Bellero.DomainLayer.Interface.Faade
{
    /// <summary>
    /// Part of the Service Layer Base Facade.
    /// The area of responsibility for this interface and its implementation is to provide mechanisms to
    /// to build global actions and packaging of global actions into global action containers.
    /// There is also support for the building of send touch events.
    /// </summary>
    public interface IGlobalActionFacade
    {

        /// <summary>
        /// Receives a screen model and returns the global actions defined
        /// within.
        /// </summary>
        /// <param name="screen">The screen to scan for global actions.</param>
        /// <returns>IEnumerable of global actions if the list of global actions is not empty, otherwise null.</returns>
        IEnumerable<IGlobalAction> GetGlobalActions( IScreen screen );

        /// <summary>
        /// Scans the list of values for filling the values dictionary with variables and returns the variables in a combo
        /// collection.
        /// </summary>
        /// <param name="defaultItem">Bool parameter is added to include or exclude none in the string collection.
        /// This is a temporary solution added for preventing "None" in shift receive data operands.
        /// The cleaner solution is to avoid 2 functions and pass a mask in or a predicate.
        /// The function needs to proceed for only number data type. It should prevent enum and boolean from being added
        /// but should allow auto when selecting numeric.</param>
        /// <returns></returns>
        IProperty GetVariableAsCombo( bool defaultItem );

        /// <summary>
        /// Client variables as a combo box source.
        /// </summary>
        IProperty GetClientVariableAsCombo();

        /// <summary>
        /// Creates a Global Action based on the TokenType and the PersistentId and
        /// and attempts to add it to the collection of loaded properties.
        /// </summary>
        /// <param name="persistentId">Rebuild stuff.</param>
        /// <param name="actionContainer">Otherwise we don't know who we belong to.</param>
        /// <param name="collection">Collection to which to add this action to -- the "Actions" property most likely.</param>
        /// <param name="globalActionType">The actual token type for determining which global action to build.</param>
        /// <returns>No return -- success is presumed if no error was thrown.</returns>
        void BuildGlobalAction(
            int persistentId,
            TokenTypes globalActionType, 
            IGlobalActionContainer actionContainer, 
            ref ICollection<IProperty> collection );

        /// <summary>
        /// Overloading of BuildGlobalAction to not take persistent ID that can be called when simplily dragging a new global action on to a
        /// configuration where no persistent ID has been defined yet e.g. new project.
        /// </summary>
        /// <param name="globalActionType"></param>
        /// <param name="actionContainer"></param>
        /// <param name="collection"></param>
        void BuildGlobalAction(TokenTypes globalActionType, IGlobalActionContainer actionContainer, ref ICollection<IProperty> collection);

        //IDictionary Values for Variable selection must match here
        //for wiring events and connecting event handling to the builders
        IProperty GetVariableAsComboWithEnumOnly(bool defaultItem);

        /// <summary>
        /// The combo variants each exclude certain variable types. defaultItem includes or omits
        /// the None entry.
        /// </summary>
        IProperty GetVariableAsComboWithoutBitType(bool defaultItem);

        IProperty GetVariableAsComboWithoutBoolType(bool defaultItem);

        IProperty GetVariableAsComboWithoutBitAndBoolType(bool defaultItem);

        IProperty GetVariableAsComboWithoutBoolAndEnumType(bool defaultItem);

        IProperty GetStringVariableAsComboWithoutBitType(bool defaultItem);

        /// <summary>
        /// Hook this up to adding SendTouchEvent/-s (prefixed with an underscore) as collection of Key/Values
        /// </summary>
        IDictionary<string,int> SendTouchEvents { get; }

        /// <summary>
        /// Gesture triggers for bits, keyed by name.
        /// </summary>
        IDictionary<string, GestureTypes> BitSendGestureTrigger { get; }

        /// <summary>
        /// Gesture triggers for words, keyed by name.
        /// </summary>
        IDictionary<string, GestureTypes> WordSendGestureTrigger { get; }

        /// <summary>
        /// Screen lists for selector controls.
        /// </summary>
        ObservableCollection<NamedObjectModel> AllScreens { get; }

        ObservableCollection<NamedObjectModel> AllScreensNameAndObjectId { get; }

        ObservableCollection<NamedObjectModel> AllScreenObjects { get; }

        ObservableCollection<NamedObjectModel> ValueChangeTriggerAllScreenObjects { get; }

        ObservableCollection<NamedObjectModel> ValueChangeTriggerAllWindowObjects { get; }

        ObservableCollection<NamedObjectModel> ValueChangeTriggerAllScreenAndAllWindowObjects { get; }

        ObservableCollection<NamedObjectModel> AllScreenAndAllWindows { get; }

        ObservableCollection<NamedObjectModel> AllScreenAndAllWindowsAndAllScreenObjectsAndAllWindowsObject { get; }

        /// <summary>
        /// Selection sources exposed as properties for the action builders.
        /// </summary>
        IProperty AllScreensVariable { get; }

        IProperty AllSystemDefinedFontVariable { get; }

        IProperty PublishedFontVariable { get; }

        IProperty OpenDialogScreens { get; }

        IProperty AllScreenObjectVariable { get; } 

        IProperty TrendGraphVariable { get; } 

        IProperty AllSplitScreens { get; } 

        IProperty AllMainScreens { get; } 

        IProperty BlockTrendGraphVariable { get; }

        IProperty AllSplitScreenObjectVariable { get; }

        IProperty PercentageOutputTargets { get; }

        /// <summary>
        /// Alarm, operation log and data logging selections are each exposed as an item list, a
        /// group ID and a group.
        /// </summary>
        IProperty AlarmVariable { get; }

        IProperty OperationLogVariable { get; }

        IProperty DataLoggingVariable { get; }

        IProperty LaunchApplicationVariable { get; }

        IProperty AlarmGroupIdVariable { get; }

        IProperty AlarmGroupVariable { get; }

        IProperty AlarmOccurrenceVariable { get; }

        IProperty OperationLogGroupIdVariable { get; }

        IProperty OperationLogGroupVariable { get; }

        IProperty DataLoggingGroupIdVariable { get; }

        IProperty DataLoggingGroupVariable { get; }

        /// <summary>
        /// Recipe selection sources.
        /// </summary>
        IProperty RecipeVariable { get; }

        IProperty RecipeGroupIdVariable { get; }

        IProperty RecipeGroupVariable { get; }

        IProperty PictureDisplayVariable { get; }

        IProperty LanguageVariable { get; }

        IProperty ToggleIntegerVariable { get; }

        IProperty RemoteModeVariable { get; }

        IProperty LanguageSwitchModeVariable { get; }
        /// <summary>
        /// To Get Enum and Bit type
        /// </summary>
        /// <returns></returns>
        IProperty GetVariableAsComboWithoutWordTypeExceptEnum();

        /// <summary>
        /// Word-type variables, not filtered on whether they are writable.
        /// </summary>
        IProperty GetWordTypeVariableAsComboWithoutWritableCondition(bool defaultItem); 

        /// <summary>
        /// Variables without bool type, including the ones marked Cms.
        /// </summary>
        IProperty GetVariableAsComboWithoutBoolTypeIncludeCms(bool defaultItem);

        /// <summary>
        /// Variables used for protection.
        /// </summary>
        IProperty GetProtectVariableAsCombo();
 
        /// <summary>
        /// Variables including the ones marked Cms.
        /// </summary>
        IProperty GetVariableAsComboWithCms( bool defaultItem );

        ObservableCollection<NamedObjectModel> FreehandPointsName { get; }

        /// <summary>
        /// Builder mappers keyed by name.
        /// </summary>
        IDictionary<string, IBuilderMapper> BuildersMapper { get; }

        IProperty LanguageProperty { get; }

        IProperty PC_ApplicationVariable { get; }

        /// <summary>
        /// Emits the result of an action builder.
        /// </summary>
        void EmitBuilderResult(IActionBuilder actionBuilder);

        //Result Operation trigger with Arguments and Result combobox selection
        IProperty LocalDefinedVariableProperty { get; }
        //Result Operation trigger with Result combobox selection
        IProperty WordLocalDefinedVariableProperty { get; }

        /// <summary>
        /// String-type locally defined variables.
        /// </summary>
        IProperty StringLocalDefinedVariableProperty { get; }

        IProperty StringSetToggleOperationSourceVariable { get; }

        IProperty RemoteModeSelectVariable { get; }

        IProperty LanguageChangeSelectVariable { get; }

        /// <summary>
        /// Recipe selection, action and control property sources.
        /// </summary>
        IProperty RecipeSelectionVariable { get; }
        IProperty RecipeActionVariable { get; }
        IProperty RecipeSelectionPropertyVariable { get; }
        /// <summary>
        /// Variables that cannot be written.
        /// </summary>
        IProperty NonWritableDirectVariable { get; }
        IProperty NonWritableControlVariable { get; }
        IProperty RecipeControlPropertyVariable { get; }
        IProperty RecipeControlActionVariable { get; }
        IProperty InitializeRecipeControlActionVariable { get; }
        IProperty RecipeResultVariable { get; }

        /// <summary>
        /// Variable that flags whether a result is valid.
        /// </summary>
        IProperty ResultValidVariable { get; }

        /// <summary>
        /// Data filtered by type category.
        /// </summary>
        IProperty AllDataNonStringType { get; }

        IProperty AllDataIntegerType { get; }

        IProperty AllStringDataType { get; }

        /// <summary>
        /// Selection sources for specific actions and objects.
        /// </summary>
        IProperty PlcSelectionVariable { get; }

        IProperty UDTStructureVariable { get; }

        IProperty DataPointVariable { get; }

        IProperty DynamicZoomScreen { get; }

        IProperty JumpScreen { get; }

        IProperty WordVariables { get; }

        IProperty ExternalInputVariable { get; }

        IProperty ChangeSlideFrameOperationPropertyList { get; }

        IProperty SaveData { get; }

        IProperty LoadDataFromInternalStorage { get; }

        IProperty LogExportSaveDestination { get; }

        IProperty LoggingMode { get; }

        IProperty Mode { get; }

        IProperty LoadDataFromStorage { get; }

        IProperty ElementType { get; }

        IProperty OneLineFreehand_TransparentColorSearchInfo { get; }

        IProperty FreehandCloseControl { get; }

        IProperty FreehandLineType { get; }

        IProperty AnimationProperties { get; }

        IProperty ExecutableProgramType { get; }

        IProperty ArrowType { get; }

        IProperty BooleanOperand { get; }

        IProperty Radian { get; }

        IProperty SwitchBooleanObject { get; }

        IProperty NextActionForSwitch { get; }

        IProperty OperandType { get; }

        IProperty OtherSide { get; }

        IProperty Orientation { get; }

        IProperty Orientation3Axis { get; }

        /// <summary>
        /// Collections of execute-program and operand options.
        /// </summary>
        ObservableCollection<IProperty> ExecuteProgram { get; }

        ObservableCollection<IProperty> ExecuteProgramLogic { get; }

        ObservableCollection<IProperty> ExecuteProgramLogicValues { get; }

        ObservableCollection<IProperty> ExecuteProgramTarget { get; }

        ObservableCollection<IProperty> Operand { get; }

        ObservableCollection<IProperty> OperandLogicOption { get; }

        ObservableCollection<IProperty> OperandLogicOptionValues { get; }

        ObservableCollection<IProperty> LogicExecutableProgramEnabledFunction { get; }
        /// <summary>
        /// Default title for a live dialog.
        /// </summary>
        string LiveDialog_DefaultTitle { get; }

        /// <summary>
        /// Clears the stored copy settings.
        /// </summary>
        void ClearCopySettings();

        /// <summary>
        /// Deep copies groups of actions and assigns IDs. The variants below copy without assigning
        /// IDs.
        /// </summary>
        void DeepCopyGlobalActionsAndPopulateIDs(ICollection<ICollection<IGlobalAction>> groupHolder, IScreenObject screenObject);        

        void DeepCopyGlobalActionsWithoutPopulatingIDs(ICollection<IGlobalAction> groupHolder, IScreenObject screenObject);

        void DeepCopyGlobalActionWithoutPopulatingId(
            ICollection<IGlobalAction> groupHolder, 
            IGlobalAction globalAction);

        /// <summary>
        /// Lists of screen and object ID pairs, each filtered by object kind.
        /// </summary>
        ObservableCollection<NamedObjectModel> GetScreenAndObjectIdFreehand();

        ObservableCollection<NamedObjectModel> GetScreenAndObjectIdPolygon();

        ObservableCollection<NamedObjectModel> GetScreenAndObjectIdCircleArc();

        ObservableCollection<NamedObjectModel> GetScreenAndObjectIdLineGraph();

        ObservableCollection<NamedObjectModel> GetScreenAndObjectIdLinearGauge();

        ObservableCollection<NamedObjectModel> GetScreenAndObjectIdMovingBlock();

        ObservableCollection<NamedObjectModel> GetScreenAndObjectIdAssociatePoint();

        ObservableCollection<NamedObjectModel> GetScreenAndObjectIdForShift();

        ObservableCollection<NamedObjectModel> GetScreenAndObjectIdMovingBlockAndRotatingBlock();

        ObservableCollection<NamedObjectModel> GetScreenAndObjectIdCircleArcAndAssociatePoint();

        ObservableCollection<NamedObjectModel> GetScreenAndObjectIdRotatingLineAndArrow();

        ObservableCollection<NamedObjectModel> GetScreenAndObjectIdRotatingLineAndMovingBlockAndBitmapAnimation();

        ObservableCollection<NamedObjectModel> GetScreenAndObjectIdBitmapAnimationOnly();

        /// <summary>
        /// Numeric pads available for selection.
        /// </summary>
        ObservableCollection<NamedObjectModel> GetNumericPads();
        /// <summary>
        /// Sets the type string for all tokens from the given token type.
        /// </summary>
        void SetAlltokensTypeString(TokenTypes type);
        /// <summary>
        /// Token type of the action currently being built.
        /// </summary>
        TokenTypes ActionType { get; set; }
        /// <summary>
        /// Ruler type options.
        /// </summary>
        IProperty RulerType { get; }

        /// <summary>
        /// Recipe families and groups.
        /// </summary>
        ObservableCollection<NamedObjectModel> GetRecipeFamilies();

        ObservableCollection<NamedObjectModel> GetRecipeGroups();

        /// <summary>
        /// Option lists for bit and word click triggers.
        /// </summary>
        IProperty BitLatchCondition { get; }
        IProperty BitClickTriggerOperation { get; }
        IProperty WordClickTriggerData { get; } 
        IProperty WordClickTriggerCondition { get; } 
        IProperty WordClickTriggerOperationForSet { get; }
        IProperty WordClickTriggerOperation { get; }
        /// <summary>
        /// Constant values for integer array set operations.
        /// </summary>
        IProperty ArraySetIntegerConstantValueList { get; }
        /// <summary>
        /// Security operation types.
        /// </summary>
        IProperty SecurityOperationTypeList { get; }
        /// <summary>
        /// Alarm summary items.
        /// </summary>
        ObservableCollection<NamedObjectModel> AlarmSummaryList { get; }
        /// <summary>
        /// Screen and object ID pairs for shift operations on bar graphs and other graph kinds.
        /// </summary>
        ObservableCollection<NamedObjectModel> GetScreenAndObjectIdForShiftForBarGraph();
        ObservableCollection<NamedObjectModel> GetScreenAndObjectIdLineGraphAndBlockTrendGraphAndRotatingBlockAndBargraph();
        /// <summary>
        /// Lists screens.
        /// </summary>
        ObservableCollection<NamedObjectModel> GetScreen();

        /// <summary>
        /// General screen items and the variable that selects among them.
        /// </summary>
        ObservableCollection<NamedObjectModel> AllScreenGenerals { get; }
        
        IProperty AllScreenGeneralVariable { get; } 

        /// <summary>
        /// Recipe databases.
        /// </summary>
        ObservableCollection<NamedObjectModel> RecipeDatabases { get; }

        /// <summary>
        /// List display options: output, paging, scrolling, sorting and row height.
        /// </summary>
        IProperty ListOutputOptions { get; }

        IProperty ListPageDirections { get; } 

        IProperty ListPageMargins { get; } 

        IProperty ListScrollDirections { get; } 

        IProperty DataRowListScrollDirections { get; } 

        IProperty ListSortOptions { get; } 

        IProperty ListRowHeightOptions { get; } 

        /// <summary>
        /// Language switch options for lists.
        /// </summary>
        IProperty ListLanguageSwitchOptions { get; } 

        /// <summary>
        /// Bit state options for lists.
        /// </summary>
        IProperty ListBitStateOptions { get; } 

        /// <summary>
        /// Sort conditions and their discrete fields.
        /// </summary>
        IProperty ListSortConditions { get; }

        IProperty ListSortDiscreteField { get; } 

        IProperty ListSortDiscreteLogicList { get; } 

        /// <summary>
        /// Operation result options.
        /// </summary>
        IProperty OperationResults { get; }

        /// <summary>
        /// Message lists: all messages, alarm messages and operation log messages.
        /// </summary>
        ObservableCollection<NamedObjectModel> AllMessageList { get; }

        ObservableCollection<NamedObjectModel> AlarmMessageList { get; }

        ObservableCollection<NamedObjectModel> OperationLogMessageList { get; }
    }
}
