/*
 * Builds models, feedback items and FeedbackItemCollection instances directly. One test subscribes
 * to the default event handler and records the keys that ModelErrorStateChangedEvent reports as
 * old. The others fill collections with UnionWith and check removal during iteration, lookup by
 * type and by model, a round trip through ValidationDataSerializer, removal with ExceptWith and
 * item equality.
 */
namespace Bellero.Tests.DomainLayer
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Bellero.DomainLayer.EventHandlers;
    using Bellero.DomainLayer.Helpers;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Models;
    using Bellero.DomainLayer.Models.Converter;
    using Bellero.DomainLayer.Models.Events;
    using Xunit;

    /// <summary>
    /// The validation errors that the models hold and the services collect: clearing a model's errors announces
    /// every one of them as gone, and the service's collection can be walked while items are removed from it.
    /// </summary>
    public class ModelErrorsTests
    {
        [Fact]
        public void ClearingAModelsErrorsAnnouncesEachOfThemAsGone()
        {
            // The domain layer hands every model the one default handler (DomainLayer builds it this way).
            var handler = (ServiceEventHandler)typeof(ServiceEventHandler)
                .GetMethod("GetDefaultEventHandler", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, null);
            // Collects the error message key of every item an event reports as removed. Several
            // events may each add to the list, so the assert sorts the keys instead of relying on
            // publish order.
            var cleared = new List<string>();
            handler.Subscribe<ModelErrorStateChangedEvent>(e => cleared.AddRange(e.EventArgs.OldFeedbackItems.Select(i => i.Identifier.ErrorMessageKey)));
            // The handler is the only constructor argument passed, so the converter's error
            // changes are published to the subscription above.
            var converter = new ConverterData(null, null, null, handler);
            converter.AddErrorOnModel("Name", new ErrorIdentifier(ErrorLevels.Error, "NAME_EMPTY"));
            converter.AddErrorOnModel("Gain", new ErrorIdentifier(ErrorLevels.Critical, "GAIN_INVALID"));

            converter.ClearAllErrors();

            // The keys are sorted before comparison because the order in which they are announced
            // is not what this test checks.
            Assert.Equal(new[] { "GAIN_INVALID", "NAME_EMPTY" }, cleared.OrderBy(k => k));
        }

        [Fact]
        public void FeedbackItemsCanBeRemovedWhileTheCollectionIsWalked()
        {
            // Each of the three rounds refills the collection with both items and then removes
            // them inside a foreach over a different view: the whole collection, the items of one
            // type, and the items of one model.
            var errors = new FeedbackItemCollection();
            var gain = new ConverterFeedbackItem(new ErrorIdentifier(ErrorLevels.Error, "GAIN_INVALID"), 1, "Gain");
            var offset = new ConverterFeedbackItem(new ErrorIdentifier(ErrorLevels.Error, "OFFSET_INVALID"), 1, "Offset");

            errors.UnionWith(new[] { gain, offset });
            foreach (var item in errors)
            {
                errors.Remove(item);
            }

            errors.UnionWith(new[] { gain, offset });
            // Both items are converter items, so filtering by Converter yields both of them.
            foreach (var item in errors.GetFeedbackItemsByType(FeedbackItemType.Converter))
            {
                errors.Remove(item);
            }

            errors.UnionWith(new[] { gain, offset });
            // Both items were built with 1 as their second argument. The final Assert.Empty shows
            // that this round removes the offset item along with the gain item.
            foreach (var item in errors.GetFeedbackItemsByModel(FeedbackItemType.Converter, gain.ModelIdentifier))
            {
                errors.Remove(item);
            }

            Assert.Empty(errors);
        }

        [Fact]
        public void AKeypadsValidationMessageReadBackFromTheProjectIsFoundUnderItsKeypad()
        {
            var label = new KeypadModelFeedbackItem(new ErrorIdentifier(ErrorLevels.Error, "LABEL_EMPTY"), "Label", "NumBox");
            var errors = new FeedbackItemCollection();

            // The lookup matches the original item's ModelIdentifier against items read back from
            // its serialized form, so the identifier has to survive the round trip.
            errors.UnionWith(ValidationDataSerializer.Deserialize(ValidationDataSerializer.Serialize(new[] { label })));

            Assert.Single(errors.GetFeedbackItemsByModel(FeedbackItemType.Keypad, label.ModelIdentifier));
        }

        [Fact]
        public void AnInformationMessageCanBeClearedAgain()
        {
            var info = new InformationFeedbackItem(new ErrorIdentifier(ErrorLevels.Information, "BUILD_DONE"), ServiceType.TargetService);
            var errors = new FeedbackItemCollection();
            errors.UnionWith(new[] { info });

            errors.ExceptWith(new[] { info });

            Assert.Empty(errors);
        }

        [Fact]
        public void TwoUserGroupsOfTheSameNameDoNotShareAMessage()
        {
            // The two groups share the key, group name and property, and differ only in their
            // second argument, 1 versus 2. Equality must take that value into account for them to
            // stay distinct.
            var first = new UserGroupFeedbackItem(new ErrorIdentifier(ErrorLevels.Error, "NAME_DUPLICATE"), 1, "Operators", "Name");
            var second = new UserGroupFeedbackItem(new ErrorIdentifier(ErrorLevels.Error, "NAME_DUPLICATE"), 2, "Operators", "Name");

            Assert.NotEqual(first, second);
        }
    }
}
