namespace Bellero.ScreenDesign.Localization
{
    public partial class LocalizedStrings
    {
        public static string CMB_UNDOSTACK_PASTECONTENTS
        {
            get
            {
                return ResourceManager.GetString("CMB_UNDOSTACK_PASTECONTENTS", resourceCulture);
            }
        }
        
        public static string CMB_UNDOSTACK_PASTEFOLDER
        {
            get
            {
                return ResourceManager.GetString("CMB_UNDOSTACK_PASTEFOLDER", resourceCulture);
            }
        }
        
        public static string CMB_UNDOSTACK_PASTEFOLDERS
        {
            get
            {
                return ResourceManager.GetString("CMB_UNDOSTACK_PASTEFOLDERS", resourceCulture);
            }
        }
        
        public static string CMB_UNDOSTACK_PASTEOBJECTS
        {
            get
            {
                return ResourceManager.GetString("CMB_UNDOSTACK_PASTEOBJECTS", resourceCulture);
            }
        }
        
        public static string CMB_UNDOSTACK_PASTEPANEL
        {
            get
            {
                return ResourceManager.GetString("CMB_UNDOSTACK_PASTEPANEL", resourceCulture);
            }
        }
        
        public static string CMB_UNDOSTACK_PASTEPANELS
        {
            get
            {
                return ResourceManager.GetString("CMB_UNDOSTACK_PASTEPANELS", resourceCulture);
            }
        }
        
        public static string CMB_UNDOSTACK_RESIZE_OBJECT
        {
            get
            {
                return ResourceManager.GetString("CMB_UNDOSTACK_RESIZE_OBJECT", resourceCulture);
            }
        }
        
        public static string CMB_UNDOSTACK_RESIZE_OBJECTS
        {
            get
            {
                return ResourceManager.GetString("CMB_UNDOSTACK_RESIZE_OBJECTS", resourceCulture);
            }
        }
        
        public static string CMB_UNDOSTACK_ROTATE_OBJECT
        {
            get
            {
                return ResourceManager.GetString("CMB_UNDOSTACK_ROTATE_OBJECT", resourceCulture);
            }
        }
        
        public static string CMB_UNDOSTACK_ROTATE_OBJECTS
        {
            get
            {
                return ResourceManager.GetString("CMB_UNDOSTACK_ROTATE_OBJECTS", resourceCulture);
            }
        }
        
        public static string CMB_UNDOSTACK_SENDTOBACK
        {
            get
            {
                return ResourceManager.GetString("CMB_UNDOSTACK_SENDTOBACK", resourceCulture);
            }
        }
        
        public static string CMB_UNDOSTACK_UNGROUPOBJECTS
        {
            get
            {
                return ResourceManager.GetString("CMB_UNDOSTACK_UNGROUPOBJECTS", resourceCulture);
            }
        }
        
        public static string CMB_WEBBRW_BACK
        {
            get
            {
                return ResourceManager.GetString("CMB_WEBBRW_BACK", resourceCulture);
            }
        }
        
        public static string CMB_WEBBRW_FORWARD
        {
            get
            {
                return ResourceManager.GetString("CMB_WEBBRW_FORWARD", resourceCulture);
            }
        }
        
        public static string CMB_WEBBRW_HOME
        {
            get
            {
                return ResourceManager.GetString("CMB_WEBBRW_HOME", resourceCulture);
            }
        }

        public static string CMB_WEBBRW_REFRESH
        {
            get
            {
                return ResourceManager.GetString("CMB_WEBBRW_REFRESH", resourceCulture);
            }
        }

        public static string CMD_UNDOSTACK_MOVEDOWN
        {
            get
            {
                return ResourceManager.GetString("CMD_UNDOSTACK_MOVEDOWN", resourceCulture);
            }
        }

        public static string CMD_UNDOSTACK_MOVEUP
        {
            get
            {
                return ResourceManager.GetString("CMD_UNDOSTACK_MOVEUP", resourceCulture);
            }
        }

