namespace Bellero.PropertyInspector.Localization {
    public partial class LocalizedStrings {
        
        public static string PI_GROUPID {
            get {
                return ResourceManager.GetString("PI_GROUPID", resourceCulture);
            }
        }
        
        public static string PI_GROUPNAME {
            get {
                return ResourceManager.GetString("PI_GROUPNAME", resourceCulture);
            }
        }
        
        public static string PI_HARDWARECONFIGCHANGE {
            get {
                return ResourceManager.GetString("PI_HARDWARECONFIGCHANGE", resourceCulture);
            }
        }
        
        public static string PI_HARDWARECONFIGURATIONSECURITYLEVEL {
            get {
                return ResourceManager.GetString("PI_HARDWARECONFIGURATIONSECURITYLEVEL", resourceCulture);
            }
        }
        
        public static string PI_HEADERFILL {
            get {
                return ResourceManager.GetString("PI_HEADERFILL", resourceCulture);
            }
        }
        
        public static string PI_HI {
            get {
                return ResourceManager.GetString("PI_HI", resourceCulture);
            }
        }
        
        public static string PI_HIDE_ENDINDICATOR {
            get {
                return ResourceManager.GetString("PI_HIDE_ENDINDICATOR", resourceCulture);
            }
        }
        
        public static string PI_HIDE_STARTINDICATOR {
            get {
                return ResourceManager.GetString("PI_HIDE_STARTINDICATOR", resourceCulture);
            }
        }
        
        public static string PI_HIGHCONTRAST {
            get {
                return ResourceManager.GetString("PI_HIGHCONTRAST", resourceCulture);
            }
        }
        
        public static string PI_HIHI {
            get {
                return ResourceManager.GetString("PI_HIHI", resourceCulture);
            }
        }
        
        public static string PI_HIHILABEL {
            get {
                return ResourceManager.GetString("PI_HIHILABEL", resourceCulture);
            }
        }
        
        public static string PI_HILABEL {
            get {
                return ResourceManager.GetString("PI_HILABEL", resourceCulture);
            }
        }
        
        public static string PI_HILOSTATUSBEHAVIOR {
            get {
                return ResourceManager.GetString("PI_HILOSTATUSBEHAVIOR", resourceCulture);
            }
        }
        
        public static string PI_HMIBOOTSHUTDOWN {
            get {
                return ResourceManager.GetString("PI_HMIBOOTSHUTDOWN", resourceCulture);
            }
        }
        
        public static string PI_HORIZONTAL_FILL {
            get {
                return ResourceManager.GetString("PI_HORIZONTAL_FILL", resourceCulture);
            }
        }
        
        public static string PI_HORIZONTAL_LINE {
            get {
                return ResourceManager.GetString("PI_HORIZONTAL_LINE", resourceCulture);
            }
        }
        
        public static string PI_HORIZONTAL_POSITION {
            get {
                return ResourceManager.GetString("PI_HORIZONTAL_POSITION", resourceCulture);
            }
        }
        
        public static string PI_HORIZONTAL_STARTPOINT {
            get {
                return ResourceManager.GetString("PI_HORIZONTAL_STARTPOINT", resourceCulture);
            }
        }
        
        public static string PI_HORIZONTAL_THICKNESS {
            get {
                return ResourceManager.GetString("PI_HORIZONTAL_THICKNESS", resourceCulture);
            }
        }
        
        public static string PI_HORIZONTALTHICKNESS {
            get {
                return ResourceManager.GetString("PI_HORIZONTALTHICKNESS", resourceCulture);
            }
        }
        
        public static string PI_HSCALE_ENABLED {
            get {
                return ResourceManager.GetString("PI_HSCALE_ENABLED", resourceCulture);
            }
        }
        
        public static string PI_ID {
            get {
                return ResourceManager.GetString("PI_ID", resourceCulture);
            }
        }
        
        public static string PI_IMAGE_INDEX {
            get {
                return ResourceManager.GetString("PI_IMAGE_INDEX", resourceCulture);
            }
        }
        
        public static string PI_IMAGEFILE {
            get {
                return ResourceManager.GetString("PI_IMAGEFILE", resourceCulture);
            }
        }
        
