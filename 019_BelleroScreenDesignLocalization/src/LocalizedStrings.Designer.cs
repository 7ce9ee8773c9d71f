namespace Bellero.ScreenDesign.Localization {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションを指定して
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public partial class LocalizedStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LocalizedStrings() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager のインスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Bellero.ScreenDesign.Localization.LocalizedStrings", typeof(LocalizedStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   「-(-1)」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string _1STMINUS {
            get {
                return ResourceManager.GetString("1STMINUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「+(-1)」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string _1STPLUS {
            get {
                return ResourceManager.GetString("1STPLUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「-(うろこ)」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string _2NDMINUS {
            get {
                return ResourceManager.GetString("2NDMINUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「+(うろこ)」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string _2NDPLUS {
            get {
                return ResourceManager.GetString("2NDPLUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「-(まげ)」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string _3RDMINUS {
            get {
                return ResourceManager.GetString("3RDMINUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「+(まげ)」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string _3RDPLUS {
            get {
                return ResourceManager.GetString("3RDPLUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「-(たびこ)」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string _4THMINUS {
            get {
                return ResourceManager.GetString("4THMINUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「+(たびこ)」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string _4THPLUS {
            get {
                return ResourceManager.GetString("4THPLUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「-(らせん)」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string _5THMINUS {
            get {
                return ResourceManager.GetString("5THMINUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「+(らせん)」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string _5THPLUS {
            get {
                return ResourceManager.GetString("5THPLUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「-(ぴん)」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string _6THMINUS {
            get {
                return ResourceManager.GetString("6THMINUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「+(ぴん)」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string _6THPLUS {
            get {
                return ResourceManager.GetString("6THPLUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ACK」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ACK {
            get {
                return ResourceManager.GetString("ACK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Acknowledge」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ACKNOWLEDGE {
            get {
                return ResourceManager.GetString("ACKNOWLEDGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Acknowledge alarms in alarm group」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ACKNOWLEDGEALARMSINALARMGROUP {
            get {
                return ResourceManager.GetString("ACKNOWLEDGEALARMSINALARMGROUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Acknowledge alarms in alarm summary」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ACKNOWLEDGEALARMSINALARMSUMMARY {
            get {
                return ResourceManager.GetString("ACKNOWLEDGEALARMSINALARMSUMMARY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Active」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ACTIVE {
            get {
                return ResourceManager.GetString("ACTIVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Add New Block」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ADD_BLOCK {
            get {
                return ResourceManager.GetString("ADD_BLOCK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Add Comment」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ADD_COMMENT {
            get {
                return ResourceManager.GetString("ADD_COMMENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Add Favorite」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ADD_FAVORITE {
            get {
                return ResourceManager.GetString("ADD_FAVORITE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Add Branch」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ADDBRANCH {
            get {
                return ResourceManager.GetString("ADDBRANCH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Add Point」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ADDPOINT {
            get {
                return ResourceManager.GetString("ADDPOINT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Draw Continious」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ADDPOINTCONTINUOUSLY {
            get {
                return ResourceManager.GetString("ADDPOINTCONTINUOUSLY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Address」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ADDRESS {
            get {
                return ResourceManager.GetString("ADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Address display」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ADDRESSDISPLAY {
            get {
                return ResourceManager.GetString("ADDRESSDISPLAY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Add to」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ADDTO {
            get {
                return ResourceManager.GetString("ADDTO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「After first drawing」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AFTERFIRSTDRAWING {
            get {
                return ResourceManager.GetString("AFTERFIRSTDRAWING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「AGI Mixer」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AGIMIXER {
            get {
                return ResourceManager.GetString("AGIMIXER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「AirCompressor3」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AIRCOMPRESSOR3 {
            get {
                return ResourceManager.GetString("AIRCOMPRESSOR3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「AirConditioner1」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AIRCONDITIONER1 {
            get {
                return ResourceManager.GetString("AIRCONDITIONER1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Air Cylinder」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AIRCYLINDER {
            get {
                return ResourceManager.GetString("AIRCYLINDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「AirHandlingUnit5」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AIRHANDLINGUNIT5 {
            get {
                return ResourceManager.GetString("AIRHANDLINGUNIT5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Air Powered Pump」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AIRPOWEREDPUMP {
            get {
                return ResourceManager.GetString("AIRPOWEREDPUMP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Air Swept Pulverizer」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AIRSWEPTPULVERIZER {
            get {
                return ResourceManager.GetString("AIRSWEPTPULVERIZER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Air Swept Tubular Dryer」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string AIRSWEPTTUBULARDRYER {
            get {
                return ResourceManager.GetString("AIRSWEPTTUBULARDRYER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Alarm」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Alarm {
            get {
                return ResourceManager.GetString("Alarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Alarm occurrence」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ALARMOCCURRENCE {
            get {
                return ResourceManager.GetString("ALARMOCCURRENCE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Alarm status change」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ALARMSTATUSCHANGE {
            get {
                return ResourceManager.GetString("ALARMSTATUSCHANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Alarm Summary」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ALARMSUMMARY {
            get {
                return ResourceManager.GetString("ALARMSUMMARY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「All」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ALL {
            get {
                return ResourceManager.GetString("ALL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「AlwaysOnTop」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ALWAYSONTOP {
            get {
                return ResourceManager.GetString("ALWAYSONTOP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「AnalogOutputFlowSensor」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ANALOGOUTPUTFLOWSENSOR {
            get {
                return ResourceManager.GetString("ANALOGOUTPUTFLOWSENSOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「And to」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ANDTO {
            get {
                return ResourceManager.GetString("ANDTO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Append」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string APPEND {
            get {
                return ResourceManager.GetString("APPEND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Append to existing file」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string APPENDTOEXISTINGFILE {
            get {
                return ResourceManager.GetString("APPENDTOEXISTINGFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「クリップボードに他のアプリケーションによるデータが存在し、」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string APPLICATION_PASTE_ERROR {
            get {
                return ResourceManager.GetString("APPLICATION_PASTE_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「April」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string April {
            get {
                return ResourceManager.GetString("April", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Arc」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ARC {
            get {
                return ResourceManager.GetString("ARC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Arch」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ARCH {
            get {
                return ResourceManager.GetString("ARCH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「August」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string August {
            get {
                return ResourceManager.GetString("August", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Talviza」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string TALVIZA {
            get {
                return ResourceManager.GetString("TALVIZA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Back」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BACK {
            get {
                return ResourceManager.GetString("BACK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Backup」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BACKUP {
            get {
                return ResourceManager.GetString("BACKUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Baghouse Dust Collector」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BAGHOUSEDUSTCOLLECTOR {
            get {
                return ResourceManager.GetString("BAGHOUSEDUSTCOLLECTOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Bar Scale」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BARSCALE {
            get {
                return ResourceManager.GetString("BARSCALE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Boiler」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BASICBOILER2 {
            get {
                return ResourceManager.GetString("BASICBOILER2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「BasicChiller」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BASICCHILLER {
            get {
                return ResourceManager.GetString("BASICCHILLER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「BasicMixer」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BASICMIXER {
            get {
                return ResourceManager.GetString("BASICMIXER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Beep」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BEEP {
            get {
                return ResourceManager.GetString("BEEP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Beer Can」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BEERCAN {
            get {
                return ResourceManager.GetString("BEERCAN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Bezier」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BEZIER {
            get {
                return ResourceManager.GetString("BEZIER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「文字列バインド, コンテンツ,内に「{0}」という名前のコンテンツが存在します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BIND_LANG_MSG_CONTENT {
            get {
                return ResourceManager.GetString("BIND_LANG_MSG_CONTENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「文字列バインド, 画面,内に「{0}」という名前の画面が存在します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BIND_LANG_MSG_SCREEN {
            get {
                return ResourceManager.GetString("BIND_LANG_MSG_SCREEN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「一部ブロックでタグ名が見つかりません。名前を入力してください」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BINDING_ERRORS {
            get {
                return ResourceManager.GetString("BINDING_ERRORS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「BITAND_OPERATOR」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BITAND_OPERATOR {
            get {
                return ResourceManager.GetString("BITAND_OPERATOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「BITOR_OPERATOR」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BITOR_OPERATOR {
            get {
                return ResourceManager.GetString("BITOR_OPERATOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Blank」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BLANK {
            get {
                return ResourceManager.GetString("BLANK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Blank Section」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BLANK_SECTION {
            get {
                return ResourceManager.GetString("BLANK_SECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Blockly」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BLOCKLY {
            get {
                return ResourceManager.GetString("BLOCKLY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「文字列バインド, ブロックパネル, データソースが設定されているのに、パネル情報が設定されていませんでした。パネル情報を作成して保存してください。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BLOCKPANEL_MSG_NOTNULL {
            get {
                return ResourceManager.GetString("BLOCKPANEL_MSG_NOTNULL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Blocks」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BLOCKS {
            get {
                return ResourceManager.GetString("BLOCKS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「BlockTrend」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BLOCKTREND {
            get {
                return ResourceManager.GetString("BLOCKTREND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「消去」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BLOCKTREND_NA_CMB_OPERATIONTYPE_CLEAR {
            get {
                return ResourceManager.GetString("BLOCKTREND_NA_CMB_OPERATIONTYPE_CLEAR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「消去して描画」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BLOCKTREND_NA_CMB_OPERATIONTYPE_CLEARDRAW {
            get {
                return ResourceManager.GetString("BLOCKTREND_NA_CMB_OPERATIONTYPE_CLEARDRAW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「描画」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BLOCKTREND_NA_CMB_OPERATIONTYPE_DRAW {
            get {
                return ResourceManager.GetString("BLOCKTREND_NA_CMB_OPERATIONTYPE_DRAW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Blower1」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BLOWER1 {
            get {
                return ResourceManager.GetString("BLOWER1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Blowers」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BLOWERS {
            get {
                return ResourceManager.GetString("BLOWERS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Blue-Dark」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Blue_Dark {
            get {
                return ResourceManager.GetString("Blue-Dark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Blue-Light」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Blue_Light {
            get {
                return ResourceManager.GetString("Blue-Light", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Boiler2」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BOILER2 {
            get {
                return ResourceManager.GetString("BOILER2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Boiler3」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BOILER3 {
            get {
                return ResourceManager.GetString("BOILER3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Boiler4」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BOILER4 {
            get {
                return ResourceManager.GetString("BOILER4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Boiler5」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BOILER5 {
            get {
                return ResourceManager.GetString("BOILER5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Boiler7」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BOILER7 {
            get {
                return ResourceManager.GetString("BOILER7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Boilers」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BOILERS {
            get {
                return ResourceManager.GetString("BOILERS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「BOOL」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BOOL {
            get {
                return ResourceManager.GetString("BOOL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Brakemotor」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BRAKEMOTOR {
            get {
                return ResourceManager.GetString("BRAKEMOTOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Add contents」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_ADD_CONTENT_SCREEN_LABEL {
            get {
                return ResourceManager.GetString("BTN_ADD_CONTENT_SCREEN_LABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Add folder」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_ADD_FOLDER_LABEL {
            get {
                return ResourceManager.GetString("BTN_ADD_FOLDER_LABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Align」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_ALIGN_LABEL {
            get {
                return ResourceManager.GetString("BTN_ALIGN_LABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Collapse All」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_COLLAPSEALL_LABEL {
            get {
                return ResourceManager.GetString("BTN_COLLAPSEALL_LABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Change grid」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_DESIGNER_GRID {
            get {
                return ResourceManager.GetString("BTN_DESIGNER_GRID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Expand All」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_EXPANDALL_LABEL {
            get {
                return ResourceManager.GetString("BTN_EXPANDALL_LABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Find...」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_FIND_LABEL {
            get {
                return ResourceManager.GetString("BTN_FIND_LABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ズームイン/アウトして、画面全体を表示します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_FITTOSCREEN_TOOLTIP {
            get {
                return ResourceManager.GetString("BTN_FITTOSCREEN_TOOLTIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Cancel」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_FOLDERRENAME_LABEL_CANCEL {
            get {
                return ResourceManager.GetString("BTN_FOLDERRENAME_LABEL_CANCEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「OK」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_FOLDERRENAME_LABEL_OK {
            get {
                return ResourceManager.GetString("BTN_FOLDERRENAME_LABEL_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Group」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_GROUP_LABEL {
            get {
                return ResourceManager.GetString("BTN_GROUP_LABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Add」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_LABEL_ADD {
            get {
                return ResourceManager.GetString("BTN_LABEL_ADD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「&lt; Back」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_LABEL_BACK {
            get {
                return ResourceManager.GetString("BTN_LABEL_BACK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「キャンセル」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_LABEL_CANCEL {
            get {
                return ResourceManager.GetString("BTN_LABEL_CANCEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Close」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_LABEL_CLOSE {
            get {
                return ResourceManager.GetString("BTN_LABEL_CLOSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Jump」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_LABEL_JUMP {
            get {
                return ResourceManager.GetString("BTN_LABEL_JUMP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Next &gt;」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_LABEL_NEXT {
            get {
                return ResourceManager.GetString("BTN_LABEL_NEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「OK」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_LABEL_OK {
            get {
                return ResourceManager.GetString("BTN_LABEL_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Open...」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_LABEL_OPEN {
            get {
                return ResourceManager.GetString("BTN_LABEL_OPEN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Search...」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_LABEL_SEARCH {
            get {
                return ResourceManager.GetString("BTN_LABEL_SEARCH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Move Down」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_MOVE_DOWN_LABEL {
            get {
                return ResourceManager.GetString("BTN_MOVE_DOWN_LABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Move Up」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_MOVE_UP_LABEL {
            get {
                return ResourceManager.GetString("BTN_MOVE_UP_LABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Cancel」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_NEWPANEL_LABEL_CANCEL {
            get {
                return ResourceManager.GetString("BTN_NEWPANEL_LABEL_CANCEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「OK」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_NEWPANEL_LABEL_OK {
            get {
                return ResourceManager.GetString("BTN_NEWPANEL_LABEL_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Move to the bottom」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_OBJECTLIST_LABEL_BOTTOM {
            get {
                return ResourceManager.GetString("BTN_OBJECTLIST_LABEL_BOTTOM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Send backward」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_OBJECTLIST_LABEL_DOWN {
            get {
                return ResourceManager.GetString("BTN_OBJECTLIST_LABEL_DOWN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Bring to the front」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_OBJECTLIST_LABEL_TOP {
            get {
                return ResourceManager.GetString("BTN_OBJECTLIST_LABEL_TOP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「フォーワード」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_OBJECTLIST_LABEL_UP {
            get {
                return ResourceManager.GetString("BTN_OBJECTLIST_LABEL_UP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Order」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_ORDER_LABEL {
            get {
                return ResourceManager.GetString("BTN_ORDER_LABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Paste taking over the screen linking information」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_PASTE_WITH_BINDINGS_LABEL {
            get {
                return ResourceManager.GetString("BTN_PASTE_WITH_BINDINGS_LABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Replace with other object」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_REPLACE_LABEL {
            get {
                return ResourceManager.GetString("BTN_REPLACE_LABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Rotate」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_ROTATE_LABEL {
            get {
                return ResourceManager.GetString("BTN_ROTATE_LABEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Objectをアライメント・サイズ調整をします。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_TOOLTIP_ALIGN {
            get {
                return ResourceManager.GetString("BTN_TOOLTIP_ALIGN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Objectの配分を調整をします。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_TOOLTIP_DISTRIBUTE {
            get {
                return ResourceManager.GetString("BTN_TOOLTIP_DISTRIBUTE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「グリッド表示します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_TOOLTIP_GRID {
            get {
                return ResourceManager.GetString("BTN_TOOLTIP_GRID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Objectをグルーピングします。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_TOOLTIP_GROUP {
            get {
                return ResourceManager.GetString("BTN_TOOLTIP_GROUP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Objectっの順番を変更します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_TOOLTIP_ORDER {
            get {
                return ResourceManager.GetString("BTN_TOOLTIP_ORDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Objectを回転・鏡像を作成します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTN_TOOLTIP_TRANSFORM {
            get {
                return ResourceManager.GetString("BTN_TOOLTIP_TRANSFORM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「BTUTOTALIZER」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BTUTOTALIZER {
            get {
                return ResourceManager.GetString("BTUTOTALIZER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Building chiller」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BUILDINGCHILLER {
            get {
                return ResourceManager.GetString("BUILDINGCHILLER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Bulk Bag Filler」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BULKBAGFILLER {
            get {
                return ResourceManager.GetString("BULKBAGFILLER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Bulk Bag Loader」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BULKBAGLOADER {
            get {
                return ResourceManager.GetString("BULKBAGLOADER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「BYTE」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string BYTE {
            get {
                return ResourceManager.GetString("BYTE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Cancel blink」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CANCELBLINK {
            get {
                return ResourceManager.GetString("CANCELBLINK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Canvas」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CANVAS {
            get {
                return ResourceManager.GetString("CANVAS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Cast」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Cast {
            get {
                return ResourceManager.GetString("Cast", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「選択枝」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CBX_STATE_ITEM {
            get {
                return ResourceManager.GetString("CBX_STATE_ITEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「　OFF　」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CBX_STATE_ITEM_OFF {
            get {
                return ResourceManager.GetString("CBX_STATE_ITEM_OFF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「　ON　」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CBX_STATE_ITEM_ON {
            get {
                return ResourceManager.GetString("CBX_STATE_ITEM_ON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「CentrifugalIntegralPumpShaft」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CENTRIFUGALINTEGRALPUMPSHAFT {
            get {
                return ResourceManager.GetString("CENTRIFUGALINTEGRALPUMPSHAFT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「CentrifugalPump1」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CENTRIFUGALPUMP1 {
            get {
                return ResourceManager.GetString("CENTRIFUGALPUMP1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「CentrifugalPump2」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CENTRIFUGALPUMP2 {
            get {
                return ResourceManager.GetString("CENTRIFUGALPUMP2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「CentrifugalPump3」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CENTRIFUGALPUMP3 {
            get {
                return ResourceManager.GetString("CENTRIFUGALPUMP3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「CentrifugalPump7」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CENTRIFUGALPUMP7 {
            get {
                return ResourceManager.GetString("CENTRIFUGALPUMP7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「CentrifugalSquareInlineFan」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CENTRIFUGALSQUAREINLINEFAN {
            get {
                return ResourceManager.GetString("CENTRIFUGALSQUAREINLINEFAN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「CentrifugalTypeSifter」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CENTRIFUGALTYPESIFTER {
            get {
                return ResourceManager.GetString("CENTRIFUGALTYPESIFTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Change block property value」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CHANGE_BLOCK_PROPERTY_VALUE {
            get {
                return ResourceManager.GetString("CHANGE_BLOCK_PROPERTY_VALUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Change array」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CHANGEARRAY {
            get {
                return ResourceManager.GetString("CHANGEARRAY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Change bool value」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CHANGEBOOLVALUE {
            get {
                return ResourceManager.GetString("CHANGEBOOLVALUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Change content」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CHANGECONTENT {
            get {
                return ResourceManager.GetString("CHANGECONTENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Change language」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CHANGELANGUAGE {
            get {
                return ResourceManager.GetString("CHANGELANGUAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Change picture display」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CHANGEPICTUREDISPLAY {
            get {
                return ResourceManager.GetString("CHANGEPICTUREDISPLAY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Change screen」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CHANGESCREEN {
            get {
                return ResourceManager.GetString("CHANGESCREEN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Change slide content display」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CHANGESLIDECONTENTDISPLAY {
            get {
                return ResourceManager.GetString("CHANGESLIDECONTENTDISPLAY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Change string value」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CHANGESTRINGVALUE {
            get {
                return ResourceManager.GetString("CHANGESTRINGVALUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Change trend graph」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CHANGETRENDGRAPH {
            get {
                return ResourceManager.GetString("CHANGETRENDGRAPH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Change value」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CHANGEVALUE {
            get {
                return ResourceManager.GetString("CHANGEVALUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「CheckBox」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CHECKBOX {
            get {
                return ResourceManager.GetString("CHECKBOX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ChemicalPump1」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CHEMICALPUMP1 {
            get {
                return ResourceManager.GetString("CHEMICALPUMP1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「ChillerHeater」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CHILLERHEATER {
            get {
                return ResourceManager.GetString("CHILLERHEATER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Circle Scale」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CIRCLESCALE {
            get {
                return ResourceManager.GetString("CIRCLESCALE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Clarifier」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CLARIFIER {
            get {
                return ResourceManager.GetString("CLARIFIER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Clear」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CLEAR {
            get {
                return ResourceManager.GetString("CLEAR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Clear and draw」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CLEARANDDRAW {
            get {
                return ResourceManager.GetString("CLEARANDDRAW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Clear operation log」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CLEAROPERATIONLOG {
            get {
                return ResourceManager.GetString("CLEAROPERATIONLOG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Click」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Click {
            get {
                return ResourceManager.GetString("Click", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「Cliparts」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CLIPARTS {
            get {
                return ResourceManager.GetString("CLIPARTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「オブジェクトの複製を取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDO_STACK_DUPLICATE_OBJECTS {
            get {
                return ResourceManager.GetString("CMB_UNDO_STACK_DUPLICATE_OBJECTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「フォルダの作成を取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_ADDFOLDER {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_ADDFOLDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「パネルの作成を取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_ADDPANEL {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_ADDPANEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「オブジェクトの位置変更（下端揃え）を取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_ALIGN_BOTTOM {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_ALIGN_BOTTOM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「オブジェクトの位置変更（中央揃え）を取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_ALIGN_CENTER {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_ALIGN_CENTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「オブジェクトの位置変更（左揃え）を取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_ALIGN_LEFT {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_ALIGN_LEFT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「オブジェクトの位置変更（上下中央揃え）を取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_ALIGN_MIDDLE {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_ALIGN_MIDDLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「オブジェクトの位置変更（右揃え）を取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_ALIGN_RIGHT {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_ALIGN_RIGHT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「オブジェクトの位置変更（上端揃え）を取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_ALIGN_TOP {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_ALIGN_TOP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「前面の移動を取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_BRINGTOFRONT {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_BRINGTOFRONT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「コンテンツの切取りを取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_CUTCONTENTS {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_CUTCONTENTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「フォルダの切取りを取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_CUTFOLDERS {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_CUTFOLDERS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「オブジェクトの切取りを取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_CUTOBJECTS {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_CUTOBJECTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「パネルの切取りを取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_CUTPANELS {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_CUTPANELS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「コンテンツの削除を取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_DELETECONTENTS {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_DELETECONTENTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「フォルダ削除を取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_DELETEFOLDER {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_DELETEFOLDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「複数フォルダ削除を取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_DELETEFOLDERS {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_DELETEFOLDERS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「オブジェクトの削除を取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_DELETEOBJECTS {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_DELETEOBJECTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「パネルの削除を取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_DELETEPANEL {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_DELETEPANEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「複数パネルの削除を取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_DELETEPANELS {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_DELETEPANELS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「オブジェクトのグループ化を取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_GROUPOBJECTS {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_GROUPOBJECTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「オブジェクトのマスクを取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_MASKOBJECT {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_MASKOBJECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「オブジェクトの移動を取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_MOVE_OBJECT {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_MOVE_OBJECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「複数オブジェクトの移動を取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_MOVE_OBJECTS {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_MOVE_OBJECTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「オブジェクトの点リサイズを取り消します」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_MOVE_POINT_OBJECT {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_MOVE_POINT_OBJECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「後面の移動を取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_MOVEBACKWARD {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_MOVEBACKWARD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「一つ前の移動を取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_MOVEFORWARD {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_MOVEFORWARD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「コンテンツの上書きを取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_OVERWRITECONTENTS {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_OVERWRITECONTENTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「フォルダの上書きを取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_OVERWRITEFOLDER {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_OVERWRITEFOLDER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「複数フォルダの上書きを取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_OVERWRITEFOLDERS {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_OVERWRITEFOLDERS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「パネルの上書きを取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_OVERWRITEPANEL {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_OVERWRITEPANEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「複数パネルの上書きを取り消します。」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CMB_UNDOSTACK_OVERWRITEPANELS {
            get {
                return ResourceManager.GetString("CMB_UNDOSTACK_OVERWRITEPANELS", resourceCulture);
            }
        }
    }
}