        public static string COLLOIDMIXER
        {
            get
            {
                return ResourceManager.GetString("COLLOIDMIXER", resourceCulture);
            }
        }

        public static string COLOR1
        {
            get
            {
                return ResourceManager.GetString("COLOR1", resourceCulture);
            }
        }

        public static string COLOR2
        {
            get
            {
                return ResourceManager.GetString("COLOR2", resourceCulture);
            }
        }

        public static string ColorWeakness
        {
            get
            {
                return ResourceManager.GetString("ColorWeakness", resourceCulture);
            }
        }

        public static string COMMENT
        {
            get
            {
                return ResourceManager.GetString("COMMENT", resourceCulture);
            }
        }

        public static string COMPACTSPRAYDRYER
        {
            get
            {
                return ResourceManager.GetString("COMPACTSPRAYDRYER", resourceCulture);
            }
        }

        public static string COMPARE
        {
            get
            {
                return ResourceManager.GetString("COMPARE", resourceCulture);
            }
        }

        public static string COMPOUNDOBJECT_GENERAL_TEXT
        {
            get
            {
                return ResourceManager.GetString("COMPOUNDOBJECT_GENERAL_TEXT", resourceCulture);
            }
        }

        public static string CONCENTRATEDISPENSER
        {
            get
            {
                return ResourceManager.GetString("CONCENTRATEDISPENSER", resourceCulture);
            }
        }

        public static string CONDENSER
        {
            get
            {
                return ResourceManager.GetString("CONDENSER", resourceCulture);
            }
        }

        public static string CONDITION
        {
            get
            {
                return ResourceManager.GetString("CONDITION", resourceCulture);
            }
        }

        public static string CONDITIONAL
        {
            get
            {
                return ResourceManager.GetString("CONDITIONAL", resourceCulture);
            }
        }

        public static string CONECRUSHER
        {
            get
            {
                return ResourceManager.GetString("CONECRUSHER", resourceCulture);
            }
        }

        public static string CONFIRMATIONMESSAGE
        {
            get
            {
                return ResourceManager.GetString("CONFIRMATIONMESSAGE", resourceCulture);
            }
        }

        public static string CONTAMINANTBARRIER2
        {
            get
            {
                return ResourceManager.GetString("CONTAMINANTBARRIER2", resourceCulture);
            }
        }

        public static string CONTAMINATIONPOSITIVEDISPPUMP
        {
            get
            {
                return ResourceManager.GetString("CONTAMINATIONPOSITIVEDISPPUMP", resourceCulture);
            }
        }

        public static string CONTENT_DISPLAY
        {
            get
            {
                return ResourceManager.GetString("CONTENT_DISPLAY", resourceCulture);
            }
        }

        public static string CONTENTDISPLAY
        {
            get
            {
                return ResourceManager.GetString("CONTENTDISPLAY", resourceCulture);
            }
        }

        public static string ConvertFloatToStringAndSetTo
        {
            get
            {
                return ResourceManager.GetString("ConvertFloatToStringAndSetTo", resourceCulture);
            }
        }

        public static string ConvertIntegerToStringAndSetTo
        {
            get
            {
                return ResourceManager.GetString("ConvertIntegerToStringAndSetTo", resourceCulture);
            }
        }

        public static string COOLFANANIMATIONFRAME1
        {
            get
            {
                return ResourceManager.GetString("COOLFANANIMATIONFRAME1", resourceCulture);
            }
        }

        public static string COOLPUMP
        {
            get
            {
                return ResourceManager.GetString("COOLPUMP", resourceCulture);
            }
        }

        public static string COPY_PASTE_BINDINGS_WARNING_MESSAGE
        {
            get
            {
                return ResourceManager.GetString("COPY_PASTE_BINDINGS_WARNING_MESSAGE", resourceCulture);
            }
        }

        public static string COPYBRANCH
        {
            get
            {
                return ResourceManager.GetString("COPYBRANCH", resourceCulture);
            }
        }

        public static string COPYPASTE
        {
            get
            {
                return ResourceManager.GetString("COPYPASTE", resourceCulture);
            }
        }