        public static string PI_IMAGELAYOUT {
            get {
                return ResourceManager.GetString("PI_IMAGELAYOUT", resourceCulture);
            }
        }
        
        public static string PI_IME {
            get {
                return ResourceManager.GetString("PI_IME", resourceCulture);
            }
        }
        
        public static string PI_IMEUSEDPROJECT {
            get {
                return ResourceManager.GetString("PI_IMEUSEDPROJECT", resourceCulture);
            }
        }
        
        public static string PI_IMEUSEDPROJECT_SAVEIN {
            get {
                return ResourceManager.GetString("PI_IMEUSEDPROJECT_SAVEIN", resourceCulture);
            }
        }
        
        public static string PI_INDICATOR {
            get {
                return ResourceManager.GetString("PI_INDICATOR", resourceCulture);
            }
        }
        
        public static string PI_INDICATORPOSITION_H {
            get {
                return ResourceManager.GetString("PI_INDICATORPOSITION_H", resourceCulture);
            }
        }
        
        public static string PI_INDICATORPOSITION_V {
            get {
                return ResourceManager.GetString("PI_INDICATORPOSITION_V", resourceCulture);
            }
        }
        
        public static string PI_INGREDIENT_RECIPE {
            get {
                return ResourceManager.GetString("PI_INGREDIENT_RECIPE", resourceCulture);
            }
        }
        
        public static string PI_INITIALNAVIGATION {
            get {
                return ResourceManager.GetString("PI_INITIALNAVIGATION", resourceCulture);
            }
        }
        
        public static string PI_INITIALSCREENID {
            get {
                return ResourceManager.GetString("PI_INITIALSCREENID", resourceCulture);
            }
        }
        
        public static string PI_INITIALVALUE {
            get {
                return ResourceManager.GetString("PI_INITIALVALUE", resourceCulture);
            }
        }
        
        public static string PI_INPUTMAX {
            get {
                return ResourceManager.GetString("PI_INPUTMAX", resourceCulture);
            }
        }
        
        public static string PI_INPUTMIN {
            get {
                return ResourceManager.GetString("PI_INPUTMIN", resourceCulture);
            }
        }
        
        public static string PI_INPUTMODE {
            get {
                return ResourceManager.GetString("PI_INPUTMODE", resourceCulture);
            }
        }
        
        public static string PI_INPUTMODEENABLE {
            get {
                return ResourceManager.GetString("PI_INPUTMODEENABLE", resourceCulture);
            }
        }
        
        public static string PI_INPUTOUTOFRANGE {
            get {
                return ResourceManager.GetString("PI_INPUTOUTOFRANGE", resourceCulture);
            }
        }
        
        public static string PI_INPUTRANGE {
            get {
                return ResourceManager.GetString("PI_INPUTRANGE", resourceCulture);
            }
        }
        
        public static string PI_INTEGER {
            get {
                return ResourceManager.GetString("PI_INTEGER", resourceCulture);
            }
        }
        
        public static string PI_INTERLOCK {
            get {
                return ResourceManager.GetString("PI_INTERLOCK", resourceCulture);
            }
        }
        
        public static string PI_INTERVAL {
            get {
                return ResourceManager.GetString("PI_INTERVAL", resourceCulture);
            }
        }
        
        public static string PI_INVALID {
            get {
                return ResourceManager.GetString("PI_INVALID", resourceCulture);
            }
        }
        
        public static string PI_INVERT {
            get {
                return ResourceManager.GetString("PI_INVERT", resourceCulture);
            }
        }
        
        public static string PI_IPADDRESS_Desc_PELTETRO {
            get {
                return ResourceManager.GetString("PI_IPADDRESS_Desc_PELTETRO", resourceCulture);
            }
        }
        
        public static string PI_IPADDRESS_Desc_ZALLANEX {
            get {
                return ResourceManager.GetString("PI_IPADDRESS_Desc_ZALLANEX", resourceCulture);
            }
        }
        
        public static string PI_ISENABLE {
            get {
                return ResourceManager.GetString("PI_ISENABLE", resourceCulture);
            }
        }
        
