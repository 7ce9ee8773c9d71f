/*
 * Static read-only properties that return fixed localization key strings for the system
 * architecture UI. Each getter returns the same literal on every call, and this class does no
 * lookup, formatting or validation itself. Callers pass these keys to whatever text provider they
 * use.
 */
using Bellero.Modules.SystemArchitecture.Views;

namespace Bellero.Modules.SystemArchitecture.Views
{
    public static class SystemArchitectureLocalizationKeys
    {
        public static string IpAddress => "IPADDRESS";

        public static string TargetInterface => "TARGETINTERFACE";

        public static string AddDriver => "BTN_ADDDRIVER_LABEL";

        public static string AddEquipment => "ADDEQUIPMENT";

        public static string Name => "NAME";

        public static string WaterMarkSearchDrivers => "SEARCHWATERMARK";

        public static string Equipments => "EQUIPMENTS";

        /// <summary>
        /// The tooltip maps to the generic ADD key, not to an accessory-specific key.
        /// </summary>
        public static string AddAccessoryToolTip => "ADD";

        public static string TargetChangeWarningMessage => "TBL_TARGTCHANGE_WARNING_MESSAGE";

        public static string TargetChangeBeforeLabel => "TBL_TARGET_CHANGE_BEFORE_LABEL";

        public static string TargetChangeAfterLabel => "TBL_TARGET_CHANGE_AFTER_LABEL";

        public static string TargetChangeTypeLabel => "TBL_TARGET_CHANGE_TYPE_LABEL";

        public static string TargetChangeModelLabel => "TBL_TARGET_CHANGE_MODEL_LABEL";

        public static string TargetChangeResolutionLabel => "TBL_TARGET_CHANGE_RESOLUTION_LABEL";

        /// <summary>
        /// These keys carry the PI_ prefix, and Landscape and Portrait are written in mixed case,
        /// unlike most keys here.
        /// </summary>
        public static string Orientation => "PI_ORIENTATION";

        public static string Landscape => "PI_Landscape";

        public static string Portrait => "PI_Portrait";

        public static string RuntimeSeries => "PI_RUNTIMESERIES";

        /// <summary>
        /// Each storage key shares the DATABASE_STORAGE prefix and adds a suffix for the entry.
        /// </summary>
        public static string DatabaseStorage => "DATABASE_STORAGE";

        public static string DatabaseStorageSystem => "DATABASE_STORAGE_SYSTEM";

        public static string DatabaseStorageVariable => "DATABASE_STORAGE_VARIABLE";

        public static string DatabaseStorageAlarmlog => "DATABASE_STORAGE_ALARMLOG";

        public static string DatabaseStorageOperationlog => "DATABASE_STORAGE_OPERATIONLOG";

        public static string DatabaseStorageDatalogging => "DATABASE_STORAGE_DATALOGGING";

        public static string DatabaseStorageUsage => "DATABASE_STORAGE_USAGE";

        public static string DatabaseStorageAvailable => "DATABASE_STORAGE_AVAILABLE";

        public static string DatabaseStorageTotal => "DATABASE_STORAGE_TOTAL";

        public static string DatabaseStorageExcess => "DATABASE_STORAGE_EXCESS";

        /// <summary>
        /// The binding source labels use the TBL_ prefix, while BindingLabelDriver further down has
        /// no prefix.
        /// </summary>
        public static string BindingLabelSourceObject => "TBL_BINDING_LABEL_SOURCE_OBJECT";

        public static string BindingLabelSourceProperty => "TBL_BINDING_LABEL_SOURCE_PROPERTY";

        public static string ButtonExpandAllLabel => "BTN_EXPANDALL_LABEL";

        public static string ButtonCollapseAllLabel => "BTN_COLLAPSEALL_LABEL";

        /// <summary>
        /// SearchDrivers returns DRIVERS, whereas WaterMarkSearchDrivers returns SEARCHWATERMARK.
        /// </summary>
        public static string SearchDrivers => "DRIVERS";
        public static string BindingLabelDriver => "BINDING_LABEL_DRIVER";
        public static string Edit => "EDIT";
    }
}
