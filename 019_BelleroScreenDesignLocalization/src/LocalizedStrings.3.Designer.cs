namespace Bellero.ScreenDesign.Localization {
    public partial class LocalizedStrings {
        
        public static string EDITOR_TOOLCHEST_MOUSELEAVE {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_MOUSELEAVE", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_MOUSELEAVEWITHDELAY {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_MOUSELEAVEWITHDELAY", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_MOUSERIGHTCLICK {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_MOUSERIGHTCLICK", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_MOUSERIGHTDOUBLECLICK {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_MOUSERIGHTDOUBLECLICK", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_MOUSERIGHTHOLD {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_MOUSERIGHTHOLD", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_MOUSERIGHTHOLDWITHDELAY {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_MOUSERIGHTHOLDWITHDELAY", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_MOUSERIGHTPRESS {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_MOUSERIGHTPRESS", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_MOUSERIGHTPRESSWITHDELAY {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_MOUSERIGHTPRESSWITHDELAY", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_MOUSERIGHTRELEASE {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_MOUSERIGHTRELEASE", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_MOUSERIGHTRELEASEWITHDELAY {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_MOUSERIGHTRELEASEWITHDELAY", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_MOVEFILEORFOLDER {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_MOVEFILEORFOLDER", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_MOVETRENDGRAPHCURSOR {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_MOVETRENDGRAPHCURSOR", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_MOVETRENDGRAPHPLOT {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_MOVETRENDGRAPHPLOT", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_MULTIPLICATION {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_MULTIPLICATION", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_NEGATION {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_NEGATION", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_NOTEQUALTO {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_NOTEQUALTO", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_ONALARM {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_ONALARM", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_ONANYSYSTEMERROR {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_ONANYSYSTEMERROR", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_OR {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_OR", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_PARSEFLOAT {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_PARSEFLOAT", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_PARSEHEX {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_PARSEHEX", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_PARSEINT {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_PARSEINT", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_REBOOT {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_REBOOT", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_REMINDER {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_REMINDER", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_RESETCOUNTERFORALARMSINALARMGROUP {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_RESETCOUNTERFORALARMSINALARMGROUP", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_RESETHIDEFLAGFORALARMSINALARMGROUP {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_RESETHIDEFLAGFORALARMSINALARMGROUP", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_RIGHTDOUBLECLICK {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_RIGHTDOUBLECLICK", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_RIGHTHOLD {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_RIGHTHOLD", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_RIGHTHOLDWITHDELAY {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_RIGHTHOLDWITHDELAY", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_RIGHTPRESS {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_RIGHTPRESS", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_RIGHTPRESSWITHDELAY {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_RIGHTPRESSWITHDELAY", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_RIGHTRELEASE {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_RIGHTRELEASE", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_RIGHTRELEASEWITHDELAY {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_RIGHTRELEASEWITHDELAY", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_RIGHTSHIFT {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_RIGHTSHIFT", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_SAVERECIPE {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_SAVERECIPE", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_SENDRECIPE {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_SENDRECIPE", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_SETHIDEFLAGFORALARMS {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_SETHIDEFLAGFORALARMS", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_SETHIDEFLAGFORALARMSINALARMGROUP {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_SETHIDEFLAGFORALARMSINALARMGROUP", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_SHOWADDUSERDIALOG {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_SHOWADDUSERDIALOG", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_SHOWDELETEUSERDIALOG {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_SHOWDELETEUSERDIALOG", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_SHOWSYSTEMLOGINDIALOG {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_SHOWSYSTEMLOGINDIALOG", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_SHUTDOWN {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_SHUTDOWN", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_SUBTRACTION {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_SUBTRACTION", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_TAKERECIPESNAPSHOT {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_TAKERECIPESNAPSHOT", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_TIME {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_TIME", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_TIMEOFDAY {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_TIMEOFDAY", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_UPLOAD {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_UPLOAD", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_UPLOADLOCAL {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_UPLOADLOCAL", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_VALUECHANGE {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_VALUECHANGE", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_VALUECHANGEWITHDELAY {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_VALUECHANGEWITHDELAY", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_WHENOVERLOOP {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_WHENOVERLOOP", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_WHENOVERSTOP {
            get {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_WHENOVERSTOP", resourceCulture);
            }
        }
        
        public static string Eighteenth {
            get {
                return ResourceManager.GetString("Eighteenth", resourceCulture);
            }
        }
        
        public static string Eighth {
            get {
                return ResourceManager.GetString("Eighth", resourceCulture);
            }
        }
        
        public static string EJECT {
            get {
                return ResourceManager.GetString("EJECT", resourceCulture);
            }
        }
        
        public static string Eleventh {
            get {
                return ResourceManager.GetString("Eleventh", resourceCulture);
            }
        }
        
        public static string ELLIPSE {
            get {
                return ResourceManager.GetString("ELLIPSE", resourceCulture);
            }
        }
        
        public static string ELSE {
            get {
                return ResourceManager.GetString("ELSE", resourceCulture);
            }
        }
        
        public static string ENABLEDEADBAND {
            get {
                return ResourceManager.GetString("ENABLEDEADBAND", resourceCulture);
            }
        }
        
        public static string EndOfMonth {
            get {
                return ResourceManager.GetString("EndOfMonth", resourceCulture);
            }
        }
        
        public static string ENTER {
            get {
                return ResourceManager.GetString("ENTER", resourceCulture);
            }
        }
        
        public static string EQUAL_TO {
            get {
                return ResourceManager.GetString("EQUAL_TO", resourceCulture);
            }
        }
        
        public static string EQUALTO_OPERATOR {
            get {
                return ResourceManager.GetString("EQUALTO_OPERATOR", resourceCulture);
            }
        }
        
        public static string ERROR {
            get {
                return ResourceManager.GetString("ERROR", resourceCulture);
            }
        }
        
        public static string ERROR_DUPLICATE_CHILD_NOT_FOUND {
            get {
                return ResourceManager.GetString("ERROR_DUPLICATE_CHILD_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string ERROR_DUPLICATE_LOCALVAR_COUNT {
            get {
                return ResourceManager.GetString("ERROR_DUPLICATE_LOCALVAR_COUNT", resourceCulture);
            }
        }
        
        public static string ERROR_DUPLICATE_OBJECT_COUNT {
            get {
                return ResourceManager.GetString("ERROR_DUPLICATE_OBJECT_COUNT", resourceCulture);
            }
        }
        
        public static string ERROR_INVALIDCHARACTERS {
            get {
                return ResourceManager.GetString("ERROR_INVALIDCHARACTERS", resourceCulture);
            }
        }
        
        public static string ETHERNET1 {
            get {
                return ResourceManager.GetString("ETHERNET1", resourceCulture);
            }
        }
        
        public static string ETHERNET2 {
            get {
                return ResourceManager.GetString("ETHERNET2", resourceCulture);
            }
        }
        
        public static string EVENT_DELETE {
            get {
                return ResourceManager.GetString("EVENT_DELETE", resourceCulture);
            }
        }
        
        public static string EXCLAMATION {
            get {
                return ResourceManager.GetString("EXCLAMATION", resourceCulture);
            }
        }
        
        public static string EXPANSIONJOINT {
            get {
                return ResourceManager.GetString("EXPANSIONJOINT", resourceCulture);
            }
        }
        
        public static string EXPD_BINDING_LABEL_LOCAL_VARIABLE_ADD {
            get {
                return ResourceManager.GetString("EXPD_BINDING_LABEL_LOCAL_VARIABLE_ADD", resourceCulture);
            }
        }
        
        public static string EXPD_BINDING_LABEL_OPTION {
            get {
                return ResourceManager.GetString("EXPD_BINDING_LABEL_OPTION", resourceCulture);
            }
        }
        
        public static string EXPLOSIONPROOFMOTOR {
            get {
                return ResourceManager.GetString("EXPLOSIONPROOFMOTOR", resourceCulture);
            }
        }
        
        public static string EXPLOSIONPROOFPUMP {
            get {
                return ResourceManager.GetString("EXPLOSIONPROOFPUMP", resourceCulture);
            }
        }
        
        public static string EXPONENT_OPERATOR {
            get {
                return ResourceManager.GetString("EXPONENT_OPERATOR", resourceCulture);
            }
        }
        
        public static string EXPORT {
            get {
                return ResourceManager.GetString("EXPORT", resourceCulture);
            }
        }
        
        public static string EXPORTALARMDATA {
            get {
                return ResourceManager.GetString("EXPORTALARMDATA", resourceCulture);
            }
        }
        
        public static string EXPORTLATESTDATA {
            get {
                return ResourceManager.GetString("EXPORTLATESTDATA", resourceCulture);
            }
        }
        
        public static string EXPORTLOGDATA {
            get {
                return ResourceManager.GetString("EXPORTLOGDATA", resourceCulture);
            }
        }
        
        public static string EXPORTOPERATIONLOG {
            get {
                return ResourceManager.GetString("EXPORTOPERATIONLOG", resourceCulture);
            }
        }
        
        public static string EXPRESSION {
            get {
                return ResourceManager.GetString("EXPRESSION", resourceCulture);
            }
        }
        
        public static string FAMILY {
            get {
                return ResourceManager.GetString("FAMILY", resourceCulture);
            }
        }
        
        public static string FAST {
            get {
                return ResourceManager.GetString("FAST", resourceCulture);
            }
        }
        
        public static string FAVORITE {
            get {
                return ResourceManager.GetString("FAVORITE", resourceCulture);
            }
        }
        
        public static string February {
            get {
                return ResourceManager.GetString("February", resourceCulture);
            }
        }
        
        public static string Fifteenth {
            get {
                return ResourceManager.GetString("Fifteenth", resourceCulture);
            }
        }
        
        public static string Fifth {
            get {
                return ResourceManager.GetString("Fifth", resourceCulture);
            }
        }
        
        public static string FILEMANAGER {
            get {
                return ResourceManager.GetString("FILEMANAGER", resourceCulture);
            }
        }
        
        public static string FILTERSYSTEM {
            get {
                return ResourceManager.GetString("FILTERSYSTEM", resourceCulture);
            }
        }
        
        public static string FindStringAndSetIndexTo {
            get {
                return ResourceManager.GetString("FindStringAndSetIndexTo", resourceCulture);
            }
        }
        
        public static string FINDWHOLEWINDOW {
            get {
                return ResourceManager.GetString("FINDWHOLEWINDOW", resourceCulture);
            }
        }
        
        public static string First {
            get {
                return ResourceManager.GetString("First", resourceCulture);
            }
        }
        
        public static string FLAT {
            get {
                return ResourceManager.GetString("FLAT", resourceCulture);
            }
        }
        
        public static string FLEXIBLEWATERTUBEBOILERCUTAWAY {
            get {
                return ResourceManager.GetString("FLEXIBLEWATERTUBEBOILERCUTAWAY", resourceCulture);
            }
        }
        
        public static string FLIPHORIZONTAL {
            get {
                return ResourceManager.GetString("FLIPHORIZONTAL", resourceCulture);
            }
        }
        
        public static string FLIPVERTICAL {
            get {
                return ResourceManager.GetString("FLIPVERTICAL", resourceCulture);
            }
        }
        
        public static string FLOAT {
            get {
                return ResourceManager.GetString("FLOAT", resourceCulture);
            }
        }
        
        public static string FLOWELEMENT1 {
            get {
                return ResourceManager.GetString("FLOWELEMENT1", resourceCulture);
            }
        }
        
        public static string FLOWMETER4 {
            get {
                return ResourceManager.GetString("FLOWMETER4", resourceCulture);
            }
        }
        
        public static string FLOWMETER5 {
            get {
                return ResourceManager.GetString("FLOWMETER5", resourceCulture);
            }
        }
        
        public static string FLOWMETER8 {
            get {
                return ResourceManager.GetString("FLOWMETER8", resourceCulture);
            }
        }
        
        public static string FLOWMETERS {
            get {
                return ResourceManager.GetString("FLOWMETERS", resourceCulture);
            }
        }
        
        public static string FLOWMETERWITHCONE {
            get {
                return ResourceManager.GetString("FLOWMETERWITHCONE", resourceCulture);
            }
        }
        
        public static string FLOWSYSTEM {
            get {
                return ResourceManager.GetString("FLOWSYSTEM", resourceCulture);
            }
        }
        
        public static string FLOWTOTALIZER {
            get {
                return ResourceManager.GetString("FLOWTOTALIZER", resourceCulture);
            }
        }
        
        public static string FLOWTUBE {
            get {
                return ResourceManager.GetString("FLOWTUBE", resourceCulture);
            }
        }
        
        public static string FOLDER_ALREADY_EXISTS {
            get {
                return ResourceManager.GetString("FOLDER_ALREADY_EXISTS", resourceCulture);
            }
        }
        
        public static string FOLDER_CONTENTS {
            get {
                return ResourceManager.GetString("FOLDER_CONTENTS", resourceCulture);
            }
        }
        
        public static string FOLDER_DEPTH_ERROR {
            get {
                return ResourceManager.GetString("FOLDER_DEPTH_ERROR", resourceCulture);
            }
        }
        
        public static string FOLDER_EMPTY_CANNOT_DELETE {
            get {
                return ResourceManager.GetString("FOLDER_EMPTY_CANNOT_DELETE", resourceCulture);
            }
        }
        
        public static string FOLDER_NAME {
            get {
                return ResourceManager.GetString("FOLDER_NAME", resourceCulture);
            }
        }
        
        public static string FOLDER_SCREENS {
            get {
                return ResourceManager.GetString("FOLDER_SCREENS", resourceCulture);
            }
        }
        
        public static string FOLDER_SCRIPTS {
            get {
                return ResourceManager.GetString("FOLDER_SCRIPTS", resourceCulture);
            }
        }
        
        public static string FOOD {
            get {
                return ResourceManager.GetString("FOOD", resourceCulture);
            }
        }
        
        public static string FORWARD {
            get {
                return ResourceManager.GetString("FORWARD", resourceCulture);
            }
        }
        
        public static string FORWARD_SLASH_OPERATOR {
            get {
                return ResourceManager.GetString("FORWARD_SLASH_OPERATOR", resourceCulture);
            }
        }
        
        public static string Fourteenth {
            get {
                return ResourceManager.GetString("Fourteenth", resourceCulture);
            }
        }
        
        public static string Fourth {
            get {
                return ResourceManager.GetString("Fourth", resourceCulture);
            }
        }
        
        public static string FREESPACE {
            get {
                return ResourceManager.GetString("FREESPACE", resourceCulture);
            }
        }
        
        public static string FREESTANDINGLEGTANK {
            get {
                return ResourceManager.GetString("FREESTANDINGLEGTANK", resourceCulture);
            }
        }
        
        public static string Friday {
            get {
                return ResourceManager.GetString("Friday", resourceCulture);
            }
        }
        
        public static string FROMLEFT {
            get {
                return ResourceManager.GetString("FROMLEFT", resourceCulture);
            }
        }
        
        public static string FROMRIGHT {
            get {
                return ResourceManager.GetString("FROMRIGHT", resourceCulture);
            }
        }
        
        public static string FURNACE {
            get {
                return ResourceManager.GetString("FURNACE", resourceCulture);
            }
        }
        
        public static string GASPUMP {
            get {
                return ResourceManager.GetString("GASPUMP", resourceCulture);
            }
        }
        
        public static string GLASSBOTTLENOCAP {
            get {
                return ResourceManager.GetString("GLASSBOTTLENOCAP", resourceCulture);
            }
        }
        
        public static string GLASSBOTTLEWITHCAP {
            get {
                return ResourceManager.GetString("GLASSBOTTLEWITHCAP", resourceCulture);
            }
        }
        
        public static string GLASSLINEDTANK {
            get {
                return ResourceManager.GetString("GLASSLINEDTANK", resourceCulture);
            }
        }
        
        public static string GLOBAL_SCRIPTS {
            get {
                return ResourceManager.GetString("GLOBAL_SCRIPTS", resourceCulture);
            }
        }
        
        public static string GO {
            get {
                return ResourceManager.GetString("GO", resourceCulture);
            }
        }
        
        public static string GOTOPOINT {
            get {
                return ResourceManager.GetString("GOTOPOINT", resourceCulture);
            }
        }
        
        public static string GRAINSILO {
            get {
                return ResourceManager.GetString("GRAINSILO", resourceCulture);
            }
        }
        
        public static string GRAYSHADEDFAN {
            get {
                return ResourceManager.GetString("GRAYSHADEDFAN", resourceCulture);
            }
        }
        
        public static string GREATER_THAN_EQUAL_TO {
            get {
                return ResourceManager.GetString("GREATER_THAN_EQUAL_TO", resourceCulture);
            }
        }
        
        public static string GREATERTHAN_EQUALTO_OPERATOR {
            get {
                return ResourceManager.GetString("GREATERTHAN_EQUALTO_OPERATOR", resourceCulture);
            }
        }
        
        public static string GREATERTHAN_OPERATOR {
            get {
                return ResourceManager.GetString("GREATERTHAN_OPERATOR", resourceCulture);
            }
        }
        
        public static string Green_Light {
            get {
                return ResourceManager.GetString("Green-Light", resourceCulture);
            }
        }
        
        public static string Green_Simple {
            get {
                return ResourceManager.GetString("Green-Simple", resourceCulture);
            }
        }
        
        public static string GRID {
            get {
                return ResourceManager.GetString("GRID", resourceCulture);
            }
        }
        
        public static string GRID_SETTINGS {
            get {
                return ResourceManager.GetString("GRID_SETTINGS", resourceCulture);
            }
        }
        
        public static string GRINDER {
            get {
                return ResourceManager.GetString("GRINDER", resourceCulture);
            }
        }
        
        public static string GRINDINGMILL {
            get {
                return ResourceManager.GetString("GRINDINGMILL", resourceCulture);
            }
        }
        
        public static string GROUP {
            get {
                return ResourceManager.GetString("GROUP", resourceCulture);
            }
        }
        
        public static string HAMMERMILL1 {
            get {
                return ResourceManager.GetString("HAMMERMILL1", resourceCulture);
            }
        }
        
        public static string HARDWARECONFIGURATION {
            get {
                return ResourceManager.GetString("HARDWARECONFIGURATION", resourceCulture);
            }
        }
        
        public static string HATCH {
            get {
                return ResourceManager.GetString("HATCH", resourceCulture);
            }
        }
        
        public static string HEATERDAMPER {
            get {
                return ResourceManager.GetString("HEATERDAMPER", resourceCulture);
            }
        }
        
        public static string HEAVYDUTYPLASTICCENTRIFUGALPUMP {
            get {
                return ResourceManager.GetString("HEAVYDUTYPLASTICCENTRIFUGALPUMP", resourceCulture);
            }
        }
        
        public static string HEX {
            get {
                return ResourceManager.GetString("HEX", resourceCulture);
            }
        }
        
        public static string HIDDEN {
            get {
                return ResourceManager.GetString("HIDDEN", resourceCulture);
            }
        }
        
        public static string HIDE_ALL_COMMENTS {
            get {
                return ResourceManager.GetString("HIDE_ALL_COMMENTS", resourceCulture);
            }
        }
        
        public static string HIDE_SECTION_INDEX {
            get {
                return ResourceManager.GetString("HIDE_SECTION_INDEX", resourceCulture);
            }
        }
        
        public static string HIGH {
            get {
                return ResourceManager.GetString("HIGH", resourceCulture);
            }
        }
        
        public static string HighContrast {
            get {
                return ResourceManager.GetString("HighContrast", resourceCulture);
            }
        }
        
        public static string HIGHMEDIUM {
            get {
                return ResourceManager.GetString("HIGHMEDIUM", resourceCulture);
            }
        }
        
        public static string HIGHVACUUMCONVEYOR {
            get {
                return ResourceManager.GetString("HIGHVACUUMCONVEYOR", resourceCulture);
            }
        }
        
        public static string Historical {
            get {
                return ResourceManager.GetString("Historical", resourceCulture);
            }
        }
        
        public static string HMI_FUNCTIONS {
            get {
                return ResourceManager.GetString("HMI_FUNCTIONS", resourceCulture);
            }
        }
        
        public static string HOLD {
            get {
                return ResourceManager.GetString("HOLD", resourceCulture);
            }
        }
        
        public static string HOLDDELAY {
            get {
                return ResourceManager.GetString("HOLDDELAY", resourceCulture);
            }
        }
        
        public static string HOME {
            get {
                return ResourceManager.GetString("HOME", resourceCulture);
            }
        }
        
        public static string HOMOMIXER {
            get {
                return ResourceManager.GetString("HOMOMIXER", resourceCulture);
            }
        }
        
        public static string HOPPER1 {
            get {
                return ResourceManager.GetString("HOPPER1", resourceCulture);
            }
        }
        
        public static string HORIZONTALPUMP1 {
            get {
                return ResourceManager.GetString("HORIZONTALPUMP1", resourceCulture);
            }
        }
        
        public static string HORIZONTALPUMP3 {
            get {
                return ResourceManager.GetString("HORIZONTALPUMP3", resourceCulture);
            }
        }
        
        public static string HORIZONTALPUMP4 {
            get {
                return ResourceManager.GetString("HORIZONTALPUMP4", resourceCulture);
            }
        }
        
        public static string HORIZONTALPUMP6 {
            get {
                return ResourceManager.GetString("HORIZONTALPUMP6", resourceCulture);
            }
        }
        
        public static string HOUR {
            get {
                return ResourceManager.GetString("HOUR", resourceCulture);
            }
        }
        
        public static string HOURS {
            get {
                return ResourceManager.GetString("HOURS", resourceCulture);
            }
        }
        
        public static string HVAC {
            get {
                return ResourceManager.GetString("HVAC", resourceCulture);
            }
        }
        
        public static string HYDROPNEUMATICTANK {
            get {
                return ResourceManager.GetString("HYDROPNEUMATICTANK", resourceCulture);
            }
        }
        
        public static string ICON {
            get {
                return ResourceManager.GetString("ICON", resourceCulture);
            }
        }
        
        public static string IF {
            get {
                return ResourceManager.GetString("IF", resourceCulture);
            }
        }
        
        public static string IMAGE {
            get {
                return ResourceManager.GetString("IMAGE", resourceCulture);
            }
        }
        
        public static string IMPORT {
            get {
                return ResourceManager.GetString("IMPORT", resourceCulture);
            }
        }
        
        public static string INACTIVE {
            get {
                return ResourceManager.GetString("INACTIVE", resourceCulture);
            }
        }
        
        public static string INACTIVITY {
            get {
                return ResourceManager.GetString("INACTIVITY", resourceCulture);
            }
        }
        
        public static string INDIRECTFIREDINDUSTRIALHEATER1 {
            get {
                return ResourceManager.GetString("INDIRECTFIREDINDUSTRIALHEATER1", resourceCulture);
            }
        }
        
        public static string INGREDIENTVIEWER {
            get {
                return ResourceManager.GetString("INGREDIENTVIEWER", resourceCulture);
            }
        }
        
        public static string INITIALIZEVARIABLE {
            get {
                return ResourceManager.GetString("INITIALIZEVARIABLE", resourceCulture);
            }
        }
        
        public static string INLINEAIRFILTER {
            get {
                return ResourceManager.GetString("INLINEAIRFILTER", resourceCulture);
            }
        }
        
        public static string INLINEMIXEREMULSIFIER2 {
            get {
                return ResourceManager.GetString("INLINEMIXEREMULSIFIER2", resourceCulture);
            }
        }
        
        public static string INPUTFORMAT {
            get {
                return ResourceManager.GetString("INPUTFORMAT", resourceCulture);
            }
        }
        
        public static string INPUTVARIABLEVALUE {
            get {
                return ResourceManager.GetString("INPUTVARIABLEVALUE", resourceCulture);
            }
        }
        
        public static string INT {
            get {
                return ResourceManager.GetString("INT", resourceCulture);
            }
        }
        
        public static string INVALID_PANEL_FORMAT {
            get {
                return ResourceManager.GetString("INVALID_PANEL_FORMAT", resourceCulture);
            }
        }
        
        public static string INVALIDATE_FORMAT {
            get {
                return ResourceManager.GetString("INVALIDATE_FORMAT", resourceCulture);
            }
        }
        
        public static string INVERTERDRIVE {
            get {
                return ResourceManager.GetString("INVERTERDRIVE", resourceCulture);
            }
        }
        
        public static string January {
            get {
                return ResourceManager.GetString("January", resourceCulture);
            }
        }
        
        public static string JAWCRUSHER1 {
            get {
                return ResourceManager.GetString("JAWCRUSHER1", resourceCulture);
            }
        }
        
        public static string JOGMODE {
            get {
                return ResourceManager.GetString("JOGMODE", resourceCulture);
            }
        }
        
        public static string July {
            get {
                return ResourceManager.GetString("July", resourceCulture);
            }
        }
        
        public static string June {
            get {
                return ResourceManager.GetString("June", resourceCulture);
            }
        }
        
        public static string KEEPBOTH {
            get {
                return ResourceManager.GetString("KEEPBOTH", resourceCulture);
            }
        }
    }
}
