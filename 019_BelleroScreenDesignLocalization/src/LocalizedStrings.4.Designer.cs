namespace Bellero.ScreenDesign.Localization {
    public partial class LocalizedStrings {
        
        public static string KEYPAD {
            get {
                return ResourceManager.GetString("KEYPAD", resourceCulture);
            }
        }
        
        public static string LAMP {
            get {
                return ResourceManager.GetString("LAMP", resourceCulture);
            }
        }
        
        public static string LARGECONEBOTTOMPOLYETHYLENETANK {
            get {
                return ResourceManager.GetString("LARGECONEBOTTOMPOLYETHYLENETANK", resourceCulture);
            }
        }
        
        public static string LARGEVOLCHEMSUBMERSIBLEPUMP {
            get {
                return ResourceManager.GetString("LARGEVOLCHEMSUBMERSIBLEPUMP", resourceCulture);
            }
        }
        
        public static string LAUNCHAPPLICATION {
            get {
                return ResourceManager.GetString("LAUNCHAPPLICATION", resourceCulture);
            }
        }
        
        public static string LAUNCHCONTROLPANEL {
            get {
                return ResourceManager.GetString("LAUNCHCONTROLPANEL", resourceCulture);
            }
        }
        
        public static string LBL_BINDING_LABEL_CONVERTER {
            get {
                return ResourceManager.GetString("LBL_BINDING_LABEL_CONVERTER", resourceCulture);
            }
        }
        
        public static string LBL_BINDING_LABEL_DIRECTION {
            get {
                return ResourceManager.GetString("LBL_BINDING_LABEL_DIRECTION", resourceCulture);
            }
        }
        
        public static string Left {
            get {
                return ResourceManager.GetString("Left", resourceCulture);
            }
        }
        
        public static string LEFTSHIFT_OPERATOR {
            get {
                return ResourceManager.GetString("LEFTSHIFT_OPERATOR", resourceCulture);
            }
        }
        
        public static string LESS_THAN_EQUAL_TO {
            get {
                return ResourceManager.GetString("LESS_THAN_EQUAL_TO", resourceCulture);
            }
        }
        
        public static string LESSTHAN_EQUALTO_OPERATOR {
            get {
                return ResourceManager.GetString("LESSTHAN_EQUALTO_OPERATOR", resourceCulture);
            }
        }
        
        public static string LESSTHAN_OPERATOR {
            get {
                return ResourceManager.GetString("LESSTHAN_OPERATOR", resourceCulture);
            }
        }
        
        public static string LINE {
            get {
                return ResourceManager.GetString("LINE", resourceCulture);
            }
        }
        
        public static string LOAD {
            get {
                return ResourceManager.GetString("LOAD", resourceCulture);
            }
        }
        
        public static string LOCALSTORAGE {
            get {
                return ResourceManager.GetString("LOCALSTORAGE", resourceCulture);
            }
        }
        
        public static string LocalVariable {
            get {
                return ResourceManager.GetString("LocalVariable", resourceCulture);
            }
        }
        
        public static string LOCALVARIABLE_SELECTOR_TITLE {
            get {
                return ResourceManager.GetString("LOCALVARIABLE_SELECTOR_TITLE", resourceCulture);
            }
        }
        
        public static string Log {
            get {
                return ResourceManager.GetString("Log", resourceCulture);
            }
        }
        
        public static string LOGCUSTOMMESSAGE {
            get {
                return ResourceManager.GetString("LOGCUSTOMMESSAGE", resourceCulture);
            }
        }
        
        public static string LOGIC {
            get {
                return ResourceManager.GetString("LOGIC", resourceCulture);
            }
        }
        
        public static string LOGICALAND {
            get {
                return ResourceManager.GetString("LOGICALAND", resourceCulture);
            }
        }
        
        public static string LogicalOR {
            get {
                return ResourceManager.GetString("LogicalOR", resourceCulture);
            }
        }
        
        public static string LOGIN {
            get {
                return ResourceManager.GetString("LOGIN", resourceCulture);
            }
        }
        
        public static string LOGOUT {
            get {
                return ResourceManager.GetString("LOGOUT", resourceCulture);
            }
        }
        
        public static string LOOP {
            get {
                return ResourceManager.GetString("LOOP", resourceCulture);
            }
        }
        
        public static string LOSSINWEIGHTFEEDER {
            get {
                return ResourceManager.GetString("LOSSINWEIGHTFEEDER", resourceCulture);
            }
        }
        
        public static string LOW {
            get {
                return ResourceManager.GetString("LOW", resourceCulture);
            }
        }
        
        public static string LOWSPACE {
            get {
                return ResourceManager.GetString("LOWSPACE", resourceCulture);
            }
        }
        
        public static string LOWSPACE_LABEL {
            get {
                return ResourceManager.GetString("LOWSPACE_LABEL", resourceCulture);
            }
        }
        
        public static string MAGNETICFLOWMETER2 {
            get {
                return ResourceManager.GetString("MAGNETICFLOWMETER2", resourceCulture);
            }
        }
        
        public static string MAGNETICFLOWMETER3 {
            get {
                return ResourceManager.GetString("MAGNETICFLOWMETER3", resourceCulture);
            }
        }
        
        public static string MANUAL {
            get {
                return ResourceManager.GetString("MANUAL", resourceCulture);
            }
        }
        
        public static string March {
            get {
                return ResourceManager.GetString("March", resourceCulture);
            }
        }
        
        public static string MASSFLOWMETER {
            get {
                return ResourceManager.GetString("MASSFLOWMETER", resourceCulture);
            }
        }
        
        public static string MASTER_SCREEN {
            get {
                return ResourceManager.GetString("MASTER_SCREEN", resourceCulture);
            }
        }
        
        public static string MATERIALHANDLING {
            get {
                return ResourceManager.GetString("MATERIALHANDLING", resourceCulture);
            }
        }
        
        public static string May {
            get {
                return ResourceManager.GetString("May", resourceCulture);
            }
        }
        
        public static string MEDIUM {
            get {
                return ResourceManager.GetString("MEDIUM", resourceCulture);
            }
        }
        
        public static string MEDIUMLOW {
            get {
                return ResourceManager.GetString("MEDIUMLOW", resourceCulture);
            }
        }
        
        public static string METERINGPUMP1 {
            get {
                return ResourceManager.GetString("METERINGPUMP1", resourceCulture);
            }
        }
        
        public static string MICROFLOWMETER {
            get {
                return ResourceManager.GetString("MICROFLOWMETER", resourceCulture);
            }
        }
        
        public static string MINUS_OPERATOR {
            get {
                return ResourceManager.GetString("MINUS_OPERATOR", resourceCulture);
            }
        }
        
        public static string MINUTE {
            get {
                return ResourceManager.GetString("MINUTE", resourceCulture);
            }
        }
        
        public static string MINUTES {
            get {
                return ResourceManager.GetString("MINUTES", resourceCulture);
            }
        }
        
        public static string MIXEDFLOWINLINEFAN {
            get {
                return ResourceManager.GetString("MIXEDFLOWINLINEFAN", resourceCulture);
            }
        }
        
        public static string MIXTANK {
            get {
                return ResourceManager.GetString("MIXTANK", resourceCulture);
            }
        }
        
        public static string MNU_BRINGTOVIEW_LABEL_HEADER {
            get {
                return ResourceManager.GetString("MNU_BRINGTOVIEW_LABEL_HEADER", resourceCulture);
            }
        }
        
        public static string MNU_GRIDLINESETTINGS {
            get {
                return ResourceManager.GetString("MNU_GRIDLINESETTINGS", resourceCulture);
            }
        }
        
        public static string MNU_SNAPOBJECTS {
            get {
                return ResourceManager.GetString("MNU_SNAPOBJECTS", resourceCulture);
            }
        }
        
        public static string MNU_VIEWCURSOR {
            get {
                return ResourceManager.GetString("MNU_VIEWCURSOR", resourceCulture);
            }
        }
        
        public static string MNU_VIEWRULER {
            get {
                return ResourceManager.GetString("MNU_VIEWRULER", resourceCulture);
            }
        }
        
        public static string MODE {
            get {
                return ResourceManager.GetString("MODE", resourceCulture);
            }
        }
        
        public static string MODECHANGE {
            get {
                return ResourceManager.GetString("MODECHANGE", resourceCulture);
            }
        }
        
        public static string MODIFICATION_ON_SECTION {
            get {
                return ResourceManager.GetString("MODIFICATION_ON_SECTION", resourceCulture);
            }
        }
        
        public static string Monday {
            get {
                return ResourceManager.GetString("Monday", resourceCulture);
            }
        }
        
        public static string MONTH {
            get {
                return ResourceManager.GetString("MONTH", resourceCulture);
            }
        }
        
        public static string MORE_OPTIONS_TOOLTIP {
            get {
                return ResourceManager.GetString("MORE_OPTIONS_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MOTOR10 {
            get {
                return ResourceManager.GetString("MOTOR10", resourceCulture);
            }
        }
        
        public static string MOTOR15 {
            get {
                return ResourceManager.GetString("MOTOR15", resourceCulture);
            }
        }
        
        public static string MOTOR17 {
            get {
                return ResourceManager.GetString("MOTOR17", resourceCulture);
            }
        }
        
        public static string MOTOR2 {
            get {
                return ResourceManager.GetString("MOTOR2", resourceCulture);
            }
        }
        
        public static string MOTOR4 {
            get {
                return ResourceManager.GetString("MOTOR4", resourceCulture);
            }
        }
        
        public static string MOTOR5 {
            get {
                return ResourceManager.GetString("MOTOR5", resourceCulture);
            }
        }
        
        public static string MOTOR6 {
            get {
                return ResourceManager.GetString("MOTOR6", resourceCulture);
            }
        }
        
        public static string MOTOR8 {
            get {
                return ResourceManager.GetString("MOTOR8", resourceCulture);
            }
        }
        
        public static string MOTORS {
            get {
                return ResourceManager.GetString("MOTORS", resourceCulture);
            }
        }
        
        public static string MOUSEENTER {
            get {
                return ResourceManager.GetString("MOUSEENTER", resourceCulture);
            }
        }
        
        public static string MOUSELEAVE {
            get {
                return ResourceManager.GetString("MOUSELEAVE", resourceCulture);
            }
        }
        
        public static string MOUSEOVER {
            get {
                return ResourceManager.GetString("MOUSEOVER", resourceCulture);
            }
        }
        
        public static string MOUSERIGHTCLICK {
            get {
                return ResourceManager.GetString("MOUSERIGHTCLICK", resourceCulture);
            }
        }
        
        public static string MOVE_BLOCK {
            get {
                return ResourceManager.GetString("MOVE_BLOCK", resourceCulture);
            }
        }
        
        public static string MOVE_BRANCH {
            get {
                return ResourceManager.GetString("MOVE_BRANCH", resourceCulture);
            }
        }
        
        public static string MOVE_DOWN {
            get {
                return ResourceManager.GetString("MOVE_DOWN", resourceCulture);
            }
        }
        
        public static string MOVE_LINE {
            get {
                return ResourceManager.GetString("MOVE_LINE", resourceCulture);
            }
        }
        
        public static string MOVE_POINT {
            get {
                return ResourceManager.GetString("MOVE_POINT", resourceCulture);
            }
        }
        
        public static string MOVE_SECTION {
            get {
                return ResourceManager.GetString("MOVE_SECTION", resourceCulture);
            }
        }
        
        public static string MOVE_UP {
            get {
                return ResourceManager.GetString("MOVE_UP", resourceCulture);
            }
        }
        
        public static string MOVEPLOTTONEWTIME {
            get {
                return ResourceManager.GetString("MOVEPLOTTONEWTIME", resourceCulture);
            }
        }
        
        public static string MOVEPLOTTOPASTTIME {
            get {
                return ResourceManager.GetString("MOVEPLOTTOPASTTIME", resourceCulture);
            }
        }
        
        public static string MOVETONEWDATAPOINT {
            get {
                return ResourceManager.GetString("MOVETONEWDATAPOINT", resourceCulture);
            }
        }
        
        public static string MOVETOPASTDATAPOINT {
            get {
                return ResourceManager.GetString("MOVETOPASTDATAPOINT", resourceCulture);
            }
        }
        
        public static string MSG_BIND_READY_CONTENT {
            get {
                return ResourceManager.GetString("MSG_BIND_READY_CONTENT", resourceCulture);
            }
        }
        
        public static string MSG_BIND_READY_SCREEN {
            get {
                return ResourceManager.GetString("MSG_BIND_READY_SCREEN", resourceCulture);
            }
        }
        
        public static string MSG_CONTENT {
            get {
                return ResourceManager.GetString("MSG_CONTENT", resourceCulture);
            }
        }
        
        public static string MSG_DELETE_DATA {
            get {
                return ResourceManager.GetString("MSG_DELETE_DATA", resourceCulture);
            }
        }
        
        public static string MSG_LOCAL_VAR_LIMIT_EXCEEDED_MESSAGE {
            get {
                return ResourceManager.GetString("MSG_LOCAL_VAR_LIMIT_EXCEEDED_MESSAGE", resourceCulture);
            }
        }
        
        public static string MSG_LOCAL_VAR_LIMIT_EXCEEDED_TITLE {
            get {
                return ResourceManager.GetString("MSG_LOCAL_VAR_LIMIT_EXCEEDED_TITLE", resourceCulture);
            }
        }
        
        public static string MSG_PANEL {
            get {
                return ResourceManager.GetString("MSG_PANEL", resourceCulture);
            }
        }
        
        public static string MSG_PANEL_OVERRIDE {
            get {
                return ResourceManager.GetString("MSG_PANEL_OVERRIDE", resourceCulture);
            }
        }
        
        public static string MSG_PASTE_BLOCKLY_TO_EDITOR {
            get {
                return ResourceManager.GetString("MSG_PASTE_BLOCKLY_TO_EDITOR", resourceCulture);
            }
        }
        
        public static string MSG_PASTE_EDITOR_TO_BLOCKLY {
            get {
                return ResourceManager.GetString("MSG_PASTE_EDITOR_TO_BLOCKLY", resourceCulture);
            }
        }
        
        public static string MSG_REBUILD_PANEL {
            get {
                return ResourceManager.GetString("MSG_REBUILD_PANEL", resourceCulture);
            }
        }
        
        public static string MSG_SAVE_PANEL_DETAILS {
            get {
                return ResourceManager.GetString("MSG_SAVE_PANEL_DETAILS", resourceCulture);
            }
        }
        
        public static string MSG_SAVE_PANEL_TITLE {
            get {
                return ResourceManager.GetString("MSG_SAVE_PANEL_TITLE", resourceCulture);
            }
        }
        
        public static string MSG_SAVING {
            get {
                return ResourceManager.GetString("MSG_SAVING", resourceCulture);
            }
        }
        
        public static string MSG_SCREEN {
            get {
                return ResourceManager.GetString("MSG_SCREEN", resourceCulture);
            }
        }
        
        public static string MSG_SCREEN_CLOSE {
            get {
                return ResourceManager.GetString("MSG_SCREEN_CLOSE", resourceCulture);
            }
        }
        
        public static string MSG_STATUS_REPLACING {
            get {
                return ResourceManager.GetString("MSG_STATUS_REPLACING", resourceCulture);
            }
        }
        
        public static string MSG_VARIABLE_EXISTS {
            get {
                return ResourceManager.GetString("MSG_VARIABLE_EXISTS", resourceCulture);
            }
        }
        
        public static string MULTIPLE_CUT {
            get {
                return ResourceManager.GetString("MULTIPLE_CUT", resourceCulture);
            }
        }
        
        public static string MULTIPLE_DELETE {
            get {
                return ResourceManager.GetString("MULTIPLE_DELETE", resourceCulture);
            }
        }
        
        public static string MULTIPLE_PASTE {
            get {
                return ResourceManager.GetString("MULTIPLE_PASTE", resourceCulture);
            }
        }
        
        public static string MULTIPOINTFLOWMETER {
            get {
                return ResourceManager.GetString("MULTIPOINTFLOWMETER", resourceCulture);
            }
        }
        
        public static string MULTO {
            get {
                return ResourceManager.GetString("MULTO", resourceCulture);
            }
        }
        
        public static string N_STATELAMP {
            get {
                return ResourceManager.GetString("N-STATELAMP", resourceCulture);
            }
        }
        
        public static string NANDTO {
            get {
                return ResourceManager.GetString("NANDTO", resourceCulture);
            }
        }
        
        public static string NEW {
            get {
                return ResourceManager.GetString("NEW", resourceCulture);
            }
        }
        
        public static string NEXT {
            get {
                return ResourceManager.GetString("NEXT", resourceCulture);
            }
        }
        
        public static string NEXTALARM {
            get {
                return ResourceManager.GetString("NEXTALARM", resourceCulture);
            }
        }
        
        public static string Nineteenth {
            get {
                return ResourceManager.GetString("Nineteenth", resourceCulture);
            }
        }
        
        public static string Ninth {
            get {
                return ResourceManager.GetString("Ninth", resourceCulture);
            }
        }
        
        public static string NITROGENGENERATOR {
            get {
                return ResourceManager.GetString("NITROGENGENERATOR", resourceCulture);
            }
        }
        
        public static string NONE_OPERATOR {
            get {
                return ResourceManager.GetString("NONE_OPERATOR", resourceCulture);
            }
        }
        
        public static string NOOFCHARS {
            get {
                return ResourceManager.GetString("NOOFCHARS", resourceCulture);
            }
        }
        
        public static string NORTO {
            get {
                return ResourceManager.GetString("NORTO", resourceCulture);
            }
        }
        
        public static string NOT_EQUALTO_OPERATOR {
            get {
                return ResourceManager.GetString("NOT_EQUALTO_OPERATOR", resourceCulture);
            }
        }
        
        public static string November {
            get {
                return ResourceManager.GetString("November", resourceCulture);
            }
        }
        
        public static string NUD_ANGLE_TOOLTIP {
            get {
                return ResourceManager.GetString("NUD_ANGLE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string NUD_OFFSET_TOOLTIP {
            get {
                return ResourceManager.GetString("NUD_OFFSET_TOOLTIP", resourceCulture);
            }
        }
        
        public static string NUMERICDISPLAY {
            get {
                return ResourceManager.GetString("NUMERICDISPLAY", resourceCulture);
            }
        }
        
        public static string OBJECT_LIST_NO_OBJECT_MESSAGE {
            get {
                return ResourceManager.GetString("OBJECT_LIST_NO_OBJECT_MESSAGE", resourceCulture);
            }
        }
        
        public static string OBJECT_RENAME {
            get {
                return ResourceManager.GetString("OBJECT_RENAME", resourceCulture);
            }
        }
        
        public static string OBJECT_TRIGGER_ADDED {
            get {
                return ResourceManager.GetString("OBJECT_TRIGGER_ADDED", resourceCulture);
            }
        }
        
        public static string October {
            get {
                return ResourceManager.GetString("October", resourceCulture);
            }
        }
        
        public static string OFF {
            get {
                return ResourceManager.GetString("OFF", resourceCulture);
            }
        }
        
        public static string OILPUMP {
            get {
                return ResourceManager.GetString("OILPUMP", resourceCulture);
            }
        }
        
        public static string OILWELLPUMP {
            get {
                return ResourceManager.GetString("OILWELLPUMP", resourceCulture);
            }
        }
        
        public static string ON {
            get {
                return ResourceManager.GetString("ON", resourceCulture);
            }
        }
        
        public static string ONEHUNDREDMSECS {
            get {
                return ResourceManager.GetString("ONEHUNDREDMSECS", resourceCulture);
            }
        }
        
        public static string ONESHOT {
            get {
                return ResourceManager.GetString("ONESHOT", resourceCulture);
            }
        }
        
        public static string OPERATIONS {
            get {
                return ResourceManager.GetString("OPERATIONS", resourceCulture);
            }
        }
        
        public static string ORTO {
            get {
                return ResourceManager.GetString("ORTO", resourceCulture);
            }
        }
        
        public static string OVERWRITE {
            get {
                return ResourceManager.GetString("OVERWRITE", resourceCulture);
            }
        }
        
        public static string PANEL_ID_ALREADY_EXISTS {
            get {
                return ResourceManager.GetString("PANEL_ID_ALREADY_EXISTS", resourceCulture);
            }
        }
        
        public static string PANEL_ID_CANNOT_RENUMBER {
            get {
                return ResourceManager.GetString("PANEL_ID_CANNOT_RENUMBER", resourceCulture);
            }
        }
        
        public static string PARAMETER {
            get {
                return ResourceManager.GetString("PARAMETER", resourceCulture);
            }
        }
        
        public static string ParseNumberAndSetTo {
            get {
                return ResourceManager.GetString("ParseNumberAndSetTo", resourceCulture);
            }
        }
        
        public static string PARTICLES {
            get {
                return ResourceManager.GetString("PARTICLES", resourceCulture);
            }
        }
        
        public static string PARTS {
            get {
                return ResourceManager.GetString("PARTS", resourceCulture);
            }
        }
        
        public static string PASSWORD {
            get {
                return ResourceManager.GetString("PASSWORD", resourceCulture);
            }
        }
        
        public static string PASTE_BLOCK {
            get {
                return ResourceManager.GetString("PASTE_BLOCK", resourceCulture);
            }
        }
        
        public static string PASTE_BLOCKS {
            get {
                return ResourceManager.GetString("PASTE_BLOCKS", resourceCulture);
            }
        }
        
        public static string PASTE_ERROR_CAPTION {
            get {
                return ResourceManager.GetString("PASTE_ERROR_CAPTION", resourceCulture);
            }
        }
        
        public static string PASTE_SECTION {
            get {
                return ResourceManager.GetString("PASTE_SECTION", resourceCulture);
            }
        }
        
        public static string PASTEBRANCH {
            get {
                return ResourceManager.GetString("PASTEBRANCH", resourceCulture);
            }
        }
        
        public static string PASV {
            get {
                return ResourceManager.GetString("PASV", resourceCulture);
            }
        }
        
        public static string PATH {
            get {
                return ResourceManager.GetString("PATH", resourceCulture);
            }
        }
        
        public static string PAUSE {
            get {
                return ResourceManager.GetString("PAUSE", resourceCulture);
            }
        }
        
        public static string PB_DELETE_MESSAGE {
            get {
                return ResourceManager.GetString("PB_DELETE_MESSAGE", resourceCulture);
            }
        }
        
        public static string PERCENT_OPERATOR {
            get {
                return ResourceManager.GetString("PERCENT_OPERATOR", resourceCulture);
            }
        }
        
        public static string PERFORMBROWSEROPERATION {
            get {
                return ResourceManager.GetString("PERFORMBROWSEROPERATION", resourceCulture);
            }
        }
        
        public static string PERFORMEXTERNALDEVICEOPERATION {
            get {
                return ResourceManager.GetString("PERFORMEXTERNALDEVICEOPERATION", resourceCulture);
            }
        }
        
        public static string PERFORMFILEOPERATION {
            get {
                return ResourceManager.GetString("PERFORMFILEOPERATION", resourceCulture);
            }
        }
        
        public static string PERFORMLOCALSTORAGEOPERATION {
            get {
                return ResourceManager.GetString("PERFORMLOCALSTORAGEOPERATION", resourceCulture);
            }
        }
        
        public static string PERFORMRECIPEOPERATION {
            get {
                return ResourceManager.GetString("PERFORMRECIPEOPERATION", resourceCulture);
            }
        }
        
        public static string PERFORMRUNTIMEOPERATION {
            get {
                return ResourceManager.GetString("PERFORMRUNTIMEOPERATION", resourceCulture);
            }
        }
        
        public static string PERFORMSECURITYOPERATION {
            get {
                return ResourceManager.GetString("PERFORMSECURITYOPERATION", resourceCulture);
            }
        }
        
        public static string PERIODIC {
            get {
                return ResourceManager.GetString("PERIODIC", resourceCulture);
            }
        }
        
        public static string PERIODIC_SCHEDULE {
            get {
                return ResourceManager.GetString("PERIODIC_SCHEDULE", resourceCulture);
            }
        }
        
        public static string PHYSICALKEY {
            get {
                return ResourceManager.GetString("PHYSICALKEY", resourceCulture);
            }
        }
        
        public static string PhysicalLED {
            get {
                return ResourceManager.GetString("PhysicalLED", resourceCulture);
            }
        }
        
        public static string PHYSICALLEDOPERATION {
            get {
                return ResourceManager.GetString("PHYSICALLEDOPERATION", resourceCulture);
            }
        }
        
        public static string PI_100MilliSecond {
            get {
                return ResourceManager.GetString("PI_100MilliSecond", resourceCulture);
            }
        }
        
        public static string PI_ABS {
            get {
                return ResourceManager.GetString("PI_ABS", resourceCulture);
            }
        }
        
        public static string PI_ACOS {
            get {
                return ResourceManager.GetString("PI_ACOS", resourceCulture);
            }
        }
        
        public static string PI_ALARM {
            get {
                return ResourceManager.GetString("PI_ALARM", resourceCulture);
            }
        }
        
        public static string PI_ALARM_GROUP {
            get {
                return ResourceManager.GetString("PI_ALARM_GROUP", resourceCulture);
            }
        }
        
        public static string PI_ALARM_GROUP_LABEL {
            get {
                return ResourceManager.GetString("PI_ALARM_GROUP_LABEL", resourceCulture);
            }
        }
        
        public static string PI_ALL {
            get {
                return ResourceManager.GetString("PI_ALL", resourceCulture);
            }
        }
        
        public static string PI_ASIN {
            get {
                return ResourceManager.GetString("PI_ASIN", resourceCulture);
            }
        }
        
        public static string PI_ATAN {
            get {
                return ResourceManager.GetString("PI_ATAN", resourceCulture);
            }
        }
        
        public static string PI_ATAN2 {
            get {
                return ResourceManager.GetString("PI_ATAN2", resourceCulture);
            }
        }
        
        public static string PI_CAST {
            get {
                return ResourceManager.GetString("PI_CAST", resourceCulture);
            }
        }
        
        public static string PI_CEIL {
            get {
                return ResourceManager.GetString("PI_CEIL", resourceCulture);
            }
        }
        
        public static string PI_CHANGE_ANY_STATUS {
            get {
                return ResourceManager.GetString("PI_CHANGE_ANY_STATUS", resourceCulture);
            }
        }
        
        public static string PI_CHANGE_SLIDE_CONTENT {
            get {
                return ResourceManager.GetString("PI_CHANGE_SLIDE_CONTENT", resourceCulture);
            }
        }
        
        public static string PI_COMPARISON_CONDITION {
            get {
                return ResourceManager.GetString("PI_COMPARISON_CONDITION", resourceCulture);
            }
        }
        
        public static string PI_CONDITION_SOURCE {
            get {
                return ResourceManager.GetString("PI_CONDITION_SOURCE", resourceCulture);
            }
        }
        
        public static string PI_CONSTANT {
            get {
                return ResourceManager.GetString("PI_CONSTANT", resourceCulture);
            }
        }
        
        public static string PI_CONVERT_TO_NUMERIC {
            get {
                return ResourceManager.GetString("PI_CONVERT_TO_NUMERIC", resourceCulture);
            }
        }
        
        public static string PI_CONVERT_TO_STRING {
            get {
                return ResourceManager.GetString("PI_CONVERT_TO_STRING", resourceCulture);
            }
        }
        
        public static string PI_COS {
            get {
                return ResourceManager.GetString("PI_COS", resourceCulture);
            }
        }
        
        public static string PI_DATA_LOGGING {
            get {
                return ResourceManager.GetString("PI_DATA_LOGGING", resourceCulture);
            }
        }
        
        public static string PI_DATA_LOGGING_LABEL {
            get {
                return ResourceManager.GetString("PI_DATA_LOGGING_LABEL", resourceCulture);
            }
        }
        
        public static string PI_DATE {
            get {
                return ResourceManager.GetString("PI_DATE", resourceCulture);
            }
        }
        
        public static string PI_DECIMAL_DIGITS {
            get {
                return ResourceManager.GetString("PI_DECIMAL_DIGITS", resourceCulture);
            }
        }
        
        public static string PI_E {
            get {
                return ResourceManager.GetString("PI_E", resourceCulture);
            }
        }
        
        public static string PI_ENABLE_DELAY {
            get {
                return ResourceManager.GetString("PI_ENABLE_DELAY", resourceCulture);
            }
        }
        
        public static string PI_EQUIPMENT {
            get {
                return ResourceManager.GetString("PI_EQUIPMENT", resourceCulture);
            }
        }
        
        public static string PI_EXP {
            get {
                return ResourceManager.GetString("PI_EXP", resourceCulture);
            }
        }
        
        public static string PI_EXTRACT_STRING_TO {
            get {
                return ResourceManager.GetString("PI_EXTRACT_STRING_TO", resourceCulture);
            }
        }
        
        public static string PI_FLOOR {
            get {
                return ResourceManager.GetString("PI_FLOOR", resourceCulture);
            }
        }
        
        public static string PI_FONTTYPE {
            get {
                return ResourceManager.GetString("PI_FONTTYPE", resourceCulture);
            }
        }
        
        public static string PI_HI {
            get {
                return ResourceManager.GetString("PI_HI", resourceCulture);
            }
        }
        
        public static string PI_HIHI {
            get {
                return ResourceManager.GetString("PI_HIHI", resourceCulture);
            }
        }
        
        public static string PI_IEEE_REMAINDER {
            get {
                return ResourceManager.GetString("PI_IEEE_REMAINDER", resourceCulture);
            }
        }
        
        public static string PI_IF {
            get {
                return ResourceManager.GetString("PI_IF", resourceCulture);
            }
        }
        
        public static string PI_IF_ELSE {
            get {
                return ResourceManager.GetString("PI_IF_ELSE", resourceCulture);
            }
        }
        
        public static string PI_INACTIVITY_LABEL {
            get {
                return ResourceManager.GetString("PI_INACTIVITY_LABEL", resourceCulture);
            }
        }
        
        public static string PI_INTEGER_DIGITS {
            get {
                return ResourceManager.GetString("PI_INTEGER_DIGITS", resourceCulture);
            }
        }
        
        public static string PI_LANGUAGETEXTID {
            get {
                return ResourceManager.GetString("PI_LANGUAGETEXTID", resourceCulture);
            }
        }
        
        public static string PI_LAYOUT {
            get {
                return ResourceManager.GetString("PI_LAYOUT", resourceCulture);
            }
        }
        
        public static string PI_LO {
            get {
                return ResourceManager.GetString("PI_LO", resourceCulture);
            }
        }
        
        public static string PI_LOG {
            get {
                return ResourceManager.GetString("PI_LOG", resourceCulture);
            }
        }
        
        public static string PI_LOGICAL_CONDITION {
            get {
                return ResourceManager.GetString("PI_LOGICAL_CONDITION", resourceCulture);
            }
        }
        
        public static string PI_LOLO {
            get {
                return ResourceManager.GetString("PI_LOLO", resourceCulture);
            }
        }
        
        public static string PI_MATH {
            get {
                return ResourceManager.GetString("PI_MATH", resourceCulture);
            }
        }
        
        public static string PI_MAX {
            get {
                return ResourceManager.GetString("PI_MAX", resourceCulture);
            }
        }
        
        public static string PI_MilliSecond {
            get {
                return ResourceManager.GetString("PI_MilliSecond", resourceCulture);
            }
        }
        
        public static string PI_MIN {
            get {
                return ResourceManager.GetString("PI_MIN", resourceCulture);
            }
        }
        
        public static string PI_NOT {
            get {
                return ResourceManager.GetString("PI_NOT", resourceCulture);
            }
        }
        
        public static string PI_NUM_OF {
            get {
                return ResourceManager.GetString("PI_NUM_OF", resourceCulture);
            }
        }
        
        public static string PI_OBJECT {
            get {
                return ResourceManager.GetString("PI_OBJECT", resourceCulture);
            }
        }
        
        public static string PI_OPERATION_LOG {
            get {
                return ResourceManager.GetString("PI_OPERATION_LOG", resourceCulture);
            }
        }
        
        public static string PI_OPERATION_LOG_LABEL {
            get {
                return ResourceManager.GetString("PI_OPERATION_LOG_LABEL", resourceCulture);
            }
        }
        
        public static string PI_PI {
            get {
                return ResourceManager.GetString("PI_PI", resourceCulture);
            }
        }
        
        public static string PI_POW {
            get {
                return ResourceManager.GetString("PI_POW", resourceCulture);
            }
        }
        
        public static string PI_RANDOM {
            get {
                return ResourceManager.GetString("PI_RANDOM", resourceCulture);
            }
        }
        
        public static string PI_RECIPE {
            get {
                return ResourceManager.GetString("PI_RECIPE", resourceCulture);
            }
        }
        
        public static string PI_RECIPE_CONTROL {
            get {
                return ResourceManager.GetString("PI_RECIPE_CONTROL", resourceCulture);
            }
        }
        
        public static string PI_RECIPE_CONTROL_LABEL {
            get {
                return ResourceManager.GetString("PI_RECIPE_CONTROL_LABEL", resourceCulture);
            }
        }
    }
}