        public static string PI_ISONTRIGGER {
            get {
                return ResourceManager.GetString("PI_ISONTRIGGER", resourceCulture);
            }
        }
        
        public static string PI_ITALICS {
            get {
                return ResourceManager.GetString("PI_ITALICS", resourceCulture);
            }
        }
        
        public static string PI_ITEM {
            get {
                return ResourceManager.GetString("PI_ITEM", resourceCulture);
            }
        }
        
        public static string PI_ITEMS {
            get {
                return ResourceManager.GetString("PI_ITEMS", resourceCulture);
            }
        }
        
        public static string PI_JAPANESE_LANGUAGE {
            get {
                return ResourceManager.GetString("PI_JAPANESE_LANGUAGE", resourceCulture);
            }
        }
        
        public static string PI_Keep_Runtime_Data {
            get {
                return ResourceManager.GetString("PI_Keep_Runtime_Data", resourceCulture);
            }
        }
        
        public static string PI_KEEPACTIVEWHENHIHILOLOHAPPEN {
            get {
                return ResourceManager.GetString("PI_KEEPACTIVEWHENHIHILOLOHAPPEN", resourceCulture);
            }
        }
        
        public static string PI_KEYCODE_ENGLISH {
            get {
                return ResourceManager.GetString("PI_KEYCODE_ENGLISH", resourceCulture);
            }
        }
        
        public static string PI_KEYCODE_JAPANESE {
            get {
                return ResourceManager.GetString("PI_KEYCODE_JAPANESE", resourceCulture);
            }
        }
        
        public static string PI_KEYPADWIDTH {
            get {
                return ResourceManager.GetString("PI_KEYPADWIDTH", resourceCulture);
            }
        }
        
        public static string PI_KEYTOUCHDETECTION {
            get {
                return ResourceManager.GetString("PI_KEYTOUCHDETECTION", resourceCulture);
            }
        }
        
        public static string PI_KSC_5601 {
            get {
                return ResourceManager.GetString("PI_KSC_5601", resourceCulture);
            }
        }
        
        public static string PI_LABEL {
            get {
                return ResourceManager.GetString("PI_LABEL", resourceCulture);
            }
        }
        
        public static string PI_LABEL_ALIGHNMENT {
            get {
                return ResourceManager.GetString("PI_LABEL_ALIGHNMENT", resourceCulture);
            }
        }
        
        public static string PI_LABEL_CONVERTER {
            get {
                return ResourceManager.GetString("PI_LABEL_CONVERTER", resourceCulture);
            }
        }
        
        public static string PI_LABEL_ENABLED {
            get {
                return ResourceManager.GetString("PI_LABEL_ENABLED", resourceCulture);
            }
        }
        
        public static string PI_LABELATTRIBUTE {
            get {
                return ResourceManager.GetString("PI_LABELATTRIBUTE", resourceCulture);
            }
        }
        
        public static string PI_LABELPOSITION {
            get {
                return ResourceManager.GetString("PI_LABELPOSITION", resourceCulture);
            }
        }
        
        public static string PI_LABELPOSITION_H {
            get {
                return ResourceManager.GetString("PI_LABELPOSITION_H", resourceCulture);
            }
        }
        
        public static string PI_LABELPOSITION_V {
            get {
                return ResourceManager.GetString("PI_LABELPOSITION_V", resourceCulture);
            }
        }
        
        public static string PI_Landscape {
            get {
                return ResourceManager.GetString("PI_Landscape", resourceCulture);
            }
        }
        
        public static string PI_LASTUPDATE {
            get {
                return ResourceManager.GetString("PI_LASTUPDATE", resourceCulture);
            }
        }
        
        public static string PI_LAYOUT {
            get {
                return ResourceManager.GetString("PI_LAYOUT", resourceCulture);
            }
        }
        
        public static string PI_LEFT {
            get {
                return ResourceManager.GetString("PI_LEFT", resourceCulture);
            }
        }
        
        public static string PI_LeftRight {
            get {
                return ResourceManager.GetString("PI_LeftRight", resourceCulture);
            }
        }
        
