namespace Bellero.ScreenDesign.Localization {
    public partial class LocalizedStrings {
        
        public static string PI_RESULT_INDEX {
            get {
                return ResourceManager.GetString("PI_RESULT_INDEX", resourceCulture);
            }
        }
        
        public static string PI_RINT {
            get {
                return ResourceManager.GetString("PI_RINT", resourceCulture);
            }
        }
        
        public static string PI_ROUND {
            get {
                return ResourceManager.GetString("PI_ROUND", resourceCulture);
            }
        }
        
        public static string PI_SCREEN_OBJECT {
            get {
                return ResourceManager.GetString("PI_SCREEN_OBJECT", resourceCulture);
            }
        }
        
        public static string PI_Second {
            get {
                return ResourceManager.GetString("PI_Second", resourceCulture);
            }
        }
        
        public static string PI_SET_INITIAL_VALUE {
            get {
                return ResourceManager.GetString("PI_SET_INITIAL_VALUE", resourceCulture);
            }
        }
        
        public static string PI_SET_STRING_LENGTH_TO {
            get {
                return ResourceManager.GetString("PI_SET_STRING_LENGTH_TO", resourceCulture);
            }
        }
        
        public static string PI_SHOW_ALARM_AGAIN {
            get {
                return ResourceManager.GetString("PI_SHOW_ALARM_AGAIN", resourceCulture);
            }
        }
        
        public static string PI_SIN {
            get {
                return ResourceManager.GetString("PI_SIN", resourceCulture);
            }
        }
        
        public static string PI_SOURCE_DATA_FORMAT {
            get {
                return ResourceManager.GetString("PI_SOURCE_DATA_FORMAT", resourceCulture);
            }
        }
        
        public static string PI_SQRT {
            get {
                return ResourceManager.GetString("PI_SQRT", resourceCulture);
            }
        }
        
        public static string PI_STRING_ARRAY_FOR_SEARCH {
            get {
                return ResourceManager.GetString("PI_STRING_ARRAY_FOR_SEARCH", resourceCulture);
            }
        }
        
        public static string PI_TAN {
            get {
                return ResourceManager.GetString("PI_TAN", resourceCulture);
            }
        }
        
        public static string PI_TARGET {
            get {
                return ResourceManager.GetString("PI_TARGET", resourceCulture);
            }
        }
        
        public static string PI_TOUCH {
            get {
                return ResourceManager.GetString("PI_TOUCH", resourceCulture);
            }
        }
        
        public static string PI_VARIABLE {
            get {
                return ResourceManager.GetString("PI_VARIABLE", resourceCulture);
            }
        }
        
        public static string PI_WHEN_OVER {
            get {
                return ResourceManager.GetString("PI_WHEN_OVER", resourceCulture);
            }
        }
        
        public static string PI_ZERO_SUPPRESS {
            get {
                return ResourceManager.GetString("PI_ZERO_SUPPRESS", resourceCulture);
            }
        }
        
        public static string PICTUREDISPLAY {
            get {
                return ResourceManager.GetString("PICTUREDISPLAY", resourceCulture);
            }
        }
        
        public static string PIE {
            get {
                return ResourceManager.GetString("PIE", resourceCulture);
            }
        }
        
        public static string PIPE {
            get {
                return ResourceManager.GetString("PIPE", resourceCulture);
            }
        }
        
        public static string PIPELINEMIXER {
            get {
                return ResourceManager.GetString("PIPELINEMIXER", resourceCulture);
            }
        }
        
        public static string PLANTVACUUMSYSTEM {
            get {
                return ResourceManager.GetString("PLANTVACUUMSYSTEM", resourceCulture);
            }
        }
        
        public static string Plasma {
            get {
                return ResourceManager.GetString("Plasma", resourceCulture);
            }
        }
        
        public static string PLASTICBOTTLE {
            get {
                return ResourceManager.GetString("PLASTICBOTTLE", resourceCulture);
            }
        }
        
        public static string PLAY {
            get {
                return ResourceManager.GetString("PLAY", resourceCulture);
            }
        }
        
        public static string PLUS_OPERATOR {
            get {
                return ResourceManager.GetString("PLUS_OPERATOR", resourceCulture);
            }
        }
        
