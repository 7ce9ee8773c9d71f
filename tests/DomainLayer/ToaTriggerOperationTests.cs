namespace Bellero.Tests.DomainLayer
{
    using System.Collections.Generic;
    using System.Linq;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Services.ScreenDesign.TOA.Factories;
    using Bellero.DomainLayer.Services.ScreenDesign.TOA.Helpers;
    using Bellero.SharedInterfaces.Interfaces;
    using Xunit;

    /// <summary>
    /// A TOA trigger with an operation is built by the token factory, saved as the object keeps it
    /// (ToaSerializer) and loaded again through the TOA parser; the trigger and the operation are
    /// found again in the loaded token tree.
    /// </summary>
    public class ToaTriggerOperationTests
    {
        private sealed class CreateInformation : ITokenCreateInformation
        {
            public IScreenModel CurrentScreen => null;

            public ITargetService ExternalAccessor => null;

            public IList<IPropertyObject> SelectedObjects { get; } = new List<IPropertyObject>();
        }

        [Fact]
        public void ATriggerWithAnOperationIsSavedAndFoundAgainInTheLoadedTokens()
        {
            var info = new CreateInformation();
            var root = new TokenNode();
            root.AddChild(TokenFactory.Create(TokenTypes.PeriodicTrigger, info));
            root.AddChild(TokenFactory.Create(TokenTypes.ToggleOperator, info));

            var saved = ToaSerializer.GetSaveOperation(root, null, null);
            var loaded = ToaSerializer.LoadOperation(null, saved, null).RootToken;

            var types = loaded.Flatten().Where(x => x.Token != null).Select(x => x.Token.Type).ToList();
            Assert.Equal(TokenTypes.PeriodicTrigger, types[0]);
            Assert.Contains(TokenTypes.ToggleOperator, types);
        }
    }
}
