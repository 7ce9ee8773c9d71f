using System;

namespace Bellero.Modules.ScreenDesign.ServicesEx
{
    /// <summary>
    /// 対象Typeの情報を持つ。
    /// </summary>
    public class TypeInformation
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="type">Type名</param>
        /// <param name="baseType">継承Type名</param>
        public TypeInformation(string type, string baseType)
        {
            // Both names are fixed once the object is built.
            Type = type;
            BaseType = baseType;
        }

        /// <summary>
        /// 継承Type名を取得する。
        /// </summary>
        public string BaseType { get; private set; }

        /// <summary>
        /// Type名を取得する。
        /// </summary>
        public string Type { get; private set; }
    }
}
