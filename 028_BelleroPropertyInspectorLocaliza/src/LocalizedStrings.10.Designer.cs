namespace Bellero.PropertyInspector.Localization {
    using System;
    
    public partial class LocalizedStrings {

        public static string PI_WEBGUI_WEBSERVER_SETTING {
            get {
                return ResourceManager.GetString("PI_WEBGUI_WEBSERVER_SETTING", resourceCulture);
            }
        }
        
        public static string PI_WEBSERVER_ENABLE {
            get {
                return ResourceManager.GetString("PI_WEBSERVER_ENABLE", resourceCulture);
            }
        }
        
        public static string PI_WEBSERVER_PORTNUMBER {
            get {
                return ResourceManager.GetString("PI_WEBSERVER_PORTNUMBER", resourceCulture);
            }
        }
        
        public static string PI_WEBSERVER_SECURITYLEVELFORREAD {
            get {
                return ResourceManager.GetString("PI_WEBSERVER_SECURITYLEVELFORREAD", resourceCulture);
            }
        }
        
        public static string PI_WEBSERVER_SECURITYSETTING {
            get {
                return ResourceManager.GetString("PI_WEBSERVER_SECURITYSETTING", resourceCulture);
            }
        }
        
        public static string PI_WEBSERVERSETTINGS {
            get {
                return ResourceManager.GetString("PI_WEBSERVERSETTINGS", resourceCulture);
            }
        }
        
        public static string PI_WEHEN_EXTERNAL_FULL {
            get {
                return ResourceManager.GetString("PI_WEHEN_EXTERNAL_FULL", resourceCulture);
            }
        }
        
        public static string PI_WHENEXCEED_OVERWRITE {
            get {
                return ResourceManager.GetString("PI_WHENEXCEED_OVERWRITE", resourceCulture);
            }
        }
        
        public static string PI_WHENEXCEED_STOPLOGGING {
            get {
                return ResourceManager.GetString("PI_WHENEXCEED_STOPLOGGING", resourceCulture);
            }
        }
        
        public static string PI_WHENEXCEEDLIMIT {
            get {
                return ResourceManager.GetString("PI_WHENEXCEEDLIMIT", resourceCulture);
            }
        }
        
        public static string PI_WHENEXCEEDLIMIT_BACKUPMEMORY {
            get {
                return ResourceManager.GetString("PI_WHENEXCEEDLIMIT_BACKUPMEMORY", resourceCulture);
            }
        }
        
        public static string PI_WINDOWSETTINGS {
            get {
                return ResourceManager.GetString("PI_WINDOWSETTINGS", resourceCulture);
            }
        }
        
        public static string PI_WINDOWSETTINGS_BOOTINGMODE {
            get {
                return ResourceManager.GetString("PI_WINDOWSETTINGS_BOOTINGMODE", resourceCulture);
            }
        }
        
        public static string PI_WINDOWSETTINGS_DISPLAYPOSITION {
            get {
                return ResourceManager.GetString("PI_WINDOWSETTINGS_DISPLAYPOSITION", resourceCulture);
            }
        }
        
        public static string PI_WINDOWSETTINGS_WINDOWHEIGHT {
            get {
                return ResourceManager.GetString("PI_WINDOWSETTINGS_WINDOWHEIGHT", resourceCulture);
            }
        }
        
        public static string PI_WINDOWSETTINGS_WINDOWWIDTH {
            get {
                return ResourceManager.GetString("PI_WINDOWSETTINGS_WINDOWWIDTH", resourceCulture);
            }
        }
        
        public static string PI_WINDOWSETTINGS_XPOSITION {
            get {
                return ResourceManager.GetString("PI_WINDOWSETTINGS_XPOSITION", resourceCulture);
            }
        }
        
        public static string PI_WINDOWSETTINGS_YPOSITION {
            get {
                return ResourceManager.GetString("PI_WINDOWSETTINGS_YPOSITION", resourceCulture);
            }
        }
        
        public static string PI_WRAP {
            get {
                return ResourceManager.GetString("PI_WRAP", resourceCulture);
            }
        }
        
        public static string PI_WRITE {
            get {
                return ResourceManager.GetString("PI_WRITE", resourceCulture);
            }
        }
        
        public static string PI_ZERO_SUPPRESS {
            get {
                return ResourceManager.GetString("PI_ZERO_SUPPRESS", resourceCulture);
            }
        }
        
        public static string PI_ZOOMLEVEL {
            get {
                return ResourceManager.GetString("PI_ZOOMLEVEL", resourceCulture);
            }
        }
        
        public static string PIPE_BORDER {
            get {
                return ResourceManager.GetString("PIPE_BORDER", resourceCulture);
            }
        }
        
        public static string PIPE_FILL {
            get {
                return ResourceManager.GetString("PIPE_FILL", resourceCulture);
            }
        }
        
        public static string PLUS_MINUS_KEY_LABEL {
            get {
                return ResourceManager.GetString("PLUS_MINUS_KEY_LABEL", resourceCulture);
            }
        }
        
        public static string PM_KEY_LABEL {
            get {
                return ResourceManager.GetString("PM_KEY_LABEL", resourceCulture);
            }
        }
        
        public static string POLYETHYLENE_CHEMICAL_MIX_TANK {
            get {
                return ResourceManager.GetString("POLYETHYLENE_CHEMICAL_MIX_TANK", resourceCulture);
            }
        }
        
        public static string POLYETHYLENE_TANK_2 {
            get {
                return ResourceManager.GetString("POLYETHYLENE_TANK_2", resourceCulture);
            }
        }
        
        public static string POSITION_PERC {
            get {
                return ResourceManager.GetString("POSITION_PERC", resourceCulture);
            }
        }
        
        public static string POSITIVE_DISPLACEMENT_GEAR_PUMP {
            get {
                return ResourceManager.GetString("POSITIVE_DISPLACEMENT_GEAR_PUMP", resourceCulture);
            }
        }
        
        public static string PPI_SHOWSORT {
            get {
                return ResourceManager.GetString("PPI_SHOWSORT", resourceCulture);
            }
        }
        
        public static string PREDEFINED_Images {
            get {
                return ResourceManager.GetString("PREDEFINED_Images", resourceCulture);
            }
        }
        
        public static string PRESS {
            get {
                return ResourceManager.GetString("PRESS", resourceCulture);
            }
        }
        
        public static string PRESSSTATE {
            get {
                return ResourceManager.GetString("PRESSSTATE", resourceCulture);
            }
        }
        
        public static string PRESSSTATE_SHIFT {
            get {
                return ResourceManager.GetString("PRESSSTATE_SHIFT", resourceCulture);
            }
        }
        
        public static string PRESSURE_VESSEL {
            get {
                return ResourceManager.GetString("PRESSURE_VESSEL", resourceCulture);
            }
        }
        
        public static string Previous {
            get {
                return ResourceManager.GetString("Previous", resourceCulture);
            }
        }
        
        public static string PreviousPosition {
            get {
                return ResourceManager.GetString("PreviousPosition", resourceCulture);
            }
        }
        
        public static string RadialGradient {
            get {
                return ResourceManager.GetString("RadialGradient", resourceCulture);
            }
        }
        
        public static string Range {
            get {
                return ResourceManager.GetString("Range", resourceCulture);
            }
        }
        
        public static string REACTOR_3 {
            get {
                return ResourceManager.GetString("REACTOR_3", resourceCulture);
            }
        }
        
        public static string REACTOR_5 {
            get {
                return ResourceManager.GetString("REACTOR_5", resourceCulture);
            }
        }
        
        public static string REACTOR_6 {
            get {
                return ResourceManager.GetString("REACTOR_6", resourceCulture);
            }
        }
        
        public static string REACTOR_7 {
            get {
                return ResourceManager.GetString("REACTOR_7", resourceCulture);
            }
        }
        
        public static string REACTOR_TANK {
            get {
                return ResourceManager.GetString("REACTOR_TANK", resourceCulture);
            }
        }
        
        public static string REACTOR_WITH_HATCH_AND_LADDER {
            get {
                return ResourceManager.GetString("REACTOR_WITH_HATCH_AND_LADDER", resourceCulture);
            }
        }
        
        public static string Recipe {
            get {
                return ResourceManager.GetString("Recipe", resourceCulture);
            }
        }
        
        public static string RECIPE_SELECTOR_TITLE {
            get {
                return ResourceManager.GetString("RECIPE_SELECTOR_TITLE", resourceCulture);
            }
        }
        
        public static string Reset {
            get {
                return ResourceManager.GetString("Reset", resourceCulture);
            }
        }
        
        public static string Right {
            get {
                return ResourceManager.GetString("Right", resourceCulture);
            }
        }
        
        public static string ROTARY_VACUUM_PUMP {
            get {
                return ResourceManager.GetString("ROTARY_VACUUM_PUMP", resourceCulture);
            }
        }
        
        public static string ROTATION_ANGLE {
            get {
                return ResourceManager.GetString("ROTATION_ANGLE", resourceCulture);
            }
        }
        
        public static string ROTATION_CENTER_X {
            get {
                return ResourceManager.GetString("ROTATION_CENTER_X", resourceCulture);
            }
        }
        
        public static string ROTATION_CENTER_Y {
            get {
                return ResourceManager.GetString("ROTATION_CENTER_Y", resourceCulture);
            }
        }
        
        public static string SCREEN {
            get {
                return ResourceManager.GetString("SCREEN", resourceCulture);
            }
        }
        
        public static string ScreenChange {
            get {
                return ResourceManager.GetString("ScreenChange", resourceCulture);
            }
        }
        
        public static string ScreenId {
            get {
                return ResourceManager.GetString("ScreenId", resourceCulture);
            }
        }
        
        public static string ScrollCanvas {
            get {
                return ResourceManager.GetString("ScrollCanvas", resourceCulture);
            }
        }
        
        public static string ScrollGrid {
            get {
                return ResourceManager.GetString("ScrollGrid", resourceCulture);
            }
        }
        
        public static string SD {
            get {
                return ResourceManager.GetString("SD", resourceCulture);
            }
        }
        
        public static string SDCard {
            get {
                return ResourceManager.GetString("SDCard", resourceCulture);
            }
        }
        
        public static string Sec {
            get {
                return ResourceManager.GetString("Sec", resourceCulture);
            }
        }
        
        public static string SECURITYLEVEL {
            get {
                return ResourceManager.GetString("SECURITYLEVEL", resourceCulture);
            }
        }
        
        public static string SELECTED_OBJECTS {
            get {
                return ResourceManager.GetString("SELECTED_OBJECTS", resourceCulture);
            }
        }
        
        public static string SELECTED_VARIABLES {
            get {
                return ResourceManager.GetString("SELECTED_VARIABLES", resourceCulture);
            }
        }
        
        public static string SELECTION_IN_PROGRESS {
            get {
                return ResourceManager.GetString("SELECTION_IN_PROGRESS", resourceCulture);
            }
        }
        
        public static string SELF_PRIMING_CENTRIFUGAL_PUMP {
            get {
                return ResourceManager.GetString("SELF_PRIMING_CENTRIFUGAL_PUMP", resourceCulture);
            }
        }
        
        public static string Set {
            get {
                return ResourceManager.GetString("Set", resourceCulture);
            }
        }
        
        public static string Severity {
            get {
                return ResourceManager.GetString("Severity", resourceCulture);
            }
        }
        
        public static string SHADOW {
            get {
                return ResourceManager.GetString("SHADOW", resourceCulture);
            }
        }
        
        public static string SHIFT_KEY_LABEL {
            get {
                return ResourceManager.GetString("SHIFT_KEY_LABEL", resourceCulture);
            }
        }
        
        public static string SHIFT_LEFT_KEY_LABEL {
            get {
                return ResourceManager.GetString("SHIFT_LEFT_KEY_LABEL", resourceCulture);
            }
        }
        
        public static string SHIFT_RIGHT_KEY_LABEL {
            get {
                return ResourceManager.GetString("SHIFT_RIGHT_KEY_LABEL", resourceCulture);
            }
        }
        
        public static string SIMPLE_VALVE {
            get {
                return ResourceManager.GetString("SIMPLE_VALVE", resourceCulture);
            }
        }
        
        public static string Single {
            get {
                return ResourceManager.GetString("Single", resourceCulture);
            }
        }
        
        public static string SLIDE {
            get {
                return ResourceManager.GetString("SLIDE", resourceCulture);
            }
        }
        
        public static string Solid {
            get {
                return ResourceManager.GetString("Solid", resourceCulture);
            }
        }
        
        public static string SOURCE {
            get {
                return ResourceManager.GetString("SOURCE", resourceCulture);
            }
        }
        
        public static string SPACE_KEY_LABEL {
            get {
                return ResourceManager.GetString("SPACE_KEY_LABEL", resourceCulture);
            }
        }
        
        public static string SpecificID {
            get {
                return ResourceManager.GetString("SpecificID", resourceCulture);
            }
        }
        
        public static string Speed100M {
            get {
                return ResourceManager.GetString("Speed100M", resourceCulture);
            }
        }
        
        public static string Speed10M {
            get {
                return ResourceManager.GetString("Speed10M", resourceCulture);
            }
        }
        
        public static string SPHERICAL_TANK_2 {
            get {
                return ResourceManager.GetString("SPHERICAL_TANK_2", resourceCulture);
            }
        }
        
        public static string SPHERICAL_TANK_WITH_RIVETS {
            get {
                return ResourceManager.GetString("SPHERICAL_TANK_WITH_RIVETS", resourceCulture);
            }
        }
        
        public static string Square {
            get {
                return ResourceManager.GetString("Square", resourceCulture);
            }
        }
        
        public static string SRH_PUMP {
            get {
                return ResourceManager.GetString("SRH_PUMP", resourceCulture);
            }
        }
        
        public static string STABILIZATION_TANK {
            get {
                return ResourceManager.GetString("STABILIZATION_TANK", resourceCulture);
            }
        }
        
        public static string StackPanel {
            get {
                return ResourceManager.GetString("StackPanel", resourceCulture);
            }
        }
        
        public static string STANDARD_FLANGE_POSITIVE_DISPLACEMENT_PUMP {
            get {
                return ResourceManager.GetString("STANDARD_FLANGE_POSITIVE_DISPLACEMENT_PUMP", resourceCulture);
            }
        }
        
        public static string STARTANGLE {
            get {
                return ResourceManager.GetString("STARTANGLE", resourceCulture);
            }
        }
        
        public static string State {
            get {
                return ResourceManager.GetString("State", resourceCulture);
            }
        }
        
        public static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        public static string STOPEXPORT {
            get {
                return ResourceManager.GetString("STOPEXPORT", resourceCulture);
            }
        }
        
        public static string STOPLOGGING {
            get {
                return ResourceManager.GetString("STOPLOGGING", resourceCulture);
            }
        }
        
        public static string STORAGE_FACILITY_10 {
            get {
                return ResourceManager.GetString("STORAGE_FACILITY_10", resourceCulture);
            }
        }
        
        public static string STORAGE_FACILITY_12 {
            get {
                return ResourceManager.GetString("STORAGE_FACILITY_12", resourceCulture);
            }
        }
        
        public static string STORAGE_FACILITY_3 {
            get {
                return ResourceManager.GetString("STORAGE_FACILITY_3", resourceCulture);
            }
        }
        
        public static string STORAGE_FACILITY_4 {
            get {
                return ResourceManager.GetString("STORAGE_FACILITY_4", resourceCulture);
            }
        }
        
        public static string STORAGE_FACILITY_7 {
            get {
                return ResourceManager.GetString("STORAGE_FACILITY_7", resourceCulture);
            }
        }
        
        public static string STORAGE_TANK_WITH_LADDER {
            get {
                return ResourceManager.GetString("STORAGE_TANK_WITH_LADDER", resourceCulture);
            }
        }
        
        public static string Stretch {
            get {
                return ResourceManager.GetString("Stretch", resourceCulture);
            }
        }
        
        public static string StretchFill {
            get {
                return ResourceManager.GetString("StretchFill", resourceCulture);
            }
        }
        
        public static string String {
            get {
                return ResourceManager.GetString("String", resourceCulture);
            }
        }
        
        public static string STROKE {
            get {
                return ResourceManager.GetString("STROKE", resourceCulture);
            }
        }
        
        public static string STROKE_ARROW {
            get {
                return ResourceManager.GetString("STROKE_ARROW", resourceCulture);
            }
        }
        
        public static string STROKE_ARROW_ENDSTYLE {
            get {
                return ResourceManager.GetString("STROKE_ARROW_ENDSTYLE", resourceCulture);
            }
        }
        
        public static string STROKE_ARROW_STARTSTYLE {
            get {
                return ResourceManager.GetString("STROKE_ARROW_STARTSTYLE", resourceCulture);
            }
        }
        
        public static string STROKE_THICKNESS {
            get {
                return ResourceManager.GetString("STROKE_THICKNESS", resourceCulture);
            }
        }
        
        public static string STROKECAP {
            get {
                return ResourceManager.GetString("STROKECAP", resourceCulture);
            }
        }
        
        public static string SUBMERSIBLE_SUMP_PUMP_1 {
            get {
                return ResourceManager.GetString("SUBMERSIBLE_SUMP_PUMP_1", resourceCulture);
            }
        }
        
        public static string SubTo {
            get {
                return ResourceManager.GetString("SubTo", resourceCulture);
            }
        }
        
        public static string Subtract {
            get {
                return ResourceManager.GetString("Subtract", resourceCulture);
            }
        }
        
        public static string SUMP_PUMP {
            get {
                return ResourceManager.GetString("SUMP_PUMP", resourceCulture);
            }
        }
        
        public static string SYMBOL_PATH {
            get {
                return ResourceManager.GetString("SYMBOL_PATH", resourceCulture);
            }
        }
        
        public static string Tab {
            get {
                return ResourceManager.GetString("Tab", resourceCulture);
            }
        }
        
        public static string TAB_ADVANCED {
            get {
                return ResourceManager.GetString("TAB_ADVANCED", resourceCulture);
            }
        }
        
        public static string TAB_ADVANCED1 {
            get {
                return ResourceManager.GetString("TAB_ADVANCED1", resourceCulture);
            }
        }
        
        public static string TAB_ALLPROPERTIES {
            get {
                return ResourceManager.GetString("TAB_ALLPROPERTIES", resourceCulture);
            }
        }
        
        public static string TAB_BASIC {
            get {
                return ResourceManager.GetString("TAB_BASIC", resourceCulture);
            }
        }
        
        public static string TAB_BASIC1 {
            get {
                return ResourceManager.GetString("TAB_BASIC1", resourceCulture);
            }
        }
        
        public static string TAB_BINDINGS {
            get {
                return ResourceManager.GetString("TAB_BINDINGS", resourceCulture);
            }
        }
        
        public static string TAB_DATAACCESS {
            get {
                return ResourceManager.GetString("TAB_DATAACCESS", resourceCulture);
            }
        }
        
        public static string TAB_DATAACCESS1 {
            get {
                return ResourceManager.GetString("TAB_DATAACCESS1", resourceCulture);
            }
        }
        
        public static string TAB_DETAIL {
            get {
                return ResourceManager.GetString("TAB_DETAIL", resourceCulture);
            }
        }
        
        public static string TAB_DETAIL1 {
            get {
                return ResourceManager.GetString("TAB_DETAIL1", resourceCulture);
            }
        }
        
        public static string TAB_FAVORITE {
            get {
                return ResourceManager.GetString("TAB_FAVORITE", resourceCulture);
            }
        }
        
        public static string TAB_FAVORITE1 {
            get {
                return ResourceManager.GetString("TAB_FAVORITE1", resourceCulture);
            }
        }
        
        public static string TAB_FUNCTION {
            get {
                return ResourceManager.GetString("TAB_FUNCTION", resourceCulture);
            }
        }
        
        public static string TAB_FUNCTION1 {
            get {
                return ResourceManager.GetString("TAB_FUNCTION1", resourceCulture);
            }
        }
        
        public static string TAB_OPTIONS {
            get {
                return ResourceManager.GetString("TAB_OPTIONS", resourceCulture);
            }
        }
        
        public static string TAB_OPTIONS1 {
            get {
                return ResourceManager.GetString("TAB_OPTIONS1", resourceCulture);
            }
        }
        
        public static string TAB_PROPERTYINSPECTOR_TITLE {
            get {
                return ResourceManager.GetString("TAB_PROPERTYINSPECTOR_TITLE", resourceCulture);
            }
        }
        
        public static string TAB_PROPERTYINSPECTOR_TITLE1 {
            get {
                return ResourceManager.GetString("TAB_PROPERTYINSPECTOR_TITLE1", resourceCulture);
            }
        }
        
        public static string TAB_SEARCHRESULTS {
            get {
                return ResourceManager.GetString("TAB_SEARCHRESULTS", resourceCulture);
            }
        }
        
        public static string TAB_SETTINGS {
            get {
                return ResourceManager.GetString("TAB_SETTINGS", resourceCulture);
            }
        }
        
        public static string TAB_SETTINGS1 {
            get {
                return ResourceManager.GetString("TAB_SETTINGS1", resourceCulture);
            }
        }
        
        public static string TAB_SHAPE {
            get {
                return ResourceManager.GetString("TAB_SHAPE", resourceCulture);
            }
        }
        
        public static string TAB_SHAPE1 {
            get {
                return ResourceManager.GetString("TAB_SHAPE1", resourceCulture);
            }
        }
        
        public static string TAB_SIZELOCATION {
            get {
                return ResourceManager.GetString("TAB_SIZELOCATION", resourceCulture);
            }
        }
        
        public static string TAB_SIZELOCATION1 {
            get {
                return ResourceManager.GetString("TAB_SIZELOCATION1", resourceCulture);
            }
        }
        
        public static string TAB_TEXT {
            get {
                return ResourceManager.GetString("TAB_TEXT", resourceCulture);
            }
        }
        
        public static string TAB_TEXT1 {
            get {
                return ResourceManager.GetString("TAB_TEXT1", resourceCulture);
            }
        }
        
        public static string TAB_TOUCH {
            get {
                return ResourceManager.GetString("TAB_TOUCH", resourceCulture);
            }
        }
        
        public static string TAB_TOUCH1 {
            get {
                return ResourceManager.GetString("TAB_TOUCH1", resourceCulture);
            }
        }
        
        public static string TANK {
            get {
                return ResourceManager.GetString("TANK", resourceCulture);
            }
        }
        
        public static string TANK_1 {
            get {
                return ResourceManager.GetString("TANK_1", resourceCulture);
            }
        }
        
        public static string TANK_10 {
            get {
                return ResourceManager.GetString("TANK_10", resourceCulture);
            }
        }
        
        public static string TANK_16 {
            get {
                return ResourceManager.GetString("TANK_16", resourceCulture);
            }
        }
        
        public static string TANK_22 {
            get {
                return ResourceManager.GetString("TANK_22", resourceCulture);
            }
        }
        
        public static string TANK_23 {
            get {
                return ResourceManager.GetString("TANK_23", resourceCulture);
            }
        }
        
        public static string TANK_27 {
            get {
                return ResourceManager.GetString("TANK_27", resourceCulture);
            }
        }
        
        public static string TANK1 {
            get {
                return ResourceManager.GetString("TANK1", resourceCulture);
            }
        }
        
        public static string TANKS {
            get {
                return ResourceManager.GetString("TANKS", resourceCulture);
            }
        }
        
        public static string TARGET_SELECTOR_TITLE {
            get {
                return ResourceManager.GetString("TARGET_SELECTOR_TITLE", resourceCulture);
            }
        }
        
        public static string TBL_ADD_ACCESSORY {
            get {
                return ResourceManager.GetString("TBL_ADD_ACCESSORY", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_FAMILY_ID {
            get {
                return ResourceManager.GetString("TBL_BINDING_FAMILY_ID", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_FAMILY_ID1 {
            get {
                return ResourceManager.GetString("TBL_BINDING_FAMILY_ID1", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_GROUP_ID {
            get {
                return ResourceManager.GetString("TBL_BINDING_GROUP_ID", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_GROUP_ID1 {
            get {
                return ResourceManager.GetString("TBL_BINDING_GROUP_ID1", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_INGREDIENT {
            get {
                return ResourceManager.GetString("TBL_BINDING_INGREDIENT", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_INGREDIENT1 {
            get {
                return ResourceManager.GetString("TBL_BINDING_INGREDIENT1", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_LABEL_SCREEN_CONTENT {
            get {
                return ResourceManager.GetString("TBL_BINDING_LABEL_SCREEN_CONTENT", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_LABEL_SOURCE_OBJECT {
            get {
                return ResourceManager.GetString("TBL_BINDING_LABEL_SOURCE_OBJECT", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_LABEL_SOURCE_OBJECT1 {
            get {
                return ResourceManager.GetString("TBL_BINDING_LABEL_SOURCE_OBJECT1", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_LABEL_SOURCE_PROPERTY {
            get {
                return ResourceManager.GetString("TBL_BINDING_LABEL_SOURCE_PROPERTY", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_LABEL_SOURCE_PROPERTY1 {
            get {
                return ResourceManager.GetString("TBL_BINDING_LABEL_SOURCE_PROPERTY1", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_LANGUAGE_SELECTED_LANGUAGE {
            get {
                return ResourceManager.GetString("TBL_BINDING_LANGUAGE_SELECTED_LANGUAGE", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_LANGUAGE_SELECTED_LANGUAGE1 {
            get {
                return ResourceManager.GetString("TBL_BINDING_LANGUAGE_SELECTED_LANGUAGE1", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_RECIPE_CONTROL_ID {
            get {
                return ResourceManager.GetString("TBL_BINDING_RECIPE_CONTROL_ID", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_RECIPE_CONTROL_ID1 {
            get {
                return ResourceManager.GetString("TBL_BINDING_RECIPE_CONTROL_ID1", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_VARIABLE_SELECTED_VARIABLE {
            get {
                return ResourceManager.GetString("TBL_BINDING_VARIABLE_SELECTED_VARIABLE", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_VARIABLE_SELECTED_VARIABLE1 {
            get {
                return ResourceManager.GetString("TBL_BINDING_VARIABLE_SELECTED_VARIABLE1", resourceCulture);
            }
        }
        
        public static string TBL_EVENTS_NOT_SUPPORTED_MESSAGE {
            get {
                return ResourceManager.GetString("TBL_EVENTS_NOT_SUPPORTED_MESSAGE", resourceCulture);
            }
        }
        
        public static string TBL_LABEL_UNDEFINED {
            get {
                return ResourceManager.GetString("TBL_LABEL_UNDEFINED", resourceCulture);
            }
        }
        
        public static string TBL_LABEL_UNDEFINED1 {
            get {
                return ResourceManager.GetString("TBL_LABEL_UNDEFINED1", resourceCulture);
            }
        }
        
        public static string TBL_NOT_SUPPORTED_MESSAGE {
            get {
                return ResourceManager.GetString("TBL_NOT_SUPPORTED_MESSAGE", resourceCulture);
            }
        }
        
        public static string TBL_NOT_SUPPORTED_MESSAGE1 {
            get {
                return ResourceManager.GetString("TBL_NOT_SUPPORTED_MESSAGE1", resourceCulture);
            }
        }
        
        public static string TBL_PROPERTYINSPECTOR_ENTER_LINE_FEED {
            get {
                return ResourceManager.GetString("TBL_PROPERTYINSPECTOR_ENTER_LINE_FEED", resourceCulture);
            }
        }
        
        public static string TBL_PROPERTYINSPECTOR_LABEL_DESCRIPTION {
            get {
                return ResourceManager.GetString("TBL_PROPERTYINSPECTOR_LABEL_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string TBL_PROPERTYINSPECTOR_LABEL_DESCRIPTION1 {
            get {
                return ResourceManager.GetString("TBL_PROPERTYINSPECTOR_LABEL_DESCRIPTION1", resourceCulture);
            }
        }
        
        public static string TBL_PROPERTYINSPECTOR_LABEL_NAME {
            get {
                return ResourceManager.GetString("TBL_PROPERTYINSPECTOR_LABEL_NAME", resourceCulture);
            }
        }
        
        public static string TBL_PROPERTYINSPECTOR_LABEL_NAME1 {
            get {
                return ResourceManager.GetString("TBL_PROPERTYINSPECTOR_LABEL_NAME1", resourceCulture);
            }
        }
        
        public static string TBL_PROPERTYINSPECTOR_LABEL_TEXT {
            get {
                return ResourceManager.GetString("TBL_PROPERTYINSPECTOR_LABEL_TEXT", resourceCulture);
            }
        }
        
        public static string TBL_PROPERTYINSPECTOR_LABEL_TEXT_ID {
            get {
                return ResourceManager.GetString("TBL_PROPERTYINSPECTOR_LABEL_TEXT_ID", resourceCulture);
            }
        }
        
        public static string TBL_PROPERTYINSPECTOR_LABEL_TEXT_ID1 {
            get {
                return ResourceManager.GetString("TBL_PROPERTYINSPECTOR_LABEL_TEXT_ID1", resourceCulture);
            }
        }
        
        public static string TBL_PROPERTYINSPECTOR_LABEL_TEXT1 {
            get {
                return ResourceManager.GetString("TBL_PROPERTYINSPECTOR_LABEL_TEXT1", resourceCulture);
            }
        }
        
        public static string TBL_PROPERTYINSPECTOR_LABEL_TYPE {
            get {
                return ResourceManager.GetString("TBL_PROPERTYINSPECTOR_LABEL_TYPE", resourceCulture);
            }
        }
        
        public static string TBL_PROPERTYINSPECTOR_LABEL_TYPE1 {
            get {
                return ResourceManager.GetString("TBL_PROPERTYINSPECTOR_LABEL_TYPE1", resourceCulture);
            }
        }
        
        public static string TBL_SELECTOR_LABEL_OBJECT {
            get {
                return ResourceManager.GetString("TBL_SELECTOR_LABEL_OBJECT", resourceCulture);
            }
        }
        
        public static string TBL_TARGET_CHANGE_AFTER_LABEL {
            get {
                return ResourceManager.GetString("TBL_TARGET_CHANGE_AFTER_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_TARGET_CHANGE_BEFORE_LABEL {
            get {
                return ResourceManager.GetString("TBL_TARGET_CHANGE_BEFORE_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_TARGET_CHANGE_MODEL_LABEL {
            get {
                return ResourceManager.GetString("TBL_TARGET_CHANGE_MODEL_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_TARGET_CHANGE_RESOLUTION_LABEL {
            get {
                return ResourceManager.GetString("TBL_TARGET_CHANGE_RESOLUTION_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_TARGET_CHANGE_TYPE_LABEL {
            get {
                return ResourceManager.GetString("TBL_TARGET_CHANGE_TYPE_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_TARGTCHANGE_WARNING_MESSAGE {
            get {
                return ResourceManager.GetString("TBL_TARGTCHANGE_WARNING_MESSAGE", resourceCulture);
            }
        }
        
        public static string TBL_TARGTCHANGE_WARNING_MESSAGE1 {
            get {
                return ResourceManager.GetString("TBL_TARGTCHANGE_WARNING_MESSAGE1", resourceCulture);
            }
        }
        
        public static string TBL_TEMPLATE_LABEL_LIST {
            get {
                return ResourceManager.GetString("TBL_TEMPLATE_LABEL_LIST", resourceCulture);
            }
        }
        
        public static string TBL_TEMPLATE_LABEL_LIST1 {
            get {
                return ResourceManager.GetString("TBL_TEMPLATE_LABEL_LIST1", resourceCulture);
            }
        }
    }
}
