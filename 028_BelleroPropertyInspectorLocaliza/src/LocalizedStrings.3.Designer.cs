namespace Bellero.PropertyInspector.Localization {
    public partial class LocalizedStrings {
        
        public static string IDS_EQ_MB_FC_WRITEFUNCTIONCODE06 {
            get {
                return ResourceManager.GetString("IDS_EQ_MB_FC_WRITEFUNCTIONCODE06", resourceCulture);
            }
        }
        
        public static string IDS_EQ_MB_FC_WRITEFUNCTIONCODE0F {
            get {
                return ResourceManager.GetString("IDS_EQ_MB_FC_WRITEFUNCTIONCODE0F", resourceCulture);
            }
        }
        
        public static string IDS_EQ_MB_FC_WRITEFUNCTIONCODE10 {
            get {
                return ResourceManager.GetString("IDS_EQ_MB_FC_WRITEFUNCTIONCODE10", resourceCulture);
            }
        }
        
        public static string IDS_EQ_MODEL_0 {
            get {
                return ResourceManager.GetString("IDS_EQ_MODEL_0", resourceCulture);
            }
        }
        
        public static string IDS_EQ_MULTILAYER_1 {
            get {
                return ResourceManager.GetString("IDS_EQ_MULTILAYER_1", resourceCulture);
            }
        }
        
        public static string IDS_EQ_MULTILAYER_2 {
            get {
                return ResourceManager.GetString("IDS_EQ_MULTILAYER_2", resourceCulture);
            }
        }
        
        public static string IDS_EQ_MULTILAYER_3 {
            get {
                return ResourceManager.GetString("IDS_EQ_MULTILAYER_3", resourceCulture);
            }
        }
        
        public static string IDS_EQ_MULTILAYER_4 {
            get {
                return ResourceManager.GetString("IDS_EQ_MULTILAYER_4", resourceCulture);
            }
        }
        
        public static string IDS_EQ_PRODUCT_AZBILIO {
            get {
                return ResourceManager.GetString("IDS_EQ_PRODUCT_AZBILIO", resourceCulture);
            }
        }
        
        public static string IDS_EQ_PRODUCT_INVERTER {
            get {
                return ResourceManager.GetString("IDS_EQ_PRODUCT_INVERTER", resourceCulture);
            }
        }
        
        public static string IDS_EQ_PRODUCT_MOTORSTEPPING {
            get {
                return ResourceManager.GetString("IDS_EQ_PRODUCT_MOTORSTEPPING", resourceCulture);
            }
        }
        
        public static string IDS_EQ_PRODUCT_MP2000 {
            get {
                return ResourceManager.GetString("IDS_EQ_PRODUCT_MP2000", resourceCulture);
            }
        }
        
        public static string IDS_EQ_PRODUCT_MP3000 {
            get {
                return ResourceManager.GetString("IDS_EQ_PRODUCT_MP3000", resourceCulture);
            }
        }
        
        public static string IDS_EQ_PRODUCT_REMOTEIO {
            get {
                return ResourceManager.GetString("IDS_EQ_PRODUCT_REMOTEIO", resourceCulture);
            }
        }
        
        public static string IDS_EQ_PRODUCT_SERVO {
            get {
                return ResourceManager.GetString("IDS_EQ_PRODUCT_SERVO", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SCANOFFCONTROL {
            get {
                return ResourceManager.GetString("IDS_EQ_SCANOFFCONTROL", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SERIES_9030 {
            get {
                return ResourceManager.GetString("IDS_EQ_SERIES_9030", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SERIES_9070 {
            get {
                return ResourceManager.GetString("IDS_EQ_SERIES_9070", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SERIES_AZMULTIAXIS {
            get {
                return ResourceManager.GetString("IDS_EQ_SERIES_AZMULTIAXIS", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SERIES_IQF {
            get {
                return ResourceManager.GetString("IDS_EQ_SERIES_IQF", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SERIES_IQF_CPU0 {
            get {
                return ResourceManager.GetString("IDS_EQ_SERIES_IQF_CPU0", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SERIES_IQR {
            get {
                return ResourceManager.GetString("IDS_EQ_SERIES_IQR", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SERIES_IQR_CPU0 {
            get {
                return ResourceManager.GetString("IDS_EQ_SERIES_IQR_CPU0", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SERIES_KVNANO {
            get {
                return ResourceManager.GetString("IDS_EQ_SERIES_KVNANO", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SERIES_LINMII {
            get {
                return ResourceManager.GetString("IDS_EQ_SERIES_LINMII", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SERIES_LINMIII {
            get {
                return ResourceManager.GetString("IDS_EQ_SERIES_LINMIII", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SERIES_PAC {
            get {
                return ResourceManager.GetString("IDS_EQ_SERIES_PAC", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SERIES_Q_QNA {
            get {
                return ResourceManager.GetString("IDS_EQ_SERIES_Q_QNA", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SERIES_QQNA {
            get {
                return ResourceManager.GetString("IDS_EQ_SERIES_QQNA", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SERIES_QQnA_CPU0 {
            get {
                return ResourceManager.GetString("IDS_EQ_SERIES_QQnA_CPU0", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SERIES_ROTMII {
            get {
                return ResourceManager.GetString("IDS_EQ_SERIES_ROTMII", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SERIES_ROTMIII {
            get {
                return ResourceManager.GetString("IDS_EQ_SERIES_ROTMIII", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SERIES_SERVO7CMIII {
            get {
                return ResourceManager.GetString("IDS_EQ_SERIES_SERVO7CMIII", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SERIES_SERVO7SMII {
            get {
                return ResourceManager.GetString("IDS_EQ_SERIES_SERVO7SMII", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SERIES_SERVO7SMIII {
            get {
                return ResourceManager.GetString("IDS_EQ_SERIES_SERVO7SMIII", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SERIES_SERVO7WMIII {
            get {
                return ResourceManager.GetString("IDS_EQ_SERIES_SERVO7WMIII", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SERIES_WEB {
            get {
                return ResourceManager.GetString("IDS_EQ_SERIES_WEB", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SERVO {
            get {
                return ResourceManager.GetString("IDS_EQ_SERVO", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SLOT_16 {
            get {
                return ResourceManager.GetString("IDS_EQ_SLOT_16", resourceCulture);
            }
        }
        
        public static string IDS_EQ_SLOT_8 {
            get {
                return ResourceManager.GetString("IDS_EQ_SLOT_8", resourceCulture);
            }
        }
        
        public static string IDS_EQ_TWINCAT2 {
            get {
                return ResourceManager.GetString("IDS_EQ_TWINCAT2", resourceCulture);
            }
        }
        
        public static string IDS_EQ_TWINCAT3 {
            get {
                return ResourceManager.GetString("IDS_EQ_TWINCAT3", resourceCulture);
            }
        }
        
        public static string IDS_EQ_WRITECOMMAND_DISABLE {
            get {
                return ResourceManager.GetString("IDS_EQ_WRITECOMMAND_DISABLE", resourceCulture);
            }
        }
        
        public static string IDS_EQ_WRITECOMMAND_ENABLE {
            get {
                return ResourceManager.GetString("IDS_EQ_WRITECOMMAND_ENABLE", resourceCulture);
            }
        }
        
        public static string IDS_EQG_CONNECT_MODE_IP {
            get {
                return ResourceManager.GetString("IDS_EQG_CONNECT_MODE_IP", resourceCulture);
            }
        }
        
        public static string IDS_EQG_CONNECT_MODE_IPADDRESS {
            get {
                return ResourceManager.GetString("IDS_EQG_CONNECT_MODE_IPADDRESS", resourceCulture);
            }
        }
        
        public static string IDS_EQG_CONNECT_MODE_NAME {
            get {
                return ResourceManager.GetString("IDS_EQG_CONNECT_MODE_NAME", resourceCulture);
            }
        }
        
        public static string IDS_EQG_CONNECT_MODE_NODENAME {
            get {
                return ResourceManager.GetString("IDS_EQG_CONNECT_MODE_NODENAME", resourceCulture);
            }
        }
        
        public static string IDS_EQG_MOTOROLLA_NO {
            get {
                return ResourceManager.GetString("IDS_EQG_MOTOROLLA_NO", resourceCulture);
            }
        }
        
        public static string IDS_EQG_MOTOROLLA_YES {
            get {
                return ResourceManager.GetString("IDS_EQG_MOTOROLLA_YES", resourceCulture);
            }
        }
        
        public static string IDS_EQG_PROTOCOL_L2 {
            get {
                return ResourceManager.GetString("IDS_EQG_PROTOCOL_L2", resourceCulture);
            }
        }
        
        public static string IDS_EQG_PROTOCOL_L2ROUTE {
            get {
                return ResourceManager.GetString("IDS_EQG_PROTOCOL_L2ROUTE", resourceCulture);
            }
        }
        
        public static string IDS_EQG_PROTOCOL_L4 {
            get {
                return ResourceManager.GetString("IDS_EQG_PROTOCOL_L4", resourceCulture);
            }
        }
        
        public static string IDS_EQG_SECURITY_MODE_NONE {
            get {
                return ResourceManager.GetString("IDS_EQG_SECURITY_MODE_NONE", resourceCulture);
            }
        }
        
        public static string IDS_EQG_SECURITY_MODE_SIGN {
            get {
                return ResourceManager.GetString("IDS_EQG_SECURITY_MODE_SIGN", resourceCulture);
            }
        }
        
        public static string IDS_EQG_SECURITY_MODE_SIGNENCRYPT {
            get {
                return ResourceManager.GetString("IDS_EQG_SECURITY_MODE_SIGNENCRYPT", resourceCulture);
            }
        }
        
        public static string IDS_EQG_SECURITY_POLICY_NONE {
            get {
                return ResourceManager.GetString("IDS_EQG_SECURITY_POLICY_NONE", resourceCulture);
            }
        }
        
        public static string IDS_EQG_SERVER_DATAFORMAT_BINARY {
            get {
                return ResourceManager.GetString("IDS_EQG_SERVER_DATAFORMAT_BINARY", resourceCulture);
            }
        }
        
        public static string IDS_EQG_SERVER_DATAFORMAT_XML {
            get {
                return ResourceManager.GetString("IDS_EQG_SERVER_DATAFORMAT_XML", resourceCulture);
            }
        }
        
        public static string IDS_SIO_232C {
            get {
                return ResourceManager.GetString("IDS_SIO_232C", resourceCulture);
            }
        }
        
        public static string IDS_SIO_485_2 {
            get {
                return ResourceManager.GetString("IDS_SIO_485_2", resourceCulture);
            }
        }
        
        public static string IDS_SIO_485_4 {
            get {
                return ResourceManager.GetString("IDS_SIO_485_4", resourceCulture);
            }
        }
        
        public static string Ignore {
            get {
                return ResourceManager.GetString("Ignore", resourceCulture);
            }
        }
        
        public static string IMAGEPATH {
            get {
                return ResourceManager.GetString("IMAGEPATH", resourceCulture);
            }
        }
        
        public static string IME_KEY_LABEL {
            get {
                return ResourceManager.GetString("IME_KEY_LABEL", resourceCulture);
            }
        }
        
        public static string InitialNavigation {
            get {
                return ResourceManager.GetString("InitialNavigation", resourceCulture);
            }
        }
        
        public static string INNER_DIAMETER {
            get {
                return ResourceManager.GetString("INNER_DIAMETER", resourceCulture);
            }
        }
        
        public static string INNERRADIUS {
            get {
                return ResourceManager.GetString("INNERRADIUS", resourceCulture);
            }
        }
        
        public static string INTERLOCK {
            get {
                return ResourceManager.GetString("INTERLOCK", resourceCulture);
            }
        }
        
        public static string INTERLOCKSTATE {
            get {
                return ResourceManager.GetString("INTERLOCKSTATE", resourceCulture);
            }
        }
        
        public static string Internal {
            get {
                return ResourceManager.GetString("Internal", resourceCulture);
            }
        }
        
        public static string KEYPAD_LAYOUT {
            get {
                return ResourceManager.GetString("KEYPAD_LAYOUT", resourceCulture);
            }
        }
        
        public static string LABEL_EXCLUDED_ITEMS {
            get {
                return ResourceManager.GetString("LABEL_EXCLUDED_ITEMS", resourceCulture);
            }
        }
        
        public static string LABEL_SELECTED_ITEMS {
            get {
                return ResourceManager.GetString("LABEL_SELECTED_ITEMS", resourceCulture);
            }
        }
        
        public static string LABEL_USER_FREETEXT {
            get {
                return ResourceManager.GetString("LABEL_USER_FREETEXT", resourceCulture);
            }
        }
        
        public static string LANGUAGETABLE_ID {
            get {
                return ResourceManager.GetString("LANGUAGETABLE_ID", resourceCulture);
            }
        }
        
        public static string LANGUAGETABLE_TEXT {
            get {
                return ResourceManager.GetString("LANGUAGETABLE_TEXT", resourceCulture);
            }
        }
        
        public static string LANGUAGETABLEID_SELECTOR_TITLE {
            get {
                return ResourceManager.GetString("LANGUAGETABLEID_SELECTOR_TITLE", resourceCulture);
            }
        }
        
        public static string LANGUAGETABLELOCALID_SELECTOR_TITLE {
            get {
                return ResourceManager.GetString("LANGUAGETABLELOCALID_SELECTOR_TITLE", resourceCulture);
            }
        }
        
        public static string LANGUAGETABLETEXT_SELECTOR_TITLE {
            get {
                return ResourceManager.GetString("LANGUAGETABLETEXT_SELECTOR_TITLE", resourceCulture);
            }
        }
        
        public static string LanguageText {
            get {
                return ResourceManager.GetString("LanguageText", resourceCulture);
            }
        }
        
        public static string LARGE_CONE_BOTTOM_POLYETHYLENE_TANK {
            get {
                return ResourceManager.GetString("LARGE_CONE_BOTTOM_POLYETHYLENE_TANK", resourceCulture);
            }
        }
        
        public static string LARGE_VOLUME_CHEMICAL_AND_SUBMERSIBLE_PUMP {
            get {
                return ResourceManager.GetString("LARGE_VOLUME_CHEMICAL_AND_SUBMERSIBLE_PUMP", resourceCulture);
            }
        }
        
        public static string LBL_BINDING_LABEL_CONVERTER {
            get {
                return ResourceManager.GetString("LBL_BINDING_LABEL_CONVERTER", resourceCulture);
            }
        }
        
        public static string LBL_BINDING_LABEL_CONVERTER1 {
            get {
                return ResourceManager.GetString("LBL_BINDING_LABEL_CONVERTER1", resourceCulture);
            }
        }
        
        public static string LBL_BINDING_LABEL_DIRECTION {
            get {
                return ResourceManager.GetString("LBL_BINDING_LABEL_DIRECTION", resourceCulture);
            }
        }
        
        public static string LBL_BINDING_LABEL_DIRECTION1 {
            get {
                return ResourceManager.GetString("LBL_BINDING_LABEL_DIRECTION1", resourceCulture);
            }
        }
        
        public static string LBL_TARGT_CHANGE {
            get {
                return ResourceManager.GetString("LBL_TARGT_CHANGE", resourceCulture);
            }
        }
        
        public static string LBL_TARGT_CHANGE1 {
            get {
                return ResourceManager.GetString("LBL_TARGT_CHANGE1", resourceCulture);
            }
        }
        
        public static string Left {
            get {
                return ResourceManager.GetString("Left", resourceCulture);
            }
        }
        
        public static string LeftTop {
            get {
                return ResourceManager.GetString("LeftTop", resourceCulture);
            }
        }
        
        public static string Level {
            get {
                return ResourceManager.GetString("Level", resourceCulture);
            }
        }
        
        public static string Line {
            get {
                return ResourceManager.GetString("Line", resourceCulture);
            }
        }
        
        public static string LinearGradient {
            get {
                return ResourceManager.GetString("LinearGradient", resourceCulture);
            }
        }
        
        public static string LittleEndian {
            get {
                return ResourceManager.GetString("LittleEndian", resourceCulture);
            }
        }
        
        public static string LOCALVARIABLE_SELECTOR_TITLE {
            get {
                return ResourceManager.GetString("LOCALVARIABLE_SELECTOR_TITLE", resourceCulture);
            }
        }
        
        public static string LOCATION {
            get {
                return ResourceManager.GetString("LOCATION", resourceCulture);
            }
        }
        
        public static string Log {
            get {
                return ResourceManager.GetString("Log", resourceCulture);
            }
        }
        
        public static string Low {
            get {
                return ResourceManager.GetString("Low", resourceCulture);
            }
        }
        
        public static string LowBit {
            get {
                return ResourceManager.GetString("LowBit", resourceCulture);
            }
        }
        
        public static string MARGIN {
            get {
                return ResourceManager.GetString("MARGIN", resourceCulture);
            }
        }
        
        public static string MAXIMUM_VALUE_LABEL {
            get {
                return ResourceManager.GetString("MAXIMUM_VALUE_LABEL", resourceCulture);
            }
        }
        
        public static string METERING_PUMP_1 {
            get {
                return ResourceManager.GetString("METERING_PUMP_1", resourceCulture);
            }
        }
        
        public static string MH_AGI_MIXER {
            get {
                return ResourceManager.GetString("MH_AGI_MIXER", resourceCulture);
            }
        }
        
        public static string MH_AIR_SWEPT_PULVERIZER {
            get {
                return ResourceManager.GetString("MH_AIR_SWEPT_PULVERIZER", resourceCulture);
            }
        }
        
        public static string MH_AIRSWEPT_TUBULAR_DRYER {
            get {
                return ResourceManager.GetString("MH_AIRSWEPT_TUBULAR_DRYER", resourceCulture);
            }
        }
        
        public static string MH_BAGHOUSE_DUST_COLLECTOR {
            get {
                return ResourceManager.GetString("MH_BAGHOUSE_DUST_COLLECTOR", resourceCulture);
            }
        }
        
        public static string MH_BULK_BAG_FILLER {
            get {
                return ResourceManager.GetString("MH_BULK_BAG_FILLER", resourceCulture);
            }
        }
        
        public static string MH_BULK_BAG_LOADER {
            get {
                return ResourceManager.GetString("MH_BULK_BAG_LOADER", resourceCulture);
            }
        }
        
        public static string MH_CENTRIFUGAL_TYPE_SIFTER {
            get {
                return ResourceManager.GetString("MH_CENTRIFUGAL_TYPE_SIFTER", resourceCulture);
            }
        }
        
        public static string MH_CLARIFIER {
            get {
                return ResourceManager.GetString("MH_CLARIFIER", resourceCulture);
            }
        }
        
        public static string MH_COLLOID_MIXER {
            get {
                return ResourceManager.GetString("MH_COLLOID_MIXER", resourceCulture);
            }
        }
        
        public static string MH_COMPACT_SPRAY_DRYER {
            get {
                return ResourceManager.GetString("MH_COMPACT_SPRAY_DRYER", resourceCulture);
            }
        }
        
        public static string MH_CONE_CRUSHER {
            get {
                return ResourceManager.GetString("MH_CONE_CRUSHER", resourceCulture);
            }
        }
        
        public static string MH_CYCLONE_1 {
            get {
                return ResourceManager.GetString("MH_CYCLONE_1", resourceCulture);
            }
        }
        
        public static string MH_DISC_PULVERIZER_1 {
            get {
                return ResourceManager.GetString("MH_DISC_PULVERIZER_1", resourceCulture);
            }
        }
        
        public static string MH_DRYER_COOLER {
            get {
                return ResourceManager.GetString("MH_DRYER_COOLER", resourceCulture);
            }
        }
        
        public static string MH_DUST_COLLECTOR_2 {
            get {
                return ResourceManager.GetString("MH_DUST_COLLECTOR_2", resourceCulture);
            }
        }
        
        public static string MH_DUST_COLLECTOR_3 {
            get {
                return ResourceManager.GetString("MH_DUST_COLLECTOR_3", resourceCulture);
            }
        }
        
        public static string MH_DUST_RECLAIM {
            get {
                return ResourceManager.GetString("MH_DUST_RECLAIM", resourceCulture);
            }
        }
        
        public static string MH_GRINDER {
            get {
                return ResourceManager.GetString("MH_GRINDER", resourceCulture);
            }
        }
        
        public static string MH_GRINDING_MILL {
            get {
                return ResourceManager.GetString("MH_GRINDING_MILL", resourceCulture);
            }
        }
        
        public static string MH_HAMMERMILL_1 {
            get {
                return ResourceManager.GetString("MH_HAMMERMILL_1", resourceCulture);
            }
        }
        
        public static string MH_HIGH_VACUUM_CONVEYOR {
            get {
                return ResourceManager.GetString("MH_HIGH_VACUUM_CONVEYOR", resourceCulture);
            }
        }
        
        public static string MH_HOMOMIXER {
            get {
                return ResourceManager.GetString("MH_HOMOMIXER", resourceCulture);
            }
        }
        
        public static string MH_HOPPER_1 {
            get {
                return ResourceManager.GetString("MH_HOPPER_1", resourceCulture);
            }
        }
        
        public static string MH_JAW_CRUSHER_1 {
            get {
                return ResourceManager.GetString("MH_JAW_CRUSHER_1", resourceCulture);
            }
        }
        
        public static string MH_LOSS_IN_WEIGHT_FEEDER {
            get {
                return ResourceManager.GetString("MH_LOSS_IN_WEIGHT_FEEDER", resourceCulture);
            }
        }
        
        public static string MH_PARTICLES {
            get {
                return ResourceManager.GetString("MH_PARTICLES", resourceCulture);
            }
        }
        
        public static string MH_PIPELINE_MIXER {
            get {
                return ResourceManager.GetString("MH_PIPELINE_MIXER", resourceCulture);
            }
        }
        
        public static string MH_PLANT_VACUUM_SYSTEM {
            get {
                return ResourceManager.GetString("MH_PLANT_VACUUM_SYSTEM", resourceCulture);
            }
        }
        
        public static string MH_ROTARY_AIRLOCK_FEEDER_1 {
            get {
                return ResourceManager.GetString("MH_ROTARY_AIRLOCK_FEEDER_1", resourceCulture);
            }
        }
        
        public static string MH_ROTARY_CUTTER {
            get {
                return ResourceManager.GetString("MH_ROTARY_CUTTER", resourceCulture);
            }
        }
        
        public static string MH_SHREDDER_1 {
            get {
                return ResourceManager.GetString("MH_SHREDDER_1", resourceCulture);
            }
        }
        
        public static string MH_SILO_3 {
            get {
                return ResourceManager.GetString("MH_SILO_3", resourceCulture);
            }
        }
        
        public static string MH_SPIRAL_CONVEYOR_WITH_HOPPER {
            get {
                return ResourceManager.GetString("MH_SPIRAL_CONVEYOR_WITH_HOPPER", resourceCulture);
            }
        }
        
        public static string MH_STAINLESS_STEEL_HEAVY_DUTY_MIXER {
            get {
                return ResourceManager.GetString("MH_STAINLESS_STEEL_HEAVY_DUTY_MIXER", resourceCulture);
            }
        }
        
        public static string MH_TRUCK_LOADER {
            get {
                return ResourceManager.GetString("MH_TRUCK_LOADER", resourceCulture);
            }
        }
        
        public static string MH_VACUUM_BOOST {
            get {
                return ResourceManager.GetString("MH_VACUUM_BOOST", resourceCulture);
            }
        }
        
        public static string MH_VIBRATING_BIN_DISCHARGER_WITH_DUAL_OUTLETS {
            get {
                return ResourceManager.GetString("MH_VIBRATING_BIN_DISCHARGER_WITH_DUAL_OUTLETS", resourceCulture);
            }
        }
        
        public static string MH_VOLUMATIC_FEEDER_MACHINE {
            get {
                return ResourceManager.GetString("MH_VOLUMATIC_FEEDER_MACHINE", resourceCulture);
            }
        }
        
        public static string Middle {
            get {
                return ResourceManager.GetString("Middle", resourceCulture);
            }
        }
        
        public static string Middle_Low {
            get {
                return ResourceManager.GetString("Middle-Low", resourceCulture);
            }
        }
        
        public static string MIDDLEBOTHSIDE {
            get {
                return ResourceManager.GetString("MIDDLEBOTHSIDE", resourceCulture);
            }
        }
        
        public static string MIDDLEONESIDE {
            get {
                return ResourceManager.GetString("MIDDLEONESIDE", resourceCulture);
            }
        }
        
        public static string MilliSec {
            get {
                return ResourceManager.GetString("MilliSec", resourceCulture);
            }
        }
        
        public static string Min {
            get {
                return ResourceManager.GetString("Min", resourceCulture);
            }
        }
        
        public static string MINIMUM_VALUE_LABEL {
            get {
                return ResourceManager.GetString("MINIMUM_VALUE_LABEL", resourceCulture);
            }
        }
        
        public static string MIX_TANK {
            get {
                return ResourceManager.GetString("MIX_TANK", resourceCulture);
            }
        }
        
        public static string MO_BRAKE_MOTOR {
            get {
                return ResourceManager.GetString("MO_BRAKE_MOTOR", resourceCulture);
            }
        }
        
        public static string MO_EXPLOSION_PROOF_MOTOR {
            get {
                return ResourceManager.GetString("MO_EXPLOSION_PROOF_MOTOR", resourceCulture);
            }
        }
        
        public static string MO_INVERTER_DRIVE {
            get {
                return ResourceManager.GetString("MO_INVERTER_DRIVE", resourceCulture);
            }
        }
        
        public static string MO_MOTOR_10 {
            get {
                return ResourceManager.GetString("MO_MOTOR_10", resourceCulture);
            }
        }
        
        public static string MO_MOTOR_15 {
            get {
                return ResourceManager.GetString("MO_MOTOR_15", resourceCulture);
            }
        }
        
        public static string MO_MOTOR_17 {
            get {
                return ResourceManager.GetString("MO_MOTOR_17", resourceCulture);
            }
        }
        
        public static string MO_MOTOR_2 {
            get {
                return ResourceManager.GetString("MO_MOTOR_2", resourceCulture);
            }
        }
        
        public static string MO_MOTOR_4 {
            get {
                return ResourceManager.GetString("MO_MOTOR_4", resourceCulture);
            }
        }
        
        public static string MO_MOTOR_5 {
            get {
                return ResourceManager.GetString("MO_MOTOR_5", resourceCulture);
            }
        }
        
        public static string MO_MOTOR_6 {
            get {
                return ResourceManager.GetString("MO_MOTOR_6", resourceCulture);
            }
        }
        
        public static string MO_MOTOR_8 {
            get {
                return ResourceManager.GetString("MO_MOTOR_8", resourceCulture);
            }
        }
        
        public static string MO_PNEUMATIC_BRAKE {
            get {
                return ResourceManager.GetString("MO_PNEUMATIC_BRAKE", resourceCulture);
            }
        }
        
        public static string MO_SERVO_MOTOR_1 {
            get {
                return ResourceManager.GetString("MO_SERVO_MOTOR_1", resourceCulture);
            }
        }
        
        public static string MO_SERVO_MOTOR_2 {
            get {
                return ResourceManager.GetString("MO_SERVO_MOTOR_2", resourceCulture);
            }
        }
        
        public static string MO_SHAFT_ENCODER {
            get {
                return ResourceManager.GetString("MO_SHAFT_ENCODER", resourceCulture);
            }
        }
        
        public static string MO_STEPPING_MOTOR_DRIVER_UNIT {
            get {
                return ResourceManager.GetString("MO_STEPPING_MOTOR_DRIVER_UNIT", resourceCulture);
            }
        }
        
        public static string MOMENTARYOFF {
            get {
                return ResourceManager.GetString("MOMENTARYOFF", resourceCulture);
            }
        }
        
        public static string MOMENTARYON {
            get {
                return ResourceManager.GetString("MOMENTARYON", resourceCulture);
            }
        }
        
        public static string MOTORS {
            get {
                return ResourceManager.GetString("MOTORS", resourceCulture);
            }
        }
        
        public static string MSG_PASSWORD_DIALOG_WARNING {
            get {
                return ResourceManager.GetString("MSG_PASSWORD_DIALOG_WARNING", resourceCulture);
            }
        }
        
        public static string MSG_PASSWORDWARNING_SAVE {
            get {
                return ResourceManager.GetString("MSG_PASSWORDWARNING_SAVE", resourceCulture);
            }
        }
        
        public static string Msg_UndoRedoNotSupported {
            get {
                return ResourceManager.GetString("Msg_UndoRedoNotSupported", resourceCulture);
            }
        }
        
        public static string MULTI_SELECTION_LIMIT_EXCEEDED {
            get {
                return ResourceManager.GetString("MULTI_SELECTION_LIMIT_EXCEEDED", resourceCulture);
            }
        }
        
        public static string MULTI_SELECTION_NOT_ALLOWED {
            get {
                return ResourceManager.GetString("MULTI_SELECTION_NOT_ALLOWED", resourceCulture);
            }
        }
        
        public static string MULTI_SELECTION_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("MULTI_SELECTION_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        public static string Multiple {
            get {
                return ResourceManager.GetString("Multiple", resourceCulture);
            }
        }
        
        public static string MULTIPLE_TYPES {
            get {
                return ResourceManager.GetString("MULTIPLE_TYPES", resourceCulture);
            }
        }
        
        public static string Multiplication {
            get {
                return ResourceManager.GetString("Multiplication", resourceCulture);
            }
        }
        
        public static string MulTo {
            get {
                return ResourceManager.GetString("MulTo", resourceCulture);
            }
        }
        
        public static string NAND {
            get {
                return ResourceManager.GetString("NAND", resourceCulture);
            }
        }
        
        public static string NAVIGATE_EXPRESSION_ERROR {
            get {
                return ResourceManager.GetString("NAVIGATE_EXPRESSION_ERROR", resourceCulture);
            }
        }
        
        public static string NavigationBlank {
            get {
                return ResourceManager.GetString("NavigationBlank", resourceCulture);
            }
        }
        
        public static string NavigationIcon {
            get {
                return ResourceManager.GetString("NavigationIcon", resourceCulture);
            }
        }
        
        public static string NavigationLeft {
            get {
                return ResourceManager.GetString("NavigationLeft", resourceCulture);
            }
        }
        
        public static string NavigationSlide {
            get {
                return ResourceManager.GetString("NavigationSlide", resourceCulture);
            }
        }
        
        public static string New {
            get {
                return ResourceManager.GetString("New", resourceCulture);
            }
        }
        
        public static string NONE {
            get {
                return ResourceManager.GetString("NONE", resourceCulture);
            }
        }
        
        public static string NONE1 {
            get {
                return ResourceManager.GetString("NONE1", resourceCulture);
            }
        }
        
        public static string NOR {
            get {
                return ResourceManager.GetString("NOR", resourceCulture);
            }
        }
        
        public static string Normal {
            get {
                return ResourceManager.GetString("Normal", resourceCulture);
            }
        }
        
        public static string OBJECTS {
            get {
                return ResourceManager.GetString("OBJECTS", resourceCulture);
            }
        }
        
        public static string Oct {
            get {
                return ResourceManager.GetString("Oct", resourceCulture);
            }
        }
        
        public static string OCTAL {
            get {
                return ResourceManager.GetString("OCTAL", resourceCulture);
            }
        }
        
        public static string OIL_PUMP {
            get {
                return ResourceManager.GetString("OIL_PUMP", resourceCulture);
            }
        }
    }
}