        public static string PNEUMATICBRAKE {
            get {
                return ResourceManager.GetString("PNEUMATICBRAKE", resourceCulture);
            }
        }
        
        public static string POLYETHYLENECHEMICALMIXTANK {
            get {
                return ResourceManager.GetString("POLYETHYLENECHEMICALMIXTANK", resourceCulture);
            }
        }
        
        public static string POLYETHYLENETANK2 {
            get {
                return ResourceManager.GetString("POLYETHYLENETANK2", resourceCulture);
            }
        }
        
        public static string POLYGON {
            get {
                return ResourceManager.GetString("POLYGON", resourceCulture);
            }
        }
        
        public static string POLYLINE {
            get {
                return ResourceManager.GetString("POLYLINE", resourceCulture);
            }
        }
        
        public static string POPUPADDUSERDIALOG {
            get {
                return ResourceManager.GetString("POPUPADDUSERDIALOG", resourceCulture);
            }
        }
        
        public static string POPUPDELETEUSERDIALOG {
            get {
                return ResourceManager.GetString("POPUPDELETEUSERDIALOG", resourceCulture);
            }
        }
        
        public static string POPUPSYSTEMLOGINDIALOG {
            get {
                return ResourceManager.GetString("POPUPSYSTEMLOGINDIALOG", resourceCulture);
            }
        }
        
        public static string PORTNUMBER {
            get {
                return ResourceManager.GetString("PORTNUMBER", resourceCulture);
            }
        }
        
        public static string POSITIVEDISPLACEMENTGEARPUMP {
            get {
                return ResourceManager.GetString("POSITIVEDISPLACEMENTGEARPUMP", resourceCulture);
            }
        }
        
        public static string POWER {
            get {
                return ResourceManager.GetString("POWER", resourceCulture);
            }
        }
        
        public static string POWERANDLIQUIDMIXER {
            get {
                return ResourceManager.GetString("POWERANDLIQUIDMIXER", resourceCulture);
            }
        }
        
        public static string PREDEFINEDImages {
            get {
                return ResourceManager.GetString("PREDEFINEDImages", resourceCulture);
            }
        }
        
        public static string PRESS {
            get {
                return ResourceManager.GetString("PRESS", resourceCulture);
            }
        }
        
        public static string PRESSUREBLOWER {
            get {
                return ResourceManager.GetString("PRESSUREBLOWER", resourceCulture);
            }
        }
        
        public static string PRESSUREVESSEL {
            get {
                return ResourceManager.GetString("PRESSUREVESSEL", resourceCulture);
            }
        }
        
        public static string PRESSURIZATIONUNIT {
            get {
                return ResourceManager.GetString("PRESSURIZATIONUNIT", resourceCulture);
            }
        }
        
        public static string PREVENTMULTIPLEINSTANCE {
            get {
                return ResourceManager.GetString("PREVENTMULTIPLEINSTANCE", resourceCulture);
            }
        }
        
        public static string PREVIOUS {
            get {
                return ResourceManager.GetString("PREVIOUS", resourceCulture);
            }
        }
        
        public static string PTBX_INTLIST_TEXT_WATERMARK {
            get {
                return ResourceManager.GetString("PTBX_INTLIST_TEXT_WATERMARK", resourceCulture);
            }
        }
        
        public static string PTBX_STRINGLIST_TEXT_WATERMARK {
            get {
                return ResourceManager.GetString("PTBX_STRINGLIST_TEXT_WATERMARK", resourceCulture);
            }
        }
        
        public static string PTBX_WATERMARK_VARIABLE {
            get {
                return ResourceManager.GetString("PTBX_WATERMARK_VARIABLE", resourceCulture);
            }
        }
        
        public static string Pump3D {
            get {
                return ResourceManager.GetString("Pump3D", resourceCulture);
            }
        }
        
        public static string PUMPS {
            get {
                return ResourceManager.GetString("PUMPS", resourceCulture);
            }
        }
        
        public static string RADIATORCOIL {
            get {
                return ResourceManager.GetString("RADIATORCOIL", resourceCulture);
            }
        }
        
        public static string RADIOBUTTON {
            get {
                return ResourceManager.GetString("RADIOBUTTON", resourceCulture);
            }
        }
        
        public static string REACTOR3 {
            get {
                return ResourceManager.GetString("REACTOR3", resourceCulture);
            }
        }
        
