namespace Bellero.PropertyInspector.Localization {
    using System;
    
    
    // StronglyTypedResourceBuilder 클래스를 사용하여 ResGen 또는 Visual Studio와 같은 도구를 통해
    // 클래스가 자동으로 생성되었습니다.
    // 멤버를 추가하거나 제거하려면 .ResX 파일을 편집한 다음 /str 옵션을 사용하여 ResGen을
    // 다시 실행하거나 VS 프로젝트를 다시 빌드하십시오.
    public partial class LocalizedStrings {

        /// <summary>
        ///   BasicSign의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_OPCSETTINGS_SECURITYPOLICY_BASIC256SIGN {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_SECURITYPOLICY_BASIC256SIGN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   BasicSignAndEncrypt의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_OPCSETTINGS_SECURITYPOLICY_BASIC256SIGNANDENCRYPT {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_SECURITYPOLICY_BASIC256SIGNANDENCRYPT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   CertificateFilePath의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_OPCSETTINGS_SECURITYPOLICY_CIRTIFICATIONFILEPATH {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_SECURITYPOLICY_CIRTIFICATIONFILEPATH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   IssuersCertificates의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_OPCSETTINGS_SECURITYPOLICY_ISSUERSCERTIFICATES {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_SECURITYPOLICY_ISSUERSCERTIFICATES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   NumberOfCertifications의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_OPCSETTINGS_SECURITYPOLICY_NOOFCERTIFICATION {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_SECURITYPOLICY_NOOFCERTIFICATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   NumberOfCRL의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_OPCSETTINGS_SECURITYPOLICY_NOOFCRL {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_SECURITYPOLICY_NOOFCRL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   None의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_OPCSETTINGS_SECURITYPOLICY_NOSECURITY {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_SECURITYPOLICY_NOSECURITY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   TrustedCertificates의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_OPCSETTINGS_SECURITYPOLICY_TRUSTEDCERTIFICATES {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_SECURITYPOLICY_TRUSTEDCERTIFICATES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SecuritySetting의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_OPCSETTINGS_SECURITYSETTING {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_SECURITYSETTING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   TransportProtocol의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_OPCSETTINGS_TRANSPORTPROTOCOL {
            get {
                return ResourceManager.GetString("PI_OPCSETTINGS_TRANSPORTPROTOCOL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Operate on Image의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_OPERATEONIMAGE {
            get {
                return ResourceManager.GetString("PI_OPERATEONIMAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Operation Log의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_OPERATIONLOG {
            get {
                return ResourceManager.GetString("PI_OPERATIONLOG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Operation Settings의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_OPERATIONSETTINGS {
            get {
                return ResourceManager.GetString("PI_OPERATIONSETTINGS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Operator의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_OPERATOR {
            get {
                return ResourceManager.GetString("PI_OPERATOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OptionalAck의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_OPTIONALACK {
            get {
                return ResourceManager.GetString("PI_OPTIONALACK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Order의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_ORDER {
            get {
                return ResourceManager.GetString("PI_ORDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Orientation의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_ORIENTATION {
            get {
                return ResourceManager.GetString("PI_ORIENTATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OutOfRange의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_OUTOFRANGE {
            get {
                return ResourceManager.GetString("PI_OUTOFRANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OverwriteInputrange의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_OVERWRITEINPUTRANGE {
            get {
                return ResourceManager.GetString("PI_OVERWRITEINPUTRANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Padding Bottom의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PADDINGBOTTOM {
            get {
                return ResourceManager.GetString("PI_PADDINGBOTTOM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Padding Left의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PADDINGLEFT {
            get {
                return ResourceManager.GetString("PI_PADDINGLEFT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Padding Right의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PADDINGRIGHT {
            get {
                return ResourceManager.GetString("PI_PADDINGRIGHT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Padding Top의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PADDINGTOP {
            get {
                return ResourceManager.GetString("PI_PADDINGTOP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Parameter의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PARAMETER {
            get {
                return ResourceManager.GetString("PI_PARAMETER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Password의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PASSWORD {
            get {
                return ResourceManager.GetString("PI_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Password Complexity의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PASSWORD_COMPLEXITY {
            get {
                return ResourceManager.GetString("PI_PASSWORD_COMPLEXITY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Download Password의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PASSWORD_DOWNLOAD {
            get {
                return ResourceManager.GetString("PI_PASSWORD_DOWNLOAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Password Management의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PASSWORD_MANAGEMENT {
            get {
                return ResourceManager.GetString("PI_PASSWORD_MANAGEMENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Save Password의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PASSWORD_SAVE {
            get {
                return ResourceManager.GetString("PI_PASSWORD_SAVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Password Expiration Period의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PASSWORDEXPIRATION_PERIOD {
            get {
                return ResourceManager.GetString("PI_PASSWORDEXPIRATION_PERIOD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pattern의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PATTERN {
            get {
                return ResourceManager.GetString("PI_PATTERN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   PLUS/MINUS의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PLUSMINUS {
            get {
                return ResourceManager.GetString("PI_PLUSMINUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   PM의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PM {
            get {
                return ResourceManager.GetString("PI_PM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Port Number의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PORTNUMBER {
            get {
                return ResourceManager.GetString("PI_PORTNUMBER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Portrait의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_Portrait {
            get {
                return ResourceManager.GetString("PI_Portrait", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Position의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_POSITION {
            get {
                return ResourceManager.GetString("PI_POSITION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Preferences의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PREFERENCES {
            get {
                return ResourceManager.GetString("PI_PREFERENCES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Prefix의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PREFIX {
            get {
                return ResourceManager.GetString("PI_PREFIX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Presets의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PRESETS {
            get {
                return ResourceManager.GetString("PI_PRESETS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Press의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PRESS {
            get {
                return ResourceManager.GetString("PI_PRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   AT의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PRESSURE_UNIT_AT {
            get {
                return ResourceManager.GetString("PI_PRESSURE_UNIT_AT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Atm의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PRESSURE_UNIT_ATM {
            get {
                return ResourceManager.GetString("PI_PRESSURE_UNIT_ATM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Bar의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PRESSURE_UNIT_BAR {
            get {
                return ResourceManager.GetString("PI_PRESSURE_UNIT_BAR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   kPa의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PRESSURE_UNIT_KPA {
            get {
                return ResourceManager.GetString("PI_PRESSURE_UNIT_KPA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   MPa의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PRESSURE_UNIT_MPA {
            get {
                return ResourceManager.GetString("PI_PRESSURE_UNIT_MPA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pa의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PRESSURE_UNIT_PA {
            get {
                return ResourceManager.GetString("PI_PRESSURE_UNIT_PA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   PSI의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PRESSURE_UNIT_PSI {
            get {
                return ResourceManager.GetString("PI_PRESSURE_UNIT_PSI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Torr의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PRESSURE_UNIT_TORR {
            get {
                return ResourceManager.GetString("PI_PRESSURE_UNIT_TORR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   PELTETRO CONNECT의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PELTETRO_CONNECT {
            get {
                return ResourceManager.GetString("PI_PELTETRO_CONNECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Progress Bar의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PROGRESSBAR {
            get {
                return ResourceManager.GetString("PI_PROGRESSBAR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Project Password의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PROJECT_PASSWORD {
            get {
                return ResourceManager.GetString("PI_PROJECT_PASSWORD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Proportional Mode의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_PROPORTIONALMODE {
            get {
                return ResourceManager.GetString("PI_PROPORTIONALMODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Range의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RANGE {
            get {
                return ResourceManager.GetString("PI_RANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ColorCode의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RANGE_COLORCODE {
            get {
                return ResourceManager.GetString("PI_RANGE_COLORCODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Color ID의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RANGE_COLORID {
            get {
                return ResourceManager.GetString("PI_RANGE_COLORID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LANGTEXT:1033.2500의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RANGE_LANGTEXT {
            get {
                return ResourceManager.GetString("PI_RANGE_LANGTEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Read의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_READ {
            get {
                return ResourceManager.GetString("PI_READ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Encrypt Database의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RECIPE_ENCRYPTDATABASE {
            get {
                return ResourceManager.GetString("PI_RECIPE_ENCRYPTDATABASE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Date Format의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RECIPE_EXPORT_DATEFORMAT {
            get {
                return ResourceManager.GetString("PI_RECIPE_EXPORT_DATEFORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Time Format의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RECIPE_EXPORT_TIMEFORMAT {
            get {
                return ResourceManager.GetString("PI_RECIPE_EXPORT_TIMEFORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Family ID의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RECIPE_FAMILYID {
            get {
                return ResourceManager.GetString("PI_RECIPE_FAMILYID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Group ID의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RECIPE_GROUPID {
            get {
                return ResourceManager.GetString("PI_RECIPE_GROUPID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ingredient Order의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RECIPE_INGREDIENT {
            get {
                return ResourceManager.GetString("PI_RECIPE_INGREDIENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recipe Data Direction의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RECIPEDATADIRECTION {
            get {
                return ResourceManager.GetString("PI_RECIPEDATADIRECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recipe ID의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RECIPEID {
            get {
                return ResourceManager.GetString("PI_RECIPEID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Release의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RELASE {
            get {
                return ResourceManager.GetString("PI_RELASE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Remote Access의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_REMOTEACCESS {
            get {
                return ResourceManager.GetString("PI_REMOTEACCESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Retain Range의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RETAINRANGE {
            get {
                return ResourceManager.GetString("PI_RETAINRANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Retentive의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RETENTIVE {
            get {
                return ResourceManager.GetString("PI_RETENTIVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   리턴 FillColor의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RETURN_FILLCOLOR {
            get {
                return ResourceManager.GetString("PI_RETURN_FILLCOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   리턴 TextColor의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RETURN_TEXTCOLOR {
            get {
                return ResourceManager.GetString("PI_RETURN_TEXTCOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Reverse Color의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_REVERSECOLOR {
            get {
                return ResourceManager.GetString("PI_REVERSECOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Transparency의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_REVERSECOLORTRANSPARANCY {
            get {
                return ResourceManager.GetString("PI_REVERSECOLORTRANSPARANCY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Rich Text의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RICHTEXT {
            get {
                return ResourceManager.GetString("PI_RICHTEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Right의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RIGHT {
            get {
                return ResourceManager.GetString("PI_RIGHT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   루트 Path의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RootPath {
            get {
                return ResourceManager.GetString("PI_RootPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Specifies the root path of the server..의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RootPath_Description {
            get {
                return ResourceManager.GetString("PI_RootPath_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Rounddown의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_ROUNDDOWN {
            get {
                return ResourceManager.GetString("PI_ROUNDDOWN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Rounding의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_ROUNDING {
            get {
                return ResourceManager.GetString("PI_ROUNDING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Roundoff의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_ROUNDOFF {
            get {
                return ResourceManager.GetString("PI_ROUNDOFF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Roundup의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_ROUNDUP {
            get {
                return ResourceManager.GetString("PI_ROUNDUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Row의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_ROW {
            get {
                return ResourceManager.GetString("PI_ROW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Rowspan의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_ROWSPAN {
            get {
                return ResourceManager.GetString("PI_ROWSPAN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Return Date의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RTN_DATE {
            get {
                return ResourceManager.GetString("PI_RTN_DATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Return FillColor의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RTN_FILLCOLOR {
            get {
                return ResourceManager.GetString("PI_RTN_FILLCOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   리턴 TextColor의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RTN_TEXTCOLOR {
            get {
                return ResourceManager.GetString("PI_RTN_TEXTCOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RTN Time의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RTN_TIME {
            get {
                return ResourceManager.GetString("PI_RTN_TIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RTN Label의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RTNLABEL {
            get {
                return ResourceManager.GetString("PI_RTNLABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Running의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RUNNING {
            get {
                return ResourceManager.GetString("PI_RUNNING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Runtime Language Change의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RUNTIMELANGUAGECHANGE {
            get {
                return ResourceManager.GetString("PI_RUNTIMELANGUAGECHANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Runtime Series의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_RUNTIMESERIES {
            get {
                return ResourceManager.GetString("PI_RUNTIMESERIES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Save in의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SAVEIN {
            get {
                return ResourceManager.GetString("PI_SAVEIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Save in 각각 in for Backup/Memory의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SAVEIN_BACKUPMEMORY {
            get {
                return ResourceManager.GetString("PI_SAVEIN_BACKUPMEMORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   동일한 데이터가 Internal 드라이브에 저장합니다.의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SAVEIN_INTERNAL {
            get {
                return ResourceManager.GetString("PI_SAVEIN_INTERNAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   동일한 데이터가 SD Card 드라이브에 저장합니다.의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SAVEIN_SDCARD {
            get {
                return ResourceManager.GetString("PI_SAVEIN_SDCARD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   동일한 데이터가 USB Host 드라이브에 저장합니다.의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SAVEIN_USB {
            get {
                return ResourceManager.GetString("PI_SAVEIN_USB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SaveStatus의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SAVESTATUS {
            get {
                return ResourceManager.GetString("PI_SAVESTATUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Scale의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SCALE {
            get {
                return ResourceManager.GetString("PI_SCALE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Scale Position의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SCALE_POSITION {
            get {
                return ResourceManager.GetString("PI_SCALE_POSITION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Scale Attributes의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SCALEATTRIBUTES {
            get {
                return ResourceManager.GetString("PI_SCALEATTRIBUTES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Scale Label의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SCALELABEL {
            get {
                return ResourceManager.GetString("PI_SCALELABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   스캔 Rate의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SCAN_RATE {
            get {
                return ResourceManager.GetString("PI_SCAN_RATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Scan Rate (Interval)의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SCAN_RATE_INTERVAL {
            get {
                return ResourceManager.GetString("PI_SCAN_RATE_INTERVAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Screen Change의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SCREENCHANGE {
            get {
                return ResourceManager.GetString("PI_SCREENCHANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Screen Height의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SCREENHEIGHT {
            get {
                return ResourceManager.GetString("PI_SCREENHEIGHT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Screen ID의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SCREENID {
            get {
                return ResourceManager.GetString("PI_SCREENID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Screen Width의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SCREENWIDTH {
            get {
                return ResourceManager.GetString("PI_SCREENWIDTH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Script의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SCRIPT {
            get {
                return ResourceManager.GetString("PI_SCRIPT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Script Mode의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SCRIPT_MODE {
            get {
                return ResourceManager.GetString("PI_SCRIPT_MODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Scroll Direction의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SCROLLDIRECTION {
            get {
                return ResourceManager.GetString("PI_SCROLLDIRECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Scroll Percentage의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SCROLLPERCENTAGE {
            get {
                return ResourceManager.GetString("PI_SCROLLPERCENTAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SD Card의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SDCard {
            get {
                return ResourceManager.GetString("PI_SDCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Secure- connect ecostruxture의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SECURE_CONNECT_ELBEVIA {
            get {
                return ResourceManager.GetString("PI_SECURE_CONNECT_ELBEVIA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Select의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SELECT {
            get {
                return ResourceManager.GetString("PI_SELECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Select All의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SELECTALL {
            get {
                return ResourceManager.GetString("PI_SELECTALL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Selected Color의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SELECTEDCOLOR {
            get {
                return ResourceManager.GetString("PI_SELECTEDCOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   If the select type is Toggle, display shaded during Screen 1.의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SELECTEDCOLOR_DESC_PELTETRO {
            get {
                return ResourceManager.GetString("PI_SELECTEDCOLOR_DESC_PELTETRO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   If the select type is Toggle, shaded during on state.의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SELECTEDCOLOR_DESC_ZALLANEX {
            get {
                return ResourceManager.GetString("PI_SELECTEDCOLOR_DESC_ZALLANEX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Selected Index의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SELECTEDINDEX {
            get {
                return ResourceManager.GetString("PI_SELECTEDINDEX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Selected Unit의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SELECTEDUNIT {
            get {
                return ResourceManager.GetString("PI_SELECTEDUNIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Selected Value의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SELECTEDVALUE {
            get {
                return ResourceManager.GetString("PI_SELECTEDVALUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Selected Write Option의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SELECTEDWRITEOPTION {
            get {
                return ResourceManager.GetString("PI_SELECTEDWRITEOPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Selection Method의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SelectionMethod {
            get {
                return ResourceManager.GetString("PI_SelectionMethod", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Specifies Server security policy is basic256sign or none. ..의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SelectionMethod_Description {
            get {
                return ResourceManager.GetString("PI_SelectionMethod_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Selection Mode의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SELECTIONMODE {
            get {
                return ResourceManager.GetString("PI_SELECTIONMODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Severity의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SEVERITY {
            get {
                return ResourceManager.GetString("PI_SEVERITY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Fill Color 1의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SEVERITY1_FILLCOLOR {
            get {
                return ResourceManager.GetString("PI_SEVERITY1_FILLCOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text Color 1의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SEVERITY1_TEXTCOLOR {
            get {
                return ResourceManager.GetString("PI_SEVERITY1_TEXTCOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Fill Color 2의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SEVERITY2_FILLCOLOR {
            get {
                return ResourceManager.GetString("PI_SEVERITY2_FILLCOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text Color 2의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SEVERITY2_TEXTCOLOR {
            get {
                return ResourceManager.GetString("PI_SEVERITY2_TEXTCOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Fill Color 3의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SEVERITY3_FILLCOLOR {
            get {
                return ResourceManager.GetString("PI_SEVERITY3_FILLCOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text Color 3의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SEVERITY3_TEXTCOLOR {
            get {
                return ResourceManager.GetString("PI_SEVERITY3_TEXTCOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Shift의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SHIFT {
            get {
                return ResourceManager.GetString("PI_SHIFT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Shift-JIS (Japanese)의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SHIFTJIS {
            get {
                return ResourceManager.GetString("PI_SHIFTJIS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Show Axis의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SHOW_AXIS {
            get {
                return ResourceManager.GetString("PI_SHOW_AXIS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Show compared Result의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SHOW_COMPARED_RESULT {
            get {
                return ResourceManager.GetString("PI_SHOW_COMPARED_RESULT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Show compared Value의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SHOW_COMPARED_VALUE {
            get {
                return ResourceManager.GetString("PI_SHOW_COMPARED_VALUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Show Datascale의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SHOW_DATASCALE {
            get {
                return ResourceManager.GetString("PI_SHOW_DATASCALE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Min/Max Value 표시의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SHOW_MINMAX_VALUE {
            get {
                return ResourceManager.GetString("PI_SHOW_MINMAX_VALUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Toolbar 표시의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SHOW_TOOLBAR {
            get {
                return ResourceManager.GetString("PI_SHOW_TOOLBAR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Show Address Bar의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SHOWADDRESSBAR {
            get {
                return ResourceManager.GetString("PI_SHOWADDRESSBAR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Show Axis의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SHOWAXIS {
            get {
                return ResourceManager.GetString("PI_SHOWAXIS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Show Filter의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SHOWFILTER {
            get {
                return ResourceManager.GetString("PI_SHOWFILTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Show Icon의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SHOWICON {
            get {
                return ResourceManager.GetString("PI_SHOWICON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Show Label의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SHOWLABEL {
            get {
                return ResourceManager.GetString("PI_SHOWLABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Show Security Icon의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SHOWSECURITYICON {
            get {
                return ResourceManager.GetString("PI_SHOWSECURITYICON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Show Switch의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SHOWSWITCH {
            get {
                return ResourceManager.GetString("PI_SHOWSWITCH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Show Title의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SHOWTITLE {
            get {
                return ResourceManager.GetString("PI_SHOWTITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Size의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SIZE {
            get {
                return ResourceManager.GetString("PI_SIZE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Slide List Limit의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SLIDELISTLIMIT {
            get {
                return ResourceManager.GetString("PI_SLIDELISTLIMIT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Slide Number의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SLIDENUMBER {
            get {
                return ResourceManager.GetString("PI_SLIDENUMBER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Smooth의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SMOOTH {
            get {
                return ResourceManager.GetString("PI_SMOOTH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sort의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SORT {
            get {
                return ResourceManager.GetString("PI_SORT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Source의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SOURCE {
            get {
                return ResourceManager.GetString("PI_SOURCE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Space의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SPACE {
            get {
                return ResourceManager.GetString("PI_SPACE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Speed의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SPEED {
            get {
                return ResourceManager.GetString("PI_SPEED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Speed Setting의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_Speed_Setting {
            get {
                return ResourceManager.GetString("PI_Speed_Setting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   When the time is 0, the data will be updated immediately after the value is changed (0~10000ms)..의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_Speed_Setting_Desc {
            get {
                return ResourceManager.GetString("PI_Speed_Setting_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Star Shape의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_STARSHAPE {
            get {
                return ResourceManager.GetString("PI_STARSHAPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   시작 Address의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_START_ADDRESS {
            get {
                return ResourceManager.GetString("PI_START_ADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Start Element의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_STARTELEMENT {
            get {
                return ResourceManager.GetString("PI_STARTELEMENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   시작 Screen File Path의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_STARTSCREENFILEPATH {
            get {
                return ResourceManager.GetString("PI_STARTSCREENFILEPATH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   State Conditions의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_STATECONDITIONS {
            get {
                return ResourceManager.GetString("PI_STATECONDITIONS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   States의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_STATES {
            get {
                return ResourceManager.GetString("PI_STATES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Storage의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_Storage {
            get {
                return ResourceManager.GetString("PI_Storage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Specifies Server Storage., .의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_Storage_Description {
            get {
                return ResourceManager.GetString("PI_Storage_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Storage Orientation의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_StorageOrientation {
            get {
                return ResourceManager.GetString("PI_StorageOrientation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Specifies Data Storage Orientation of the node. .의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_StorageOrientation_Description {
            get {
                return ResourceManager.GetString("PI_StorageOrientation_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_STRING {
            get {
                return ResourceManager.GetString("PI_STRING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String(Encode)의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_STRINGENCODE {
            get {
                return ResourceManager.GetString("PI_STRINGENCODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String Encode의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_STRINGENCODE_VAR {
            get {
                return ResourceManager.GetString("PI_STRINGENCODE_VAR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   String Mode의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_STRINGMODE {
            get {
                return ResourceManager.GetString("PI_STRINGMODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Stripe의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_STRIPE {
            get {
                return ResourceManager.GetString("PI_STRIPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Stripe Color의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_STRIPECOLOR {
            get {
                return ResourceManager.GetString("PI_STRIPECOLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Stroke Color의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_STROKE_COLOR {
            get {
                return ResourceManager.GetString("PI_STROKE_COLOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Style의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_STYLE {
            get {
                return ResourceManager.GetString("PI_STYLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Subnet Mask의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_Subnet_Mask {
            get {
                return ResourceManager.GetString("PI_Subnet_Mask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   In order to use the E-mail forwarding function, set it in Secured Communications of Detail Setting..의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_Subnet_Mask_Desc_PELTETRO {
            get {
                return ResourceManager.GetString("PI_Subnet_Mask_Desc_PELTETRO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   In order to use the E-mail function, set it in secured communications of detailed settings..의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_Subnet_Mask_Desc_ZALLANEX {
            get {
                return ResourceManager.GetString("PI_Subnet_Mask_Desc_ZALLANEX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Suffix의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SUFFIX {
            get {
                return ResourceManager.GetString("PI_SUFFIX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Switch Border의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SwitchBorder {
            get {
                return ResourceManager.GetString("PI_SwitchBorder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Switch Border Thickness의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SwitchBorderThickness {
            get {
                return ResourceManager.GetString("PI_SwitchBorderThickness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Switches의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SWITCHES {
            get {
                return ResourceManager.GetString("PI_SWITCHES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Fill의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SwitchFill {
            get {
                return ResourceManager.GetString("PI_SwitchFill", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Font Color의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SwitchFontColor {
            get {
                return ResourceManager.GetString("PI_SwitchFontColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Font Size의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SwitchFontSize {
            get {
                return ResourceManager.GetString("PI_SwitchFontSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Symmetric의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_SYMMETRIC {
            get {
                return ResourceManager.GetString("PI_SYMMETRIC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Target Date Time Change의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_TARGETDATETIMECHANGE {
            get {
                return ResourceManager.GetString("PI_TARGETDATETIMECHANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Target Variable의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_TARGETVARIABLE {
            get {
                return ResourceManager.GetString("PI_TARGETVARIABLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_TEXT {
            get {
                return ResourceManager.GetString("PI_TEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text Based의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_TEXTBASED {
            get {
                return ResourceManager.GetString("PI_TEXTBASED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Text 모드의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_TEXTMODE {
            get {
                return ResourceManager.GetString("PI_TEXTMODE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Thickness의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_THICKNESS {
            get {
                return ResourceManager.GetString("PI_THICKNESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   시간의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_TIME {
            get {
                return ResourceManager.GetString("PI_TIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   평균 Time Acked의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_TIME_ACKED_AVG {
            get {
                return ResourceManager.GetString("PI_TIME_ACKED_AVG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   평균 Time Rtned의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_TIME_RTNED_AVG {
            get {
                return ResourceManager.GetString("PI_TIME_RTNED_AVG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   hr의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_TIME_UNIT_HR {
            get {
                return ResourceManager.GetString("PI_TIME_UNIT_HR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   min의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_TIME_UNIT_MINS {
            get {
                return ResourceManager.GetString("PI_TIME_UNIT_MINS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ms의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_TIME_UNIT_MS {
            get {
                return ResourceManager.GetString("PI_TIME_UNIT_MS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   sec의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_TIME_UNIT_SEC {
            get {
                return ResourceManager.GetString("PI_TIME_UNIT_SEC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Time Format의 지역화된 문자열을 찾습니다.
        /// </summary>
        public static string PI_TIMEFORMAT {
            get {
                return ResourceManager.GetString("PI_TIMEFORMAT", resourceCulture);
            }
        }
    }
}
