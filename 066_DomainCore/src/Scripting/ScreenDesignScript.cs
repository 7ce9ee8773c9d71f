using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Domain.Core.TextScripting;

namespace Domain.Core.Scripting
{
    /// <summary>The scripts of the project's screens; a change of "Scripts.ScriptMode" switches them between text and blocks.</summary>
    public class ScreenDesignScript : PropertyObject
    {
        public ScreenDesignScript()
        {
            Type = ObjectType.ScreenDesignScript;
        }

        /// <summary>The group of the scripts' settings.</summary>
        public object Scripts { get; set; }

        /// <summary>How the scripts are written.</summary>
        public ScriptMode ScriptMode { get; set; }
    }
}
