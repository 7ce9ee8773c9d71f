/*
 * A sealed, immutable holder that pairs a script table with the name under which the reference is
 * stored; both are set once in the constructor.
 */
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.ScriptServices.Interfaces.ScriptHost;

namespace Bellero.DomainLayer.Services.ScreenDesign
{
    internal sealed class ScriptAccessInformation : IScriptAccessInfo
    {
        public ScriptAccessInformation(IScriptTable script, string key)
        {
            this.Script = script;
            this.Key = key;
        }

        /// <summary>
        /// 儲存的參考的名稱。
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// 實際的螢幕資料。
        /// </summary>
        public IScriptTable Script { get; private set; }
    }
}
