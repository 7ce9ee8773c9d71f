/*
 * Gives Lua a readable default for Point properties: both X and Y default to zero, with no stored
 * state.
 */
namespace Bellero.Modules.ScreenDesign.Services
{
    /// <summary>
    /// Point型のプロパティにLuaから値を参照させるため、Luaで何かしらのインターフェースを参照出来る物を定義する。
    /// </summary>
    public class PointForLua
    {
        public double GetDefaultXValue()
        {
            return 0;
        }

        public double GetDefaultYValue()
        {
            return 0;
        }
    }
}
