/*
 * Builds one compound token tree from a screen's root operations by first reducing them to normal
 * operations with ToaSerializer and then loading those operations as a compound against the same
 * target service and screen.
 */
namespace Bellero.DomainLayer.Services.ScreenDesign.CodeGenerator
{
    using System.Linq.Expressions;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;
    using Bellero.DomainLayer.Services.ScreenDesign.TOA.Helpers;
    using Bellero.SharedInterfaces.Interfaces;

    public static class CompoundScriptConverter
    {
        public static TokenNode ToCompoundScript(ITargetService targetService, IScreenModel screen)
        {
            var scriptOperations = ToaSerializer.GetNormalOperations(screen.RootOperations, targetService, screen);
            // A null result from the first step ends the conversion with null, so callers must
            // treat null as a screen that has no script to inspect.
            if (scriptOperations == null)
            {
                return null;
            }

            return ToaSerializer.LoadOperationsAsCompound(screen, scriptOperations, targetService);
        }
    }
}