        public static string REACTOR5 {
            get {
                return ResourceManager.GetString("REACTOR5", resourceCulture);
            }
        }
        
        public static string REACTOR6 {
            get {
                return ResourceManager.GetString("REACTOR6", resourceCulture);
            }
        }
        
        public static string REACTOR7 {
            get {
                return ResourceManager.GetString("REACTOR7", resourceCulture);
            }
        }
        
        public static string REACTORTANK {
            get {
                return ResourceManager.GetString("REACTORTANK", resourceCulture);
            }
        }
        
        public static string REACTORWITHHATCHANDLADDER {
            get {
                return ResourceManager.GetString("REACTORWITHHATCHANDLADDER", resourceCulture);
            }
        }
        
        public static string REBOOT {
            get {
                return ResourceManager.GetString("REBOOT", resourceCulture);
            }
        }
        
        public static string REBUILD_PANEL_MSG {
            get {
                return ResourceManager.GetString("REBUILD_PANEL_MSG", resourceCulture);
            }
        }
        
        public static string RECIPE {
            get {
                return ResourceManager.GetString("RECIPE", resourceCulture);
            }
        }
        
        public static string RECIPEDROPDOWNLIST {
            get {
                return ResourceManager.GetString("RECIPEDROPDOWNLIST", resourceCulture);
            }
        }
        
        public static string RECORDLOGGING {
            get {
                return ResourceManager.GetString("RECORDLOGGING", resourceCulture);
            }
        }
        
        public static string RECORDLOGGINGGROUP {
            get {
                return ResourceManager.GetString("RECORDLOGGINGGROUP", resourceCulture);
            }
        }
        
        public static string RECTANGLE {
            get {
                return ResourceManager.GetString("RECTANGLE", resourceCulture);
            }
        }
        
        public static string REFRESH {
            get {
                return ResourceManager.GetString("REFRESH", resourceCulture);
            }
        }
        
        public static string REFRESHBLOCKTREND {
            get {
                return ResourceManager.GetString("REFRESHBLOCKTREND", resourceCulture);
            }
        }
        
        public static string RELEASE {
            get {
                return ResourceManager.GetString("RELEASE", resourceCulture);
            }
        }
        
        public static string REMOVE_BLOCK {
            get {
                return ResourceManager.GetString("REMOVE_BLOCK", resourceCulture);
            }
        }
        
        public static string REMOVE_BLOCKS {
            get {
                return ResourceManager.GetString("REMOVE_BLOCKS", resourceCulture);
            }
        }
        
        public static string REMOVE_COMMENT {
            get {
                return ResourceManager.GetString("REMOVE_COMMENT", resourceCulture);
            }
        }
        
        public static string REMOVE_FAVORITE {
            get {
                return ResourceManager.GetString("REMOVE_FAVORITE", resourceCulture);
            }
        }
        
        public static string REPLACE_CROSS_REFERENCE {
            get {
                return ResourceManager.GetString("REPLACE_CROSS_REFERENCE", resourceCulture);
            }
        }
        
        public static string REPLACED_WITH {
            get {
                return ResourceManager.GetString("REPLACED_WITH", resourceCulture);
            }
        }
        
        public static string RESET {
            get {
                return ResourceManager.GetString("RESET", resourceCulture);
            }
        }
        
        public static string RESETCOUNTER {
            get {
                return ResourceManager.GetString("RESETCOUNTER", resourceCulture);
            }
        }
        
        public static string RESETHIDEFLAG {
            get {
                return ResourceManager.GetString("RESETHIDEFLAG", resourceCulture);
            }
        }
        
        public static string RESTORE {
            get {
                return ResourceManager.GetString("RESTORE", resourceCulture);
            }
        }
        
        public static string RETURN {
            get {
                return ResourceManager.GetString("RETURN", resourceCulture);
            }
        }
        
        public static string RIGHTCLICK {
            get {
                return ResourceManager.GetString("RIGHTCLICK", resourceCulture);
            }
        }
        
        public static string RIGHTDOUBLECLICK {
            get {
                return ResourceManager.GetString("RIGHTDOUBLECLICK", resourceCulture);
            }
        }
        
        public static string RIGHTHOLD {
            get {
                return ResourceManager.GetString("RIGHTHOLD", resourceCulture);
            }
        }
        
