/*
 * String encodings for variables, values 0 to 10, each with a Description key string.
 */
using System.ComponentModel;
namespace Bellero.DomainLayer.Interface
{
    public enum VariableStringEncodeTypes
    {
        /// <summary>
        /// Value 0, so a zero-initialised field of this enum holds EquipmentSettingType rather than
        /// a named encoding.
        /// </summary>
        [Description("PI_EQPSETTINGTYPE")]
        EquipmentSettingType,
        [Description("PI_UTF8")]
        UTF8,
        [Description("PI_UTF16")]
        UTF16,
        [Description("PI_SHIFTJIS")]
        ShiftJIS,
        [Description("PI_CODEPAGE_850")]
        CodePage850,
        [Description("PI_GB2312")]
        GB2312,
        [Description("PI_BIG5")]
        BIG5,
        [Description("PI_KSC_5601")]
        KSC5601,
        [Description("PI_CODEPAGE_1251")]
        CodePage1251,
        [Description("PI_CODEPAGE_874")]
        CodePage874,
        [Description("PI_CODEPAGE_1252")]
        CodePage1252
    }
}
