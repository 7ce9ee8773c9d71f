using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.Converter;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Interface.Services.Language;
using Bellero.DomainLayer.Interface.Services.Multilanguage;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.Theme;
using Bellero.DomainLayer.Interface.Services.UserManagement;
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Interfaces.Services.CrossReference;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers
{
    /// <summary>
    /// This class represents a node without any content. It serves as PlaceHolder node instead of null,
    /// and can be removed if the validation returns false for any expression.
    /// </summary>
    internal class EmptyExpressionNode : TerminalNode
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EmptyExpressionNode"/> class.
        /// </summary>
        /// <param name="service">The target service.</param>
        /// <param name="rootNode">The root model node.</param>
        /// <param name="data">The data dictionary.</param>
        /// <param name="factory">The expression node factory.</param>
        public EmptyExpressionNode(ITargetService service, IPropertyObject rootNode, IDictionary<string, object> data, IExpressionParser factory)
            : base(service, rootNode, data, factory)
        {
        }

        /// <summary>
        /// Creates a default <see cref="EmptyExpressionNode"/> instance with empty data
        /// </summary>
        /// <param name="parser">The expression parser.</param>
        /// <returns>The default expression node</returns>
        public static ScriptNode CreateDefault(IExpressionParser parser)
        {
            // A fresh dictionary is made on each call, so no two default nodes share mutable data.
            Dictionary<string, object> data = new Dictionary<string, object>();
            // The expression text is set to an empty string, never left absent, so code that reads
            // this key from the data dictionary finds a string rather than a missing entry.
            data["Expression"] = string.Empty;
            // The type is empty as well, matching the node's empty text output.
            data["Type"] = string.Empty;

            return new EmptyExpressionNode(new DummyTargetService(), new DummyPropertyObject(), data, parser);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EmptyExpressionNode"/> class.
        /// </summary>
        /// <param name="service">The target service.</param>
        /// <param name="rootNode">The root model node.</param>
        /// <param name="node">The syntax node.</param>
        /// <param name="factory">The expression node factory.</param>
        public EmptyExpressionNode(ITargetService service, IPropertyObject rootNode, Microsoft.CodeAnalysis.SyntaxNode node, IExpressionParser factory)
           : base(service, rootNode, node, factory)
        {
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns the lua string.
        /// </summary>
        /// <param name="tabCount">The tab count.</param>
        /// <returns>Lua string</returns>
        public override string ToLuaString(int tabCount)
        {
            // The node produces no Lua code at any indentation, so tabCount is ignored and the
            // enclosing script gets nothing added for this node.
            return string.Empty;
        }

        /// <summary>
        /// Returns the expression as normalized expressions string.
        /// </summary>
        /// <returns>Normalized expression string</returns>
        public override string ToNormalizedString()
        {
            // The normalized form is empty, so an empty formula compares and stores as an empty
            // string and never as null.
            return string.Empty;
        }

        /// <summary>
        /// Returns the expression as regular string.
        /// </summary>
        /// <returns>Expression string</returns>
        public override string ToString()
        {
            // The display form is also empty, keeping all three text outputs consistent for a node
            // with no content.
            return string.Empty;
        }

        #endregion

        #region DummyTargetService

        /// <summary>
        /// This class represents a dummy target service.
        /// </summary>
        [CoverageExclude]
        private class DummyTargetService : ITargetService
        {
            #region Interface implementation

            /// <summary>
            /// Gets the alarm service.
            /// </summary>
            /// <value>The alarm service.</value>
            public IAlarmService AlarmService
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the binding service.
            /// </summary>
            /// <value>The binding service.</value>
            public IBindingService BindingService
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the color set manager.
            /// </summary>
            /// <value>The color set manager.</value>
            public IColorSetManager ColorSetManager
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the compound access service.
            /// </summary>
            /// <value>The compound access service.</value>
            public Bellero.DomainLayer.Interface.Services.ScreenDesign.ICompoundAccessService CompoundAccessor
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the converter service.
            /// </summary>
            /// <value>The converter service.</value>
            public IConverterService ConverterService
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the cross reference service.
            /// </summary>
            public ICrossReferenceService CrossReferenceService
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the logging service.
            /// </summary>
            /// <value>The logging service.</value>
            public ILoggingService DataLoggingService
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the database size calculation.
            /// </summary>
            /// <value>The database size calculation.</value>
            public IDbCalculation DbSizeCalculation
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the eventhandler service.
            /// </summary>
            public IServiceEventHandler EventHandler
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the FeedbackItems.
            /// </summary>
            public IEnumerable<IFeedbackItem> FeedbackItems
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the first error level.
            /// </summary>
            public ErrorLevels FirstErrorLevel
            {
                get { return ErrorLevels.Error; }
            }

            /// <summary>
            /// Gets the list of properties which should be ignored while validation. Mapping is according to the property which is available in PropertyInfo attribute of ModelProperty attribute.
            /// </summary>
            public IReadOnlyList<string> IgnoredProperties
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets or sets a value indicating whether this instance is dirty.
            /// </summary>
            public bool IsDirty
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets or sets a value indicating whether this instance is modified.
            /// </summary>
            bool IServiceBase.IsModified
            {
                // This explicit interface member is reached only through an IServiceBase
                // reference, and it throws in both directions just like IsDirty.
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets or sets a value indicating whether this instance is RT files outdated.
            /// </summary>
            public bool IsRTFilesOutdated { get; set; }

            /// <summary>
            /// Gets the language service.
            /// </summary>
            /// <value>The language service.</value>
            public ILanguageService LanguageService
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the multi language manager.
            /// </summary>
            public IMultiLanguageManager MultiLanguageManager
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the property marker container.
            /// </summary>
            public IPropertyMarkerContainer PropertyMarkerContainer
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the property validation manager.
            /// </summary>
            public IPropertyValidationManager PropertyValidationManager
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the recipe service.
            /// </summary>
            public IRecipeService RecipeService { get { return null; } }

            /// <summary>
            /// Gets the screen service.
            /// </summary>
            public IScreenService ScreenService
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the script access service.
            /// </summary>
            public Bellero.ScriptServices.Interfaces.IScriptAccessService ScriptAccessor
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the target.
            /// </summary>
            public Interface.Models.Device.ITarget Target
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the target application limit.
            /// </summary>
            public ITargetApplicationLimit TargetApplicationLimit => null;

            /// <summary>
            /// Gets the theme manager.
            /// </summary>
            public IThemeManager ThemeManager
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the user management service.
            /// </summary>
            public IUserManagementService UserManagementService
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the validate targets.
            /// </summary>
            public IEnumerable<IValidate> ValidateTargets
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the variable service.
            /// </summary>
            public IVariableService VariableService
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Generates the specified output path.
            /// </summary>
            /// <param name="outputPath">The output path.</param>
            public void Generate(string outputPath, bool isIncremental, bool isValidationError, Action<int, string, string> progressNotification = null)
            {

            }

            /// <summary>
            /// Gets errors if any.
            /// </summary>
            /// <returns>Enumeration of validation feedback items</returns>
            public IEnumerable<IFeedbackItem> GetErrors()
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Gets the save dictionary.
            /// </summary>
            /// <returns>The save dictionary.</returns>
            public IDictionary<string, object> GetSaveDictionary()
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Initializes the data.
            /// </summary>
            /// <param name="data">The data.</param>
            public void InitializeData(IList<object> data)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Adds the error.
            /// </summary>
            /// <param name="propertyName">Name of the property.</param>
            /// <param name="feedbackItems">The feedback items.</param>
            public void AddError(string propertyName, IEnumerable<IFeedbackItem> feedbackItems)
            {

            }

            /// <summary>
            /// Creates the feedback information.
            /// </summary>
            public void CreateFeedbackInformation(string messageKey)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Disposes this instance.
            /// </summary>
            public void Dispose()
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Gets the binding dictionary.
            /// </summary>
            /// <param name="expression">The expression.</param>
            /// <returns>The binding dictionary.</returns>
            public Dictionary<string, object> GetBindingDictionary(string expression)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Gets the feedback items by model.
            /// </summary>
            /// <param name="itemType">Type of the item.</param>
            /// <param name="modelIdentifier">The model identifier.</param>
            public IEnumerable<IFeedbackItem> GetFeedbackItemsByModel(FeedbackItemType itemType, string modelIdentifier)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Gets the feedback items by type.
            /// </summary>
            /// <param name="itemType">Type of the item.</param>
            public IEnumerable<IFeedbackItem> GetFeedbackItemsByType(FeedbackItemType itemType)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Gets the item.
            /// </summary>
            /// <param name="tokens">The tokens.</param>
            /// <param name="searchString">The search string.</param>
            /// <param name="count">The count.</param>
            public ISearchResult GetItem(IEnumerable<string> tokens, string searchString, int count)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Resets the is dirty.
            /// </summary>
            public void ResetIsDirty()
            {
                // Resetting the dirty state throws, which is consistent with IsDirty throwing on
                // read and write.
                throw new NotImplementedException();
            }

            /// <summary>
            /// Sets the type of the target model for special target.
            /// </summary>
            /// <param name="isEthernetTransfer">if set to <c>true</c> [is ethernet transfer].</param>
            public void SetTargetModelForSpecialTargetType(bool isEthernetTransfer = false)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Validates this instance.
            /// </summary>
            public void Validate()
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Raises the ApplicationLimitWarning event
            /// </summary>
            /// <param name="warning">ApplicationLimitWarning defines the warning of limits</param>
            public void RaiseLimitReachedEvent(ApplicationLimitWarning warning)
            {

            }

            #endregion
        }

        #endregion

        #region DummyPropertyObject

        /// <summary>
        /// This class represents a dummy property object.
        /// </summary>
        private class DummyPropertyObject : IPropertyObject
        {
            #region Interface implementation

            /// <summary>
            /// Gets or sets the type of the base.
            /// </summary>
            /// <value>The type of the base.</value>
            public string BaseType
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }
            /// <summary>
            /// Gets the identifier.
            /// </summary>
            public string Identifier { get { return string.Empty; } }

            /// <summary>
            /// Gets or sets a value indicating whether [name supported].
            /// </summary>
            public bool NameSupported { get; set; }

            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>The name.</value>
            public string Name
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets or sets the parent.
            /// </summary>
            /// <value>The parent.</value>
            public IPropertyObject Parent
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the properties.
            /// </summary>
            public IPropertyCollection Properties
            {
                get { throw new NotImplementedException(); }
            }



            /// <summary>
            /// Gets or sets the property objects.
            /// </summary>
            /// <value>The property objects.</value>
            public ObservableCollection<IPropertyObject> PropertyObjects
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the script.
            /// </summary>
            /// <value>The script.</value>
            public object Script
            {
                get { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Method points to the Add(...) methode of the PropertyCollection
            /// </summary>
            public void Add(IPropertyObject model)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Disposes this instance.
            /// </summary>
            public void Dispose()
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Gets or sets the theme.
            /// </summary>
            public string Theme
            {
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets or sets the type.
            /// </summary>
            /// <value>The type.</value>
            public string Type
            {
                // The object type is not available here, even though the node's data holds an
                // empty Type entry.
                get { throw new NotImplementedException(); }
                set { throw new NotImplementedException(); }
            }

            /// <summary>
            /// Gets the save dictionary.
            /// </summary>
            /// <returns>The save dictionary.</returns>
            public IDictionary<string, object> GetSaveDictionary()
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Method points to the Insert(...) methode of the PropertyCollection
            /// </summary>
            public void Insert(int index, IPropertyObject model)
            {
                throw new NotImplementedException();
            }

            /// <summary>
            /// Sets the property value.
            /// </summary>
            /// <param name="property">The property.</param>
            /// <param name="value">The value.</param>
            /// <returns>True when successfull, otherwise false.</returns>
            public bool SetPropertyValue(IProperty property, IPropertyValue value)
            {
                throw new NotImplementedException();
            }

            #endregion
        }

        #endregion
    }
}