        public static string RIGHTPRESS {
            get {
                return ResourceManager.GetString("RIGHTPRESS", resourceCulture);
            }
        }
        
        public static string RIGHTRELEASE {
            get {
                return ResourceManager.GetString("RIGHTRELEASE", resourceCulture);
            }
        }
        
        public static string RIGHTSHIFT_OPERATOR {
            get {
                return ResourceManager.GetString("RIGHTSHIFT_OPERATOR", resourceCulture);
            }
        }
        
        public static string ROOFTOPUNIT {
            get {
                return ResourceManager.GetString("ROOFTOPUNIT", resourceCulture);
            }
        }
        
        public static string ROTARYAIRLOCKFEEDER1 {
            get {
                return ResourceManager.GetString("ROTARYAIRLOCKFEEDER1", resourceCulture);
            }
        }
        
        public static string ROTARYCUTTER {
            get {
                return ResourceManager.GetString("ROTARYCUTTER", resourceCulture);
            }
        }
        
        public static string ROTARYVACUUMPUMP {
            get {
                return ResourceManager.GetString("ROTARYVACUUMPUMP", resourceCulture);
            }
        }
        
        public static string ROTATE90CLOCKWISE {
            get {
                return ResourceManager.GetString("ROTATE90CLOCKWISE", resourceCulture);
            }
        }
        
        public static string ROTATE90COUNTERCLOCKWISE {
            get {
                return ResourceManager.GetString("ROTATE90COUNTERCLOCKWISE", resourceCulture);
            }
        }
        
        public static string RUNTIMEAPPLICATION {
            get {
                return ResourceManager.GetString("RUNTIMEAPPLICATION", resourceCulture);
            }
        }
        
        public static string Saturday {
            get {
                return ResourceManager.GetString("Saturday", resourceCulture);
            }
        }
        
        public static string SAVE {
            get {
                return ResourceManager.GetString("SAVE", resourceCulture);
            }
        }
        
        public static string SAVEEQUIPMENT {
            get {
                return ResourceManager.GetString("SAVEEQUIPMENT", resourceCulture);
            }
        }
        
        public static string SAVING_MSG {
            get {
                return ResourceManager.GetString("SAVING_MSG", resourceCulture);
            }
        }
        
        public static string SCHEDULEDAILY {
            get {
                return ResourceManager.GetString("SCHEDULEDAILY", resourceCulture);
            }
        }
        
        public static string SCHEDULEHOURLY {
            get {
                return ResourceManager.GetString("SCHEDULEHOURLY", resourceCulture);
            }
        }
        
        public static string SCHEDULEMONTHLY {
            get {
                return ResourceManager.GetString("SCHEDULEMONTHLY", resourceCulture);
            }
        }
        
        public static string SCHEDULEWEEKLY {
            get {
                return ResourceManager.GetString("SCHEDULEWEEKLY", resourceCulture);
            }
        }
        
        public static string SCHEDULEYEARLY {
            get {
                return ResourceManager.GetString("SCHEDULEYEARLY", resourceCulture);
            }
        }
        
        public static string SCREEN {
            get {
                return ResourceManager.GetString("SCREEN", resourceCulture);
            }
        }
        
        public static string SCREEN_CONTENT {
            get {
                return ResourceManager.GetString("SCREEN_CONTENT", resourceCulture);
            }
        }
        
        public static string SCREEN_GRAPHIC_OBJECT {
            get {
                return ResourceManager.GetString("SCREEN_GRAPHIC_OBJECT", resourceCulture);
            }
        }
        
        public static string SCREENCONTENTSTATUS {
            get {
                return ResourceManager.GetString("SCREENCONTENTSTATUS", resourceCulture);
            }
        }
        
        public static string SCRIPT {
            get {
                return ResourceManager.GetString("SCRIPT", resourceCulture);
            }
        }
        
        public static string SCRIPT_FUNCTION {
            get {
                return ResourceManager.GetString("SCRIPT_FUNCTION", resourceCulture);
            }
        }
        
        public static string SCROLLCANVAS {
            get {
                return ResourceManager.GetString("SCROLLCANVAS", resourceCulture);
            }
        }
        
        public static string SCROLLGRID {
            get {
                return ResourceManager.GetString("SCROLLGRID", resourceCulture);
            }
        }
        
