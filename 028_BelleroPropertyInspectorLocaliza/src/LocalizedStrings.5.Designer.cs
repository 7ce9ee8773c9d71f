namespace Bellero.PropertyInspector.Localization {
    public partial class LocalizedStrings {

        public static string PI_DES_ALARMSUMMERY_COLORMODE {
            get {
                return ResourceManager.GetString("PI_DES_ALARMSUMMERY_COLORMODE", resourceCulture);
            }
        }

        public static string PI_DES_ALARMSUMMERY_COLUMNFILER {
            get {
                return ResourceManager.GetString("PI_DES_ALARMSUMMERY_COLUMNFILER", resourceCulture);
            }
        }

        public static string PI_DES_ALARMSUMMERY_EXCEPTTRTN {
            get {
                return ResourceManager.GetString("PI_DES_ALARMSUMMERY_EXCEPTTRTN", resourceCulture);
            }
        }

        public static string PI_DES_ALARMSUMMERY_SELECTIONMODE {
            get {
                return ResourceManager.GetString("PI_DES_ALARMSUMMERY_SELECTIONMODE", resourceCulture);
            }
        }

        public static string PI_DES_ALARMSUMMERY_SHOWFILTER {
            get {
                return ResourceManager.GetString("PI_DES_ALARMSUMMERY_SHOWFILTER", resourceCulture);
            }
        }

        public static string PI_DES_ALARMSUMMERY_SHOWSHORT {
            get {
                return ResourceManager.GetString("PI_DES_ALARMSUMMERY_SHOWSHORT", resourceCulture);
            }
        }

        public static string PI_DES_ALARMSUMMERY_SORT_COLUMNNAME {
            get {
                return ResourceManager.GetString("PI_DES_ALARMSUMMERY_SORT_COLUMNNAME", resourceCulture);
            }
        }

        public static string PI_DES_ANIMATION_HORIZONTALANCHOR {
            get {
                return ResourceManager.GetString("PI_DES_ANIMATION_HORIZONTALANCHOR", resourceCulture);
            }
        }

        public static string PI_DES_ANIMATION_HORIZONTALOFFSET {
            get {
                return ResourceManager.GetString("PI_DES_ANIMATION_HORIZONTALOFFSET", resourceCulture);
            }
        }

        public static string PI_DES_ANIMATION_HORIZONTALSCALE {
            get {
                return ResourceManager.GetString("PI_DES_ANIMATION_HORIZONTALSCALE", resourceCulture);
            }
        }

        public static string PI_DES_ANIMATION_ROTATIONANGLE {
            get {
                return ResourceManager.GetString("PI_DES_ANIMATION_ROTATIONANGLE", resourceCulture);
            }
        }

        public static string PI_DES_ANIMATION_ROTATIONCENTERX {
            get {
                return ResourceManager.GetString("PI_DES_ANIMATION_ROTATIONCENTERX", resourceCulture);
            }
        }

        public static string PI_DES_ANIMATION_ROTATIONCENTERY {
            get {
                return ResourceManager.GetString("PI_DES_ANIMATION_ROTATIONCENTERY", resourceCulture);
            }
        }

        public static string PI_DES_ANIMATION_VERTICALANCHOR {
            get {
                return ResourceManager.GetString("PI_DES_ANIMATION_VERTICALANCHOR", resourceCulture);
            }
        }

        public static string PI_DES_ANIMATION_VERTICALOFFSET {
            get {
                return ResourceManager.GetString("PI_DES_ANIMATION_VERTICALOFFSET", resourceCulture);
            }
        }

        public static string PI_DES_ANIMATION_VERTICALSCALE {
            get {
                return ResourceManager.GetString("PI_DES_ANIMATION_VERTICALSCALE", resourceCulture);
            }
        }

        public static string PI_DES_ARC_CAP {
            get {
                return ResourceManager.GetString("PI_DES_ARC_CAP", resourceCulture);
            }
        }

        public static string PI_DES_ARCH_INNERRADIUS {
            get {
                return ResourceManager.GetString("PI_DES_ARCH_INNERRADIUS", resourceCulture);
            }
        }

        public static string PI_DES_BARSCALE_AXISPOSITIONHTYPE {
            get {
                return ResourceManager.GetString("PI_DES_BARSCALE_AXISPOSITIONHTYPE", resourceCulture);
            }
        }

        public static string PI_DES_BARSCALE_AXISPOSITIONVTYPE {
            get {
                return ResourceManager.GetString("PI_DES_BARSCALE_AXISPOSITIONVTYPE", resourceCulture);
            }
        }

        public static string PI_DES_BLOCKTREND_DISPLAYFORMAY {
            get {
                return ResourceManager.GetString("PI_DES_BLOCKTREND_DISPLAYFORMAY", resourceCulture);
            }
        }

        public static string PI_DES_BLOCKTREND_DISPLAYMODE {
            get {
                return ResourceManager.GetString("PI_DES_BLOCKTREND_DISPLAYMODE", resourceCulture);
            }
        }

        public static string PI_DES_BLOCKTREND_HSCALEENABLED {
            get {
                return ResourceManager.GetString("PI_DES_BLOCKTREND_HSCALEENABLED", resourceCulture);
            }
        }

        public static string PI_DES_BLOCKTREND_NUMBEROFDATA {
            get {
                return ResourceManager.GetString("PI_DES_BLOCKTREND_NUMBEROFDATA", resourceCulture);
            }
        }

        public static string PI_DES_BLOCKTREND_STARTELEMENT {
            get {
                return ResourceManager.GetString("PI_DES_BLOCKTREND_STARTELEMENT", resourceCulture);
            }
        }

        public static string PI_DES_BRUSH_BLINK_SPEED {
            get {
                return ResourceManager.GetString("PI_DES_BRUSH_BLINK_SPEED", resourceCulture);
            }
        }

        public static string PI_DES_BRUSH_LINEARGRADIENT_ANGLE {
            get {
                return ResourceManager.GetString("PI_DES_BRUSH_LINEARGRADIENT_ANGLE", resourceCulture);
            }
        }

        public static string PI_DES_BRUSH_RADIALGRADIENT_HORIZONTALCENTER {
            get {
                return ResourceManager.GetString("PI_DES_BRUSH_RADIALGRADIENT_HORIZONTALCENTER", resourceCulture);
            }
        }

        public static string PI_DES_BRUSH_RADIALGRADIENT_VERTICALCENTER {
            get {
                return ResourceManager.GetString("PI_DES_BRUSH_RADIALGRADIENT_VERTICALCENTER", resourceCulture);
            }
        }

        public static string PI_DES_BRUSHFILL_BACKCOLOR {
            get {
                return ResourceManager.GetString("PI_DES_BRUSHFILL_BACKCOLOR", resourceCulture);
            }
        }

        public static string PI_DES_BRUSHLINE_BACKCOLOR {
            get {
                return ResourceManager.GetString("PI_DES_BRUSHLINE_BACKCOLOR", resourceCulture);
            }
        }

        public static string PI_DES_CIRCLESCALE_AXISPOSITION {
            get {
                return ResourceManager.GetString("PI_DES_CIRCLESCALE_AXISPOSITION", resourceCulture);
            }
        }

        public static string PI_DES_CIRCLESCALE_STROKE {
            get {
                return ResourceManager.GetString("PI_DES_CIRCLESCALE_STROKE", resourceCulture);
            }
        }

        public static string PI_DES_CONTENTDISPLAY_CONTENTID {
            get {
                return ResourceManager.GetString("PI_DES_CONTENTDISPLAY_CONTENTID", resourceCulture);
            }
        }

        public static string PI_DES_CONVERTER_CATEGORY {
            get {
                return ResourceManager.GetString("PI_DES_CONVERTER_CATEGORY", resourceCulture);
            }
        }

        public static string PI_DES_CONVERTER_DECIMALPLACES {
            get {
                return ResourceManager.GetString("PI_DES_CONVERTER_DECIMALPLACES", resourceCulture);
            }
        }

        public static string PI_DES_CONVERTER_RETAINRANGE {
            get {
                return ResourceManager.GetString("PI_DES_CONVERTER_RETAINRANGE", resourceCulture);
            }
        }

        public static string PI_DES_CONVERTER_UNITDISPLAY {
            get {
                return ResourceManager.GetString("PI_DES_CONVERTER_UNITDISPLAY", resourceCulture);
            }
        }

        public static string PI_DES_CORNERRADIUS_STYLE {
            get {
                return ResourceManager.GetString("PI_DES_CORNERRADIUS_STYLE", resourceCulture);
            }
        }

        public static string PI_DES_DATADISPLAY_ALARMCOLORS {
            get {
                return ResourceManager.GetString("PI_DES_DATADISPLAY_ALARMCOLORS", resourceCulture);
            }
        }

        public static string PI_DES_DATADISPLAY_DISPLAYPLUS {
            get {
                return ResourceManager.GetString("PI_DES_DATADISPLAY_DISPLAYPLUS", resourceCulture);
            }
        }

        public static string PI_DES_DATADISPLAY_DISPLAYZERO {
            get {
                return ResourceManager.GetString("PI_DES_DATADISPLAY_DISPLAYZERO", resourceCulture);
            }
        }

        public static string PI_DES_DATADISPLAY_ENABLECLIP {
            get {
                return ResourceManager.GetString("PI_DES_DATADISPLAY_ENABLECLIP", resourceCulture);
            }
        }

        public static string PI_DES_DATADISPLAY_ISINPUTMODEENABLED {
            get {
                return ResourceManager.GetString("PI_DES_DATADISPLAY_ISINPUTMODEENABLED", resourceCulture);
            }
        }

        public static string PI_DES_DATADISPLAY_OUTOFRANGE {
            get {
                return ResourceManager.GetString("PI_DES_DATADISPLAY_OUTOFRANGE", resourceCulture);
            }
        }

        public static string PI_DES_DATADISPLAY_OVERWRITEINPUTRANGE {
            get {
                return ResourceManager.GetString("PI_DES_DATADISPLAY_OVERWRITEINPUTRANGE", resourceCulture);
            }
        }

        public static string PI_DES_DATADISPLAY_PREFIX {
            get {
                return ResourceManager.GetString("PI_DES_DATADISPLAY_PREFIX", resourceCulture);
            }
        }

        public static string PI_DES_DATADISPLAY_SUFFIX {
            get {
                return ResourceManager.GetString("PI_DES_DATADISPLAY_SUFFIX", resourceCulture);
            }
        }

        public static string PI_DES_DATADISPLAY_USERINPUTCOMPLETETRIGGER {
            get {
                return ResourceManager.GetString("PI_DES_DATADISPLAY_USERINPUTCOMPLETETRIGGER", resourceCulture);
            }
        }

        public static string PI_DES_DESTINATION {
            get {
                return ResourceManager.GetString("PI_DES_DESTINATION", resourceCulture);
            }
        }

        public static string PI_DES_DIGITGROUPING {
            get {
                return ResourceManager.GetString("PI_DES_DIGITGROUPING", resourceCulture);
            }
        }

        public static string PI_DES_DOMAIN_IMAGELAYOUT {
            get {
                return ResourceManager.GetString("PI_DES_DOMAIN_IMAGELAYOUT", resourceCulture);
            }
        }

        public static string PI_DES_DOMAIN_TEXT {
            get {
                return ResourceManager.GetString("PI_DES_DOMAIN_TEXT", resourceCulture);
            }
        }

        public static string PI_DES_DOUGHNUT_INNERRADIUS {
            get {
                return ResourceManager.GetString("PI_DES_DOUGHNUT_INNERRADIUS", resourceCulture);
            }
        }

        public static string PI_DES_DROPDOWNLIST_CONTENT {
            get {
                return ResourceManager.GetString("PI_DES_DROPDOWNLIST_CONTENT", resourceCulture);
            }
        }

        public static string PI_DES_DROPDOWNLIST_ITEMES {
            get {
                return ResourceManager.GetString("PI_DES_DROPDOWNLIST_ITEMES", resourceCulture);
            }
        }

        public static string PI_DES_DROPDOWNLIST_NUMBEROFDISPLAYLINE {
            get {
                return ResourceManager.GetString("PI_DES_DROPDOWNLIST_NUMBEROFDISPLAYLINE", resourceCulture);
            }
        }

        public static string PI_DES_DROPDOWNLIST_SELECTEDINDEX {
            get {
                return ResourceManager.GetString("PI_DES_DROPDOWNLIST_SELECTEDINDEX", resourceCulture);
            }
        }

        public static string PI_DES_ENABLE_DELAY {
            get {
                return ResourceManager.GetString("PI_DES_ENABLE_DELAY", resourceCulture);
            }
        }

        public static string PI_DES_ENABLEKEYPADWIDTH {
            get {
                return ResourceManager.GetString("PI_DES_ENABLEKEYPADWIDTH", resourceCulture);
            }
        }

        public static string PI_DES_FILLLEVEL_BACKCOLOR {
            get {
                return ResourceManager.GetString("PI_DES_FILLLEVEL_BACKCOLOR", resourceCulture);
            }
        }

        public static string PI_DES_FILLLEVEL_ENABLE {
            get {
                return ResourceManager.GetString("PI_DES_FILLLEVEL_ENABLE", resourceCulture);
            }
        }

        public static string PI_DES_FILLLEVEL_HORIZONTALFILL {
            get {
                return ResourceManager.GetString("PI_DES_FILLLEVEL_HORIZONTALFILL", resourceCulture);
            }
        }

        public static string PI_DES_FILLLEVEL_HORIZONTALSTARTPOINT {
            get {
                return ResourceManager.GetString("PI_DES_FILLLEVEL_HORIZONTALSTARTPOINT", resourceCulture);
            }
        }

        public static string PI_DES_FILLLEVEL_VERTICALFILL {
            get {
                return ResourceManager.GetString("PI_DES_FILLLEVEL_VERTICALFILL", resourceCulture);
            }
        }

        public static string PI_DES_FILLLEVEL_VERTICALSTARTPOINT {
            get {
                return ResourceManager.GetString("PI_DES_FILLLEVEL_VERTICALSTARTPOINT", resourceCulture);
            }
        }

        public static string PI_DES_FLOATDIGITS {
            get {
                return ResourceManager.GetString("PI_DES_FLOATDIGITS", resourceCulture);
            }
        }

        public static string PI_DES_FOLDER_INITIALSCREENID {
            get {
                return ResourceManager.GetString("PI_DES_FOLDER_INITIALSCREENID", resourceCulture);
            }
        }

        public static string PI_DES_FOLDER_NEVIGATIONTYPE {
            get {
                return ResourceManager.GetString("PI_DES_FOLDER_NEVIGATIONTYPE", resourceCulture);
            }
        }

        public static string PI_DES_HEIGHT {
            get {
                return ResourceManager.GetString("PI_DES_HEIGHT", resourceCulture);
            }
        }

        public static string PI_DES_ICONNEVIGATION_NUMBEROFCOLUMNS {
            get {
                return ResourceManager.GetString("PI_DES_ICONNEVIGATION_NUMBEROFCOLUMNS", resourceCulture);
            }
        }

        public static string PI_DES_ICONNEVIGATION_NUMBEROFROWS {
            get {
                return ResourceManager.GetString("PI_DES_ICONNEVIGATION_NUMBEROFROWS", resourceCulture);
            }
        }

        public static string PI_DES_ICONNEVIGATION_SHOWLABEL {
            get {
                return ResourceManager.GetString("PI_DES_ICONNEVIGATION_SHOWLABEL", resourceCulture);
            }
        }

        public static string PI_DES_IMAGE_IMAGEPATH {
            get {
                return ResourceManager.GetString("PI_DES_IMAGE_IMAGEPATH", resourceCulture);
            }
        }

        public static string PI_DES_IMAGELAYOUT {
            get {
                return ResourceManager.GetString("PI_DES_IMAGELAYOUT", resourceCulture);
            }
        }

        public static string PI_DES_INGREDIENT_INPUTMODE {
            get {
                return ResourceManager.GetString("PI_DES_INGREDIENT_INPUTMODE", resourceCulture);
            }
        }

        public static string PI_DES_INGREDIENT_LEBEL {
            get {
                return ResourceManager.GetString("PI_DES_INGREDIENT_LEBEL", resourceCulture);
            }
        }

        public static string PI_DES_INGREDIENT_OVERWRITEINPUTRANGE {
            get {
                return ResourceManager.GetString("PI_DES_INGREDIENT_OVERWRITEINPUTRANGE", resourceCulture);
            }
        }

        public static string PI_DES_INGREDIENT_VALUE {
            get {
                return ResourceManager.GetString("PI_DES_INGREDIENT_VALUE", resourceCulture);
            }
        }

        public static string PI_DES_INGREDIENTVIEWER_BODYFILL1 {
            get {
                return ResourceManager.GetString("PI_DES_INGREDIENTVIEWER_BODYFILL1", resourceCulture);
            }
        }

        public static string PI_DES_INGREDIENTVIEWER_BODYFILL2 {
            get {
                return ResourceManager.GetString("PI_DES_INGREDIENTVIEWER_BODYFILL2", resourceCulture);
            }
        }

        public static string PI_DES_INGREDIENTVIEWER_BODYFONTCOLOR1 {
            get {
                return ResourceManager.GetString("PI_DES_INGREDIENTVIEWER_BODYFONTCOLOR1", resourceCulture);
            }
        }

        public static string PI_DES_INGREDIENTVIEWER_BODYFONTCOLOR2 {
            get {
                return ResourceManager.GetString("PI_DES_INGREDIENTVIEWER_BODYFONTCOLOR2", resourceCulture);
            }
        }

        public static string PI_DES_INGREDIENTVIEWER_DIFFERENTFILL {
            get {
                return ResourceManager.GetString("PI_DES_INGREDIENTVIEWER_DIFFERENTFILL", resourceCulture);
            }
        }

        public static string PI_DES_INGREDIENTVIEWER_DIFFERENTFONTCOLOR {
            get {
                return ResourceManager.GetString("PI_DES_INGREDIENTVIEWER_DIFFERENTFONTCOLOR", resourceCulture);
            }
        }

        public static string PI_DES_INGREDIENTVIEWER_SAMEFILL {
            get {
                return ResourceManager.GetString("PI_DES_INGREDIENTVIEWER_SAMEFILL", resourceCulture);
            }
        }

        public static string PI_DES_INGREDIENTVIEWER_SAMEFONTCOLOR {
            get {
                return ResourceManager.GetString("PI_DES_INGREDIENTVIEWER_SAMEFONTCOLOR", resourceCulture);
            }
        }

        public static string PI_DES_INGREDIENTVIEWER_SHOWCOMPAREDRESULT {
            get {
                return ResourceManager.GetString("PI_DES_INGREDIENTVIEWER_SHOWCOMPAREDRESULT", resourceCulture);
            }
        }

        public static string PI_DES_INGREDIENTVIEWER_SHOWCOMPAREDVALUE {
            get {
                return ResourceManager.GetString("PI_DES_INGREDIENTVIEWER_SHOWCOMPAREDVALUE", resourceCulture);
            }
        }

        public static string PI_DES_INGREDIENTVIEWER_SHOWMINMAXVALUE {
            get {
                return ResourceManager.GetString("PI_DES_INGREDIENTVIEWER_SHOWMINMAXVALUE", resourceCulture);
            }
        }

        public static string PI_DES_INGREDIENTVIEWER_SHOWSORT {
            get {
                return ResourceManager.GetString("PI_DES_INGREDIENTVIEWER_SHOWSORT", resourceCulture);
            }
        }

        public static string PI_DES_INGREDIENTVIEWER_SHOWTITLE {
            get {
                return ResourceManager.GetString("PI_DES_INGREDIENTVIEWER_SHOWTITLE", resourceCulture);
            }
        }

        public static string PI_DES_INTEGERDIGITS {
            get {
                return ResourceManager.GetString("PI_DES_INTEGERDIGITS", resourceCulture);
            }
        }

        public static string PI_DES_KEYPADWIDTH {
            get {
                return ResourceManager.GetString("PI_DES_KEYPADWIDTH", resourceCulture);
            }
        }

        public static string PI_DES_KEYTOUCHDETECTION {
            get {
                return ResourceManager.GetString("PI_DES_KEYTOUCHDETECTION", resourceCulture);
            }
        }

        public static string PI_DES_LAYOUT_ZOOMPERCENTAGE {
            get {
                return ResourceManager.GetString("PI_DES_LAYOUT_ZOOMPERCENTAGE", resourceCulture);
            }
        }

        public static string PI_DES_LAYOUTOBJECT_FILL {
            get {
                return ResourceManager.GetString("PI_DES_LAYOUTOBJECT_FILL", resourceCulture);
            }
        }

        public static string PI_DES_LEFTNEVIGATION_SHOWLABEL {
            get {
                return ResourceManager.GetString("PI_DES_LEFTNEVIGATION_SHOWLABEL", resourceCulture);
            }
        }

        public static string PI_DES_LOCATION_CANVAS_LEFT {
            get {
                return ResourceManager.GetString("PI_DES_LOCATION_CANVAS_LEFT", resourceCulture);
            }
        }

        public static string PI_DES_LOCATION_CANVAS_TOP {
            get {
                return ResourceManager.GetString("PI_DES_LOCATION_CANVAS_TOP", resourceCulture);
            }
        }

        public static string PI_DES_LOCATION_DOCK {
            get {
                return ResourceManager.GetString("PI_DES_LOCATION_DOCK", resourceCulture);
            }
        }

        public static string PI_DES_LOCATION_GRID_COLOMN {
            get {
                return ResourceManager.GetString("PI_DES_LOCATION_GRID_COLOMN", resourceCulture);
            }
        }

        public static string PI_DES_LOCATION_GRID_COLOMNSPAN {
            get {
                return ResourceManager.GetString("PI_DES_LOCATION_GRID_COLOMNSPAN", resourceCulture);
            }
        }

        public static string PI_DES_LOCATION_GRID_ROW {
            get {
                return ResourceManager.GetString("PI_DES_LOCATION_GRID_ROW", resourceCulture);
            }
        }

        public static string PI_DES_LOCATION_GRID_ROWSPAN {
            get {
                return ResourceManager.GetString("PI_DES_LOCATION_GRID_ROWSPAN", resourceCulture);
            }
        }

        public static string PI_DES_MAJORDIVISIONS {
            get {
                return ResourceManager.GetString("PI_DES_MAJORDIVISIONS", resourceCulture);
            }
        }

        public static string PI_DES_MAJORLENGTH {
            get {
                return ResourceManager.GetString("PI_DES_MAJORLENGTH", resourceCulture);
            }
        }

        public static string PI_DES_MARGIN_BOTTOM {
            get {
                return ResourceManager.GetString("PI_DES_MARGIN_BOTTOM", resourceCulture);
            }
        }

        public static string PI_DES_MARGIN_LEFT {
            get {
                return ResourceManager.GetString("PI_DES_MARGIN_LEFT", resourceCulture);
            }
        }

        public static string PI_DES_MARGIN_RIGHT {
            get {
                return ResourceManager.GetString("PI_DES_MARGIN_RIGHT", resourceCulture);
            }
        }

        public static string PI_DES_MARGIN_TOP {
            get {
                return ResourceManager.GetString("PI_DES_MARGIN_TOP", resourceCulture);
            }
        }

        public static string PI_DES_MINORDIVISIONS {
            get {
                return ResourceManager.GetString("PI_DES_MINORDIVISIONS", resourceCulture);
            }
        }

        public static string PI_DES_MINORLENGTH {
            get {
                return ResourceManager.GetString("PI_DES_MINORLENGTH", resourceCulture);
            }
        }

        public static string PI_DES_NEVIGATION_SHOWICON {
            get {
                return ResourceManager.GetString("PI_DES_NEVIGATION_SHOWICON", resourceCulture);
            }
        }

        public static string PI_DES_NEVIGATIONSWITCH_ICONPATH {
            get {
                return ResourceManager.GetString("PI_DES_NEVIGATIONSWITCH_ICONPATH", resourceCulture);
            }
        }

        public static string PI_DES_NEVIGATIONSWITCH_LABEL {
            get {
                return ResourceManager.GetString("PI_DES_NEVIGATIONSWITCH_LABEL", resourceCulture);
            }
        }

        public static string PI_DES_NEVIGATIONSWITCH_SECURITYLEVEL {
            get {
                return ResourceManager.GetString("PI_DES_NEVIGATIONSWITCH_SECURITYLEVEL", resourceCulture);
            }
        }

        public static string PI_DES_NOT_AVAILABLE {
            get {
                return ResourceManager.GetString("PI_DES_NOT_AVAILABLE", resourceCulture);
            }
        }

        public static string PI_DES_NSTATELAMP_BIT_WORD_STATETYPE {
            get {
                return ResourceManager.GetString("PI_DES_NSTATELAMP_BIT_WORD_STATETYPE", resourceCulture);
            }
        }

        public static string PI_DES_NSTATELAMP_VARIABLETYPE_BIT_NUMBEROFSTATES {
            get {
                return ResourceManager.GetString("PI_DES_NSTATELAMP_VARIABLETYPE_BIT_NUMBEROFSTATES", resourceCulture);
            }
        }

        public static string PI_DES_NSTATELAMP_VARIABLETYPE_BIT_VARIABLE {
            get {
                return ResourceManager.GetString("PI_DES_NSTATELAMP_VARIABLETYPE_BIT_VARIABLE", resourceCulture);
            }
        }

        public static string PI_DES_NSTATELAMP_VARIABLETYPE_PRIORITY {
            get {
                return ResourceManager.GetString("PI_DES_NSTATELAMP_VARIABLETYPE_PRIORITY", resourceCulture);
            }
        }

        public static string PI_DES_NSTATELAMP_VARIABLETYPE_STATETYPE {
            get {
                return ResourceManager.GetString("PI_DES_NSTATELAMP_VARIABLETYPE_STATETYPE", resourceCulture);
            }
        }

        public static string PI_DES_NSTATELAMP_VARIABLETYPE_WORD_EXTRABIT {
            get {
                return ResourceManager.GetString("PI_DES_NSTATELAMP_VARIABLETYPE_WORD_EXTRABIT", resourceCulture);
            }
        }

        public static string PI_DES_NSTATELAMP_VARIABLETYPE_WORD_NUMBEROFSTATES {
            get {
                return ResourceManager.GetString("PI_DES_NSTATELAMP_VARIABLETYPE_WORD_NUMBEROFSTATES", resourceCulture);
            }
        }

        public static string PI_DES_NSTATELAMP_VARIABLETYPE_WORD_STATECONDITION {
            get {
                return ResourceManager.GetString("PI_DES_NSTATELAMP_VARIABLETYPE_WORD_STATECONDITION", resourceCulture);
            }
        }

        public static string PI_DES_NSTATELAMP_VARIABLETYPE_WORD_VARIABLE {
            get {
                return ResourceManager.GetString("PI_DES_NSTATELAMP_VARIABLETYPE_WORD_VARIABLE", resourceCulture);
            }
        }

        public static string PI_DES_OPERATION_BIT_DESTINATION {
            get {
                return ResourceManager.GetString("PI_DES_OPERATION_BIT_DESTINATION", resourceCulture);
            }
        }

        public static string PI_DES_OPERATION_BIT_TYPE {
            get {
                return ResourceManager.GetString("PI_DES_OPERATION_BIT_TYPE", resourceCulture);
            }
        }

        public static string PI_DES_OPERATION_SCREENCHANGE_SCREEN {
            get {
                return ResourceManager.GetString("PI_DES_OPERATION_SCREENCHANGE_SCREEN", resourceCulture);
            }
        }

        public static string PI_DES_OPERATION_STRING_DESTINATION {
            get {
                return ResourceManager.GetString("PI_DES_OPERATION_STRING_DESTINATION", resourceCulture);
            }
        }

        public static string PI_DES_OPERATION_WORD_DESTINATION {
            get {
                return ResourceManager.GetString("PI_DES_OPERATION_WORD_DESTINATION", resourceCulture);
            }
        }

        public static string PI_DES_OPERATION_WORD_SOURCE {
            get {
                return ResourceManager.GetString("PI_DES_OPERATION_WORD_SOURCE", resourceCulture);
            }
        }

        public static string PI_DES_OPERATION_WORD_TYPE {
            get {
                return ResourceManager.GetString("PI_DES_OPERATION_WORD_TYPE", resourceCulture);
            }
        }

        public static string PI_DES_PICTUREDISPLAY_DATADRIVEINRUNTIME {
            get {
                return ResourceManager.GetString("PI_DES_PICTUREDISPLAY_DATADRIVEINRUNTIME", resourceCulture);
            }
        }

        public static string PI_DES_PICTUREDISPLAY_DATAFOLDERINPC {
            get {
                return ResourceManager.GetString("PI_DES_PICTUREDISPLAY_DATAFOLDERINPC", resourceCulture);
            }
        }

        public static string PI_DES_PICTUREDISPLAY_DATAFOLDERINRUNTIME {
            get {
                return ResourceManager.GetString("PI_DES_PICTUREDISPLAY_DATAFOLDERINRUNTIME", resourceCulture);
            }
        }

        public static string PI_DES_PICTUREDISPLAY_DISPLAYSETTING_ZOOMLEVEL {
            get {
                return ResourceManager.GetString("PI_DES_PICTUREDISPLAY_DISPLAYSETTING_ZOOMLEVEL", resourceCulture);
            }
        }

        public static string PI_DES_PICTUREDISPLAY_IMAGELAYOUT {
            get {
                return ResourceManager.GetString("PI_DES_PICTUREDISPLAY_IMAGELAYOUT", resourceCulture);
            }
        }

        public static string PI_DES_PICTUREDISPLAY_IMAGENUMBER {
            get {
                return ResourceManager.GetString("PI_DES_PICTUREDISPLAY_IMAGENUMBER", resourceCulture);
            }
        }

        public static string PI_DES_PICTUREDISPLAY_OPERATIONONIMAGE {
            get {
                return ResourceManager.GetString("PI_DES_PICTUREDISPLAY_OPERATIONONIMAGE", resourceCulture);
            }
        }

        public static string PI_DES_POLYLINE_OR_BEZIER_STROKE {
            get {
                return ResourceManager.GetString("PI_DES_POLYLINE_OR_BEZIER_STROKE", resourceCulture);
            }
        }

        public static string PI_DES_PRESSSTATE {
            get {
                return ResourceManager.GetString("PI_DES_PRESSSTATE", resourceCulture);
            }
        }

        public static string PI_DES_PRIMITIVE_ENDANGLE {
            get {
                return ResourceManager.GetString("PI_DES_PRIMITIVE_ENDANGLE", resourceCulture);
            }
        }

        public static string PI_DES_PRIMITIVE_HIDEENDINDICATOR {
            get {
                return ResourceManager.GetString("PI_DES_PRIMITIVE_HIDEENDINDICATOR", resourceCulture);
            }
        }

        public static string PI_DES_PRIMITIVE_HIDESTARTINDICATOR {
            get {
                return ResourceManager.GetString("PI_DES_PRIMITIVE_HIDESTARTINDICATOR", resourceCulture);
            }
        }

        public static string PI_DES_PRIMITIVE_MARKER {
            get {
                return ResourceManager.GetString("PI_DES_PRIMITIVE_MARKER", resourceCulture);
            }
        }

        public static string PI_DES_PRIMITIVE_SHOWAXIS {
            get {
                return ResourceManager.GetString("PI_DES_PRIMITIVE_SHOWAXIS", resourceCulture);
            }
        }

        public static string PI_DES_PRIMITIVE_STARTANGLE {
            get {
                return ResourceManager.GetString("PI_DES_PRIMITIVE_STARTANGLE", resourceCulture);
            }
        }

        public static string PI_DES_PRIMITIVE_STROKE {
            get {
                return ResourceManager.GetString("PI_DES_PRIMITIVE_STROKE", resourceCulture);
            }
        }

        public static string PI_DES_PRIMITIVE_THICKNESS {
            get {
                return ResourceManager.GetString("PI_DES_PRIMITIVE_THICKNESS", resourceCulture);
            }
        }

        public static string PI_DES_PROJECT_PASSWORD_DOWNLOAD {
            get {
                return ResourceManager.GetString("PI_DES_PROJECT_PASSWORD_DOWNLOAD", resourceCulture);
            }
        }
    }
}
