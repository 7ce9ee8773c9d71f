namespace Bellero.ScreenDesign.Localization {
    public partial class LocalizedStrings {
        
        public static string TAB_EVENTS_ONRIGHTRELEASE {
            get {
                return ResourceManager.GetString("TAB_EVENTS_ONRIGHTRELEASE", resourceCulture);
            }
        }
        
        public static string TAB_EVENTS_ONRIGHTRELEASEWITHDELAY {
            get {
                return ResourceManager.GetString("TAB_EVENTS_ONRIGHTRELEASEWITHDELAY", resourceCulture);
            }
        }
        
        public static string TAB_EVENTS_TITLE {
            get {
                return ResourceManager.GetString("TAB_EVENTS_TITLE", resourceCulture);
            }
        }
        
        public static string TAB_OBJECTLIST_TITLE {
            get {
                return ResourceManager.GetString("TAB_OBJECTLIST_TITLE", resourceCulture);
            }
        }
        
        public static string TAB_PANELTREE_TITLE {
            get {
                return ResourceManager.GetString("TAB_PANELTREE_TITLE", resourceCulture);
            }
        }
        
        public static string TAB_PROPERTYINSPECTOR_TITLE {
            get {
                return ResourceManager.GetString("TAB_PROPERTYINSPECTOR_TITLE", resourceCulture);
            }
        }
        
        public static string TAB_TOOLCHEST_TITLE {
            get {
                return ResourceManager.GetString("TAB_TOOLCHEST_TITLE", resourceCulture);
            }
        }
        
        public static string TANK {
            get {
                return ResourceManager.GetString("TANK", resourceCulture);
            }
        }
        
        public static string TANK1 {
            get {
                return ResourceManager.GetString("TANK1", resourceCulture);
            }
        }
        
        public static string TANK10 {
            get {
                return ResourceManager.GetString("TANK10", resourceCulture);
            }
        }
        
        public static string TANK16 {
            get {
                return ResourceManager.GetString("TANK16", resourceCulture);
            }
        }
        
        public static string TANK18 {
            get {
                return ResourceManager.GetString("TANK18", resourceCulture);
            }
        }
        
        public static string TANK19 {
            get {
                return ResourceManager.GetString("TANK19", resourceCulture);
            }
        }
        
        public static string TANK22 {
            get {
                return ResourceManager.GetString("TANK22", resourceCulture);
            }
        }
        
        public static string TANK23 {
            get {
                return ResourceManager.GetString("TANK23", resourceCulture);
            }
        }
        
        public static string TANK27 {
            get {
                return ResourceManager.GetString("TANK27", resourceCulture);
            }
        }
        
        public static string TANK8 {
            get {
                return ResourceManager.GetString("TANK8", resourceCulture);
            }
        }
        
        public static string TANK9 {
            get {
                return ResourceManager.GetString("TANK9", resourceCulture);
            }
        }
        
        public static string TANKS {
            get {
                return ResourceManager.GetString("TANKS", resourceCulture);
            }
        }
        
        public static string TARGET {
            get {
                return ResourceManager.GetString("TARGET", resourceCulture);
            }
        }
        
        public static string TBL_180DEGREE_LABEL {
            get {
                return ResourceManager.GetString("TBL_180DEGREE_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_90DEGREECCW_LABEL {
            get {
                return ResourceManager.GetString("TBL_90DEGREECCW_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_90DEGREECW_LABEL {
            get {
                return ResourceManager.GetString("TBL_90DEGREECW_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_ALL_ALARM_VALUE_TOOLCHEST_LABEL {
            get {
                return ResourceManager.GetString("TBL_ALL_ALARM_VALUE_TOOLCHEST_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_ANGLE_LABEL {
            get {
                return ResourceManager.GetString("TBL_ANGLE_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_BEEP_OPERATION_TOOLCHEST_LABEL {
            get {
                return ResourceManager.GetString("TBL_BEEP_OPERATION_TOOLCHEST_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_FAMILY_ID {
            get {
                return ResourceManager.GetString("TBL_BINDING_FAMILY_ID", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_GROUP_ID {
            get {
                return ResourceManager.GetString("TBL_BINDING_GROUP_ID", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_INGREDIENT {
            get {
                return ResourceManager.GetString("TBL_BINDING_INGREDIENT", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_LABEL_SOURCE_OBJECT {
            get {
                return ResourceManager.GetString("TBL_BINDING_LABEL_SOURCE_OBJECT", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_LABEL_SOURCE_PROPERTY {
            get {
                return ResourceManager.GetString("TBL_BINDING_LABEL_SOURCE_PROPERTY", resourceCulture);
            }
        }
        
        public static string TBL_BINDING_RECIPE_CONTROL_ID {
            get {
                return ResourceManager.GetString("TBL_BINDING_RECIPE_CONTROL_ID", resourceCulture);
            }
        }
        
        public static string TBL_BLOCKLY_LABEL_100MS {
            get {
                return ResourceManager.GetString("TBL_BLOCKLY_LABEL_100MS", resourceCulture);
            }
        }
        
        public static string TBL_BLOCKLY_LABEL_ARRAYSET {
            get {
                return ResourceManager.GetString("TBL_BLOCKLY_LABEL_ARRAYSET", resourceCulture);
            }
        }
        
        public static string TBL_BLOCKLY_LABEL_CONDITION {
            get {
                return ResourceManager.GetString("TBL_BLOCKLY_LABEL_CONDITION", resourceCulture);
            }
        }
        
        public static string TBL_BLOCKLY_LABEL_ENABLEDELAY {
            get {
                return ResourceManager.GetString("TBL_BLOCKLY_LABEL_ENABLEDELAY", resourceCulture);
            }
        }
        
        public static string TBL_BLOCKLY_LABEL_INTERVAL {
            get {
                return ResourceManager.GetString("TBL_BLOCKLY_LABEL_INTERVAL", resourceCulture);
            }
        }
        
        public static string TBL_BLOCKLY_LABEL_KEYPAD {
            get {
                return ResourceManager.GetString("TBL_BLOCKLY_LABEL_KEYPAD", resourceCulture);
            }
        }
        
        public static string TBL_BLOCKLY_LABEL_LENGTH {
            get {
                return ResourceManager.GetString("TBL_BLOCKLY_LABEL_LENGTH", resourceCulture);
            }
        }
        
        public static string TBL_BLOCKLY_LABEL_MS {
            get {
                return ResourceManager.GetString("TBL_BLOCKLY_LABEL_MS", resourceCulture);
            }
        }
        
        public static string TBL_BLOCKLY_LABEL_OBJECT {
            get {
                return ResourceManager.GetString("TBL_BLOCKLY_LABEL_OBJECT", resourceCulture);
            }
        }
        
        public static string TBL_BLOCKLY_LABEL_PREVIOUSCONTENT {
            get {
                return ResourceManager.GetString("TBL_BLOCKLY_LABEL_PREVIOUSCONTENT", resourceCulture);
            }
        }
        
        public static string TBL_BLOCKLY_LABEL_RESET {
            get {
                return ResourceManager.GetString("TBL_BLOCKLY_LABEL_RESET", resourceCulture);
            }
        }
        
        public static string TBL_BLOCKLY_LABEL_TOGGLE {
            get {
                return ResourceManager.GetString("TBL_BLOCKLY_LABEL_TOGGLE", resourceCulture);
            }
        }
        
        public static string TBL_BLOCKLY_LABEL_USERINPUT {
            get {
                return ResourceManager.GetString("TBL_BLOCKLY_LABEL_USERINPUT", resourceCulture);
            }
        }
        
        public static string TBL_BLOCKLY_LABEL_WHEN {
            get {
                return ResourceManager.GetString("TBL_BLOCKLY_LABEL_WHEN", resourceCulture);
            }
        }
        
        public static string TBL_BRINGFRONT_LABEL {
            get {
                return ResourceManager.GetString("TBL_BRINGFRONT_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_CENTER_LABEL {
            get {
                return ResourceManager.GetString("TBL_CENTER_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_CHANNEL_LABEL {
            get {
                return ResourceManager.GetString("TBL_CHANNEL_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_COLORSET_LABEL {
            get {
                return ResourceManager.GetString("TBL_COLORSET_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_CONSTANT_TOOLCHEST_LABEL {
            get {
                return ResourceManager.GetString("TBL_CONSTANT_TOOLCHEST_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_CONTENTID_VALUE_TOOLCHEST_LABEL {
            get {
                return ResourceManager.GetString("TBL_CONTENTID_VALUE_TOOLCHEST_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_CURNAME_LABEL {
            get {
                return ResourceManager.GetString("TBL_CURNAME_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_CURSORLINECOLOR_LABEL {
            get {
                return ResourceManager.GetString("TBL_CURSORLINECOLOR_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_DELETECOLUMN_LABEL {
            get {
                return ResourceManager.GetString("TBL_DELETECOLUMN_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_DELETEROW_LABEL {
            get {
                return ResourceManager.GetString("TBL_DELETEROW_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_DISTRIBUTEH_LABEL {
            get {
                return ResourceManager.GetString("TBL_DISTRIBUTEH_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_DISTRIBUTEV_LABEL {
            get {
                return ResourceManager.GetString("TBL_DISTRIBUTEV_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_GRIDLINECOLOR_LABEL {
            get {
                return ResourceManager.GetString("TBL_GRIDLINECOLOR_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_GRIDSIZE_LABEL {
            get {
                return ResourceManager.GetString("TBL_GRIDSIZE_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_GRIDTYPE_LABEL {
            get {
                return ResourceManager.GetString("TBL_GRIDTYPE_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_GROUP_LABEL {
            get {
                return ResourceManager.GetString("TBL_GROUP_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_INSERTBOTTOM_LABEL {
            get {
                return ResourceManager.GetString("TBL_INSERTBOTTOM_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_INSERTLEFT_LABEL {
            get {
                return ResourceManager.GetString("TBL_INSERTLEFT_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_INSERTRIGHT_LABEL {
            get {
                return ResourceManager.GetString("TBL_INSERTRIGHT_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_INSERTTOP_LABEL {
            get {
                return ResourceManager.GetString("TBL_INSERTTOP_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_LABEL_COLON {
            get {
                return ResourceManager.GetString("TBL_LABEL_COLON", resourceCulture);
            }
        }
        
        public static string TBL_LABEL_FILTER {
            get {
                return ResourceManager.GetString("TBL_LABEL_FILTER", resourceCulture);
            }
        }
        
        public static string TBL_LABEL_NAME_COLON {
            get {
                return ResourceManager.GetString("TBL_LABEL_NAME_COLON", resourceCulture);
            }
        }
        
        public static string TBL_LABEL_RESULT {
            get {
                return ResourceManager.GetString("TBL_LABEL_RESULT", resourceCulture);
            }
        }
        
        public static string TBL_LABEL_RIGHT_ARROW {
            get {
                return ResourceManager.GetString("TBL_LABEL_RIGHT_ARROW", resourceCulture);
            }
        }
        
        public static string TBL_LABEL_TEXT_INDEX {
            get {
                return ResourceManager.GetString("TBL_LABEL_TEXT_INDEX", resourceCulture);
            }
        }
        
        public static string TBL_LABEL_UNDEFINED {
            get {
                return ResourceManager.GetString("TBL_LABEL_UNDEFINED", resourceCulture);
            }
        }
        
        public static string TBL_LAYOUTDUMMYLINECOLOR_LABEL {
            get {
                return ResourceManager.GetString("TBL_LAYOUTDUMMYLINECOLOR_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_LEFT_LABEL {
            get {
                return ResourceManager.GetString("TBL_LEFT_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_LOWSPACE_INTERNAL_TRIGGER_TOOLCHEST_LABEL {
            get {
                return ResourceManager.GetString("TBL_LOWSPACE_INTERNAL_TRIGGER_TOOLCHEST_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_MESSAGE_NOT_REGISTERED_VARIABLE {
            get {
                return ResourceManager.GetString("TBL_MESSAGE_NOT_REGISTERED_VARIABLE", resourceCulture);
            }
        }
        
        public static string TBL_MESSAGE_RELOAD_UPDATE_LANGUAGE {
            get {
                return ResourceManager.GetString("TBL_MESSAGE_RELOAD_UPDATE_LANGUAGE", resourceCulture);
            }
        }
        
        public static string TBL_MIDDLE_LABEL {
            get {
                return ResourceManager.GetString("TBL_MIDDLE_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_MOVEBACKWARD_LABEL {
            get {
                return ResourceManager.GetString("TBL_MOVEBACKWARD_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_MOVEFORWARD_LABEL {
            get {
                return ResourceManager.GetString("TBL_MOVEFORWARD_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_NAME_LABEL_DELIM {
            get {
                return ResourceManager.GetString("TBL_NAME_LABEL_DELIM", resourceCulture);
            }
        }
        
        public static string TBL_NEWFOLDER_NAVIGATIONTYPE_LABEL {
            get {
                return ResourceManager.GetString("TBL_NEWFOLDER_NAVIGATIONTYPE_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_NEWNAME_LABEL {
            get {
                return ResourceManager.GetString("TBL_NEWNAME_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_NEWPANEL_CONTAINERTYPE_LABEL {
            get {
                return ResourceManager.GetString("TBL_NEWPANEL_CONTAINERTYPE_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_NEWPANEL_ID_LABEL {
            get {
                return ResourceManager.GetString("TBL_NEWPANEL_ID_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_NEWPANELCONTENT_ID_LABEL {
            get {
                return ResourceManager.GetString("TBL_NEWPANELCONTENT_ID_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_NOBRUSH_LABEL {
            get {
                return ResourceManager.GetString("TBL_NOBRUSH_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_OFFSET_LABEL {
            get {
                return ResourceManager.GetString("TBL_OFFSET_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_OPERATION_LABEL {
            get {
                return ResourceManager.GetString("TBL_OPERATION_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_PANELTREE_LABEL {
            get {
                return ResourceManager.GetString("TBL_PANELTREE_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_PARENTFOLDERNAME_LABEL {
            get {
                return ResourceManager.GetString("TBL_PARENTFOLDERNAME_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_PHYSICALKEY_TRIGGER_TOOLCHEST_LABEL {
            get {
                return ResourceManager.GetString("TBL_PHYSICALKEY_TRIGGER_TOOLCHEST_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_PROPERTYINSPECTOR_LABEL_DESCRIPTION {
            get {
                return ResourceManager.GetString("TBL_PROPERTYINSPECTOR_LABEL_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string TBL_PROPERTYINSPECTOR_LABEL_NAME {
            get {
                return ResourceManager.GetString("TBL_PROPERTYINSPECTOR_LABEL_NAME", resourceCulture);
            }
        }
        
        public static string TBL_PROPERTYINSPECTOR_LABEL_TYPE {
            get {
                return ResourceManager.GetString("TBL_PROPERTYINSPECTOR_LABEL_TYPE", resourceCulture);
            }
        }
        
        public static string TBL_RENUMBER_NEWNUMBER_LABEL {
            get {
                return ResourceManager.GetString("TBL_RENUMBER_NEWNUMBER_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_RENUMBER_SOURCE_LABEL {
            get {
                return ResourceManager.GetString("TBL_RENUMBER_SOURCE_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_RIGHT_LABEL {
            get {
                return ResourceManager.GetString("TBL_RIGHT_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_SCREENID_VALUE_TOOLCHEST_LABEL {
            get {
                return ResourceManager.GetString("TBL_SCREENID_VALUE_TOOLCHEST_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_SENDBACK_LABEL {
            get {
                return ResourceManager.GetString("TBL_SENDBACK_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_SHOWGRID_LABEL {
            get {
                return ResourceManager.GetString("TBL_SHOWGRID_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_SHOWLAYOUTDUMMYLINE_LABEL {
            get {
                return ResourceManager.GetString("TBL_SHOWLAYOUTDUMMYLINE_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_STARTPANEL_ID_LABEL {
            get {
                return ResourceManager.GetString("TBL_STARTPANEL_ID_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_STRUCTVALUE_LABEL_LIST {
            get {
                return ResourceManager.GetString("TBL_STRUCTVALUE_LABEL_LIST", resourceCulture);
            }
        }
        
        public static string TBL_STRUCTVALUE_TEXT_UNDEF {
            get {
                return ResourceManager.GetString("TBL_STRUCTVALUE_TEXT_UNDEF", resourceCulture);
            }
        }
        
        public static string TBL_SYSTEMERRORGROUP_VALUE_TOOLCHEST_LABEL {
            get {
                return ResourceManager.GetString("TBL_SYSTEMERRORGROUP_VALUE_TOOLCHEST_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_SYSTEMKEYPAD_VALUE_TOOLCHEST_LABEL {
            get {
                return ResourceManager.GetString("TBL_SYSTEMKEYPAD_VALUE_TOOLCHEST_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_TEMPLATE_LABEL_LIST {
            get {
                return ResourceManager.GetString("TBL_TEMPLATE_LABEL_LIST", resourceCulture);
            }
        }
        
        public static string TBL_TOOLBAR_LABEL_EDITOR {
            get {
                return ResourceManager.GetString("TBL_TOOLBAR_LABEL_EDITOR", resourceCulture);
            }
        }
        
        public static string TBL_TOOLBAR_LABEL_SCREEN {
            get {
                return ResourceManager.GetString("TBL_TOOLBAR_LABEL_SCREEN", resourceCulture);
            }
        }
        
        public static string TBL_TOOLBAR_LABEL_SELECTLANG {
            get {
                return ResourceManager.GetString("TBL_TOOLBAR_LABEL_SELECTLANG", resourceCulture);
            }
        }
        
        public static string TBL_TOOLCHEST_LABEL_COLORSET {
            get {
                return ResourceManager.GetString("TBL_TOOLCHEST_LABEL_COLORSET", resourceCulture);
            }
        }
        
        public static string TBL_TOOLCHEST_LABEL_LOCALONLY {
            get {
                return ResourceManager.GetString("TBL_TOOLCHEST_LABEL_LOCALONLY", resourceCulture);
            }
        }
        
        public static string TBL_TOOLCHEST_LABEL_RESOLUTION {
            get {
                return ResourceManager.GetString("TBL_TOOLCHEST_LABEL_RESOLUTION", resourceCulture);
            }
        }
        
        public static string TBL_TOOLCHEST_LABEL_THEME {
            get {
                return ResourceManager.GetString("TBL_TOOLCHEST_LABEL_THEME", resourceCulture);
            }
        }
        
        public static string TBL_TRANSPARENCY_LABEL {
            get {
                return ResourceManager.GetString("TBL_TRANSPARENCY_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_UNGROUP_LABEL {
            get {
                return ResourceManager.GetString("TBL_UNGROUP_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_USERLANGUAGE_LIST_TOOLCHEST_LABEL {
            get {
                return ResourceManager.GetString("TBL_USERLANGUAGE_LIST_TOOLCHEST_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_VARIABLE_VALUE_TOOLCHEST_LABEL {
            get {
                return ResourceManager.GetString("TBL_VARIABLE_VALUE_TOOLCHEST_LABEL", resourceCulture);
            }
        }
        
        public static string TBL_ZOOMBAR__LABEL_PERCENTAGE {
            get {
                return ResourceManager.GetString("TBL_ZOOMBAR__LABEL_PERCENTAGE", resourceCulture);
            }
        }
        
        public static string TBTN_RULER {
            get {
                return ResourceManager.GetString("TBTN_RULER", resourceCulture);
            }
        }
        
        public static string TBTN_SNAP_TO_GRID {
            get {
                return ResourceManager.GetString("TBTN_SNAP_TO_GRID", resourceCulture);
            }
        }
        
        public static string TBTN_TOOLTIP_LINECOLOR {
            get {
                return ResourceManager.GetString("TBTN_TOOLTIP_LINECOLOR", resourceCulture);
            }
        }
        
        public static string TBTN_TOOLTIP_RULER {
            get {
                return ResourceManager.GetString("TBTN_TOOLTIP_RULER", resourceCulture);
            }
        }
        
        public static string TBTN_TOOLTIP_SNAPGRID {
            get {
                return ResourceManager.GetString("TBTN_TOOLTIP_SNAPGRID", resourceCulture);
            }
        }
        
        public static string TBX_STRUCTVALUE_TEXT_SETBIND {
            get {
                return ResourceManager.GetString("TBX_STRUCTVALUE_TEXT_SETBIND", resourceCulture);
            }
        }
        
        public static string Tenth {
            get {
                return ResourceManager.GetString("Tenth", resourceCulture);
            }
        }
        
        public static string Test {
            get {
                return ResourceManager.GetString("Test", resourceCulture);
            }
        }
        
        public static string TEXT_SELECT_ACTION {
            get {
                return ResourceManager.GetString("TEXT_SELECT_ACTION", resourceCulture);
            }
        }
        
        public static string TEXTBOX {
            get {
                return ResourceManager.GetString("TEXTBOX", resourceCulture);
            }
        }
        
        public static string THERMALPURGEUNIT {
            get {
                return ResourceManager.GetString("THERMALPURGEUNIT", resourceCulture);
            }
        }
        
        public static string Third {
            get {
                return ResourceManager.GetString("Third", resourceCulture);
            }
        }
        
        public static string Thirteenth {
            get {
                return ResourceManager.GetString("Thirteenth", resourceCulture);
            }
        }
        
        public static string Thirtieth {
            get {
                return ResourceManager.GetString("Thirtieth", resourceCulture);
            }
        }
        
        public static string ThirtyFirst {
            get {
                return ResourceManager.GetString("ThirtyFirst", resourceCulture);
            }
        }
        
        public static string Thursday {
            get {
                return ResourceManager.GetString("Thursday", resourceCulture);
            }
        }
        
        public static string TILDE {
            get {
                return ResourceManager.GetString("TILDE", resourceCulture);
            }
        }
        
        public static string TIME {
            get {
                return ResourceManager.GetString("TIME", resourceCulture);
            }
        }
        
        public static string TIMEDISPLAY {
            get {
                return ResourceManager.GetString("TIMEDISPLAY", resourceCulture);
            }
        }
        
        public static string TIMEOFDAY {
            get {
                return ResourceManager.GetString("TIMEOFDAY", resourceCulture);
            }
        }
        
        public static string TITLE_PASTE_ERROR {
            get {
                return ResourceManager.GetString("TITLE_PASTE_ERROR", resourceCulture);
            }
        }
        
        public static string TOGGLE {
            get {
                return ResourceManager.GetString("TOGGLE", resourceCulture);
            }
        }
        
        public static string TOGGLE_COMMENT {
            get {
                return ResourceManager.GetString("TOGGLE_COMMENT", resourceCulture);
            }
        }
        
        public static string TOGGLEDATADISPLAYKEYPADVISIBILITY {
            get {
                return ResourceManager.GetString("TOGGLEDATADISPLAYKEYPADVISIBILITY", resourceCulture);
            }
        }
        
        public static string TOGGLESWITCH {
            get {
                return ResourceManager.GetString("TOGGLESWITCH", resourceCulture);
            }
        }
        
        public static string TOOLBAR_TRIGGER_ADDED {
            get {
                return ResourceManager.GetString("TOOLBAR_TRIGGER_ADDED", resourceCulture);
            }
        }
        
        public static string TOOLCHEST_NO_OBJECT_MESSAGE {
            get {
                return ResourceManager.GetString("TOOLCHEST_NO_OBJECT_MESSAGE", resourceCulture);
            }
        }
        
        public static string TOOLCHEST_OPERATION_ADDED {
            get {
                return ResourceManager.GetString("TOOLCHEST_OPERATION_ADDED", resourceCulture);
            }
        }
        
        public static string TOOLCHEST_TRIGGER_ADDED {
            get {
                return ResourceManager.GetString("TOOLCHEST_TRIGGER_ADDED", resourceCulture);
            }
        }
        
        public static string TOUCH {
            get {
                return ResourceManager.GetString("TOUCH", resourceCulture);
            }
        }
        
        public static string TRAYSEALER {
            get {
                return ResourceManager.GetString("TRAYSEALER", resourceCulture);
            }
        }
        
        public static string TREE_HEADER_SCREENDESIGN {
            get {
                return ResourceManager.GetString("TREE_HEADER_SCREENDESIGN", resourceCulture);
            }
        }
        
        public static string TRENDGRAPH {
            get {
                return ResourceManager.GetString("TRENDGRAPH", resourceCulture);
            }
        }
        
        public static string TRIGGERS {
            get {
                return ResourceManager.GetString("TRIGGERS", resourceCulture);
            }
        }
        
        public static string TRIPLEDAMPERPARTIALLYOPEN {
            get {
                return ResourceManager.GetString("TRIPLEDAMPERPARTIALLYOPEN", resourceCulture);
            }
        }
        
        public static string TRIPLEDAMPERWITHCIRCULAROPENING {
            get {
                return ResourceManager.GetString("TRIPLEDAMPERWITHCIRCULAROPENING", resourceCulture);
            }
        }
        
        public static string TRUCKLOADER {
            get {
                return ResourceManager.GetString("TRUCKLOADER", resourceCulture);
            }
        }
        
        public static string Tuesday {
            get {
                return ResourceManager.GetString("Tuesday", resourceCulture);
            }
        }
        
        public static string TURBINEMETER1 {
            get {
                return ResourceManager.GetString("TURBINEMETER1", resourceCulture);
            }
        }
        
        public static string TURBOBLOWER {
            get {
                return ResourceManager.GetString("TURBOBLOWER", resourceCulture);
            }
        }
        
        public static string Twelfth {
            get {
                return ResourceManager.GetString("Twelfth", resourceCulture);
            }
        }
        
        public static string Twentieth {
            get {
                return ResourceManager.GetString("Twentieth", resourceCulture);
            }
        }
        
        public static string TwentyEighth {
            get {
                return ResourceManager.GetString("TwentyEighth", resourceCulture);
            }
        }
        
        public static string TwentyFifth {
            get {
                return ResourceManager.GetString("TwentyFifth", resourceCulture);
            }
        }
        
        public static string TwentyFirst {
            get {
                return ResourceManager.GetString("TwentyFirst", resourceCulture);
            }
        }
        
        public static string TwentyFourth {
            get {
                return ResourceManager.GetString("TwentyFourth", resourceCulture);
            }
        }
        
        public static string TwentyNinth {
            get {
                return ResourceManager.GetString("TwentyNinth", resourceCulture);
            }
        }
        
        public static string TwentySecond {
            get {
                return ResourceManager.GetString("TwentySecond", resourceCulture);
            }
        }
        
        public static string TwentySeventh {
            get {
                return ResourceManager.GetString("TwentySeventh", resourceCulture);
            }
        }
        
        public static string TwentySixth {
            get {
                return ResourceManager.GetString("TwentySixth", resourceCulture);
            }
        }
        
        public static string TwentyThird {
            get {
                return ResourceManager.GetString("TwentyThird", resourceCulture);
            }
        }
        
        public static string TXT_DEVICE_ADDRESS_INCREMENT {
            get {
                return ResourceManager.GetString("TXT_DEVICE_ADDRESS_INCREMENT", resourceCulture);
            }
        }
        
        public static string TXT_DUPLICATE {
            get {
                return ResourceManager.GetString("TXT_DUPLICATE", resourceCulture);
            }
        }
        
        public static string TXT_DUPLICATE_MAX_LIMIT_SCREEN {
            get {
                return ResourceManager.GetString("TXT_DUPLICATE_MAX_LIMIT_SCREEN", resourceCulture);
            }
        }
        
        public static string TXT_DUPLICATE_SUMMARY {
            get {
                return ResourceManager.GetString("TXT_DUPLICATE_SUMMARY", resourceCulture);
            }
        }
        
        public static string TXT_DUPLICATE_VARIABLE_COUNT {
            get {
                return ResourceManager.GetString("TXT_DUPLICATE_VARIABLE_COUNT", resourceCulture);
            }
        }
        
        public static string TXT_ERRORS_WARNING {
            get {
                return ResourceManager.GetString("TXT_ERRORS_WARNING", resourceCulture);
            }
        }
        
        public static string TXT_GRAPHIC_OBJECT_DUPLICATE_BYINTERVAL {
            get {
                return ResourceManager.GetString("TXT_GRAPHIC_OBJECT_DUPLICATE_BYINTERVAL", resourceCulture);
            }
        }
        
        public static string TXT_GRAPHIC_OBJECT_DUPLICATE_BYMOUSE {
            get {
                return ResourceManager.GetString("TXT_GRAPHIC_OBJECT_DUPLICATE_BYMOUSE", resourceCulture);
            }
        }
        
        public static string TXT_GRAPHIC_OBJECT_DUPLICATE_COLUMNS {
            get {
                return ResourceManager.GetString("TXT_GRAPHIC_OBJECT_DUPLICATE_COLUMNS", resourceCulture);
            }
        }
        
        public static string TXT_GRAPHIC_OBJECT_DUPLICATE_COPY_DIRECTION {
            get {
                return ResourceManager.GetString("TXT_GRAPHIC_OBJECT_DUPLICATE_COPY_DIRECTION", resourceCulture);
            }
        }
    }
}