        public static string SDCARD {
            get {
                return ResourceManager.GetString("SDCARD", resourceCulture);
            }
        }
        
        public static string SEARCH_PANEL_STATUS {
            get {
                return ResourceManager.GetString("SEARCH_PANEL_STATUS", resourceCulture);
            }
        }
        
        public static string Second {
            get {
                return ResourceManager.GetString("Second", resourceCulture);
            }
        }
        
        public static string SECOND_IN_WORDS {
            get {
                return ResourceManager.GetString("SECOND_IN_WORDS", resourceCulture);
            }
        }
        
        public static string SECONDS {
            get {
                return ResourceManager.GetString("SECONDS", resourceCulture);
            }
        }
        
        public static string SECTION_INDEX {
            get {
                return ResourceManager.GetString("SECTION_INDEX", resourceCulture);
            }
        }
        
        public static string SELFDOWNLOAD {
            get {
                return ResourceManager.GetString("SELFDOWNLOAD", resourceCulture);
            }
        }
        
        public static string SELFPRIMINGCENTRIFUGALPUMP {
            get {
                return ResourceManager.GetString("SELFPRIMINGCENTRIFUGALPUMP", resourceCulture);
            }
        }
        
        public static string SEMICOLON_ERROR {
            get {
                return ResourceManager.GetString("SEMICOLON_ERROR", resourceCulture);
            }
        }
        
        public static string SEND {
            get {
                return ResourceManager.GetString("SEND", resourceCulture);
            }
        }
        
        public static string September {
            get {
                return ResourceManager.GetString("September", resourceCulture);
            }
        }
        
        public static string SERVO {
            get {
                return ResourceManager.GetString("SERVO", resourceCulture);
            }
        }
        
        public static string SERVOMOTOR1 {
            get {
                return ResourceManager.GetString("SERVOMOTOR1", resourceCulture);
            }
        }
        
        public static string SERVOMOTOR2 {
            get {
                return ResourceManager.GetString("SERVOMOTOR2", resourceCulture);
            }
        }
        
        public static string SET {
            get {
                return ResourceManager.GetString("SET", resourceCulture);
            }
        }
        
        public static string SET_RESULT_TO {
            get {
                return ResourceManager.GetString("SET_RESULT_TO", resourceCulture);
            }
        }
        
        public static string SETCOLORBLINK {
            get {
                return ResourceManager.GetString("SETCOLORBLINK", resourceCulture);
            }
        }
        
        public static string SETHIDEFLAG {
            get {
                return ResourceManager.GetString("SETHIDEFLAG", resourceCulture);
            }
        }
        
        public static string SETOPERATIONRESULT {
            get {
                return ResourceManager.GetString("SETOPERATIONRESULT", resourceCulture);
            }
        }
        
        public static string SetStringLengthTo {
            get {
                return ResourceManager.GetString("SetStringLengthTo", resourceCulture);
            }
        }
        
        public static string SETTO {
            get {
                return ResourceManager.GetString("SETTO", resourceCulture);
            }
        }
        
        public static string Seventeenth {
            get {
                return ResourceManager.GetString("Seventeenth", resourceCulture);
            }
        }
        
        public static string Seventh {
            get {
                return ResourceManager.GetString("Seventh", resourceCulture);
            }
        }
        
        public static string SEVERITY {
            get {
                return ResourceManager.GetString("SEVERITY", resourceCulture);
            }
        }
        
        public static string SHAFTENCODER {
            get {
                return ResourceManager.GetString("SHAFTENCODER", resourceCulture);
            }
        }
        
        public static string SHAPES {
            get {
                return ResourceManager.GetString("SHAPES", resourceCulture);
            }
        }
        
        public static string SHOW {
            get {
                return ResourceManager.GetString("SHOW", resourceCulture);
            }
        }
        
        public static string SHOW_ALL_COMMENTS {
            get {
                return ResourceManager.GetString("SHOW_ALL_COMMENTS", resourceCulture);
            }
        }
        
        public static string SHOW_SECTION_INDEX {
            get {
                return ResourceManager.GetString("SHOW_SECTION_INDEX", resourceCulture);
            }
        }
        
        public static string SHREDDER1 {
            get {
                return ResourceManager.GetString("SHREDDER1", resourceCulture);
            }
        }
        
