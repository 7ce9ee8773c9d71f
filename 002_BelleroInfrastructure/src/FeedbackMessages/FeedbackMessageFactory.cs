/*
 * Turns a validation feedback item into a concrete FeedbackMessage. The item's Service picks a
 * branch, and the item's runtime type then picks the message class. Each message gets the same
 * target service and localization factory, plus a fixed source label such as "Variable" or
 * "Target". A null item, an unlisted service, or a RecipeControl item that is not an
 * InformationFeedbackItem yields null, so callers must handle a missing message.
 */
using System;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.FeedbackMessages;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Infrastructure.FeedbackMessages
{
    public class FeedbackMessageFactory
    {
        private readonly ILocalizationFactory localizationFactory;
        /// <summary>
        /// Both dependencies are passed unchanged into every message; the messages read lookups
        /// such as screen and variable names through the target service.
        /// </summary>
        private ITargetService targetService;

        public FeedbackMessageFactory(ITargetService targetService, ILocalizationFactory localizationFactory)
        {
            this.targetService = targetService;
            this.localizationFactory = localizationFactory;
        }

        /// <summary>
        /// Unknown input returns null instead of throwing, but a message constructor can still
        /// throw. The SystemArchitecture, Variable and VariableType messages raise
        /// ArgumentException for an item of the wrong type. For example, a TargetService item that
        /// is neither an InformationFeedbackItem nor a SystemArchitectureFeedbackItem makes this
        /// call throw.
        /// </summary>
        public FeedbackMessage GetFeedbackMessage(IFeedbackItem item)
        {
            FeedbackMessage message = null;

            // With a null item the switch value is null, no case matches and message stays null.
            switch (item?.Service)
            {
                case ServiceType.RecipeService:
                    message = RecipeServiceUpdateFeedBackMessage(item);
                    break;
                case ServiceType.FrameGraphicService:
                    message = ScreenServiceFeedBackMessages(item);
                    break;

                case ServiceType.VariableService:
                    // Within most services an InformationFeedbackItem gets the generic information
                    // message, and every other item type gets the service-specific message.
                    message = item is InformationFeedbackItem ? new InformationFeedbackMessage(targetService, item, "Variable", localizationFactory) : new VariableFeedbackMessage(targetService, item, "Variable", localizationFactory);
                    break;

                case ServiceType.BlockScriptService:
                    message = new BlockFeedbackMessage(targetService, item, "Block Script", localizationFactory);
                    break;

                case ServiceType.SystemArchitectureService:
                    message = item is InformationFeedbackItem ? new InformationFeedbackMessage(targetService, item, "Target", localizationFactory) : new SystemArchitectureFeedbackMessage(targetService, item, "Target", localizationFactory);
                    break;

                case ServiceType.TargetService:
                    // TargetService is handled exactly like SystemArchitectureService, with the
                    // same "Target" label.
                    message = item is InformationFeedbackItem ? new InformationFeedbackMessage(targetService, item, "Target", localizationFactory) : new SystemArchitectureFeedbackMessage(targetService, item, "Target", localizationFactory);
                    break;

                case ServiceType.AlarmService:
                    // OperationLog items are split out of the alarm service under their own
                    // "OperationLog" label. This constructor and the keypad one take the item
                    // first and the target service third.
                    message = item is OperationLogFeedbackItem ? new OperationLogFeedbackMessage(item, "OperationLog", targetService, localizationFactory) : new AlarmFeedbackMessage(targetService, item, "Alarm", localizationFactory);
                    break;

                case ServiceType.LoggingManagementService:
                    message = LoggingGroupFeedbackMessage(item);
                    break;

                case ServiceType.LanguageService:
                    message = LanguageFeedbackMessage(item);
                    break;

                case ServiceType.UserManagementService:
                    message = item is InformationFeedbackItem ? new InformationFeedbackMessage(targetService, item, "UserManagement", localizationFactory) : new UserManagementFeedbackMessage(targetService, item, "UserManagement", localizationFactory);
                    break;

                case ServiceType.ArchiveConverterService:
                    message = new ConverterFeedbackMessage(targetService, item, "Converter", localizationFactory);
                    break;

                case ServiceType.UDTTypeService:
                    message = item is InformationFeedbackItem ? new InformationFeedbackMessage(targetService, item, "Variable", localizationFactory) : new VariableTypeFeedbackMessage(targetService, item, "Variable", localizationFactory);
                    break;
                // Only information items produce a message here; any other RecipeControl item
                // leaves the result null.
                case ServiceType.RecipeControl:
                    if (item is InformationFeedbackItem)
                    {
                        message = new InformationFeedbackMessage(targetService, item, "Variable", localizationFactory);
                    }
                    break;
            }

            return message;
        }

        private FeedbackMessage LanguageFeedbackMessage(IFeedbackItem item)
        {
            FeedbackMessage feedbackMessages;

            // The tests run in order and the first match wins. Anything that is neither an
            // information item nor a LanguageFeedbackItem is treated as a language text item.
            if (item is InformationFeedbackItem)
            {
                feedbackMessages = new InformationFeedbackMessage(targetService, item, "Language", localizationFactory);
            }
            else if (item is LanguageFeedbackItem)
            {
                feedbackMessages = new LanguageFeedbackMessage(targetService, item, "Language", localizationFactory);
            }
            else
            {
                feedbackMessages = new LanguageTextFeedbackMessage(targetService, item, "Language", localizationFactory);
            }

            return feedbackMessages;
        }

        private FeedbackMessage LoggingGroupFeedbackMessage(IFeedbackItem item)
        {
            FeedbackMessage feedbackMessage;

            // Group items are labelled "LoggingGroup"; everything that falls through becomes a
            // record message labelled "LoggingRecord".
            if (item is InformationFeedbackItem)
            {
                feedbackMessage = new InformationFeedbackMessage(targetService, item, "LoggingGroup", localizationFactory);
            }
            else if (item is LoggingGroupFeedbackItem)
            {
                feedbackMessage = new LoggingFeedbackMessage(targetService, item, "LoggingGroup", localizationFactory);
            }
            else
            {
                feedbackMessage = new LoggingRecordFeedbackMessage(targetService, item, "LoggingRecord", localizationFactory);
            }

            return feedbackMessage;
        }

        private FeedbackMessage RecipeServiceUpdateFeedBackMessage(IFeedbackItem item)
        {
            FeedbackMessage feedbackMessages;

            // Recipe items get the "Recipe" label, and any remaining item type falls through to
            // the recipe control message under "RecipeControl".
            if (item is InformationFeedbackItem)
            {
                feedbackMessages = new InformationFeedbackMessage(targetService, item, "Recipe", localizationFactory);
            }
            else if (item is RecipeFeedbackItem)
            {
                feedbackMessages = new RecipeFeedbackMessage(targetService, item, "Recipe", localizationFactory);
            }
            else
            {
                feedbackMessages = new RecipeControlFeedbackMessage(targetService, item, "RecipeControl", localizationFactory);
            }

            return feedbackMessages;
        }

        private FeedbackMessage ScreenServiceFeedBackMessages(IFeedbackItem item)
        {
            FeedbackMessage feedbackMessages;

            // Keypad items are tested before screen and information items. The folder message is
            // the fallback, so an item that matches none of the first three still yields a
            // ScreenFolderFeedbackMessage.
            if (item is KeypadModelFeedbackItem)
            {
                feedbackMessages = new KeypadModelFeedbackMessage(item, "Screen", targetService, localizationFactory);
            }
            else if (item is ScreenFeedbackItem)
            {
                feedbackMessages = new ScreenFeedbackMessage(targetService, item, "Screen", localizationFactory);
            }
            else if (item is InformationFeedbackItem)
            {
                feedbackMessages = new InformationFeedbackMessage(targetService, item, "Screen", localizationFactory);
            }
            else
            {
                feedbackMessages = new ScreenFolderFeedbackMessage(targetService, item, "Screen", localizationFactory);
            }

            return feedbackMessages;
        }
    }
}
