namespace Bellero.Tests.Recipes
{
    using System;
    using Bellero.Core.ViewManagement;
    using Bellero.Modules.RecipeManagement.Helpers;
    using Bellero.Modules.RecipeManagement.ViewModels;
    using Bellero.UI.Shared.Common;
    using Unity;
    using Xunit;

    /// <summary>A closed group editor disposes the ingredient and recipe editors it composed and leaves the recipe mediator.</summary>
    [Collection("UIServiceProvider")]
    public class GroupEditorTests
    {
        [Fact]
        public void AClosedGroupEditorDisposesItsChildrenAndLeavesTheMediator()
        {
            UIServiceProvider.Initialize(new UnityContainer());
            var editor = new GroupEditorViewModel(UIServiceProvider.Instance);
            var children = new[] { new Child(), new Child() };
            foreach (var child in children)
            {
                editor.ViewInfos.Add(new ViewInfo { ViewModel = child });
            }

            editor.Dispose();

            Assert.All(children, c => Assert.True(c.IsDisposed));
            Assert.Empty(editor.ViewInfos);
            // Registering throws while the closed editor is still registered.
            RecipeConcreteMediator.RegisterAsMediatorComponent(editor);
            RecipeConcreteMediator.UnRegisterAsMediatorComponent(editor);
        }

        /// <summary>A composed child view model, disposed when its container is.</summary>
        private sealed class Child : IDisposable
        {
            public bool IsDisposed { get; private set; }

            public void Dispose() => IsDisposed = true;
        }
    }
}