        public static string SHUTDOWN {
            get {
                return ResourceManager.GetString("SHUTDOWN", resourceCulture);
            }
        }
        
        public static string SILO3 {
            get {
                return ResourceManager.GetString("SILO3", resourceCulture);
            }
        }
        
        public static string Silver_Dark {
            get {
                return ResourceManager.GetString("Silver-Dark", resourceCulture);
            }
        }
        
        public static string SIMPLEVALVE {
            get {
                return ResourceManager.GetString("SIMPLEVALVE", resourceCulture);
            }
        }
        
        public static string SINT {
            get {
                return ResourceManager.GetString("SINT", resourceCulture);
            }
        }
        
        public static string Sixteenth {
            get {
                return ResourceManager.GetString("Sixteenth", resourceCulture);
            }
        }
        
        public static string Sixth {
            get {
                return ResourceManager.GetString("Sixth", resourceCulture);
            }
        }
        
        public static string SKIDMOUNTEDBOILER {
            get {
                return ResourceManager.GetString("SKIDMOUNTEDBOILER", resourceCulture);
            }
        }
        
        public static string SKIP {
            get {
                return ResourceManager.GetString("SKIP", resourceCulture);
            }
        }
        
        public static string SLIDE {
            get {
                return ResourceManager.GetString("SLIDE", resourceCulture);
            }
        }
        
        public static string SLIDECONTENT {
            get {
                return ResourceManager.GetString("SLIDECONTENT", resourceCulture);
            }
        }
        
        public static string SLIDECONTENTDISPLAY {
            get {
                return ResourceManager.GetString("SLIDECONTENTDISPLAY", resourceCulture);
            }
        }
        
        public static string SLOW {
            get {
                return ResourceManager.GetString("SLOW", resourceCulture);
            }
        }
        
        public static string SMARTFRAME {
            get {
                return ResourceManager.GetString("SMARTFRAME", resourceCulture);
            }
        }
        
        public static string SNAPSHOT {
            get {
                return ResourceManager.GetString("SNAPSHOT", resourceCulture);
            }
        }
        
        public static string SOURCEFULLPATH {
            get {
                return ResourceManager.GetString("SOURCEFULLPATH", resourceCulture);
            }
        }
        
        public static string SOURCESTORAGE {
            get {
                return ResourceManager.GetString("SOURCESTORAGE", resourceCulture);
            }
        }
        
        public static string SPEED {
            get {
                return ResourceManager.GetString("SPEED", resourceCulture);
            }
        }
        
        public static string SPHERICALTANK2 {
            get {
                return ResourceManager.GetString("SPHERICALTANK2", resourceCulture);
            }
        }
        
        public static string SPHERICALTANKWITHRIVETS {
            get {
                return ResourceManager.GetString("SPHERICALTANKWITHRIVETS", resourceCulture);
            }
        }
        
        public static string SPIRALCONVEYORWITHHOPPER {
            get {
                return ResourceManager.GetString("SPIRALCONVEYORWITHHOPPER", resourceCulture);
            }
        }
        
        public static string SRHPUMP {
            get {
                return ResourceManager.GetString("SRHPUMP", resourceCulture);
            }
        }
        
        public static string STABILIZATIONTANK {
            get {
                return ResourceManager.GetString("STABILIZATIONTANK", resourceCulture);
            }
        }
        
        public static string STACKPANEL {
            get {
                return ResourceManager.GetString("STACKPANEL", resourceCulture);
            }
        }
        
        public static string STAINLESSSTEELBLENDER2CLOSED {
            get {
                return ResourceManager.GetString("STAINLESSSTEELBLENDER2CLOSED", resourceCulture);
            }
        }
        
        public static string STAINLESSSTEELHEAVYDUTYMIXER {
            get {
                return ResourceManager.GetString("STAINLESSSTEELHEAVYDUTYMIXER", resourceCulture);
            }
        }
        
        public static string STANDARDFLANGEPOSITIVEDISPPUMP {
            get {
                return ResourceManager.GetString("STANDARDFLANGEPOSITIVEDISPPUMP", resourceCulture);
            }
        }
        
        public static string STAR_OPERATOR {
            get {
                return ResourceManager.GetString("STAR_OPERATOR", resourceCulture);
            }
        }
        