        public static string PI_LENGTH_UNIT_CM {
            get {
                return ResourceManager.GetString("PI_LENGTH_UNIT_CM", resourceCulture);
            }
        }
        
        public static string PI_LENGTH_UNIT_FT {
            get {
                return ResourceManager.GetString("PI_LENGTH_UNIT_FT", resourceCulture);
            }
        }
        
        public static string PI_LENGTH_UNIT_IN {
            get {
                return ResourceManager.GetString("PI_LENGTH_UNIT_IN", resourceCulture);
            }
        }
        
        public static string PI_LENGTH_UNIT_KM {
            get {
                return ResourceManager.GetString("PI_LENGTH_UNIT_KM", resourceCulture);
            }
        }
        
        public static string PI_LENGTH_UNIT_M {
            get {
                return ResourceManager.GetString("PI_LENGTH_UNIT_M", resourceCulture);
            }
        }
        
        public static string PI_LENGTH_UNIT_MI {
            get {
                return ResourceManager.GetString("PI_LENGTH_UNIT_MI", resourceCulture);
            }
        }
        
        public static string PI_LENGTH_UNIT_MM {
            get {
                return ResourceManager.GetString("PI_LENGTH_UNIT_MM", resourceCulture);
            }
        }
        
        public static string PI_LENGTH_UNIT_YD {
            get {
                return ResourceManager.GetString("PI_LENGTH_UNIT_YD", resourceCulture);
            }
        }
        
        public static string PI_LEVEL {
            get {
                return ResourceManager.GetString("PI_LEVEL", resourceCulture);
            }
        }
        
        public static string PI_LEVEL_ALARM_CONDITION {
            get {
                return ResourceManager.GetString("PI_LEVEL_ALARM_CONDITION", resourceCulture);
            }
        }
        
        public static string PI_LIGHTTHEME {
            get {
                return ResourceManager.GetString("PI_LIGHTTHEME", resourceCulture);
            }
        }
        
        public static string PI_LINESPACING {
            get {
                return ResourceManager.GetString("PI_LINESPACING", resourceCulture);
            }
        }
        
        public static string PI_LO {
            get {
                return ResourceManager.GetString("PI_LO", resourceCulture);
            }
        }
        
        public static string PI_LocalStorage {
            get {
                return ResourceManager.GetString("PI_LocalStorage", resourceCulture);
            }
        }
        
        public static string PI_LOCKOUT_NUMBER {
            get {
                return ResourceManager.GetString("PI_LOCKOUT_NUMBER", resourceCulture);
            }
        }
        
        public static string PI_LOGCOUNT {
            get {
                return ResourceManager.GetString("PI_LOGCOUNT", resourceCulture);
            }
        }
        
        public static string PI_LOGSTARTTIME {
            get {
                return ResourceManager.GetString("PI_LOGSTARTTIME", resourceCulture);
            }
        }
        
        public static string PI_LOLABEL {
            get {
                return ResourceManager.GetString("PI_LOLABEL", resourceCulture);
            }
        }
        
        public static string PI_LOLO {
            get {
                return ResourceManager.GetString("PI_LOLO", resourceCulture);
            }
        }
        
        public static string PI_LOLOLABEL {
            get {
                return ResourceManager.GetString("PI_LOLOLABEL", resourceCulture);
            }
        }
        
        public static string PI_LOOP {
            get {
                return ResourceManager.GetString("PI_LOOP", resourceCulture);
            }
        }
        
        public static string PI_MAJOR_SCALE_DIVISIONS {
            get {
                return ResourceManager.GetString("PI_MAJOR_SCALE_DIVISIONS", resourceCulture);
            }
        }
        
        public static string PI_MAJOR_SCALE_LENGTH {
            get {
                return ResourceManager.GetString("PI_MAJOR_SCALE_LENGTH", resourceCulture);
            }
        }
        
        public static string PI_MAJOR_SCALELENGTH {
            get {
                return ResourceManager.GetString("PI_MAJOR_SCALELENGTH", resourceCulture);
            }
        }
        
        public static string PI_MAJORDIVISIONS {
            get {
                return ResourceManager.GetString("PI_MAJORDIVISIONS", resourceCulture);
            }
        }
        
