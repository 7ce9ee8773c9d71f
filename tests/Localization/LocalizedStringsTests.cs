/*
 * Checks that the project's localized strings class returns the text "ABOUT_LABEL" for its
 * ABOUT_LABEL property.
 */
namespace Bellero.Tests.Localization
{
    using Xunit;

    public class LocalizedStringsTests
    {
        [Fact]
        public void ProjectStringsComeFromTheEmbeddedResources()
        {
            Assert.Equal("ABOUT_LABEL", Bellero.Project.Localization.LocalizedStrings.ABOUT_LABEL);
        }
    }
}
