/*
 * Holds four public integer rectangle edges that Lua can read; there is no logic.
 */
namespace Bellero.Modules.ScreenDesign.Services
{
    /// <summary>
    /// Rect型のプロパティにLuaから値を参照させるため、Luaで何かしらのインターフェースを参照出来る物を定義する。
    /// </summary>
    public class RectForLua
    {
        public int Bottom;

        public int Left;

        public int Right;

        public int Top;
    }
}