        public static string START {
            get {
                return ResourceManager.GetString("START", resourceCulture);
            }
        }
        
        public static string STARTPOSITION {
            get {
                return ResourceManager.GetString("STARTPOSITION", resourceCulture);
            }
        }
        
        public static string STCK_UNDO_REDO {
            get {
                return ResourceManager.GetString("STCK_UNDO_REDO", resourceCulture);
            }
        }
        
        public static string STEAMBOILER2 {
            get {
                return ResourceManager.GetString("STEAMBOILER2", resourceCulture);
            }
        }
        
        public static string STEPPINGMOTORDRIVERUNIT {
            get {
                return ResourceManager.GetString("STEPPINGMOTORDRIVERUNIT", resourceCulture);
            }
        }
        
        public static string STOP {
            get {
                return ResourceManager.GetString("STOP", resourceCulture);
            }
        }
        
        public static string STORAGEFACILITY10 {
            get {
                return ResourceManager.GetString("STORAGEFACILITY10", resourceCulture);
            }
        }
        
        public static string STORAGEFACILITY12 {
            get {
                return ResourceManager.GetString("STORAGEFACILITY12", resourceCulture);
            }
        }
        
        public static string STORAGEFACILITY3 {
            get {
                return ResourceManager.GetString("STORAGEFACILITY3", resourceCulture);
            }
        }
        
        public static string STORAGEFACILITY4 {
            get {
                return ResourceManager.GetString("STORAGEFACILITY4", resourceCulture);
            }
        }
        
        public static string STORAGEFACILITY7 {
            get {
                return ResourceManager.GetString("STORAGEFACILITY7", resourceCulture);
            }
        }
        
        public static string STORAGETANKWITHLADDER {
            get {
                return ResourceManager.GetString("STORAGETANKWITHLADDER", resourceCulture);
            }
        }
        
        public static string STRING {
            get {
                return ResourceManager.GetString("STRING", resourceCulture);
            }
        }
        
        public static string STRING_OPERATION {
            get {
                return ResourceManager.GetString("STRING_OPERATION", resourceCulture);
            }
        }
        
        public static string STRINGDISPLAY {
            get {
                return ResourceManager.GetString("STRINGDISPLAY", resourceCulture);
            }
        }
        
        public static string STUDIO {
            get {
                return ResourceManager.GetString("STUDIO", resourceCulture);
            }
        }
        
        public static string SUBMERSIBLESUMPPUMP1 {
            get {
                return ResourceManager.GetString("SUBMERSIBLESUMPPUMP1", resourceCulture);
            }
        }
        
        public static string SubStringAndSetTo {
            get {
                return ResourceManager.GetString("SubStringAndSetTo", resourceCulture);
            }
        }
        
        public static string SubStringFromSideAndSetTo {
            get {
                return ResourceManager.GetString("SubStringFromSideAndSetTo", resourceCulture);
            }
        }
        
        public static string SUBTO {
            get {
                return ResourceManager.GetString("SUBTO", resourceCulture);
            }
        }
        
        public static string SUMPPUMP {
            get {
                return ResourceManager.GetString("SUMPPUMP", resourceCulture);
            }
        }
        
        public static string Sunday {
            get {
                return ResourceManager.GetString("Sunday", resourceCulture);
            }
        }
        
        public static string SWITCH {
            get {
                return ResourceManager.GetString("SWITCH", resourceCulture);
            }
        }
        
        public static string SYMPOLYGON {
            get {
                return ResourceManager.GetString("SYMPOLYGON", resourceCulture);
            }
        }
        
        public static string SYSTEM_NUMERIC_KEYPAD {
            get {
                return ResourceManager.GetString("SYSTEM_NUMERIC_KEYPAD", resourceCulture);
            }
        }
        
        public static string SYSTEM_STRING_KEYPAD {
            get {
                return ResourceManager.GetString("SYSTEM_STRING_KEYPAD", resourceCulture);
            }
        }
        
        public static string SYSTEMERRORGROUP {
            get {
                return ResourceManager.GetString("SYSTEMERRORGROUP", resourceCulture);
            }
        }
        
        public static string TAB_COMPOUNDOBJECTEXPLORER_TITLE {
            get {
                return ResourceManager.GetString("TAB_COMPOUNDOBJECTEXPLORER_TITLE", resourceCulture);
            }
        }
        
