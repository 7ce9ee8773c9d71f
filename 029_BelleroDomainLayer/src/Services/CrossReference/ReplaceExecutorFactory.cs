/*
 * Chooses and builds the replace executor for one group of organized data, keyed on the group's
 * OrganizedDataType. The constructor stores the target service and event publisher and then builds
 * a table of creation delegates. Each delegate reads those two fields when it runs, so every
 * executor the factory makes shares the same service and publisher. GetReplaceExecutor looks the
 * group's type up in that table and calls the matching delegate, or returns null for a type with
 * no entry.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.CrossReference.ReplaceExecutor;
using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Services.CrossReference
{
    public class ReplaceExecutorFactory : IReplaceExecutorFactory
    {
        private readonly IEventPublisher _eventHandler;
        /// <summary>
        /// Maps each organized data type to a delegate that creates an executor. Some types share
        /// one executor class, such as Alarm and AlarmGroup, Logging and LoggingGroup, or Screen
        /// and ScreenContent.
        /// </summary>
        private readonly IReadOnlyDictionary<OrganizedDataType, Func<Models.CrossReference.OrganizedData, IReplaceExecutor>> _replaceExecutorDictionary;
        private readonly ITargetService _targetService;

        public ReplaceExecutorFactory(ITargetService targetService, IEventPublisher eventHandler)
        {
            _eventHandler = eventHandler;
            _targetService = targetService;
            // The delegates reference the fields rather than copies of them, so they hand out
            // whatever was assigned just above.
            _replaceExecutorDictionary = CreateReplaceExecutorDictionary();
        }

        /// <summary>
        /// Each delegate ignores its OrganizedData argument and builds a new executor on every
        /// call, so no executor instance is cached or reused.
        /// </summary>
        private Dictionary<OrganizedDataType, Func<Models.CrossReference.OrganizedData, IReplaceExecutor>> CreateReplaceExecutorDictionary() => new Dictionary<OrganizedDataType, Func<Models.CrossReference.OrganizedData, IReplaceExecutor>>
        {
            [OrganizedDataType.Variable] = (op) => new VariableDataReplaceExecutor(_targetService, _eventHandler),
            [OrganizedDataType.Screen] = (op) => new ScreenDataReplaceExecutor(_targetService, _eventHandler),
            [OrganizedDataType.Alarm] = (op) => new AlarmDataReplaceExecutor(_targetService, _eventHandler),
            [OrganizedDataType.AlarmGroup] = (op) => new AlarmDataReplaceExecutor(_targetService, _eventHandler),
            [OrganizedDataType.Converter] = (op) => new ConverterDataReplaceExecutor(_targetService, _eventHandler),
            [OrganizedDataType.Logging] = (op) => new LoggingDataReplaceExecutor(_targetService, _eventHandler),
            [OrganizedDataType.LoggingGroup] = (op) => new LoggingDataReplaceExecutor(_targetService, _eventHandler),
            [OrganizedDataType.RecipeGroup] = (op) => new RecipeDataReplaceExecutor(_targetService, _eventHandler),
            [OrganizedDataType.RecipeElement] = (op) => new RecipeDataReplaceExecutor(_targetService, _eventHandler),
            [OrganizedDataType.Target] = (op) => new TargetDataReplaceExecutor(_targetService, _eventHandler),
            [OrganizedDataType.Script] = (op) => new ScriptDataReplaceExecutor(_targetService, _eventHandler),
            [OrganizedDataType.SystemKeypad] = (op) => new KeypadDataReplaceExecutor(_targetService, _eventHandler),
            [OrganizedDataType.LanguageText] = (op) => new LanguageTextDataReplaceExecutor(_targetService, _eventHandler),
            [OrganizedDataType.UserGroup] = (op) => new UserGroupDataReplaceExecutor(_targetService, _eventHandler),
            [OrganizedDataType.ScreenContent] = (op) => new ScreenDataReplaceExecutor(_targetService, _eventHandler),
        };

        /// <summary>
        /// Only organizedData.Type decides the result; the toBeReplacedWith argument is not read in
        /// this method.
        /// </summary>
        public IReplaceExecutor GetReplaceExecutor(Models.CrossReference.OrganizedData organizedData, SourceParameterItem toBeReplacedWith)
        {
            // Any OrganizedDataType value not listed in the table gives null here instead of an
            // exception, so callers receive null for such groups.
            if (!_replaceExecutorDictionary.TryGetValue(organizedData.Type, out var replaceExecutor))
                return null;

            return replaceExecutor(organizedData);
        }
    }
}
