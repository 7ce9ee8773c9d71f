namespace Bellero.Tests.Modules
{
    using System.Collections.Generic;
    using System.Runtime.Remoting.Messaging;
    using System.Runtime.Remoting.Proxies;
    using Bellero.DomainLayer.Interface.Models.Recipe;
    using Bellero.Modules.Recipe;
    using Bellero.Modules.Recipe.ViewModels;
    using Microsoft.Practices.Prism.PubSubEvents;
    using Xunit;

    /// <summary>
    /// A value typed in a recipe's cell is announced with its family, group, recipe and ingredient, so the recipe
    /// service can store it; typing the value it already has announces nothing.
    /// </summary>
    public class RecipeValueChangeTests
    {
        [Fact]
        public void ANewRecipeValueIsPublishedWithItsRecipeAndIngredientTheSameValueIsNot()
        {
            var events = new EventAggregator();
            var published = new List<string>();
            events.GetEvent<RecipeValueChanged>().Subscribe(
                e => published.Add($"{e.FamilyID}/{e.GroupID}/{e.RecipeID} {e.IngredientName}={e.RecipeValue}"), ThreadOption.PublisherThread, true);
            var cell = new RecipeValueViewModel(IngredientNamed("Speed"), 1, 2, 3, "10", events);

            cell.RecipeValue = "10";
            cell.RecipeValue = "12";

            Assert.Equal(new[] { "1/2/3 Speed=12" }, published);
            Assert.Equal("12", cell.RecipeValue);
        }

        private static IIngredient IngredientNamed(string name) => (IIngredient)new NamedIngredient(name).GetTransparentProxy();

        /// <summary>An ingredient that only answers its name.</summary>
        private sealed class NamedIngredient : RealProxy
        {
            private readonly string name;

            public NamedIngredient(string name)
                : base(typeof(IIngredient)) => this.name = name;

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                Assert.Equal("get_Name", call.MethodName);
                return new ReturnMessage(name, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