        public static string COPYTO
        {
            get
            {
                return ResourceManager.GetString("COPYTO", resourceCulture);
            }
        }

        public static string CORROSIONRESISTANTTANKMEDIUM
        {
            get
            {
                return ResourceManager.GetString("CORROSIONRESISTANTTANKMEDIUM", resourceCulture);
            }
        }

        public static string CORROSIONRESISTANTTANKTALL
        {
            get
            {
                return ResourceManager.GetString("CORROSIONRESISTANTTANKTALL", resourceCulture);
            }
        }

        public static string CREATE
        {
            get
            {
                return ResourceManager.GetString("CREATE", resourceCulture);
            }
        }

        public static string CROSSBELTSEPARATOR
        {
            get
            {
                return ResourceManager.GetString("CROSSBELTSEPARATOR", resourceCulture);
            }
        }

        public static string CUSTOMIZELOCATION
        {
            get
            {
                return ResourceManager.GetString("CUSTOMIZELOCATION", resourceCulture);
            }
        }

        public static string CUT_BLOCK
        {
            get
            {
                return ResourceManager.GetString("CUT_BLOCK", resourceCulture);
            }
        }

        public static string CUT_BLOCKS
        {
            get
            {
                return ResourceManager.GetString("CUT_BLOCKS", resourceCulture);
            }
        }

        public static string CUT_SECTION
        {
            get
            {
                return ResourceManager.GetString("CUT_SECTION", resourceCulture);
            }
        }

        public static string CUTPASTE
        {
            get
            {
                return ResourceManager.GetString("CUTPASTE", resourceCulture);
            }
        }

        public static string CYCLONE1
        {
            get
            {
                return ResourceManager.GetString("CYCLONE1", resourceCulture);
            }
        }

        public static string DATE
        {
            get
            {
                return ResourceManager.GetString("DATE", resourceCulture);
            }
        }

        public static string DATEANDTIME
        {
            get
            {
                return ResourceManager.GetString("DATEANDTIME", resourceCulture);
            }
        }

        public static string DATETIMEDISPLAY
        {
            get
            {
                return ResourceManager.GetString("DATETIMEDISPLAY", resourceCulture);
            }
        }

        public static string DAY
        {
            get
            {
                return ResourceManager.GetString("DAY", resourceCulture);
            }
        }

        public static string DAYTANK
        {
            get
            {
                return ResourceManager.GetString("DAYTANK", resourceCulture);
            }
        }

        public static string DCLM_NAME_LABEL
        {
            get
            {
                return ResourceManager.GetString("DCLM_NAME_LABEL", resourceCulture);
            }
        }

        public static string DCLM_VALUE
        {
            get
            {
                return ResourceManager.GetString("DCLM_VALUE", resourceCulture);
            }
        }
        
        public static string DEAERATOR1
        {
            get
            {
                return ResourceManager.GetString("DEAERATOR1", resourceCulture);
            }
        }
        
        public static string DEAERATOR3
        {
            get
            {
                return ResourceManager.GetString("DEAERATOR3", resourceCulture);
            }
        }

        public static string DEBUGPRINT
        {
            get
            {
                return ResourceManager.GetString("DEBUGPRINT", resourceCulture);
            }
        }

        public static string December
        {
            get
            {
                return ResourceManager.GetString("December", resourceCulture);
            }
        }

        public static string DECIMAL
        {
            get
            {
                return ResourceManager.GetString("DECIMAL", resourceCulture);
            }
        }

        public static string DEHUMIDIFIER
        {
            get
            {
                return ResourceManager.GetString("DEHUMIDIFIER", resourceCulture);
            }
        }

        public static string DELAY
        {
            get
            {
                return ResourceManager.GetString("DELAY", resourceCulture);
            }
        }

        public static string DELETE
        {
            get
            {
                return ResourceManager.GetString("DELETE", resourceCulture);
            }
        }

        public static string DELETE_SECTION
        {
            get
            {
                return ResourceManager.GetString("DELETE_SECTION", resourceCulture);
            }
        }