        public static string PI_MAJORLENGTH {
            get {
                return ResourceManager.GetString("PI_MAJORLENGTH", resourceCulture);
            }
        }
        
        public static string PI_MAJORSCALE_DIVISION {
            get {
                return ResourceManager.GetString("PI_MAJORSCALE_DIVISION", resourceCulture);
            }
        }
        
        public static string PI_MAJORSCALEDIVISION {
            get {
                return ResourceManager.GetString("PI_MAJORSCALEDIVISION", resourceCulture);
            }
        }
        
        public static string PI_MAJORSCALELENGTH {
            get {
                return ResourceManager.GetString("PI_MAJORSCALELENGTH", resourceCulture);
            }
        }
        
        public static string PI_MANDATORYACK {
            get {
                return ResourceManager.GetString("PI_MANDATORYACK", resourceCulture);
            }
        }
        
        public static string PI_MAP {
            get {
                return ResourceManager.GetString("PI_MAP", resourceCulture);
            }
        }
        
        public static string PI_MARK {
            get {
                return ResourceManager.GetString("PI_MARK", resourceCulture);
            }
        }
        
        public static string PI_MAX_NUMOF_RECORD {
            get {
                return ResourceManager.GetString("PI_MAX_NUMOF_RECORD", resourceCulture);
            }
        }
        
        public static string PI_MAXGLOBALRANGE {
            get {
                return ResourceManager.GetString("PI_MAXGLOBALRANGE", resourceCulture);
            }
        }
        
        public static string PI_MAXHEIGHT {
            get {
                return ResourceManager.GetString("PI_MAXHEIGHT", resourceCulture);
            }
        }
        
        public static string PI_MAXIMUM {
            get {
                return ResourceManager.GetString("PI_MAXIMUM", resourceCulture);
            }
        }
        
        public static string PI_MAXIMUM_VALUE {
            get {
                return ResourceManager.GetString("PI_MAXIMUM_VALUE", resourceCulture);
            }
        }
        
        public static string PI_MAXINPUT {
            get {
                return ResourceManager.GetString("PI_MAXINPUT", resourceCulture);
            }
        }
        
        public static string PI_MAXRECORD {
            get {
                return ResourceManager.GetString("PI_MAXRECORD", resourceCulture);
            }
        }
        
        public static string PI_MAXWIDTH {
            get {
                return ResourceManager.GetString("PI_MAXWIDTH", resourceCulture);
            }
        }
        
        public static string PI_MB_FC_ADD_FRAME {
            get {
                return ResourceManager.GetString("PI_MB_FC_ADD_FRAME", resourceCulture);
            }
        }
        
        public static string PI_MB_FC_ADDRESS_FORMAT {
            get {
                return ResourceManager.GetString("PI_MB_FC_ADDRESS_FORMAT", resourceCulture);
            }
        }
        
        public static string PI_MB_FC_ADDRESS_PART {
            get {
                return ResourceManager.GetString("PI_MB_FC_ADDRESS_PART", resourceCulture);
            }
        }
        
        public static string PI_MB_FC_CODE_ADDRESS {
            get {
                return ResourceManager.GetString("PI_MB_FC_CODE_ADDRESS", resourceCulture);
            }
        }
        
        public static string PI_MB_FC_DELETE_FRAME {
            get {
                return ResourceManager.GetString("PI_MB_FC_DELETE_FRAME", resourceCulture);
            }
        }
        
        public static string PI_MB_FC_ERROR_COMMON {
            get {
                return ResourceManager.GetString("PI_MB_FC_ERROR_COMMON", resourceCulture);
            }
        }
        
        public static string PI_MB_FC_ERROR_RANGE {
            get {
                return ResourceManager.GetString("PI_MB_FC_ERROR_RANGE", resourceCulture);
            }
        }
        
        public static string PI_MB_FC_ERROR_READ_BOUNDARY {
            get {
                return ResourceManager.GetString("PI_MB_FC_ERROR_READ_BOUNDARY", resourceCulture);
            }
        }
        
