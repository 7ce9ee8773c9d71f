/*
 * Builds the selector view model with only a localization factory and reads the TextId validation
 * message through its string indexer. A second test gives it a list of texts and a language-table
 * binding, then runs the items-source-completed command. KeyEcho returns every key unchanged, so
 * the expected messages are the prefixed resource keys, not translated text.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Language;
using Bellero.PropertyInspector.ViewModels.BindingSelectors;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Interfaces;
using Xunit;
using Answers = Bellero.Tests.ScreenDesignToa.GlobalActionParserTests.Answers;

namespace Bellero.Tests.PropertyInspector
{
    /// <summary>
    /// The language-table selector checks the text ID the user types: blank asks for a new ID,
    /// 1..65535 is accepted, other numbers and non-numbers get their own warning. Opened for a property bound to a
    /// text, it selects that text.
    /// </summary>
    public class LanguageBindingSelectorTests
    {
        /// <summary>
        /// The resource path that comes before each message key; because KeyEcho passes keys
        /// through, the assertions compare whole prefixed keys.
        /// </summary>
        private const string Prefix = "Bellero.PropertyInspector.Localization:LocalizedStrings:";

        private sealed class KeyEcho : ILocalizationFactory
        {
            /// <summary>
            /// Ignores the instance type and resource path and returns the key as it was given.
            /// </summary>
            public string GetInstanceTypeLocalizedValue(LocalizationType instanceType, string resourcePath, string resourceKey) => resourceKey;

            public TValue GetLocalizedValue<TValue>(string key) => (TValue)(object)key;
        }

        private static string ErrorFor(string textId)
        {
            // A new selector for each call, so an earlier TextId cannot affect the message.
            var selector = new LanguageBindingSelectorViewModel(null, null, null, null, new KeyEcho(), null);
            selector.TextId = textId;
            return selector["TextId"];
        }

        [Fact]
        public void TextIdMustBeAnIntegerFromOneTo65535()
        {
            // An empty string from the indexer means no warning. Blank and 65535, the top of the
            // range, get none; 0 and 65536 sit just outside 1..65535 and share the positive
            // warning; "12a" does not parse and gets the integer warning.
            Assert.Equal(string.Empty, ErrorFor(""));
            Assert.Equal(string.Empty, ErrorFor("65535"));
            Assert.Equal(Prefix + "TBL_TEXTID_POSITIVE_WARNING_MESSAGE", ErrorFor("0"));
            Assert.Equal(Prefix + "TBL_TEXTID_POSITIVE_WARNING_MESSAGE", ErrorFor("65536"));
            Assert.Equal(Prefix + "TBL_TEXTID_INTEGER_WARNING_MESSAGE", ErrorFor("12a"));
        }

        [Fact]
        public void TheTextOfTheBindingIsSelectedWhenTheSelectorOpens()
        {
            var selector = new LanguageBindingSelectorViewModel(null, null, null, null, new KeyEcho(), null);
            selector.AvailableTexts = new ObservableCollection<ITextDefine>
            {
                Answers.Create<ITextDefine>(new Dictionary<string, object> { ["TextId"] = 1, ["Text"] = "Start" }),
                Answers.Create<ITextDefine>(new Dictionary<string, object> { ["TextId"] = 2, ["Text"] = "Stop" })
            };
            // The binding's source expression "2" is the text ID as a string, and the selector is
            // expected to pick the text whose TextId is 2 ("Stop").
            var source = Answers.Create<IBindingSource>(new Dictionary<string, object>
            {
                ["SourceValue"] = new ReadOnlyDictionary<string, object>(new Dictionary<string, object> { ["Expression"] = "2" })
            });
            var binding = Answers.Create<IBinding>(new Dictionary<string, object> { ["Type"] = "LanguageTable", ["Source"] = source });
            selector.BindablePropertyObject = Answers.Create<IBindablePropertyObject>(new Dictionary<string, object> { ["Binding"] = binding });

            // AvailableTexts and the bound object are both set before this command runs, and
            // SelectedText is checked only after it.
            selector.ItemsSourceChangeCompletedCommand.Execute();

            Assert.Equal(2, selector.SelectedText.TextId);
        }
    }
}
