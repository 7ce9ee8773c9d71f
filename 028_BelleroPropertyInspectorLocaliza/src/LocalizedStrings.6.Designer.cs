namespace Bellero.PropertyInspector.Localization {
    /// <summary>
    ///   厳密に型指定されたリソース クラスなどを検索するためのクラス。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder によって自動生成されました
    // クラスのメンバを変更または削除するには .ResX ファイルを編集して、
    // 再度 StronglyTypedResourceBuilder を実行し、再生成してください。
    public partial class LocalizedStrings {

        public static string PI_DES_PROJECT_PASSWORD_ENABLE
        {
            get { return ResourceManager.GetString("PI_DES_PROJECT_PASSWORD_ENABLE", resourceCulture); }
        }

        public static string PI_DES_PROJECT_PASSWORD_SAVE
        {
            get { return ResourceManager.GetString("PI_DES_PROJECT_PASSWORD_SAVE", resourceCulture); }
        }

        public static string PI_DES_RECIPE_LEBEL
        {
            get { return ResourceManager.GetString("PI_DES_RECIPE_LEBEL", resourceCulture); }
        }

        public static string PI_DES_RECIPECONTROL_DATADIRECTION
        {
            get { return ResourceManager.GetString("PI_DES_RECIPECONTROL_DATADIRECTION", resourceCulture); }
        }

        public static string PI_DES_RECIPECONTROL_EXPORT_FORMAT
        {
            get { return ResourceManager.GetString("PI_DES_RECIPECONTROL_EXPORT_FORMAT", resourceCulture); }
        }

        public static string PI_DES_RECIPECONTROL_EXPORTIMPORTLOCATION
        {
            get { return ResourceManager.GetString("PI_DES_RECIPECONTROL_EXPORTIMPORTLOCATION", resourceCulture); }
        }

        public static string PI_DES_RECIPECONTROL_FAMILYID
        {
            get { return ResourceManager.GetString("PI_DES_RECIPECONTROL_FAMILYID", resourceCulture); }
        }

        public static string PI_DES_RECIPECONTROL_FOLDERNAME
        {
            get { return ResourceManager.GetString("PI_DES_RECIPECONTROL_FOLDERNAME", resourceCulture); }
        }

        public static string PI_DES_RECIPECONTROL_GROUPID
        {
            get { return ResourceManager.GetString("PI_DES_RECIPECONTROL_GROUPID", resourceCulture); }
        }

        public static string PI_DES_RECIPECONTROL_RECIPEID
        {
            get { return ResourceManager.GetString("PI_DES_RECIPECONTROL_RECIPEID", resourceCulture); }
        }

        public static string PI_DES_RECIPEFAMILY_DISCRIPTION
        {
            get { return ResourceManager.GetString("PI_DES_RECIPEFAMILY_DISCRIPTION", resourceCulture); }
        }

        public static string PI_DES_RECIPEFAMILY_LEBEL
        {
            get { return ResourceManager.GetString("PI_DES_RECIPEFAMILY_LEBEL", resourceCulture); }
        }

        public static string PI_DES_RECIPEGROUP_LEBEL
        {
            get { return ResourceManager.GetString("PI_DES_RECIPEGROUP_LEBEL", resourceCulture); }
        }

        public static string PI_DES_RECTANGEL_CORNERRADIUS
        {
            get { return ResourceManager.GetString("PI_DES_RECTANGEL_CORNERRADIUS", resourceCulture); }
        }

        public static string PI_DES_SCREEN
        {
            get { return ResourceManager.GetString("PI_DES_SCREEN", resourceCulture); }
        }

        public static string PI_DES_SCREENCONTENT_FILL
        {
            get { return ResourceManager.GetString("PI_DES_SCREENCONTENT_FILL", resourceCulture); }
        }

        public static string PI_DES_SCREENCONTENT_HEIGHT
        {
            get { return ResourceManager.GetString("PI_DES_SCREENCONTENT_HEIGHT", resourceCulture); }
        }

        public static string PI_DES_SCREENCONTENT_WIDTH
        {
            get { return ResourceManager.GetString("PI_DES_SCREENCONTENT_WIDTH", resourceCulture); }
        }

        public static string PI_DES_SCROLL_HORIZONTALOFFSET
        {
            get { return ResourceManager.GetString("PI_DES_SCROLL_HORIZONTALOFFSET", resourceCulture); }
        }

        public static string PI_DES_SCROLL_SCROLLDIRECTION
        {
            get { return ResourceManager.GetString("PI_DES_SCROLL_SCROLLDIRECTION", resourceCulture); }
        }

        public static string PI_DES_SCROLL_VERTICALOFFSET
        {
            get { return ResourceManager.GetString("PI_DES_SCROLL_VERTICALOFFSET", resourceCulture); }
        }

        public static string PI_DES_SECURITYLEVEL
        {
            get { return ResourceManager.GetString("PI_DES_SECURITYLEVEL", resourceCulture); }
        }

        public static string PI_DES_SHADOW_ENABLED
        {
            get { return ResourceManager.GetString("PI_DES_SHADOW_ENABLED", resourceCulture); }
        }

        public static string PI_DES_SLIDENEVIGATION_GESTURE
        {
            get { return ResourceManager.GetString("PI_DES_SLIDENEVIGATION_GESTURE", resourceCulture); }
        }

        public static string PI_DES_SLIDENEVIGATION_INDICATORPOSITION
        {
            get { return ResourceManager.GetString("PI_DES_SLIDENEVIGATION_INDICATORPOSITION", resourceCulture); }
        }

        public static string PI_DES_SLIDENEVIGATION_LOOP
        {
            get { return ResourceManager.GetString("PI_DES_SLIDENEVIGATION_LOOP", resourceCulture); }
        }

        public static string PI_DES_SLIDENEVIGATION_SHOWSWITCHES
        {
            get { return ResourceManager.GetString("PI_DES_SLIDENEVIGATION_SHOWSWITCHES", resourceCulture); }
        }

        public static string PI_DES_SLIDERDISPLAY_CONTENTIDLIST
        {
            get { return ResourceManager.GetString("PI_DES_SLIDERDISPLAY_CONTENTIDLIST", resourceCulture); }
        }

        public static string PI_DES_SLIDERDISPLAY_DIRECTION
        {
            get { return ResourceManager.GetString("PI_DES_SLIDERDISPLAY_DIRECTION", resourceCulture); }
        }

        public static string PI_DES_SLIDERDISPLAY_GUSTURE
        {
            get { return ResourceManager.GetString("PI_DES_SLIDERDISPLAY_GUSTURE", resourceCulture); }
        }

        public static string PI_DES_SLIDERDISPLAY_INDICATOR
        {
            get { return ResourceManager.GetString("PI_DES_SLIDERDISPLAY_INDICATOR", resourceCulture); }
        }

        public static string PI_DES_SLIDERDISPLAY_INDICATORPOSITIONHSLIDE
        {
            get { return ResourceManager.GetString("PI_DES_SLIDERDISPLAY_INDICATORPOSITIONHSLIDE", resourceCulture); }
        }

        public static string PI_DES_SLIDERDISPLAY_INDICATORPOSITIONVSLIDE
        {
            get { return ResourceManager.GetString("PI_DES_SLIDERDISPLAY_INDICATORPOSITIONVSLIDE", resourceCulture); }
        }

        public static string PI_DES_SLIDERDISPLAY_LOOP
        {
            get { return ResourceManager.GetString("PI_DES_SLIDERDISPLAY_LOOP", resourceCulture); }
        }

        public static string PI_DES_SLIDERDISPLAY_SLIDENUMBER
        {
            get { return ResourceManager.GetString("PI_DES_SLIDERDISPLAY_SLIDENUMBER", resourceCulture); }
        }

        public static string PI_DES_STRINGDISPLAY_DISPLAYLENGTH
        {
            get { return ResourceManager.GetString("PI_DES_STRINGDISPLAY_DISPLAYLENGTH", resourceCulture); }
        }

        public static string PI_DES_STRINGDISPLAY_TEXTMODE
        {
            get { return ResourceManager.GetString("PI_DES_STRINGDISPLAY_TEXTMODE", resourceCulture); }
        }

        public static string PI_DES_STROKEARROW_ENDSTYLE
        {
            get { return ResourceManager.GetString("PI_DES_STROKEARROW_ENDSTYLE", resourceCulture); }
        }

        public static string PI_DES_STROKEARROW_STARTSTYLE
        {
            get { return ResourceManager.GetString("PI_DES_STROKEARROW_STARTSTYLE", resourceCulture); }
        }

        public static string PI_DES_SYMBOL_PATH
        {
            get { return ResourceManager.GetString("PI_DES_SYMBOL_PATH", resourceCulture); }
        }

        public static string PI_DES_SYMPOLYGON_INNERRADIUS
        {
            get { return ResourceManager.GetString("PI_DES_SYMPOLYGON_INNERRADIUS", resourceCulture); }
        }

        public static string PI_DES_SYMPOLYGON_NUMBEROFNODES
        {
            get { return ResourceManager.GetString("PI_DES_SYMPOLYGON_NUMBEROFNODES", resourceCulture); }
        }

        public static string PI_DES_SYMPOLYGON_STARSHAPE
        {
            get { return ResourceManager.GetString("PI_DES_SYMPOLYGON_STARSHAPE", resourceCulture); }
        }

        public static string PI_DES_TARGET_ALARM_ACKLABEL
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_ALARM_ACKLABEL", resourceCulture); }
        }

        public static string PI_DES_TARGET_ALARM_ACTIVELABEL
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_ALARM_ACTIVELABEL", resourceCulture); }
        }

        public static string PI_DES_TARGET_ALARM_DATALOCATION
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_ALARM_DATALOCATION", resourceCulture); }
        }

        public static string PI_DES_TARGET_ALARM_ENCRYPTDATABASE
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_ALARM_ENCRYPTDATABASE", resourceCulture); }
        }

        public static string PI_DES_TARGET_ALARM_HIHILABEL
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_ALARM_HIHILABEL", resourceCulture); }
        }

        public static string PI_DES_TARGET_ALARM_HILABEL
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_ALARM_HILABEL", resourceCulture); }
        }

        public static string PI_DES_TARGET_ALARM_LOLABEL
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_ALARM_LOLABEL", resourceCulture); }
        }

        public static string PI_DES_TARGET_ALARM_LOLOLABEL
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_ALARM_LOLOLABEL", resourceCulture); }
        }

        public static string PI_DES_TARGET_ALARM_MESSAGE
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_ALARM_MESSAGE", resourceCulture); }
        }

        public static string PI_DES_TARGET_ALARM_NORMALLABEL
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_ALARM_NORMALLABEL", resourceCulture); }
        }

        public static string PI_DES_TARGET_ALARM_PARAMETER
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_ALARM_PARAMETER", resourceCulture); }
        }

        public static string PI_DES_TARGET_ALARM_RTNLABEL
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_ALARM_RTNLABEL", resourceCulture); }
        }

        public static string PI_DES_TARGET_ALARM_TYPE
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_ALARM_TYPE", resourceCulture); }
        }

        public static string PI_DES_TARGET_ALARM_UNACKLABEL
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_ALARM_UNACKLABEL", resourceCulture); }
        }

        public static string PI_DES_TARGET_ALARM_VARIABLE
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_ALARM_VARIABLE", resourceCulture); }
        }

        public static string PI_DES_TARGET_ALARM_WHENEXCEEDLIMIT
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_ALARM_WHENEXCEEDLIMIT", resourceCulture); }
        }

        public static string PI_DES_TARGET_BOOLALARM_CONDITION
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_BOOLALARM_CONDITION", resourceCulture); }
        }

        public static string PI_DES_TARGET_BOOLALARM_SEVERITY
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_BOOLALARM_SEVERITY", resourceCulture); }
        }

        public static string PI_DES_TARGET_BOOTINGMODE
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_BOOTINGMODE", resourceCulture); }
        }

        public static string PI_DES_TARGET_BOOTSCREEN
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_BOOTSCREEN", resourceCulture); }
        }

        public static string PI_DES_TARGET_BRIGHTNESS
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_BRIGHTNESS", resourceCulture); }
        }

        public static string PI_DES_TARGET_COLORSETID
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_COLORSETID", resourceCulture); }
        }

        public static string PI_DES_TARGET_DATAFORMAT
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_DATAFORMAT", resourceCulture); }
        }

        public static string PI_DES_TARGET_DATALOGGING_CONDITION
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_DATALOGGING_CONDITION", resourceCulture); }
        }

        public static string PI_DES_TARGET_DATALOGGING_CONDITIONTYPE
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_DATALOGGING_CONDITIONTYPE", resourceCulture); }
        }

        public static string PI_DES_TARGET_DATALOGGING_DATALOCATION
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_DATALOGGING_DATALOCATION", resourceCulture); }
        }

        public static string PI_DES_TARGET_DATALOGGING_ENCRYPTDATABASE
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_DATALOGGING_ENCRYPTDATABASE", resourceCulture); }
        }

        public static string PI_DES_TARGET_DATALOGGING_EXPORTDATA
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_DATALOGGING_EXPORTDATA", resourceCulture); }
        }

        public static string PI_DES_TARGET_DATALOGGING_FILENAME
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_DATALOGGING_FILENAME", resourceCulture); }
        }

        public static string PI_DES_TARGET_DATALOGGING_FOLDERNAME
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_DATALOGGING_FOLDERNAME", resourceCulture); }
        }

        public static string PI_DES_TARGET_DATALOGGING_INTERLOCK
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_DATALOGGING_INTERLOCK", resourceCulture); }
        }

        public static string PI_DES_TARGET_DATALOGGING_LOGCOUNT
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_DATALOGGING_LOGCOUNT", resourceCulture); }
        }

        public static string PI_DES_TARGET_DATALOGGING_TRIGGERVARIABLE
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_DATALOGGING_TRIGGERVARIABLE", resourceCulture); }
        }

        public static string PI_DES_TARGET_DATALOGGING_WHENEXCEEDLIMIT
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_DATALOGGING_WHENEXCEEDLIMIT", resourceCulture); }
        }

        public static string PI_DES_TARGET_DATALOGGING_WRITEDATATO
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_DATALOGGING_WRITEDATATO", resourceCulture); }
        }

        public static string PI_DES_TARGET_DEBUGMESSAGEFONTTYPE
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_DEBUGMESSAGEFONTTYPE", resourceCulture); }
        }

        public static string PI_DES_TARGET_DHCPENABLE
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_DHCPENABLE", resourceCulture); }
        }

        public static string PI_DES_TARGET_DISPLAYPOSITION
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_DISPLAYPOSITION", resourceCulture); }
        }

        public static string PI_DES_TARGET_ENABLEDEBUGMODE
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_ENABLEDEBUGMODE", resourceCulture); }
        }

        public static string PI_DES_TARGET_ENABLEETHERNETDOWNLOAD
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_ENABLEETHERNETDOWNLOAD", resourceCulture); }
        }

        public static string PI_DES_TARGET_ENABLEGESTURESWITCHES
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_ENABLEGESTURESWITCHES", resourceCulture); }
        }

        public static string PI_DES_TARGET_ENABLEHARSWARECONFIGURATION
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_ENABLEHARSWARECONFIGURATION", resourceCulture); }
        }

        public static string PI_DES_TARGET_HARDWARECONFIGURATIONSECURITYLEVEL
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_HARDWARECONFIGURATIONSECURITYLEVEL", resourceCulture); }
        }

        public static string PI_DES_TARGET_IMEUSEDPROJECT
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_IMEUSEDPROJECT", resourceCulture); }
        }

        public static string PI_DES_TARGET_INITIALSCREENID
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_INITIALSCREENID", resourceCulture); }
        }

        public static string PI_DES_TARGET_LANGUAGEID
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_LANGUAGEID", resourceCulture); }
        }

        public static string PI_DES_TARGET_LEVELALARM_SEVERITY
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_LEVELALARM_SEVERITY", resourceCulture); }
        }

        public static string PI_DES_TARGET_LEVELLALARM_CONDITION
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_LEVELLALARM_CONDITION", resourceCulture); }
        }

        public static string PI_DES_TARGET_LEVELLALARM_DEADBAND
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_LEVELLALARM_DEADBAND", resourceCulture); }
        }

        public static string PI_DES_TARGET_OPCSETTING_ENABLE
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_OPCSETTING_ENABLE", resourceCulture); }
        }

        public static string PI_DES_TARGET_OPERATIONLOG_DATALOCATION
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_OPERATIONLOG_DATALOCATION", resourceCulture); }
        }

        public static string PI_DES_TARGET_OPERATIONLOG_ENABLED
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_OPERATIONLOG_ENABLED", resourceCulture); }
        }

        public static string PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_APPENDDATETIME
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_APPENDDATETIME", resourceCulture); }
        }

        public static string PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_DETECTMODIFICATION
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_DETECTMODIFICATION", resourceCulture); }
        }

        public static string PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_ENABLED
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_ENABLED", resourceCulture); }
        }

        public static string PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_OUTPUTFILENAME
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_OUTPUTFILENAME", resourceCulture); }
        }

        public static string PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_OUTPUTFOLDERNAME
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_OUTPUTFOLDERNAME", resourceCulture); }
        }

        public static string PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_WRITEDATATO
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_OPERATIONLOG_EXPORTDATA_WRITEDATATO", resourceCulture); }
        }

        public static string PI_DES_TARGET_OPERATIONLOG_EXPORTSTATUS_ENABLED
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_OPERATIONLOG_EXPORTSTATUS_ENABLED", resourceCulture); }
        }

        public static string PI_DES_TARGET_OPERATIONLOG_EXPORTSTATUS_ERRORSTATUS
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_OPERATIONLOG_EXPORTSTATUS_ERRORSTATUS", resourceCulture); }
        }

        public static string PI_DES_TARGET_OPERATIONLOG_EXPORTSTATUS_SAVESTATUS
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_OPERATIONLOG_EXPORTSTATUS_SAVESTATUS", resourceCulture); }
        }

        public static string PI_DES_TARGET_OPERATIONLOG_EXTERNALSTORAGEFULL
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_OPERATIONLOG_EXTERNALSTORAGEFULL", resourceCulture); }
        }

        public static string PI_DES_TARGET_OPERATIONLOG_INTERNALMEMORYFULL
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_OPERATIONLOG_INTERNALMEMORYFULL", resourceCulture); }
        }

        public static string PI_DES_TARGET_OPERATIONLOG_SRAMRECORDS
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_OPERATIONLOG_SRAMRECORDS", resourceCulture); }
        }

        public static string PI_DES_TARGET_OPERATIONLOG_WHENEXCEEDLIMIT
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_OPERATIONLOG_WHENEXCEEDLIMIT", resourceCulture); }
        }

        public static string PI_DES_TARGET_PROGRESSBAR
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_PROGRESSBAR", resourceCulture); }
        }

        public static string PI_DES_TARGET_SCREENID
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_SCREENID", resourceCulture); }
        }

        public static string PI_DES_TARGET_SECURITY_AUTOLOGOUTSCREENID
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_SECURITY_AUTOLOGOUTSCREENID", resourceCulture); }
        }

        public static string PI_DES_TARGET_SECURITY_AUTOLOGOUTTIME
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_SECURITY_AUTOLOGOUTTIME", resourceCulture); }
        }

        public static string PI_DES_TARGET_SECURITY_ENABLE
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_SECURITY_ENABLE", resourceCulture); }
        }

        public static string PI_DES_TARGET_SECURITY_ENABLELOCKOUT
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_SECURITY_ENABLELOCKOUT", resourceCulture); }
        }

        public static string PI_DES_TARGET_SECURITY_LOCKOUTNUMBER
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_SECURITY_LOCKOUTNUMBER", resourceCulture); }
        }

        public static string PI_DES_TARGET_SECURITY_PASSWORDCOMPLEXITY
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_SECURITY_PASSWORDCOMPLEXITY", resourceCulture); }
        }

        public static string PI_DES_TARGET_SECURITY_PASSWORDEXPIRATIONTIME
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_SECURITY_PASSWORDEXPIRATIONTIME", resourceCulture); }
        }

        public static string PI_DES_TARGET_SECURITY_UNLOCKLEVEL
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_SECURITY_UNLOCKLEVEL", resourceCulture); }
        }

        public static string PI_DES_TARGET_SECURITY_UNLOCKTIME
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_SECURITY_UNLOCKTIME", resourceCulture); }
        }

        public static string PI_DES_TARGET_SECURITY_USERGROUPNAME_LEVEL
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_SECURITY_USERGROUPNAME_LEVEL", resourceCulture); }
        }

        public static string PI_DES_TARGET_SECURITYSETTING_PELTETRO
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_SECURITYSETTING_PELTETRO", resourceCulture); }
        }

        public static string PI_DES_TARGET_SECURITYSETTING_ZALLANEX
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_SECURITYSETTING_ZALLANEX", resourceCulture); }
        }

        public static string PI_DES_TARGET_STARTSCREENFILEPATH
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_STARTSCREENFILEPATH", resourceCulture); }
        }

        public static string PI_DES_TARGET_TIMEFORMAT
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_TIMEFORMAT", resourceCulture); }
        }

        public static string PI_DES_TARGET_TRANSFER_DATALOCATION
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_TRANSFER_DATALOCATION", resourceCulture); }
        }

        public static string PI_DES_TARGET_TRANSFER_ENABLESELFDOWNLOAD
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_TRANSFER_ENABLESELFDOWNLOAD", resourceCulture); }
        }

        public static string PI_DES_TARGET_TRANSFER_IPADDRESS_PELTETRO
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_TRANSFER_IPADDRESS_PELTETRO", resourceCulture); }
        }

        public static string PI_DES_TARGET_TRANSFER_IPADDRESS_ZALLANEX
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_TRANSFER_IPADDRESS_ZALLANEX", resourceCulture); }
        }

        public static string PI_DES_TARGET_TRANSFER_PATH
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_TRANSFER_PATH", resourceCulture); }
        }

        public static string PI_DES_TARGET_TRANSFER_SECURITYLEVEL
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_TRANSFER_SECURITYLEVEL", resourceCulture); }
        }

        public static string PI_DES_TARGET_TRANSFER_SELFDOWNLOADPATH
        {
            get { return ResourceManager.GetString("PI_DES_TARGET_TRANSFER_SELFDOWNLOADPATH", resourceCulture); }
        }

        public static string PI_DES_TEXTBOX_TEXT
        {
            get { return ResourceManager.GetString("PI_DES_TEXTBOX_TEXT", resourceCulture); }
        }

        public static string PI_DES_TEXTLAYOUT_LINESPACING
        {
            get { return ResourceManager.GetString("PI_DES_TEXTLAYOUT_LINESPACING", resourceCulture); }
        }

        public static string PI_DES_TEXTLAYOUT_PADDINGBOTTOM
        {
            get { return ResourceManager.GetString("PI_DES_TEXTLAYOUT_PADDINGBOTTOM", resourceCulture); }
        }

        public static string PI_DES_TEXTLAYOUT_PADDINGLEFT
        {
            get { return ResourceManager.GetString("PI_DES_TEXTLAYOUT_PADDINGLEFT", resourceCulture); }
        }

        public static string PI_DES_TEXTLAYOUT_PADDINGRIGHT
        {
            get { return ResourceManager.GetString("PI_DES_TEXTLAYOUT_PADDINGRIGHT", resourceCulture); }
        }

        public static string PI_DES_TEXTLAYOUT_PADDINGTOP
        {
            get { return ResourceManager.GetString("PI_DES_TEXTLAYOUT_PADDINGTOP", resourceCulture); }
        }

        public static string PI_DES_TEXTLAYOUT_WRAP
        {
            get { return ResourceManager.GetString("PI_DES_TEXTLAYOUT_WRAP", resourceCulture); }
        }

        public static string PI_DES_TOUCHBEEPTYPE
        {
            get { return ResourceManager.GetString("PI_DES_TOUCHBEEPTYPE", resourceCulture); }
        }

        public static string PI_DES_TRANSPARENCY
        {
            get { return ResourceManager.GetString("PI_DES_TRANSPARENCY", resourceCulture); }
        }

        public static string PI_DES_TREND_DATASCALE_CHANNELNAMEENABLED
        {
            get { return ResourceManager.GetString("PI_DES_TREND_DATASCALE_CHANNELNAMEENABLED", resourceCulture); }
        }

        public static string PI_DES_TREND_DATASCALE_DATAGRIDENABLED
        {
            get { return ResourceManager.GetString("PI_DES_TREND_DATASCALE_DATAGRIDENABLED", resourceCulture); }
        }

        public static string PI_DES_TREND_DATASCALE_DATALABELENABLED
        {
            get { return ResourceManager.GetString("PI_DES_TREND_DATASCALE_DATALABELENABLED", resourceCulture); }
        }

        public static string PI_DES_TREND_DATASCALE_DATASOURCE
        {
            get { return ResourceManager.GetString("PI_DES_TREND_DATASCALE_DATASOURCE", resourceCulture); }
        }

        public static string PI_DES_TREND_DATASCALE_POSITION
        {
            get { return ResourceManager.GetString("PI_DES_TREND_DATASCALE_POSITION", resourceCulture); }
        }

        public static string PI_DES_TREND_DATASCALE_SCALEENABLED
        {
            get { return ResourceManager.GetString("PI_DES_TREND_DATASCALE_SCALEENABLED", resourceCulture); }
        }
    }
}