        public static string PI_MB_FC_ERROR_READ_FUNCTION_CODE {
            get {
                return ResourceManager.GetString("PI_MB_FC_ERROR_READ_FUNCTION_CODE", resourceCulture);
            }
        }
        
        public static string PI_MB_FC_ERROR_START_ADDRESS {
            get {
                return ResourceManager.GetString("PI_MB_FC_ERROR_START_ADDRESS", resourceCulture);
            }
        }
        
        public static string PI_MB_FC_ERROR_WRITE_BOUNDARY {
            get {
                return ResourceManager.GetString("PI_MB_FC_ERROR_WRITE_BOUNDARY", resourceCulture);
            }
        }
        
        public static string PI_MB_FC_ERROR_WRITE_FUNCTION_CODE {
            get {
                return ResourceManager.GetString("PI_MB_FC_ERROR_WRITE_FUNCTION_CODE", resourceCulture);
            }
        }
        
        public static string PI_MB_FC_OFFSET {
            get {
                return ResourceManager.GetString("PI_MB_FC_OFFSET", resourceCulture);
            }
        }
        
        public static string PI_MB_FC_RANGE {
            get {
                return ResourceManager.GetString("PI_MB_FC_RANGE", resourceCulture);
            }
        }
        
        public static string PI_MB_FC_READ_BOUNDARY {
            get {
                return ResourceManager.GetString("PI_MB_FC_READ_BOUNDARY", resourceCulture);
            }
        }
        
        public static string PI_MB_FC_READ_FUNCTION_CODE {
            get {
                return ResourceManager.GetString("PI_MB_FC_READ_FUNCTION_CODE", resourceCulture);
            }
        }
        
        public static string PI_MB_FC_TITLE {
            get {
                return ResourceManager.GetString("PI_MB_FC_TITLE", resourceCulture);
            }
        }
        
        public static string PI_MB_FC_WRITE_BOUNDARY {
            get {
                return ResourceManager.GetString("PI_MB_FC_WRITE_BOUNDARY", resourceCulture);
            }
        }
        
        public static string PI_MB_FC_WRITE_FUNCTION_CODE {
            get {
                return ResourceManager.GetString("PI_MB_FC_WRITE_FUNCTION_CODE", resourceCulture);
            }
        }
        
        public static string PI_MESSAGE {
            get {
                return ResourceManager.GetString("PI_MESSAGE", resourceCulture);
            }
        }
        
        public static string PI_MINGLOBALRANGE {
            get {
                return ResourceManager.GetString("PI_MINGLOBALRANGE", resourceCulture);
            }
        }
        
        public static string PI_MINIMUM {
            get {
                return ResourceManager.GetString("PI_MINIMUM", resourceCulture);
            }
        }
        
        public static string PI_MINIMUM_VALUE {
            get {
                return ResourceManager.GetString("PI_MINIMUM_VALUE", resourceCulture);
            }
        }
        
        public static string PI_MININPUT {
            get {
                return ResourceManager.GetString("PI_MININPUT", resourceCulture);
            }
        }
        
        public static string PI_MINIRDIVISIONS {
            get {
                return ResourceManager.GetString("PI_MINIRDIVISIONS", resourceCulture);
            }
        }
        
        public static string PI_MINOR_SCALE_DIVISIONS {
            get {
                return ResourceManager.GetString("PI_MINOR_SCALE_DIVISIONS", resourceCulture);
            }
        }
        
        public static string PI_MINOR_SCALE_LENGTH {
            get {
                return ResourceManager.GetString("PI_MINOR_SCALE_LENGTH", resourceCulture);
            }
        }
        
        public static string PI_MINOR_SCALELENGTH {
            get {
                return ResourceManager.GetString("PI_MINOR_SCALELENGTH", resourceCulture);
            }
        }
        
        public static string PI_MINORLENGTH {
            get {
                return ResourceManager.GetString("PI_MINORLENGTH", resourceCulture);
            }
        }
        
        public static string PI_MINORSCALE_DIVISION {
            get {
                return ResourceManager.GetString("PI_MINORSCALE_DIVISION", resourceCulture);
            }
        }
        