        public static string DELETEBRANCH
        {
            get
            {
                return ResourceManager.GetString("DELETEBRANCH", resourceCulture);
            }
        }

        public static string DELETEHIDDENLOG
        {
            get
            {
                return ResourceManager.GetString("DELETEHIDDENLOG", resourceCulture);
            }
        }

        public static string DELETEPOINT
        {
            get
            {
                return ResourceManager.GetString("DELETEPOINT", resourceCulture);
            }
        }

        public static string DESTINATIONFULLPATH
        {
            get
            {
                return ResourceManager.GetString("DESTINATIONFULLPATH", resourceCulture);
            }
        }

        public static string DESTINATIONSTORAGE
        {
            get
            {
                return ResourceManager.GetString("DESTINATIONSTORAGE", resourceCulture);
            }
        }

        public static string DINT
        {
            get
            {
                return ResourceManager.GetString("DINT", resourceCulture);
            }
        }

        public static string DIRECTORY
        {
            get
            {
                return ResourceManager.GetString("DIRECTORY", resourceCulture);
            }
        }

        public static string DISCPULVERIZER1
        {
            get
            {
                return ResourceManager.GetString("DISCPULVERIZER1", resourceCulture);
            }
        }

        public static string DIVTO
        {
            get
            {
                return ResourceManager.GetString("DIVTO", resourceCulture);
            }
        }

        public static string DLG_LBL_CONTENT_PASTE
        {
            get
            {
                return ResourceManager.GetString("DLG_LBL_CONTENT_PASTE", resourceCulture);
            }
        }

        public static string DLG_LBL_SCREEN_PASTE
        {
            get
            {
                return ResourceManager.GetString("DLG_LBL_SCREEN_PASTE", resourceCulture);
            }
        }

        public static string DO
        {
            get
            {
                return ResourceManager.GetString("DO", resourceCulture);
            }
        }

        public static string DOCKPANEL
        {
            get
            {
                return ResourceManager.GetString("DOCKPANEL", resourceCulture);
            }
        }

        public static string DOT
        {
            get
            {
                return ResourceManager.GetString("DOT", resourceCulture);
            }
        }

        public static string DOUBLECLICK
        {
            get
            {
                return ResourceManager.GetString("DOUBLECLICK", resourceCulture);
            }
        }

        public static string DOUBLEDAMPER
        {
            get
            {
                return ResourceManager.GetString("DOUBLEDAMPER", resourceCulture);
            }
        }

        public static string DOUGHNUT
        {
            get
            {
                return ResourceManager.GetString("DOUGHNUT", resourceCulture);
            }
        }

        public static string DOWNLOAD
        {
            get
            {
                return ResourceManager.GetString("DOWNLOAD", resourceCulture);
            }
        }

        public static string DRAW
        {
            get
            {
                return ResourceManager.GetString("DRAW", resourceCulture);
            }
        }

        public static string Driver
        {
            get
            {
                return ResourceManager.GetString("Driver", resourceCulture);
            }
        }

        public static string DRIVERS
        {
            get
            {
                return ResourceManager.GetString("DRIVERS", resourceCulture);
            }
        }

        public static string DROPDOWNLIST
        {
            get
            {
                return ResourceManager.GetString("DROPDOWNLIST", resourceCulture);
            }
        }

        public static string DRUM
        {
            get
            {
                return ResourceManager.GetString("DRUM", resourceCulture);
            }
        }

        public static string DRYERCOOLER
        {
            get
            {
                return ResourceManager.GetString("DRYERCOOLER", resourceCulture);
            }
        }

        public static string DTG_COLUMN_HEADER_BINDING_SOURCE
        {
            get
            {
                return ResourceManager.GetString("DTG_COLUMN_HEADER_BINDING_SOURCE", resourceCulture);
            }
        }

        public static string DTG_COLUMN_HEADER_BINDING_TARGET
        {
            get
            {
                return ResourceManager.GetString("DTG_COLUMN_HEADER_BINDING_TARGET", resourceCulture);
            }
        }

