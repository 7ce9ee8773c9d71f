namespace Bellero.PropertyInspector.Localization {
    public partial class LocalizedStrings {

        public static string OIL_WELL_PUMP {
            get {
                return ResourceManager.GetString("OIL_WELL_PUMP", resourceCulture);
            }
        }

        public static string OneHundredNanoSec {
            get {
                return ResourceManager.GetString("OneHundredNanoSec", resourceCulture);
            }
        }

        public static string OneShot {
            get {
                return ResourceManager.GetString("OneShot", resourceCulture);
            }
        }

        public static string ONEWAY {
            get {
                return ResourceManager.GetString("ONEWAY", resourceCulture);
            }
        }

        public static string OPERATION {
            get {
                return ResourceManager.GetString("OPERATION", resourceCulture);
            }
        }

        public static string OPERATIONTYPE {
            get {
                return ResourceManager.GetString("OPERATIONTYPE", resourceCulture);
            }
        }

        public static string OR {
            get {
                return ResourceManager.GetString("OR", resourceCulture);
            }
        }

        public static string OUTER_DIAMETER {
            get {
                return ResourceManager.GetString("OUTER_DIAMETER", resourceCulture);
            }
        }

        public static string OVERWRITEOLDDATA {
            get {
                return ResourceManager.GetString("OVERWRITEOLDDATA", resourceCulture);
            }
        }

        public static string P_AIR_POWERED_PUMP {
            get {
                return ResourceManager.GetString("P_AIR_POWERED_PUMP", resourceCulture);
            }
        }

        public static string P_D_PUMP_3 {
            get {
                return ResourceManager.GetString("P_D_PUMP_3", resourceCulture);
            }
        }

        public static string Pattern {
            get {
                return ResourceManager.GetString("Pattern", resourceCulture);
            }
        }

        public static string PenRecorder {
            get {
                return ResourceManager.GetString("PenRecorder", resourceCulture);
            }
        }

        public static string Period {
            get {
                return ResourceManager.GetString("Period", resourceCulture);
            }
        }

        public static string Periodic {
            get {
                return ResourceManager.GetString("Periodic", resourceCulture);
            }
        }

        public static string PI_ACK_DATE {
            get {
                return ResourceManager.GetString("PI_ACK_DATE", resourceCulture);
            }
        }

        public static string PI_ACK_FILLCOLOR {
            get {
                return ResourceManager.GetString("PI_ACK_FILLCOLOR", resourceCulture);
            }
        }

        public static string PI_ACK_TEXTCOLOR {
            get {
                return ResourceManager.GetString("PI_ACK_TEXTCOLOR", resourceCulture);
            }
        }

        public static string PI_ACK_TIME1 {
            get {
                return ResourceManager.GetString("PI_ACK_TIME1", resourceCulture);
            }
        }

        public static string PI_ACKCOUNT {
            get {
                return ResourceManager.GetString("PI_ACKCOUNT", resourceCulture);
            }
        }

        public static string PI_ACKLABEL {
            get {
                return ResourceManager.GetString("PI_ACKLABEL", resourceCulture);
            }
        }

        public static string PI_ACTIVE_FILLCOLOR {
            get {
                return ResourceManager.GetString("PI_ACTIVE_FILLCOLOR", resourceCulture);
            }
        }

        public static string PI_ACTIVE_TEXTCOLOR {
            get {
                return ResourceManager.GetString("PI_ACTIVE_TEXTCOLOR", resourceCulture);
            }
        }

        public static string PI_ACTIVE_TIME {
            get {
                return ResourceManager.GetString("PI_ACTIVE_TIME", resourceCulture);
            }
        }

        public static string PI_ACTIVEDATE {
            get {
                return ResourceManager.GetString("PI_ACTIVEDATE", resourceCulture);
            }
        }

        public static string PI_ACTIVELABEL {
            get {
                return ResourceManager.GetString("PI_ACTIVELABEL", resourceCulture);
            }
        }

        public static string PI_ACTIVETIME {
            get {
                return ResourceManager.GetString("PI_ACTIVETIME", resourceCulture);
            }
        }

        public static string PI_ACTIVEVALUE {
            get {
                return ResourceManager.GetString("PI_ACTIVEVALUE", resourceCulture);
            }
        }

        public static string PI_ALARM_SAVEIN {
            get {
                return ResourceManager.GetString("PI_ALARM_SAVEIN", resourceCulture);
            }
        }

        public static string PI_ALARM_STATUS {
            get {
                return ResourceManager.GetString("PI_ALARM_STATUS", resourceCulture);
            }
        }

        public static string PI_ALARMBEHAVIOR {
            get {
                return ResourceManager.GetString("PI_ALARMBEHAVIOR", resourceCulture);
            }
        }

        public static string PI_ALARMCOLORS {
            get {
                return ResourceManager.GetString("PI_ALARMCOLORS", resourceCulture);
            }
        }

        public static string PI_ALARMCOUNT {
            get {
                return ResourceManager.GetString("PI_ALARMCOUNT", resourceCulture);
            }
        }

        public static string PI_ALARMGROUP {
            get {
                return ResourceManager.GetString("PI_ALARMGROUP", resourceCulture);
            }
        }

        public static string PI_ALARMMESSAGE {
            get {
                return ResourceManager.GetString("PI_ALARMMESSAGE", resourceCulture);
            }
        }

        public static string PI_ALARMMODE {
            get {
                return ResourceManager.GetString("PI_ALARMMODE", resourceCulture);
            }
        }

        public static string PI_ALARMSEVERITY {
            get {
                return ResourceManager.GetString("PI_ALARMSEVERITY", resourceCulture);
            }
        }

        public static string PI_ALARMSTATUS {
            get {
                return ResourceManager.GetString("PI_ALARMSTATUS", resourceCulture);
            }
        }

        public static string PI_ALARMTYPE {
            get {
                return ResourceManager.GetString("PI_ALARMTYPE", resourceCulture);
            }
        }

        public static string PI_All {
            get {
                return ResourceManager.GetString("PI_All", resourceCulture);
            }
        }

        public static string PI_AM {
            get {
                return ResourceManager.GetString("PI_AM", resourceCulture);
            }
        }

        public static string PI_APPEND_DATETIME {
            get {
                return ResourceManager.GetString("PI_APPEND_DATETIME", resourceCulture);
            }
        }

        public static string PI_AREA_UNIT_ACRE {
            get {
                return ResourceManager.GetString("PI_AREA_UNIT_ACRE", resourceCulture);
            }
        }

        public static string PI_AREA_UNIT_FT2 {
            get {
                return ResourceManager.GetString("PI_AREA_UNIT_FT2", resourceCulture);
            }
        }

        public static string PI_AREA_UNIT_IN2 {
            get {
                return ResourceManager.GetString("PI_AREA_UNIT_IN2", resourceCulture);
            }
        }

        public static string PI_AREA_UNIT_KM2 {
            get {
                return ResourceManager.GetString("PI_AREA_UNIT_KM2", resourceCulture);
            }
        }

        public static string PI_AREA_UNIT_M2 {
            get {
                return ResourceManager.GetString("PI_AREA_UNIT_M2", resourceCulture);
            }
        }

        public static string PI_AREA_UNIT_MI2 {
            get {
                return ResourceManager.GetString("PI_AREA_UNIT_MI2", resourceCulture);
            }
        }

        public static string PI_AREA_UNIT_YD2 {
            get {
                return ResourceManager.GetString("PI_AREA_UNIT_YD2", resourceCulture);
            }
        }

        public static string PI_ATTRIBUTE {
            get {
                return ResourceManager.GetString("PI_ATTRIBUTE", resourceCulture);
            }
        }

        public static string PI_AUTO_FORMAT {
            get {
                return ResourceManager.GetString("PI_AUTO_FORMAT", resourceCulture);
            }
        }

        public static string PI_Auto_Negotiation {
            get {
                return ResourceManager.GetString("PI_Auto_Negotiation", resourceCulture);
            }
        }

        public static string PI_Auto_Negotiation_Desc {
            get {
                return ResourceManager.GetString("PI_Auto_Negotiation_Desc", resourceCulture);
            }
        }

        public static string PI_AUTOLOGUT_NAVIGATIONID {
            get {
                return ResourceManager.GetString("PI_AUTOLOGUT_NAVIGATIONID", resourceCulture);
            }
        }

        public static string PI_AUTOLOGUT_TIME {
            get {
                return ResourceManager.GetString("PI_AUTOLOGUT_TIME", resourceCulture);
            }
        }

        public static string PI_AUTOPOPUPDIALOG {
            get {
                return ResourceManager.GetString("PI_AUTOPOPUPDIALOG", resourceCulture);
            }
        }

        public static string PI_AXISPOSITION {
            get {
                return ResourceManager.GetString("PI_AXISPOSITION", resourceCulture);
            }
        }

        public static string PI_AXISPOSITION_H {
            get {
                return ResourceManager.GetString("PI_AXISPOSITION_H", resourceCulture);
            }
        }

        public static string PI_AXISPOSITION_V {
            get {
                return ResourceManager.GetString("PI_AXISPOSITION_V", resourceCulture);
            }
        }

        public static string PI_BACKGROUNDCOLOR {
            get {
                return ResourceManager.GetString("PI_BACKGROUNDCOLOR", resourceCulture);
            }
        }

        public static string PI_BACKGROUNDCOLORMATCH {
            get {
                return ResourceManager.GetString("PI_BACKGROUNDCOLORMATCH", resourceCulture);
            }
        }

        public static string PI_BACKGROUNDCOLORUNMATCH {
            get {
                return ResourceManager.GetString("PI_BACKGROUNDCOLORUNMATCH", resourceCulture);
            }
        }

        public static string PI_BACKSPACE {
            get {
                return ResourceManager.GetString("PI_BACKSPACE", resourceCulture);
            }
        }

        public static string PI_BASEADDRESS {
            get {
                return ResourceManager.GetString("PI_BASEADDRESS", resourceCulture);
            }
        }

        public static string PI_BIG5 {
            get {
                return ResourceManager.GetString("PI_BIG5", resourceCulture);
            }
        }

        public static string PI_BITPOSITION {
            get {
                return ResourceManager.GetString("PI_BITPOSITION", resourceCulture);
            }
        }

        public static string PI_BITSTATE_TYPE {
            get {
                return ResourceManager.GetString("PI_BITSTATE_TYPE", resourceCulture);
            }
        }

        public static string PI_BLOCKLYBASED {
            get {
                return ResourceManager.GetString("PI_BLOCKLYBASED", resourceCulture);
            }
        }

        public static string PI_BODY_FONTSIZE {
            get {
                return ResourceManager.GetString("PI_BODY_FONTSIZE", resourceCulture);
            }
        }

        public static string PI_BODYFILL {
            get {
                return ResourceManager.GetString("PI_BODYFILL", resourceCulture);
            }
        }

        public static string PI_BODYFILLEVENROWS {
            get {
                return ResourceManager.GetString("PI_BODYFILLEVENROWS", resourceCulture);
            }
        }

        public static string PI_BODYFILLODDROWS {
            get {
                return ResourceManager.GetString("PI_BODYFILLODDROWS", resourceCulture);
            }
        }

        public static string PI_BODYFONTCOLOR {
            get {
                return ResourceManager.GetString("PI_BODYFONTCOLOR", resourceCulture);
            }
        }

        public static string PI_BODYFONTCOLOREVENROWS {
            get {
                return ResourceManager.GetString("PI_BODYFONTCOLOREVENROWS", resourceCulture);
            }
        }

        public static string PI_BODYFONTCOLORODDROWS {
            get {
                return ResourceManager.GetString("PI_BODYFONTCOLORODDROWS", resourceCulture);
            }
        }

        public static string PI_BodyFontSize {
            get {
                return ResourceManager.GetString("PI_BodyFontSize", resourceCulture);
            }
        }

        public static string PI_BodyTextColor {
            get {
                return ResourceManager.GetString("PI_BodyTextColor", resourceCulture);
            }
        }

        public static string PI_BOLD {
            get {
                return ResourceManager.GetString("PI_BOLD", resourceCulture);
            }
        }

        public static string PI_BOOL_ALARM_CONDITION {
            get {
                return ResourceManager.GetString("PI_BOOL_ALARM_CONDITION", resourceCulture);
            }
        }

        public static string PI_BOOL_FALSE {
            get {
                return ResourceManager.GetString("PI_BOOL_FALSE", resourceCulture);
            }
        }

        public static string PI_BOOL_TRUE {
            get {
                return ResourceManager.GetString("PI_BOOL_TRUE", resourceCulture);
            }
        }

        public static string PI_BOOLEAN {
            get {
                return ResourceManager.GetString("PI_BOOLEAN", resourceCulture);
            }
        }

        public static string PI_BOOTSCREEN {
            get {
                return ResourceManager.GetString("PI_BOOTSCREEN", resourceCulture);
            }
        }

        public static string PI_Border {
            get {
                return ResourceManager.GetString("PI_Border", resourceCulture);
            }
        }

        public static string PI_BorderThickness {
            get {
                return ResourceManager.GetString("PI_BorderThickness", resourceCulture);
            }
        }

        public static string PI_BOTTOM {
            get {
                return ResourceManager.GetString("PI_BOTTOM", resourceCulture);
            }
        }

        public static string PI_BOTTOMLEFT {
            get {
                return ResourceManager.GetString("PI_BOTTOMLEFT", resourceCulture);
            }
        }

        public static string PI_BOTTOMRIGHT {
            get {
                return ResourceManager.GetString("PI_BOTTOMRIGHT", resourceCulture);
            }
        }

        public static string PI_BOUNDARY {
            get {
                return ResourceManager.GetString("PI_BOUNDARY", resourceCulture);
            }
        }

        public static string PI_BRIGHTNESS {
            get {
                return ResourceManager.GetString("PI_BRIGHTNESS", resourceCulture);
            }
        }

        public static string PI_CAPS {
            get {
                return ResourceManager.GetString("PI_CAPS", resourceCulture);
            }
        }

        public static string PI_CATEGORY {
            get {
                return ResourceManager.GetString("PI_CATEGORY", resourceCulture);
            }
        }

        public static string PI_CHANGEIMAGEOPERATION {
            get {
                return ResourceManager.GetString("PI_CHANGEIMAGEOPERATION", resourceCulture);
            }
        }

        public static string PI_CHANGERTNWHENHIHILOLOHAPPENS {
            get {
                return ResourceManager.GetString("PI_CHANGERTNWHENHIHILOLOHAPPENS", resourceCulture);
            }
        }

        public static string PI_CHANNEL {
            get {
                return ResourceManager.GetString("PI_CHANNEL", resourceCulture);
            }
        }

        public static string PI_CHANNELS {
            get {
                return ResourceManager.GetString("PI_CHANNELS", resourceCulture);
            }
        }

        public static string PI_CLEAR {
            get {
                return ResourceManager.GetString("PI_CLEAR", resourceCulture);
            }
        }

        public static string PI_CLOSE {
            get {
                return ResourceManager.GetString("PI_CLOSE", resourceCulture);
            }
        }

        public static string PI_CODEPAGE_1251 {
            get {
                return ResourceManager.GetString("PI_CODEPAGE_1251", resourceCulture);
            }
        }

        public static string PI_CODEPAGE_1252 {
            get {
                return ResourceManager.GetString("PI_CODEPAGE_1252", resourceCulture);
            }
        }

        public static string PI_CODEPAGE_850 {
            get {
                return ResourceManager.GetString("PI_CODEPAGE_850", resourceCulture);
            }
        }

        public static string PI_CODEPAGE_874 {
            get {
                return ResourceManager.GetString("PI_CODEPAGE_874", resourceCulture);
            }
        }

        public static string PI_COLOR_THEME {
            get {
                return ResourceManager.GetString("PI_COLOR_THEME", resourceCulture);
            }
        }

        public static string PI_COLOR1 {
            get {
                return ResourceManager.GetString("PI_COLOR1", resourceCulture);
            }
        }

        public static string PI_COLOR2 {
            get {
                return ResourceManager.GetString("PI_COLOR2", resourceCulture);
            }
        }

        public static string PI_COLORMODE {
            get {
                return ResourceManager.GetString("PI_COLORMODE", resourceCulture);
            }
        }

        public static string PI_COLORSETID {
            get {
                return ResourceManager.GetString("PI_COLORSETID", resourceCulture);
            }
        }

        public static string PI_COLUMN {
            get {
                return ResourceManager.GetString("PI_COLUMN", resourceCulture);
            }
        }

        public static string PI_COLUMNGRIDCOLOR {
            get {
                return ResourceManager.GetString("PI_COLUMNGRIDCOLOR", resourceCulture);
            }
        }

        public static string PI_COLUMNGRIDTHICKNESS {
            get {
                return ResourceManager.GetString("PI_COLUMNGRIDTHICKNESS", resourceCulture);
            }
        }

        public static string PI_COLUMNS {
            get {
                return ResourceManager.GetString("PI_COLUMNS", resourceCulture);
            }
        }

        public static string PI_COLUMNSPAN {
            get {
                return ResourceManager.GetString("PI_COLUMNSPAN", resourceCulture);
            }
        }

        public static string PI_COMMENTS {
            get {
                return ResourceManager.GetString("PI_COMMENTS", resourceCulture);
            }
        }

        public static string PI_COMPAREDRESULT {
            get {
                return ResourceManager.GetString("PI_COMPAREDRESULT", resourceCulture);
            }
        }

        public static string PI_COMPAREDVALUE {
            get {
                return ResourceManager.GetString("PI_COMPAREDVALUE", resourceCulture);
            }
        }

        public static string PI_COND {
            get {
                return ResourceManager.GetString("PI_COND", resourceCulture);
            }
        }

        public static string PI_CONDITION {
            get {
                return ResourceManager.GetString("PI_CONDITION", resourceCulture);
            }
        }

        public static string PI_CONDITION_EQ {
            get {
                return ResourceManager.GetString("PI_CONDITION_EQ", resourceCulture);
            }
        }

        public static string PI_CONDITION_GT {
            get {
                return ResourceManager.GetString("PI_CONDITION_GT", resourceCulture);
            }
        }

        public static string PI_CONDITION_GTE {
            get {
                return ResourceManager.GetString("PI_CONDITION_GTE", resourceCulture);
            }
        }

        public static string PI_CONDITION_LT {
            get {
                return ResourceManager.GetString("PI_CONDITION_LT", resourceCulture);
            }
        }

        public static string PI_CONDITION_LTE {
            get {
                return ResourceManager.GetString("PI_CONDITION_LTE", resourceCulture);
            }
        }

        public static string PI_CONDITION_NEQ {
            get {
                return ResourceManager.GetString("PI_CONDITION_NEQ", resourceCulture);
            }
        }

        public static string PI_CONDITION_OFF {
            get {
                return ResourceManager.GetString("PI_CONDITION_OFF", resourceCulture);
            }
        }

        public static string PI_CONDITION_ON {
            get {
                return ResourceManager.GetString("PI_CONDITION_ON", resourceCulture);
            }
        }

        public static string PI_CONDITION_ONCHANGE {
            get {
                return ResourceManager.GetString("PI_CONDITION_ONCHANGE", resourceCulture);
            }
        }

        public static string PI_CONDITIONTYPE {
            get {
                return ResourceManager.GetString("PI_CONDITIONTYPE", resourceCulture);
            }
        }

        public static string PI_CONDITIONTYPE_PERIODIC {
            get {
                return ResourceManager.GetString("PI_CONDITIONTYPE_PERIODIC", resourceCulture);
            }
        }

        public static string PI_CONDITIONTYPE_SCRIPT {
            get {
                return ResourceManager.GetString("PI_CONDITIONTYPE_SCRIPT", resourceCulture);
            }
        }

        public static string PI_CONDITIONTYPE_VALUECHANGE {
            get {
                return ResourceManager.GetString("PI_CONDITIONTYPE_VALUECHANGE", resourceCulture);
            }
        }

        public static string PI_Confirmation_Dialog {
            get {
                return ResourceManager.GetString("PI_Confirmation_Dialog", resourceCulture);
            }
        }

        public static string PI_Confirmation_Dialog_Desc_PELTETRO {
            get {
                return ResourceManager.GetString("PI_Confirmation_Dialog_Desc_PELTETRO", resourceCulture);
            }
        }

        public static string PI_Confirmation_Dialog_Desc_ZALLANEX {
            get {
                return ResourceManager.GetString("PI_Confirmation_Dialog_Desc_ZALLANEX", resourceCulture);
            }
        }

        public static string PI_CONTENT_HALIGN {
            get {
                return ResourceManager.GetString("PI_CONTENT_HALIGN", resourceCulture);
            }
        }

        public static string PI_CONTENT_TEXTLAYOUTOVERRIDE {
            get {
                return ResourceManager.GetString("PI_CONTENT_TEXTLAYOUTOVERRIDE", resourceCulture);
            }
        }

        public static string PI_CONTENT_VALIGN {
            get {
                return ResourceManager.GetString("PI_CONTENT_VALIGN", resourceCulture);
            }
        }

        public static string PI_CONTENTID {
            get {
                return ResourceManager.GetString("PI_CONTENTID", resourceCulture);
            }
        }

        public static string PI_CONTENTIDLIST {
            get {
                return ResourceManager.GetString("PI_CONTENTIDLIST", resourceCulture);
            }
        }

        public static string PI_CONTROLTYPE {
            get {
                return ResourceManager.GetString("PI_CONTROLTYPE", resourceCulture);
            }
        }

        public static string PI_CONVERTER_PARAMETER {
            get {
                return ResourceManager.GetString("PI_CONVERTER_PARAMETER", resourceCulture);
            }
        }

        public static string PI_CONVERTERPARAMETER {
            get {
                return ResourceManager.GetString("PI_CONVERTERPARAMETER", resourceCulture);
            }
        }

        public static string PI_CONVTYPE_AREA {
            get {
                return ResourceManager.GetString("PI_CONVTYPE_AREA", resourceCulture);
            }
        }

        public static string PI_CONVTYPE_LEN {
            get {
                return ResourceManager.GetString("PI_CONVTYPE_LEN", resourceCulture);
            }
        }

        public static string PI_CONVTYPE_PRESSURE {
            get {
                return ResourceManager.GetString("PI_CONVTYPE_PRESSURE", resourceCulture);
            }
        }

        public static string PI_CONVTYPE_TEMP {
            get {
                return ResourceManager.GetString("PI_CONVTYPE_TEMP", resourceCulture);
            }
        }

        public static string PI_CONVTYPE_VOLUME {
            get {
                return ResourceManager.GetString("PI_CONVTYPE_VOLUME", resourceCulture);
            }
        }

        public static string PI_CONVTYPE_WEIGHT {
            get {
                return ResourceManager.GetString("PI_CONVTYPE_WEIGHT", resourceCulture);
            }
        }

        public static string PI_CORNER_STYLE {
            get {
                return ResourceManager.GetString("PI_CORNER_STYLE", resourceCulture);
            }
        }

        public static string PI_COUNTSTART_LOGSTART {
            get {
                return ResourceManager.GetString("PI_COUNTSTART_LOGSTART", resourceCulture);
            }
        }

        public static string PI_COUNTSTART_RTSTART6 {
            get {
                return ResourceManager.GetString("PI_COUNTSTART_RTSTART6", resourceCulture);
            }
        }

        public static string PI_COUNTSTARTTIME {
            get {
                return ResourceManager.GetString("PI_COUNTSTARTTIME", resourceCulture);
            }
        }

        public static string PI_CUMULATIVEACTIVECOUNT {
            get {
                return ResourceManager.GetString("PI_CUMULATIVEACTIVECOUNT", resourceCulture);
            }
        }

        public static string PI_CURRENTACKCOUNT {
            get {
                return ResourceManager.GetString("PI_CURRENTACKCOUNT", resourceCulture);
            }
        }

        public static string PI_CURRENTACTIVECOUNT {
            get {
                return ResourceManager.GetString("PI_CURRENTACTIVECOUNT", resourceCulture);
            }
        }

        public static string PI_CURRENTATNCOUNT {
            get {
                return ResourceManager.GetString("PI_CURRENTATNCOUNT", resourceCulture);
            }
        }

        public static string PI_CURRENTLOGCOUNT {
            get {
                return ResourceManager.GetString("PI_CURRENTLOGCOUNT", resourceCulture);
            }
        }

        public static string PI_CURRENTUNACKCOUNT {
            get {
                return ResourceManager.GetString("PI_CURRENTUNACKCOUNT", resourceCulture);
            }
        }

        public static string PI_CURRENTVALUE {
            get {
                return ResourceManager.GetString("PI_CURRENTVALUE", resourceCulture);
            }
        }

        public static string PI_CURSOR_DATETIME {
            get {
                return ResourceManager.GetString("PI_CURSOR_DATETIME", resourceCulture);
            }
        }

        public static string PI_CutCopyPaste {
            get {
                return ResourceManager.GetString("PI_CutCopyPaste", resourceCulture);
            }
        }

        public static string PI_DARKTHEME {
            get {
                return ResourceManager.GetString("PI_DARKTHEME", resourceCulture);
            }
        }

        public static string PI_DATAFOLDERINPC {
            get {
                return ResourceManager.GetString("PI_DATAFOLDERINPC", resourceCulture);
            }
        }

        public static string PI_DATAFOLDERINPC_IMG {
            get {
                return ResourceManager.GetString("PI_DATAFOLDERINPC_IMG", resourceCulture);
            }
        }

        public static string PI_DATAFOLDERINRUNTIME {
            get {
                return ResourceManager.GetString("PI_DATAFOLDERINRUNTIME", resourceCulture);
            }
        }

        public static string PI_DATAFORMAT {
            get {
                return ResourceManager.GetString("PI_DATAFORMAT", resourceCulture);
            }
        }

        public static string PI_DATAGRID_ENABLED {
            get {
                return ResourceManager.GetString("PI_DATAGRID_ENABLED", resourceCulture);
            }
        }

        public static string PI_DATALOCATION {
            get {
                return ResourceManager.GetString("PI_DATALOCATION", resourceCulture);
            }
        }

        public static string PI_DATALOCATION_INTERNAL {
            get {
                return ResourceManager.GetString("PI_DATALOCATION_INTERNAL", resourceCulture);
            }
        }

        public static string PI_DATALOCATION_LOCALSTORAGE {
            get {
                return ResourceManager.GetString("PI_DATALOCATION_LOCALSTORAGE", resourceCulture);
            }
        }

        public static string PI_DATASCALE_DIVIDE_COMMON {
            get {
                return ResourceManager.GetString("PI_DATASCALE_DIVIDE_COMMON", resourceCulture);
            }
        }

        public static string PI_DATASCALE_FULL_COMMON {
            get {
                return ResourceManager.GetString("PI_DATASCALE_FULL_COMMON", resourceCulture);
            }
        }

        public static string PI_DATASCALES_DIVIDE {
            get {
                return ResourceManager.GetString("PI_DATASCALES_DIVIDE", resourceCulture);
            }
        }

        public static string PI_DATASCALES_FULL_COMMON {
            get {
                return ResourceManager.GetString("PI_DATASCALES_FULL_COMMON", resourceCulture);
            }
        }

        public static string PI_DATASCALESFULL {
            get {
                return ResourceManager.GetString("PI_DATASCALESFULL", resourceCulture);
            }
        }

        public static string PI_DATASHARING {
            get {
                return ResourceManager.GetString("PI_DATASHARING", resourceCulture);
            }
        }

        public static string PI_DATASHARING_NONE {
            get {
                return ResourceManager.GetString("PI_DATASHARING_NONE", resourceCulture);
            }
        }

        public static string PI_DATASHARING_READONLY {
            get {
                return ResourceManager.GetString("PI_DATASHARING_READONLY", resourceCulture);
            }
        }

        public static string PI_DATASHARING_READWRITE {
            get {
                return ResourceManager.GetString("PI_DATASHARING_READWRITE", resourceCulture);
            }
        }

        public static string PI_DATASHARING_READWRITE_ENUM {
            get {
                return ResourceManager.GetString("PI_DATASHARING_READWRITE_ENUM", resourceCulture);
            }
        }

        public static string PI_DATASOURCE {
            get {
                return ResourceManager.GetString("PI_DATASOURCE", resourceCulture);
            }
        }

        public static string PI_DATASTORAGE {
            get {
                return ResourceManager.GetString("PI_DATASTORAGE", resourceCulture);
            }
        }

        public static string PI_DATATYPENAME {
            get {
                return ResourceManager.GetString("PI_DATATYPENAME", resourceCulture);
            }
        }

        public static string PI_DATATYPERESULT {
            get {
                return ResourceManager.GetString("PI_DATATYPERESULT", resourceCulture);
            }
        }

        public static string PI_DATATYPESOURCE {
            get {
                return ResourceManager.GetString("PI_DATATYPESOURCE", resourceCulture);
            }
        }

        public static string PI_DATE {
            get {
                return ResourceManager.GetString("PI_DATE", resourceCulture);
            }
        }

        public static string PI_DATE_MODIFIED {
            get {
                return ResourceManager.GetString("PI_DATE_MODIFIED", resourceCulture);
            }
        }

        public static string PI_DATEFORMAT {
            get {
                return ResourceManager.GetString("PI_DATEFORMAT", resourceCulture);
            }
        }

        public static string PI_DATETIME {
            get {
                return ResourceManager.GetString("PI_DATETIME", resourceCulture);
            }
        }

        public static string PI_DEADBAND {
            get {
                return ResourceManager.GetString("PI_DEADBAND", resourceCulture);
            }
        }

        public static string PI_DEADBAND_ALARM {
            get {
                return ResourceManager.GetString("PI_DEADBAND_ALARM", resourceCulture);
            }
        }

        public static string PI_DEBUGMESSAGEFONTTYPE {
            get {
                return ResourceManager.GetString("PI_DEBUGMESSAGEFONTTYPE", resourceCulture);
            }
        }

        public static string PI_DECIMALPLACES {
            get {
                return ResourceManager.GetString("PI_DECIMALPLACES", resourceCulture);
            }
        }

        public static string PI_Default_Gateway {
            get {
                return ResourceManager.GetString("PI_Default_Gateway", resourceCulture);
            }
        }

        public static string PI_Default_Gateway_Desc_PELTETRO {
            get {
                return ResourceManager.GetString("PI_Default_Gateway_Desc_PELTETRO", resourceCulture);
            }
        }

        public static string PI_Default_Gateway_Desc_ZALLANEX {
            get {
                return ResourceManager.GetString("PI_Default_Gateway_Desc_ZALLANEX", resourceCulture);
            }
        }

        public static string PI_DELETE {
            get {
                return ResourceManager.GetString("PI_DELETE", resourceCulture);
            }
        }

        public static string PI_DELIMITER {
            get {
                return ResourceManager.GetString("PI_DELIMITER", resourceCulture);
            }
        }

        public static string PI_DES_ADDRESS_INPUT_MAX {
            get {
                return ResourceManager.GetString("PI_DES_ADDRESS_INPUT_MAX", resourceCulture);
            }
        }

        public static string PI_DES_ADDRESS_INPUT_MIN {
            get {
                return ResourceManager.GetString("PI_DES_ADDRESS_INPUT_MIN", resourceCulture);
            }
        }

        public static string PI_DES_ADDRESS_SUBNET_MASK_MODE {
            get {
                return ResourceManager.GetString("PI_DES_ADDRESS_SUBNET_MASK_MODE", resourceCulture);
            }
        }

        public static string PI_DES_ALARMBEHAVIOR {
            get {
                return ResourceManager.GetString("PI_DES_ALARMBEHAVIOR", resourceCulture);
            }
        }

        public static string PI_DES_ALARMSUMMERY_ALARMGROUP {
            get {
                return ResourceManager.GetString("PI_DES_ALARMSUMMERY_ALARMGROUP", resourceCulture);
            }
        }

        public static string PI_DES_ALARMSUMMERY_ALARMMODE {
            get {
                return ResourceManager.GetString("PI_DES_ALARMSUMMERY_ALARMMODE", resourceCulture);
            }
        }
    }
}