        public static string TAB_EVENTS_ADD {
            get {
                return ResourceManager.GetString("TAB_EVENTS_ADD", resourceCulture);
            }
        }
        
        public static string TAB_EVENTS_DELETEALL {
            get {
                return ResourceManager.GetString("TAB_EVENTS_DELETEALL", resourceCulture);
            }
        }
        
        public static string TAB_EVENTS_ONCLICK {
            get {
                return ResourceManager.GetString("TAB_EVENTS_ONCLICK", resourceCulture);
            }
        }
        
        public static string TAB_EVENTS_ONDOUBLECLICK {
            get {
                return ResourceManager.GetString("TAB_EVENTS_ONDOUBLECLICK", resourceCulture);
            }
        }
        
        public static string TAB_EVENTS_ONHOLD {
            get {
                return ResourceManager.GetString("TAB_EVENTS_ONHOLD", resourceCulture);
            }
        }
        
        public static string TAB_EVENTS_ONHOLDWITHDELAY {
            get {
                return ResourceManager.GetString("TAB_EVENTS_ONHOLDWITHDELAY", resourceCulture);
            }
        }
        
        public static string TAB_EVENTS_ONMOUSEENTER {
            get {
                return ResourceManager.GetString("TAB_EVENTS_ONMOUSEENTER", resourceCulture);
            }
        }
        
        public static string TAB_EVENTS_ONMOUSEENTERWITHDELAY {
            get {
                return ResourceManager.GetString("TAB_EVENTS_ONMOUSEENTERWITHDELAY", resourceCulture);
            }
        }
        
        public static string TAB_EVENTS_ONMOUSELEAVE {
            get {
                return ResourceManager.GetString("TAB_EVENTS_ONMOUSELEAVE", resourceCulture);
            }
        }
        
        public static string TAB_EVENTS_ONMOUSELEAVEWITHDELAY {
            get {
                return ResourceManager.GetString("TAB_EVENTS_ONMOUSELEAVEWITHDELAY", resourceCulture);
            }
        }
        
        public static string TAB_EVENTS_ONPRESS {
            get {
                return ResourceManager.GetString("TAB_EVENTS_ONPRESS", resourceCulture);
            }
        }
        
        public static string TAB_EVENTS_ONPRESSWITHDELAY {
            get {
                return ResourceManager.GetString("TAB_EVENTS_ONPRESSWITHDELAY", resourceCulture);
            }
        }
        
        public static string TAB_EVENTS_ONRELEASE {
            get {
                return ResourceManager.GetString("TAB_EVENTS_ONRELEASE", resourceCulture);
            }
        }
        
        public static string TAB_EVENTS_ONRELEASEWITHDELAY {
            get {
                return ResourceManager.GetString("TAB_EVENTS_ONRELEASEWITHDELAY", resourceCulture);
            }
        }
        
        public static string TAB_EVENTS_ONRIGHTCLICK {
            get {
                return ResourceManager.GetString("TAB_EVENTS_ONRIGHTCLICK", resourceCulture);
            }
        }
        
        public static string TAB_EVENTS_ONRIGHTDOUBLECLICK {
            get {
                return ResourceManager.GetString("TAB_EVENTS_ONRIGHTDOUBLECLICK", resourceCulture);
            }
        }
        
        public static string TAB_EVENTS_ONRIGHTHOLD {
            get {
                return ResourceManager.GetString("TAB_EVENTS_ONRIGHTHOLD", resourceCulture);
            }
        }
        
        public static string TAB_EVENTS_ONRIGHTHOLDWITHDELAY {
            get {
                return ResourceManager.GetString("TAB_EVENTS_ONRIGHTHOLDWITHDELAY", resourceCulture);
            }
        }
        
        public static string TAB_EVENTS_ONRIGHTPRESS {
            get {
                return ResourceManager.GetString("TAB_EVENTS_ONRIGHTPRESS", resourceCulture);
            }
        }
        
        public static string TAB_EVENTS_ONRIGHTPRESSWITHDELAY {
            get {
                return ResourceManager.GetString("TAB_EVENTS_ONRIGHTPRESSWITHDELAY", resourceCulture);
            }
        }
    }
}