        public static string DTG_COLUMN_HEADER_INCREMENT
        {
            get
            {
                return ResourceManager.GetString("DTG_COLUMN_HEADER_INCREMENT", resourceCulture);
            }
        }

        public static string DTG_COLUMN_HEADER_NEXT_SOURCE
        {
            get
            {
                return ResourceManager.GetString("DTG_COLUMN_HEADER_NEXT_SOURCE", resourceCulture);
            }
        }

        public static string DTG_COLUMNHEADER_ADDRESS
        {
            get
            {
                return ResourceManager.GetString("DTG_COLUMNHEADER_ADDRESS", resourceCulture);
            }
        }

        public static string DTG_COLUMNHEADER_DETAIL
        {
            get
            {
                return ResourceManager.GetString("DTG_COLUMNHEADER_DETAIL", resourceCulture);
            }
        }

        public static string DTG_COLUMNHEADER_INDEX
        {
            get
            {
                return ResourceManager.GetString("DTG_COLUMNHEADER_INDEX", resourceCulture);
            }
        }

        public static string DTG_COLUMNHEADER_LOCATION
        {
            get
            {
                return ResourceManager.GetString("DTG_COLUMNHEADER_LOCATION", resourceCulture);
            }
        }

        public static string DTG_COLUMNHEADER_NAME
        {
            get
            {
                return ResourceManager.GetString("DTG_COLUMNHEADER_NAME", resourceCulture);
            }
        }

        public static string DTG_COLUMNHEADER_RETENTIVE
        {
            get
            {
                return ResourceManager.GetString("DTG_COLUMNHEADER_RETENTIVE", resourceCulture);
            }
        }

        public static string DTG_COLUMNHEADER_SOURCE
        {
            get
            {
                return ResourceManager.GetString("DTG_COLUMNHEADER_SOURCE", resourceCulture);
            }
        }

        public static string DTG_COLUMNHEADER_TEXT
        {
            get
            {
                return ResourceManager.GetString("DTG_COLUMNHEADER_TEXT", resourceCulture);
            }
        }

        public static string DTG_COLUMNHEADER_TYPE
        {
            get
            {
                return ResourceManager.GetString("DTG_COLUMNHEADER_TYPE", resourceCulture);
            }
        }

        public static string DTG_COLUMNHEADER_TYPE_NAME
        {
            get
            {
                return ResourceManager.GetString("DTG_COLUMNHEADER_TYPE_NAME", resourceCulture);
            }
        }

        public static string DUPLICATE_FAILED
        {
            get
            {
                return ResourceManager.GetString("DUPLICATE_FAILED", resourceCulture);
            }
        }

        public static string DUSTCOLLECTOR2
        {
            get
            {
                return ResourceManager.GetString("DUSTCOLLECTOR2", resourceCulture);
            }
        }

        public static string DUSTCOLLECTOR3
        {
            get
            {
                return ResourceManager.GetString("DUSTCOLLECTOR3", resourceCulture);
            }
        }

        public static string DUSTRECLAIM
        {
            get
            {
                return ResourceManager.GetString("DUSTRECLAIM", resourceCulture);
            }
        }
        
