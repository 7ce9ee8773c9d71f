/*
 * Checks that editor extensions are stored by the type they are registered under. Registering
 * again under a type replaces the earlier extension, and lookup ignores an extension's runtime
 * type.
 */
using Bellero.Modules.ScreenDesign;
using BelleRo.ScreenDesigner.Core.Extensions;
using Xunit;

namespace Bellero.Tests.ScreenDesign
{
    public class EditorExtensionsTests
    {
        /// <summary>
        /// Two empty extension types, so the test can tell the registrations apart by type and by
        /// instance.
        /// </summary>
        private sealed class FirstExtension : IEditorExtension
        {
        }

        private sealed class SecondExtension : IEditorExtension
        {
        }

        [Fact]
        public void RegisteringAgainUnderTheSameTypeReplacesAndLookupIsByTheRegisteredType()
        {
            var extensions = new EditorExtensions();
            var first = new FirstExtension();
            var second = new SecondExtension();

            extensions.RegisterExtension<IEditorExtension>(first);
            extensions.RegisterExtension<IEditorExtension>(second);
            // The type is inferred as FirstExtension, which adds a second key. The count is then
            // 2: one entry under IEditorExtension, now holding second, and one under
            // FirstExtension.
            extensions.RegisterExtension(first);

            Assert.Equal(2, extensions.GetExtensions().Count);
            Assert.Same(second, extensions.GetExtension<IEditorExtension>());
            Assert.Same(first, extensions.GetExtension<FirstExtension>());
            // second was only registered under the interface, so asking for it by its own class
            // finds nothing.
            Assert.Null(extensions.GetExtension<SecondExtension>());
        }
    }
}