        public static string PI_MINORSCALEDIVISION {
            get {
                return ResourceManager.GetString("PI_MINORSCALEDIVISION", resourceCulture);
            }
        }
        
        public static string PI_MINORSCALELENGTH {
            get {
                return ResourceManager.GetString("PI_MINORSCALELENGTH", resourceCulture);
            }
        }
        
        public static string PI_MODE {
            get {
                return ResourceManager.GetString("PI_MODE", resourceCulture);
            }
        }
        
        public static string PI_MONOPOLIZEOPERATION {
            get {
                return ResourceManager.GetString("PI_MONOPOLIZEOPERATION", resourceCulture);
            }
        }
        
        public static string PI_MOVELEFT {
            get {
                return ResourceManager.GetString("PI_MOVELEFT", resourceCulture);
            }
        }
        
        public static string PI_MOVERIGHT {
            get {
                return ResourceManager.GetString("PI_MOVERIGHT", resourceCulture);
            }
        }
        
        public static string PI_NAME {
            get {
                return ResourceManager.GetString("PI_NAME", resourceCulture);
            }
        }
        
        public static string PI_NAVIGATIONSWITCH {
            get {
                return ResourceManager.GetString("PI_NAVIGATIONSWITCH", resourceCulture);
            }
        }
        
        public static string PI_NAVIGATIONTYPE {
            get {
                return ResourceManager.GetString("PI_NAVIGATIONTYPE", resourceCulture);
            }
        }
        
        public static string PI_NBOTTOM {
            get {
                return ResourceManager.GetString("PI_NBOTTOM", resourceCulture);
            }
        }
        
        public static string PI_NO_OF_BYTES {
            get {
                return ResourceManager.GetString("PI_NO_OF_BYTES", resourceCulture);
            }
        }
        
        public static string PI_NO_OF_CONTENT {
            get {
                return ResourceManager.GetString("PI_NO_OF_CONTENT", resourceCulture);
            }
        }
        
        public static string PI_NO_OF_DISPLAYLINES {
            get {
                return ResourceManager.GetString("PI_NO_OF_DISPLAYLINES", resourceCulture);
            }
        }
        
        public static string PI_NO_OF_WORDS {
            get {
                return ResourceManager.GetString("PI_NO_OF_WORDS", resourceCulture);
            }
        }
        
        public static string PI_NONE {
            get {
                return ResourceManager.GetString("PI_NONE", resourceCulture);
            }
        }
        
        public static string PI_NOOF_DATA_POINTS {
            get {
                return ResourceManager.GetString("PI_NOOF_DATA_POINTS", resourceCulture);
            }
        }
        
        public static string PI_NOOFSTATES {
            get {
                return ResourceManager.GetString("PI_NOOFSTATES", resourceCulture);
            }
        }
        
        public static string PI_NOTRUNNING {
            get {
                return ResourceManager.GetString("PI_NOTRUNNING", resourceCulture);
            }
        }
        
        public static string PI_NRIGHT {
            get {
                return ResourceManager.GetString("PI_NRIGHT", resourceCulture);
            }
        }
        
        public static string PI_NumberOfStorage {
            get {
                return ResourceManager.GetString("PI_NumberOfStorage", resourceCulture);
            }
        }
        
        public static string PI_NUMCOLUMNS {
            get {
                return ResourceManager.GetString("PI_NUMCOLUMNS", resourceCulture);
            }
        }
        
        public static string PI_NUMOF_NODES {
            get {
                return ResourceManager.GetString("PI_NUMOF_NODES", resourceCulture);
            }
        }
        
        public static string PI_NUMOFDATA {
            get {
                return ResourceManager.GetString("PI_NUMOFDATA", resourceCulture);
            }
        }
        
        public static string PI_NUMRIC {
            get {
                return ResourceManager.GetString("PI_NUMRIC", resourceCulture);
            }
        }
        
        public static string PI_NUMROWS {
            get {
                return ResourceManager.GetString("PI_NUMROWS", resourceCulture);
            }
        }
        
        public static string PI_OBJALIGN_HORIZONTAL {
            get {
                return ResourceManager.GetString("PI_OBJALIGN_HORIZONTAL", resourceCulture);
            }
        }
        
