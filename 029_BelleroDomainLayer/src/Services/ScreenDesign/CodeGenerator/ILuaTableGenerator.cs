using System;

namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator
{
    /// <summary>
    /// Service that converts an ExpandoObject into the LUA table format.
    /// </summary>
    public interface ILuaTableGenerator
    {
        /// <summary>
        /// Clears state kept between Generate calls.
        /// </summary>
        void CleanUp();

        /// <summary>
        /// Returns source as Lua table text, indented by the given amount.
        /// </summary>
        string Generate(Object source, int indent);
    }
}
