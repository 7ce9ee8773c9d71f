/*
 * Resolves a cross-reference source finder from a search scope and a source type through a
 * two-level lookup. The constructor fills a table that maps each TargetScope to a delegate.
 * GetSourceFinder picks the delegate for the request's scope, runs it to build a fresh dictionary
 * of finders keyed by SourceType, and returns the one entry asked for. Most builders start from
 * one of two shared base sets, the binding set or the screen-content set, and add scope-specific
 * entries on top. Every finder receives the target service and event publisher held by the
 * factory, and builders for id-based scopes pass the request's TargetId into selected finders.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.CrossReference;
using Bellero.DomainLayer.Models.CrossReference.BaseScreenContentSourceFinder;
using Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.DirectTextSourceFinder;
using Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.SecurityLevelSourceFinder;
using Bellero.DomainLayer.Models.CrossReference.ScriptSourceFinder;

namespace Bellero.DomainLayer.Services.CrossReference
{
    public partial class SourceFinderFactory : ISourceFinderFactory
    {
        /// <summary>
        /// Event publisher handed unchanged to the constructor of every finder this factory builds.
        /// </summary>
        private readonly IEventPublisher _eventHandler;
        /// <summary>
        /// Target service handed to every finder alongside the event publisher.
        /// </summary>
        private readonly ITargetService _targetService;
        /// <summary>
        /// Scope-to-builder table set by the constructor; each value is invoked per lookup and
        /// returns a newly built finder dictionary.
        /// </summary>
        private IReadOnlyDictionary<TargetScope, Func<ScopeParameterItem, IReadOnlyDictionary<SourceType, ISourceFinder>>> sourceFinderDictionary;

        /// <summary>
        /// Internal, so instances are created from within this assembly; both services are stored
        /// as given and passed on to every finder later.
        /// </summary>
        internal SourceFinderFactory(ITargetService targetService, IEventPublisher eventHandler)
        {
            this._targetService = targetService;
            this._eventHandler = eventHandler;
            // Building the table runs no builder yet; the delegates capture this and read the two
            // service fields only when a lookup invokes them.
            this.sourceFinderDictionary = this.CreateSourceFinderDictionary();
        }

        /// <summary>
        /// Alarm scope: the seven binding finders plus an alarm-specific direct-text finder, eight
        /// entries in all.
        /// </summary>
        private IReadOnlyDictionary<SourceType, ISourceFinder> CreateAlarmSourceFinder()
        {
            // Each call gets a fresh binding set, so adding DirectText here cannot affect the
            // dictionaries returned by other builders.
            var returnDic = this.CreateInBindingSourceFinder();

            returnDic.Add(SourceType.DirectText, new DirectTextInAlarmSourceFinder(this._targetService, this._eventHandler));

            return returnDic;
        }

        /// <summary>
        /// Scope covering every content: the eight screen-content finders plus composite
        /// direct-text and security-level finders, ten entries in all.
        /// </summary>
        private IReadOnlyDictionary<SourceType, ISourceFinder> CreateAllContentsSourceFinder()
        {
            var returnDic = this.CreateScreenContentSourceFinder();

            // The all-contents finder is given a per-content direct-text finder built without a
            // TargetId, unlike the one in CreateContentIdSourceFinder.
            returnDic.Add(SourceType.DirectText, new DirectTextInAllContentsSourceFinder(this._targetService, this._eventHandler, new DirectTextInContentIdSourceFinder(this._targetService, this._eventHandler)));
            // Same wrapping for security levels: an all-contents finder around a per-content
            // finder with no TargetId set.
            returnDic.Add(SourceType.SecurityLevel, new SecurityLevelInAllContentsSourceFinder(this._targetService, this._eventHandler, new SecurityLevelInContentIdSourceFinder(this._targetService, this._eventHandler)));

            return returnDic;
        }

        /// <summary>
        /// Mirrors CreateAllContentsSourceFinder for screens: the screen-content base set plus
        /// all-screens direct-text and security-level finders, each wrapping a per-screen finder.
        /// </summary>
        private IReadOnlyDictionary<SourceType, ISourceFinder> CreateAllScreensSourceFinder()
        {
            var returnDic = this.CreateScreenContentSourceFinder();

            returnDic.Add(SourceType.DirectText, new DirectTextInAllScreensSourceFinder(this._targetService, this._eventHandler, new DirectTextInScreenIdSourceFinder(this._targetService, this._eventHandler)));
            returnDic.Add(SourceType.SecurityLevel, new SecurityLevelInAllScreensSourceFinder(this._targetService, this._eventHandler, new SecurityLevelInScreenIdSourceFinder(this._targetService, this._eventHandler)));

            return returnDic;
        }

        /// <summary>
        /// Single content: the screen-content base set, with only the direct-text and
        /// security-level finders bound to targetId while the other eight get no id. For targetId 5
        /// this gives ten entries, two of which carry TargetId 5.
        /// </summary>
        private IReadOnlyDictionary<SourceType, ISourceFinder> CreateContentIdSourceFinder(int targetId)
        {
            var returnDic = this.CreateScreenContentSourceFinder();

            returnDic.Add(SourceType.DirectText, new DirectTextInContentIdSourceFinder(this._targetService, this._eventHandler) { TargetId = targetId });
            returnDic.Add(SourceType.SecurityLevel, new SecurityLevelInContentIdSourceFinder(this._targetService, this._eventHandler) { TargetId = targetId });

            return returnDic;
        }

        /// <summary>
        /// Scripts of one content: six finders. Five take the ObjectScripts filter and no id.
        /// Converter, LanguageID, ConstantValue and SecurityLevel have no entry, so GetSourceFinder
        /// returns null for them under this scope.
        /// </summary>
        private IReadOnlyDictionary<SourceType, ISourceFinder> CreateContentScriptSourceFinder(int targetId)
        {
            var returnDic = new Dictionary<SourceType, ISourceFinder>();

            // Each finder gets its own single-element filter array rather than sharing one.
            returnDic.Add(SourceType.Variable, new VariableInScriptSourceFinder(this._targetService, this._eventHandler, new[] { ScreenDesignItemType.ObjectScripts }));
            returnDic.Add(SourceType.Alarm, new AlarmInScriptSourceFinder(this._targetService, this._eventHandler, new[] { ScreenDesignItemType.ObjectScripts }));
            returnDic.Add(SourceType.Target, new TargetInScriptSourceFinder(this._targetService, this._eventHandler, new[] { ScreenDesignItemType.ObjectScripts }));
            returnDic.Add(SourceType.Recipe, new RecipeInScriptSourceFinder(this._targetService, this._eventHandler, new[] { ScreenDesignItemType.ObjectScripts }));
            // Unlike the five script finders around it, this one takes no filter array and instead
            // is scoped by TargetId.
            returnDic.Add(SourceType.DirectText, new DirectTextInScriptContentIdSourceFinder(this._targetService, this._eventHandler) { TargetId = targetId });
            returnDic.Add(SourceType.GraphicObject, new GraphicObjectInScriptSourceFinder(this._targetService, this._eventHandler, new[] { ScreenDesignItemType.ObjectScripts }));

            return returnDic;
        }

        /// <summary>
        /// Converters scope: binding base set plus a converter-specific direct-text finder.
        /// </summary>
        private IReadOnlyDictionary<SourceType, ISourceFinder> CreateConvertersSourceFinder()
        {
            var returnDic = this.CreateInBindingSourceFinder();

            returnDic.Add(SourceType.DirectText, new DirectTextInConvertersSourceFinder(this._targetService, this._eventHandler));

            return returnDic;
        }

        /// <summary>
        /// Global scripts need no id. Every finder here filters on
        /// ScreenDesignItemType.GlobalScripts.
        /// </summary>
        private IReadOnlyDictionary<SourceType, ISourceFinder> CreateGlobalScriptSourceFinder()
        {
            // Same six keys as the content and screen script builders; here the direct-text finder
            // takes neither a filter array nor an id.
            var returnDic = new Dictionary<SourceType, ISourceFinder>();

            returnDic.Add(SourceType.Variable, new VariableInScriptSourceFinder(this._targetService, this._eventHandler, new[] { ScreenDesignItemType.GlobalScripts }));
            returnDic.Add(SourceType.Alarm, new AlarmInScriptSourceFinder(this._targetService, this._eventHandler, new[] { ScreenDesignItemType.GlobalScripts }));
            returnDic.Add(SourceType.Target, new TargetInScriptSourceFinder(this._targetService, this._eventHandler, new[] { ScreenDesignItemType.GlobalScripts }));
            returnDic.Add(SourceType.Recipe, new RecipeInScriptSourceFinder(this._targetService, this._eventHandler, new[] { ScreenDesignItemType.GlobalScripts }));
            returnDic.Add(SourceType.DirectText, new DirectTextInGlobalScriptSourceFinder(this._targetService, this._eventHandler));
            returnDic.Add(SourceType.GraphicObject, new GraphicObjectInScriptSourceFinder(this._targetService, this._eventHandler, new[] { ScreenDesignItemType.GlobalScripts }));

            return returnDic;
        }

        /// <summary>
        /// Returns a new mutable Dictionary so that callers can add one extra key. That key is
        /// DirectText in most builders and SecurityLevel in CreateTargetSourceFinder.
        /// Adding a key that this base set already holds makes Add throw.
        /// </summary>
        private Dictionary<SourceType, ISourceFinder> CreateInBindingSourceFinder()
        {
            // Seven entries. Unlike the screen-content set there is no ConstantValue key.
            // DirectText and SecurityLevel are absent too, leaving them for the calling builder to
            // add.
            return new Dictionary<SourceType, ISourceFinder>
            {
                { SourceType.Variable, new VariableInBindingSourceFinder(this._targetService, this._eventHandler) },
                { SourceType.Alarm, new AlarmInBindingSourceFinder(this._targetService, this._eventHandler) },
                { SourceType.Target, new TargetInBindingSourceFinder(this._targetService, this._eventHandler) },
                { SourceType.Recipe, new RecipeInBindingSourceFinder(this._targetService, this._eventHandler) },
                { SourceType.Converter, new ConverterInBindingSourceFinder(this._targetService, this._eventHandler) },
                { SourceType.GraphicObject, new GraphicalObjectInBindingSourceFinder(this._targetService, this._eventHandler) },
                { SourceType.LanguageID, new LanguageTextInBindingSourceFinder(this._targetService, this._eventHandler) }
            };
        }

        /// <summary>
        /// Language scope holds a single entry, so every source type except DirectText yields null
        /// from GetSourceFinder.
        /// </summary>
        private IReadOnlyDictionary<SourceType, ISourceFinder> CreateLanguageSourceFinder()
        {
            return new Dictionary<SourceType, ISourceFinder> { { SourceType.DirectText, new DirectTextInLanguageSourceFinder(this._targetService, this._eventHandler) } };
        }

        /// <summary>
        /// Logging scope: binding base set plus a logging-specific direct-text finder.
        /// </summary>
        private IReadOnlyDictionary<SourceType, ISourceFinder> CreateLoggingSourceFinder()
        {
            var returnDic = this.CreateInBindingSourceFinder();

            returnDic.Add(SourceType.DirectText, new DirectTextInLoggingSourceFinder(this._targetService, this._eventHandler));

            return returnDic;
        }

        /// <summary>
        /// Recipe scope: binding base set plus a recipe-specific direct-text finder.
        /// </summary>
        private IReadOnlyDictionary<SourceType, ISourceFinder> CreateRecipeSourceFinder()
        {
            var returnDic = this.CreateInBindingSourceFinder();

            returnDic.Add(SourceType.DirectText, new DirectTextInRecipeSourceFinder(this._targetService, this._eventHandler));

            return returnDic;
        }

        /// <summary>
        /// Returns a new mutable Dictionary rather than the read-only interface so that the screen
        /// and content builders can add their DirectText and SecurityLevel entries to
        /// it. Those keys must not already be here, because Dictionary.Add throws ArgumentException
        /// on a duplicate key.
        /// </summary>
        private Dictionary<SourceType, ISourceFinder> CreateScreenContentSourceFinder()
        {
            // Eight entries. ConstantValue is served by a second
            // VariableInScreenContentSourceFinder instance, the same finder type that serves
            // Variable.
            return new Dictionary<SourceType, ISourceFinder>
            {
                { SourceType.Variable , new VariableInScreenContentSourceFinder(this._targetService, this._eventHandler) },
                { SourceType.Alarm, new AlarmInScreenContentSourceFinder(this._targetService, this._eventHandler) },
                { SourceType.Target, new TargetInScreenContentSourceFinder(this._targetService, this._eventHandler) },
                { SourceType.Recipe, new RecipeInScreenContentSourceFinder(this._targetService, this._eventHandler) },
                { SourceType.LanguageID, new LanguageTextInScreenContentSourceFinder(this._targetService, this._eventHandler) },
                { SourceType.Converter, new ConverterInScreenContentSourceFinder(this._targetService, this._eventHandler) },
                { SourceType.ConstantValue, new VariableInScreenContentSourceFinder(this._targetService, this._eventHandler) },
                { SourceType.GraphicObject, new GraphicObjectInScreenContentSourceFinder(this._targetService, this._eventHandler)}
            };
        }

        /// <summary>
        /// Single screen: like CreateContentIdSourceFinder but with screen finders. For targetId 3
        /// the result has ten entries, and its DirectText and SecurityLevel finders carry TargetId
        /// 3.
        /// </summary>
        private IReadOnlyDictionary<SourceType, ISourceFinder> CreateScreenIdSourceFinder(int targetId)
        {
            var returnDic = this.CreateScreenContentSourceFinder();

            returnDic.Add(SourceType.DirectText, new DirectTextInScreenIdSourceFinder(this._targetService, this._eventHandler) { TargetId = targetId });
            returnDic.Add(SourceType.SecurityLevel, new SecurityLevelInScreenIdSourceFinder(this._targetService, this._eventHandler) { TargetId = targetId });

            return returnDic;
        }

        /// <summary>
        /// Matches CreateContentScriptSourceFinder, but filters on ScreenDesignItemType.ScreenScripts, and
        /// its direct-text finder is bound to the screen given by targetId.
        /// </summary>
        private IReadOnlyDictionary<SourceType, ISourceFinder> CreateScreenScriptSourceFinder(int targetId)
        {
            var returnDic = new Dictionary<SourceType, ISourceFinder>();

            // The four finders for Variable, Alarm, Target and Recipe, plus GraphicObject, share
            // the ScreenScripts filter and receive no id.
            returnDic.Add(SourceType.Variable, new VariableInScriptSourceFinder(this._targetService, this._eventHandler, new[] { ScreenDesignItemType.ScreenScripts }));
            returnDic.Add(SourceType.Alarm, new AlarmInScriptSourceFinder(this._targetService, this._eventHandler, new[] { ScreenDesignItemType.ScreenScripts }));
            returnDic.Add(SourceType.Target, new TargetInScriptSourceFinder(this._targetService, this._eventHandler, new[] { ScreenDesignItemType.ScreenScripts }));
            returnDic.Add(SourceType.Recipe, new RecipeInScriptSourceFinder(this._targetService, this._eventHandler, new[] { ScreenDesignItemType.ScreenScripts }));
            returnDic.Add(SourceType.DirectText, new DirectTextInScriptScreenIdSourceFinder(this._targetService, this._eventHandler) { TargetId = targetId });
            returnDic.Add(SourceType.GraphicObject, new GraphicObjectInScriptSourceFinder(this._targetService, this._eventHandler, new[] { ScreenDesignItemType.ScreenScripts }));

            return returnDic;
        }

        private IReadOnlyDictionary<SourceType, ISourceFinder> CreateSecurityLevelSourceFinder()
        {
            // The security-level scope holds one entry, SecurityLevel.
            return new Dictionary<SourceType, ISourceFinder> { { SourceType.SecurityLevel, new SecurityLevelInsecuritySourceFinder(this._targetService, this._eventHandler) } };
        }

        /// <summary>
        /// Maps each search scope to a delegate, not to a finished dictionary, so the finders are
        /// built only when asked for. Only ContentId, ScreenId, ScriptScreenId and ScriptContentId read the
        /// TargetId from the ScopeParameterItem; every other entry ignores its argument.
        /// TargetScope.AllScripts calls CreateAllScriptSourceFinder, which sits in another part of
        /// this partial class.
        /// </summary>
        private IReadOnlyDictionary<TargetScope, Func<ScopeParameterItem, IReadOnlyDictionary<SourceType, ISourceFinder>>> CreateSourceFinderDictionary()
        {
            return new Dictionary<TargetScope, Func<ScopeParameterItem, IReadOnlyDictionary<SourceType, ISourceFinder>>>
            {
                { TargetScope.Variables, s => this.CreateVariablesSourceFinder() },
                { TargetScope.AllScreens, s => this.CreateAllScreensSourceFinder() },
                { TargetScope.AllContents, s => this.CreateAllContentsSourceFinder() },
                { TargetScope.ContentId, s => this.CreateContentIdSourceFinder(s.TargetId) },
                { TargetScope.ScreenId, s => this.CreateScreenIdSourceFinder(s.TargetId) },
                { TargetScope.ScriptScreenId, s => this.CreateScreenScriptSourceFinder(s.TargetId) },
                { TargetScope.ScriptContentId, s => this.CreateContentScriptSourceFinder(s.TargetId) },
                { TargetScope.AllScripts, s => this.CreateAllScriptSourceFinder() },
                { TargetScope.GlobalScript, s => this.CreateGlobalScriptSourceFinder() },
                { TargetScope.Alarm, s => this.CreateAlarmSourceFinder() },
                { TargetScope.Security, s => this.CreateSecurityLevelSourceFinder() },
                { TargetScope.Target, s => this.CreateTargetSourceFinder() },
                { TargetScope.Logging, s => this.CreateLoggingSourceFinder() },
                { TargetScope.Recipe, s => this.CreateRecipeSourceFinder() },
                { TargetScope.Converters, s => this.CreateConvertersSourceFinder() },
                { TargetScope.Language, s => this.CreateLanguageSourceFinder() },
                { TargetScope.SystemKeypad, s => this.CreateSystemKeypadSourceFinder() }
            };
        }

        /// <summary>
        /// System keypad scope: two entries, a keypad direct-text finder and the same language-text
        /// finder type the binding set uses.
        /// </summary>
        private IReadOnlyDictionary<SourceType, ISourceFinder> CreateSystemKeypadSourceFinder()
        {
            return new Dictionary<SourceType, ISourceFinder>
            {
                { SourceType.DirectText, new DirectTextInSystemKeypadSourceFinder(this._targetService, this._eventHandler) },
                { SourceType.LanguageID, new LanguageTextInBindingSourceFinder(this._targetService, this._eventHandler) }
            };
        }

        /// <summary>
        /// Target scope: binding base set plus SecurityLevel in place of DirectText, so DirectText
        /// lookups under this scope return null.
        /// </summary>
        private IReadOnlyDictionary<SourceType, ISourceFinder> CreateTargetSourceFinder()
        {
            var returnDic = this.CreateInBindingSourceFinder();

            returnDic.Add(SourceType.SecurityLevel, new SecurityLevelInTargetSourceFinder(this._targetService, this._eventHandler));

            return returnDic;
        }

        /// <summary>
        /// Variables scope: binding base set plus a variable-specific direct-text finder, eight
        /// entries in all.
        /// </summary>
        private IReadOnlyDictionary<SourceType, ISourceFinder> CreateVariablesSourceFinder()
        {
            var returnDic = this.CreateInBindingSourceFinder();

            returnDic.Add(SourceType.DirectText, new DirectTextInvariableSourceFinder(this._targetService, this._eventHandler));

            return returnDic;
        }

        /// <summary>
        /// Builds three direct-text finders for scripts, covering global scripts, scripts in all
        /// screens and scripts in all contents. The last two each wrap a per-id script finder built
        /// without a TargetId. A new list with new instances is returned on each call.
        /// </summary>
        private IList<BaseDirectTextScriptsSourceFinder> GetDirectTextAllScriptSourceFinders()
        {
            return new List<BaseDirectTextScriptsSourceFinder>
            {
                new DirectTextInGlobalScriptSourceFinder(this._targetService, this._eventHandler),
                new DirectTextInAllScriptInScreensSourceFinder(this._targetService, this._eventHandler, new DirectTextInScriptScreenIdSourceFinder(this._targetService, this._eventHandler)),
                new DirectTextInAllScriptInContentsSourceFinder(this._targetService, this._eventHandler, new DirectTextInScriptContentIdSourceFinder(this._targetService, this._eventHandler))
            };
        }

        /// <summary>
        /// Returns null, never throws, when the scope has no entry in the table or the chosen
        /// finder set has no entry for the source type. For example, SourceType.SecurityLevel
        /// under TargetScope.Language gives null, and so does DirectText under
        /// TargetScope.Security. Callers must check for null before use.
        /// </summary>
        public ISourceFinder GetSourceFinder(ScopeParameterItem scopeParameterItem, SourceType sourceType)
        {
            Func<ScopeParameterItem, IReadOnlyDictionary<SourceType, ISourceFinder>> findSourceFinder;

            // A TargetScope value with no entry in the table ends here. A null scopeParameterItem
            // is not checked and throws NullReferenceException on this line.
            if (!this.sourceFinderDictionary.TryGetValue(scopeParameterItem.TargetScope, out findSourceFinder))
            {
                return null;
            }

            ISourceFinder returnSourceFinder;
            // Invoking the delegate builds the whole finder set for the scope, and only the
            // requested entry is kept. For example, scope Alarm with source Variable builds eight
            // finders and returns the VariableInBindingSourceFinder. Since every builder creates
            // new objects, two lookups never return the same finder instance.
            if (!findSourceFinder(scopeParameterItem).TryGetValue(sourceType, out returnSourceFinder))
            {
                return null;
            }

            return returnSourceFinder;
        }
    }
}
