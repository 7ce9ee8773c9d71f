/*
 * Builds the finder table for a search across all scripts at once, with one finder per source
 * type, each given the factory's target service and event handler.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Models.CrossReference.NonbindingSourceFinder.DirectTextSourceFinder;
using Bellero.DomainLayer.Models.CrossReference.ScriptSourceFinder;

namespace Bellero.DomainLayer.Services.CrossReference
{
    public partial class SourceFinderFactory
    {
        /// <summary>
        /// The all-scripts scope: the script finders search the global, screen and object scripts,
        /// and the direct-text finder runs the direct-text finders of all scripts.
        /// </summary>
        private IReadOnlyDictionary<SourceType, ISourceFinder> CreateAllScriptSourceFinder()
        {
            // This one array is passed to all five script finders, so changing it widens or
            // narrows the search for every source type at once.
            var allScripts = new[] { ScreenDesignItemType.GlobalScripts, ScreenDesignItemType.ScreenScripts, ScreenDesignItemType.ObjectScripts };

            // DirectText is the only entry not given the script kinds; it wraps the finders from
            // GetDirectTextAllScriptSourceFinders instead. Each call builds a new dictionary, so
            // every caller gets its own table.
            return new Dictionary<SourceType, ISourceFinder>
            {
                { SourceType.Variable, new VariableInScriptSourceFinder(this._targetService, this._eventHandler, allScripts) },
                { SourceType.Alarm, new AlarmInScriptSourceFinder(this._targetService, this._eventHandler, allScripts) },
                { SourceType.Target, new TargetInScriptSourceFinder(this._targetService, this._eventHandler, allScripts) },
                { SourceType.Recipe, new RecipeInScriptSourceFinder(this._targetService, this._eventHandler, allScripts) },
                { SourceType.DirectText, new DirectTextInAllScriptsSourceFinder(this._targetService, this._eventHandler, this.GetDirectTextAllScriptSourceFinders()) },
                { SourceType.GraphicObject, new GraphicObjectInScriptSourceFinder(this._targetService, this._eventHandler, allScripts) }
            };
        }
    }
}