        public static string EDITOR
        {
            get
            {
                return ResourceManager.GetString("EDITOR", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_ACKNOWLEDGEALARMS
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_ACKNOWLEDGEALARMS", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_ACKNOWLEDGEALARMSINALARMGROUP
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_ACKNOWLEDGEALARMSINALARMGROUP", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_ACTIVE
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_ACTIVE", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_ADDITION
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_ADDITION", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_ADDRESS
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_ADDRESS", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_AFTERFIRSTDRAWING
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_AFTERFIRSTDRAWING", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_ALARMOCCURRENCE
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_ALARMOCCURRENCE", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_ALARMSTATUSCHANGE
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_ALARMSTATUSCHANGE", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_AND
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_AND", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_ANYALARMSTATUSCHANGE
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_ANYALARMSTATUSCHANGE", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_ARRAYCOPY
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_ARRAYCOPY", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_ARRAYCOPYALLITEMS
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_ARRAYCOPYALLITEMS", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_ARRAYSET
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_ARRAYSET", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_ARRAYSETALLITEMS
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_ARRAYSETALLITEMS", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_AZBILBACKUP
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_AZBILBACKUP", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_AZBILDOWNLOAD
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_AZBILDOWNLOAD", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_BLANK
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_BLANK", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_BLOCKTREND
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_BLOCKTREND", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_BLOCKTRENDDRAW
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_BLOCKTRENDDRAW", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_CHANGETRENDGRAPHMODE
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_CHANGETRENDGRAPHMODE", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_CLICK
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_CLICK", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_COLORBLINK
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_COLORBLINK", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_COLORBLINKLOW
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_COLORBLINKLOW", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_COMPARERECIPE
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_COMPARERECIPE", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_COPYFILEORFOLDER
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_COPYFILEORFOLDER", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_CREATERECIPE
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_CREATERECIPE", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_DATE
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_DATE", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_DATETIME
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_DATETIME", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_DELETEALARMSINALARM
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_DELETEALARMSINALARM", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_DELETEALARMSINALARMGROUP
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_DELETEALARMSINALARMGROUP", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_DELETEFILEORFOLDER
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_DELETEFILEORFOLDER", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_DELETEHIDDENLOGFORALARMSINALARMGROUP
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_DELETEHIDDENLOGFORALARMSINALARMGROUP", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_DELETERECIPE
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_DELETERECIPE", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_DIVISION
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_DIVISION", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_DOUBLERIGHTSHIFT
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_DOUBLERIGHTSHIFT", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_DOWNLOAD
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_DOWNLOAD", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_DOWNLOADLOCAL
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_DOWNLOADLOCAL", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_EJECT
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_EJECT", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_EQUALTO
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_EQUALTO", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_EXPONENTIAL
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_EXPONENTIAL", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_EXPORTOPERATIONLOGAPPEND
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_EXPORTOPERATIONLOGAPPEND", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_EXPORTOPERATIONLOGNEW
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_EXPORTOPERATIONLOGNEW", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_EXPORTRECIPE
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_EXPORTRECIPE", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_EXPORTUSERINFO
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_EXPORTUSERINFO", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_EXTRACTSTRINGLEFT
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_EXTRACTSTRINGLEFT", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_EXTRACTSTRINGRIGHT
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_EXTRACTSTRINGRIGHT", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_GREATERTHAN
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_GREATERTHAN", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_GREATERTHANOREQUALTO
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_GREATERTHANOREQUALTO", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_IMPORTRECIPE
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_IMPORTRECIPE", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_IMPORTUSERINFO
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_IMPORTUSERINFO", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_INACTIVE
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_INACTIVE", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_LANGUAGETEXT
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_LANGUAGETEXT", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_LAUNCHAPPLICATION
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_LAUNCHAPPLICATION", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_LAUNCHAPPLICATIONAT
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_LAUNCHAPPLICATIONAT", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_LAUNCHCONTOLPANEL
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_LAUNCHCONTOLPANEL", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_LAUNCHCONTOLPANELAT
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_LAUNCHCONTOLPANELAT", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_LEFTSHIFT
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_LEFTSHIFT", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_LESSTHAN
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_LESSTHAN", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_LESSTHANOREQUALTO
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_LESSTHANOREQUALTO", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_LOADRECIPE
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_LOADRECIPE", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_LOGICALAND
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_LOGICALAND", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_LOGICALOR
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_LOGICALOR", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_LOGIN
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_LOGIN", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_LOGOUT
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_LOGOUT", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_MOUSEENTER
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_MOUSEENTER", resourceCulture);
            }
        }
        
        public static string EDITOR_TOOLCHEST_MOUSEENTERWITHDELAY
        {
            get
            {
                return ResourceManager.GetString("EDITOR_TOOLCHEST_MOUSEENTERWITHDELAY", resourceCulture);
            }
        }
    }
}