        public static string PI_OBJALIGN_VERTICAL {
            get {
                return ResourceManager.GetString("PI_OBJALIGN_VERTICAL", resourceCulture);
            }
        }
        
        public static string PI_OBJECTALIGN {
            get {
                return ResourceManager.GetString("PI_OBJECTALIGN", resourceCulture);
            }
        }
        
        public static string PI_OF {
            get {
                return ResourceManager.GetString("PI_OF", resourceCulture);
            }
        }
        
        public static string PI_OFF {
            get {
                return ResourceManager.GetString("PI_OFF", resourceCulture);
            }
        }
        
        public static string PI_ON {
            get {
                return ResourceManager.GetString("PI_ON", resourceCulture);
            }
        }
        
        public static string PI_OPCSETTINGS {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS", resourceCulture);
            }
        }
        
        public static string PI_OPCSETTINGS_NODEIDNAMINGBEHAVIOR {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_NODEIDNAMINGBEHAVIOR", resourceCulture);
            }
        }
        
        public static string PI_OPCSETTINGS_NODEIDNAMINGBEHAVIOR_COMPATIBLE {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_NODEIDNAMINGBEHAVIOR_COMPATIBLE", resourceCulture);
            }
        }
        
        public static string PI_OPCSETTINGS_NODEIDNAMINGBEHAVIOR_SIMPLIFIED {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_NODEIDNAMINGBEHAVIOR_SIMPLIFIED", resourceCulture);
            }
        }
        
        public static string PI_OPCSETTINGS_SECURITYLEVELFORBROWSE {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_SECURITYLEVELFORBROWSE", resourceCulture);
            }
        }
        
        public static string PI_OPCSETTINGS_SECURITYLEVELFORREAD {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_SECURITYLEVELFORREAD", resourceCulture);
            }
        }
        
        public static string PI_OPCSETTINGS_SECURITYLEVELFORWRITE {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_SECURITYLEVELFORWRITE", resourceCulture);
            }
        }
        
        public static string PI_OPCSETTINGS_SECURITYPOLICY {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_SECURITYPOLICY", resourceCulture);
            }
        }
        
        public static string PI_OPCSETTINGS_SECURITYPOLICY_AES128SHA256_RSAOAEPSIGN {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_SECURITYPOLICY_AES128SHA256_RSAOAEPSIGN", resourceCulture);
            }
        }
        
        public static string PI_OPCSETTINGS_SECURITYPOLICY_AES128SHA256_RSAOAEPSIGNANDENCRYPT {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_SECURITYPOLICY_AES128SHA256_RSAOAEPSIGNANDENCRYPT", resourceCulture);
            }
        }
        
        public static string PI_OPCSETTINGS_SECURITYPOLICY_AES256SHA256_RSAPSSSIGN {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_SECURITYPOLICY_AES256SHA256_RSAPSSSIGN", resourceCulture);
            }
        }
        
        public static string PI_OPCSETTINGS_SECURITYPOLICY_AES256SHA256_RSAPSSSIGNANDENCRYPT {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_SECURITYPOLICY_AES256SHA256_RSAPSSSIGNANDENCRYPT", resourceCulture);
            }
        }
        
        public static string PI_OPCSETTINGS_SECURITYPOLICY_BASIC123SA15SIGN {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_SECURITYPOLICY_BASIC123SA15SIGN", resourceCulture);
            }
        }
        
        public static string PI_OPCSETTINGS_SECURITYPOLICY_BASIC123SA15SIGNANDENCRYPT {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_SECURITYPOLICY_BASIC123SA15SIGNANDENCRYPT", resourceCulture);
            }
        }
        
        public static string PI_OPCSETTINGS_SECURITYPOLICY_BASIC256SHA256SIGN {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_SECURITYPOLICY_BASIC256SHA256SIGN", resourceCulture);
            }
        }
        
        public static string PI_OPCSETTINGS_SECURITYPOLICY_BASIC256SHA256SIGNANDENCRYPT {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_SECURITYPOLICY_BASIC256SHA256SIGNANDENCRYPT", resourceCulture);
            }
        }
    }
}
