using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.Binding;
using Bellero.DomainLayer.Interface.Services.Converter;
using Bellero.DomainLayer.Interfaces.Services.CrossReference;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Interface.Services.Device;
using Bellero.DomainLayer.Interface.Services.Language;
using Bellero.DomainLayer.Interface.Services.Multilanguage;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.Theme;
using Bellero.DomainLayer.Interface.Services.UserManagement;
using Bellero.DomainLayer.Interface.Services.Validation;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services
{
    /// <summary>
    /// Offers services to manage target.
    /// include: alarm / binding / converter / theme /script/localize/color/variable
    /// </summary>
    public interface ITargetService : IServiceBase, IEventHandler, IDisposable, IDictionarySerializer, IValidate, ICodeGenerateService, IQueryProvider
    {
        /// <summary>
        /// Alarm groups, alarms and operation log for this target.
        /// </summary>
        IAlarmService AlarmService { get; }

        /// <summary>
        /// Binding service linking screen element properties to variables, alarms, recipes and
        /// converters.
        /// </summary>
        IBindingService BindingService { get; }

        /// <summary>
        /// Value converters that bindings can reference.
        /// </summary>
        IConverterService ConverterService { get; }

        /// <summary>
        /// Cross reference service listing where objects of this target are used.
        /// </summary>
        ICrossReferenceService CrossReferenceService { get; }

        /// <summary>
        /// Data logging groups of this target.
        /// </summary>
        ILoggingService DataLoggingService { get; }

        /// <summary>
        /// Calculation of the database size of this target, checked against target limits.
        /// </summary>
        IDbCalculation DbSizeCalculation { get; }
        /// <summary>
        /// All feedback items currently raised for this target; filter them with
        /// GetFeedbackItemsByType or GetFeedbackItemsByModel.
        /// </summary>
        IEnumerable<IFeedbackItem> FeedbackItems { get; }

        /// <summary>
        /// Property names ignored by this target, read only to callers.
        /// </summary>
        IReadOnlyList<string> IgnoredProperties { get; }

        /// <summary>
        /// Gets the language service.
        /// </summary>
        ILanguageService LanguageService { get; }

        /// <summary>
        /// Container of property markers for the target's models.
        /// </summary>
        IPropertyMarkerContainer PropertyMarkerContainer { get; }

        /// <summary>
        /// Manager that validates property values of the target's models.
        /// </summary>
        IPropertyValidationManager PropertyValidationManager { get; }

        /// <summary>
        /// Recipe families, groups and ingredients of this target.
        /// </summary>
        IRecipeService RecipeService { get; }

        /// <summary>
        /// Screens of this target.
        /// </summary>
        IScreenService ScreenService { get; }

        /// <summary>
        /// Size and download limits of this target.
        /// </summary>
        ITargetApplicationLimit TargetApplicationLimit { get; }

        /// <summary>
        /// Users and their rights on this target.
        /// </summary>
        IUserManagementService UserManagementService { get; }

        /// <summary>
        /// Variables of this target; bindings and alarms refer to them.
        /// </summary>
        IVariableService VariableService { get; }

        /// <summary>
        /// Color sets used by screens of this target.
        /// </summary>
        IColorSetManager ColorSetManager { get; }
        /// <summary>
        /// Accessor for compound objects of this target.
        /// </summary>
        ICompoundAccessService CompoundAccessor { get; }
        /// <summary>
        /// Multi language texts of this target.
        /// </summary>
        IMultiLanguageManager MultiLanguageManager { get; }
        /// <summary>
        /// Accessor for scripts of this target.
        /// </summary>
        IScriptAccessService ScriptAccessor { get; }

        /// <summary>
        /// Gets target Property value.
        /// Must be a <see cref="ITarget"/> type.
        /// </summary>
        ITarget Target { get; }

        /// <summary>
        /// Themes applied to screens of this target.
        /// </summary>
        IThemeManager ThemeManager { get; }

        /// <summary>
        /// Gets the binding dictionary from the specified expression.
        /// </summary>
        Dictionary<string, object> GetBindingDictionary(string expression);

        /// <summary>
        /// Gets  all <see cref="IFeedbackItem"/>s with specified <see cref="IFeedbackItem.ModelIdentifier"/> and <see cref="IFeedbackItem.Type"/>.
        /// </summary>
        IEnumerable<IFeedbackItem> GetFeedbackItemsByModel(FeedbackItemType itemType, string modelIdentifier);

        /// <summary>
        /// Gets  all <see cref="IFeedbackItem"/>s with specified <see cref="FeedbackItemType"/>.
        /// </summary>
        IEnumerable<IFeedbackItem> GetFeedbackItemsByType(FeedbackItemType itemType);

        /// <summary>
        /// Hooks to register a object serialize method called from Project Serialize procedure.
        /// </summary>
        void InitializeData(IList<object> data);

        /// <summary>
        /// Raises the limit reached <see cref="ApplicationLimitWarning"/>.
        /// </summary>
        void RaiseLimitReachedEvent(ApplicationLimitWarning warning);
        /// <summary>
        /// Adjusts the target model for special target types; pass true when the transfer is over
        /// Ethernet.
        /// </summary>
        void SetTargetModelForSpecialTargetType(bool isEthernetTransfer = false);

        /// <summary>
        /// Clears the changed flag of the target after its state has been persisted.
        /// </summary>
        void ResetIsDirty();
    }

    /// <summary>
    /// Binding sources for variables loaded into the global binding data.
    /// </summary>
    public interface IVariableLoadBindingData
    {
        /// <summary>
        /// Drops every loaded element so a following LoadProperties starts from empty.
        /// </summary>
        void ClearElements();

        /// <summary>
        /// Binding sources for the target id, keyed by target name and then by property name.
        /// </summary>
        IDictionary<string, Dictionary<string, IBindingSource>> GetBindingSource(string targetId);

        /// <summary>
        /// Fills the binding data from deserialized properties, as read from the saved project.
        /// </summary>
        void LoadProperties(List<object> deserializedProperties);
    }
}
