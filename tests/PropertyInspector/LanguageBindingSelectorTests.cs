using Bellero.PropertyInspector.ViewModels.BindingSelectors;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Interfaces;
using Xunit;

namespace Bellero.Tests.PropertyInspector
{
    /// <summary>
    /// The language-table selector checks the text ID the user types: blank asks for a new ID,
    /// 1..65535 is accepted, other numbers and non-numbers get their own warning.
    /// </summary>
    public class LanguageBindingSelectorTests
    {
        private const string Prefix = "Bellero.PropertyInspector.Localization:LocalizedStrings:";

        private sealed class KeyEcho : ILocalizationFactory
        {
            public string GetInstanceTypeLocalizedValue(LocalizationType instanceType, string resourcePath, string resourceKey) => resourceKey;

            public TValue GetLocalizedValue<TValue>(string key) => (TValue)(object)key;
        }

        private static string ErrorFor(string textId)
        {
            var selector = new LanguageBindingSelectorViewModel(null, null, null, null, new KeyEcho(), null);
            selector.TextId = textId;
            return selector["TextId"];
        }

        [Fact]
        public void TextIdMustBeAnIntegerFromOneTo65535()
        {
            Assert.Equal(string.Empty, ErrorFor(""));
            Assert.Equal(string.Empty, ErrorFor("65535"));
            Assert.Equal(Prefix + "TBL_TEXTID_POSITIVE_WARNING_MESSAGE", ErrorFor("0"));
            Assert.Equal(Prefix + "TBL_TEXTID_POSITIVE_WARNING_MESSAGE", ErrorFor("65536"));
            Assert.Equal(Prefix + "TBL_TEXTID_INTEGER_WARNING_MESSAGE", ErrorFor("12a"));
        }
    }
}
