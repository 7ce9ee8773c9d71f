using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interfaces.Binding;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding.LanguageTable;
using Bellero.DomainLayer.Models.CrossReference.ExpressionExtractionLogic;

namespace Bellero.DomainLayer.Models.CrossReference
{
    using System.Collections.Generic;
    using System.Threading;
    using Helpers;
    using Bellero.Utilities;
    using System.Collections.ObjectModel;
    using Interface.Models.Binding;
    using IEventPublisher = Interface.IEventPublisher;
    using ITargetService = Bellero.DomainLayer.Interface.Services.ITargetService;

    /// <summary>
    /// Class used to find match of language text in Binding Sources
    /// </summary>
    public class LanguageTextInBindingSourceFinder : BaseBindingSourceFinder
    {
        #region Fields

        private readonly IEventPublisher _eventHandler;
        private readonly ITargetService _targetService;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LanguageTextInBindingSourceFinder"/> class.
        /// </summary>
        /// <param name="targetService">The Target Service</param>
        /// <param name="eventHandler">The event publisher <see cref="IEventPublisher"/> to use</param>
        internal LanguageTextInBindingSourceFinder(ITargetService targetService, IEventPublisher eventHandler)
        {
            this._targetService = targetService;
            this._eventHandler = eventHandler;
        }

        #endregion Constructor

        #region Public Functions

        /// <summary>
        /// Function to find Matching Language Text within Binding Sources
        /// </summary>
        /// <param name="sourceParameterItem">The parameter item to find in the Binding Sources</param>
        /// <param name="scopeItems">The scope in which to find match</param>
        /// <param name="token">Cancellation token</param>
        public override void FindSource(SourceParameterItem sourceParameterItem, IReadOnlyCollection<IScopeItem> scopeItems, CancellationToken token)
        {
            if (this.HasScreenScope(scopeItems)) return;

            // Find the matching Language Text
            string outDataType;
            var sourceValue = this.GetBindingSourceValue(sourceParameterItem, out outDataType);

            // Check if the Binding Service is available
            if (!(this._targetService.BindingService is IBindingServiceInternal bindingServiceInternal)) return;

            // Make sure if Language Binding Implementation is available
            if (!(bindingServiceInternal.GetBindingImplementor("LanguageTable") is LanguageTableBindingImp languageBindingImplementation)) return;

            // Get the matching List
            var languageTableList = LanguageTextExpressionExtractionLogic.GetLanguageTableMatchingPattern(outDataType, sourceValue, this._targetService);

            // If found , find binding source for each item and add them to reference item
            foreach (var languageTable in languageTableList)
            {
                // Cancellation is checked before each table, so a cancelled search stops after the
                // table it is working on.
                if (token.IsCancellationRequested) return;
                this.FindLanguageTableBindingSource(scopeItems, languageTable, languageBindingImplementation, token);
            }
        }

        #endregion Public Functions

        #region Private Functions

        /// <summary>
        /// Found Binding Source for matching Language Table
        /// </summary>
        /// <param name="scopeItems">The scope of search</param>
        /// <param name="languageTable">The matching language table property</param>
        /// <param name="languageBindingImplementation">The language table binding implementation</param>
        /// <param name="token">CancellationToken</param>
        private void FindLanguageTableBindingSource(IReadOnlyCollection<IScopeItem> scopeItems, KeyValuePair<int, string> languageTable, LanguageTableBindingImp languageBindingImplementation, CancellationToken token)
        {
            // Check Language Table Id
            if (languageTable.Key == -1) return;

            // Get the Weak Collection from language table
            var languageTablePair = new BindingSourceKeyValuePair { Id = languageTable.Key };
            // The source collection is copied into a dictionary that uses the variable-pair
            // comparer, so lookup by ID alone matches the stored keys.
            var languageTableSources = new Dictionary<BindingSourceKeyValuePair, WeakCollection<IBindingSource>>(languageBindingImplementation.LanguageTableSourceCollection, new Binding.Variable.VariablePairCollectionComparer());

            // Find the exact binding source that matches language text language 
            if (!languageTableSources.TryGetValue(languageTablePair, out var bindingCollection))
            {
                return;
            }

            // Match the exact Language Text
            var languageText = SearchHelper.ConvertToList(bindingCollection, binding => LanguageTextExpressionExtractionLogic.IsLanguageTextMatching(languageTable, binding));

            // Add the value to Binding Source
            this.FindReferenceItem(scopeItems, languageTable.Value, languageText, this._eventHandler, token);
        }

        #endregion Private Functions
    }
}
