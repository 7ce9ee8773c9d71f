/*
 * Writes the "ScreenInfo" Lua table body, which holds only the screen's name as a quoted Name
 * field followed by a comma.
 */
namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator.LuaTableGenerators
{
    #region Namespace: System

    using System;

    #endregion

    #region Namespace: System.Text

    using System.Text;

    #endregion

    #region Namespace: Bellero.DomainLayer.Interface.Models.ScreenDesign

    using Bellero.DomainLayer.Interface.Models.ScreenDesign;

    #endregion

    #region Namespace: Bellero.DomainLayer.Models.ScreenDesign.ScreenModel


    #endregion

    #region Namespace: Bellero.SharedInterfaces.Interfaces

    using Bellero.SharedInterfaces.Interfaces;

    #endregion

    internal class ScreenInfoGenerator : AbstractLuaTableGenerator
    {
        protected override string GeneratorType => "ScreenInfo";

        public override string Generate(object source, int indent)
        {
            var builder = new StringBuilder();

            // A source that is not a screen model yields an empty string instead of an exception.
            if (source is IScreenModel screen)
            {
                // With a screen named Main this produces the indent followed by Name = "Main",
                // using invariant formatting and the name inserted as is between the quotes.
                builder.Append(FormattableString.Invariant($"{GenerateHelper.Indent(indent)}{"Name"} = \"{screen.Name}\","));
            }

            return builder.ToString();
        }
    }
}
