/*
 * Builds property lists for recipe objects (recipe control, family, group, recipe and ingredient)
 * by calling the screen-design property factory with a name, a type string, a value and sometimes
 * a binding scope. Default values come from three dictionaries filled in the constructor, and the
 * recipe, family and group default paths all read the family dictionary. GetDefaultProperties
 * builds a fresh list on each call. SharedDefaults builds each list once, passes it through
 * ToDefault and returns that same cached instance on later calls. The record-based methods read
 * named columns from an IDataRecord, and the ingredient path resolves services from
 * DomainServiceLocator to find a variable and attach a binding to the ingredient's Value property.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Infrastructure.Helpers;
using Bellero.SharedInterfaces.Helper;
using Bellero.DomainLayer.Models;
using PropertyCollection = Bellero.DomainLayer.Models.ScreenDesign.Properties.PropertyCollection;

namespace Bellero.DomainLayer.Services.Recipe
{
	/// <summary>
	/// Holds no database or UI state of its own; its only state is the injected property factory,
	/// the default-value dictionaries and lazily built caches. Every property it returns is created
	/// by _propertyFactory.
	/// </summary>
	public class RecipePropertyFactory : IRecipePropertyFactory
    {
        #region Fields

        /// <summary>
        /// Creates every IProperty returned here; the GetProperty overload is chosen by the
        /// trailing arguments (binding scope, a bool flag, or an enum value list).
        /// </summary>
        private readonly Interface.Services.ScreenDesign.IPropertyFactory _propertyFactory;
        /// <summary>
        /// Cached list for SharedDefaults; null until the first request for that object type, and
        /// then reused for the life of this instance.
        /// </summary>
        private IList<IProperty> _ingredientDefaults;
        private IList<IProperty> _recipeControlDefaults;
        private IList<IProperty> _recipeDefaults;
        private IList<IProperty> _recipeFamilyDefaults;
        private IList<IProperty> _recipeGroupDefaults;
        /// <summary>
        /// Lazily built option list for the DataLocation enum; filled on first use by
        /// GetDataLocationList and never rebuilt.
        /// </summary>
        private List<EnumValueItem> DataLocationList;
        /// <summary>
        /// Default values keyed by property name; the Get/Shared ingredient methods cast each entry
        /// back to the type it was stored as, so a changed value type here needs a matching cast
        /// there.
        /// </summary>
        private Dictionary<string, object> ingredientDefaultValues;
        /// <summary>
        /// Lazily built option list for RecipeDataDirectionType, shared by the default and shared
        /// recipe-control lists.
        /// </summary>
        private List<EnumValueItem> recipeControlDataDirectionTypes;
        /// <summary>
        /// Enum defaults are stored as enum values and unboxed with (int) when read, while
        /// DataLocation is stored directly as int 0.
        /// </summary>
        private Dictionary<string, object> recipeControlDefaultValues;
        private List<EnumValueItem> recipeControlExportImportDataLocationTypes;
        private List<EnumValueItem> recipeControlStatusTypes;
        private Dictionary<string, object> recipeFamilyDefaultValues;

        #endregion Fields

        #region Constructors

        public RecipePropertyFactory(Interface.Services.ScreenDesign.IPropertyFactory propertyFactory)
        {
            // FamilyID reuses the same constant as ID, while GroupID and RecipeID start at 1.
            recipeControlDefaultValues = new Dictionary<string, object>
            {
                {"ID", RecipeConstants.RecipeControlDefaultId},
                {"Name", RecipeConstants.RecipeControlName},
                {"FamilyID", RecipeConstants.RecipeControlDefaultId},
                {"GroupID", 1},
                {"RecipeID", 1},
                {"NumberOfMismatchedData", 0},
                {"Status", RecipeEnums.RecipeControlStatus.Production},
                {"ExportImportDataLocation", RecipeEnums.RecipeExportImportDataLocation.USBStorage},
                {"ExportImportFolderName", "RecipeFamily1"},
                {"RecipeDataDirection", RecipeEnums.RecipeDataDirectionType.Recipe_Ingredient},
                {"FamilyLabel", string.Empty},
                {"GroupLabel", string.Empty},
                {"RecipeLabel", string.Empty},
                {"DataLocation", 0},
                {"EncryptDatabase", false}
            };

            // Serves as the default source for family, group and recipe lists alike; a change here
            // moves all three sets of defaults.
            recipeFamilyDefaultValues = new Dictionary<string, object>
            {
                {"ID", 1},
                {"Label", string.Empty},
                {"Description", string.Empty}
            };

            // Min and max are kept as empty strings rather than numbers, so an ingredient with no
            // input range still gets String properties.
            ingredientDefaultValues = new Dictionary<string, object>
            {
                {"Description", string.Empty},
                {"Order", 1},
                {"Label", string.Empty},
                {"Value", string.Empty},
                {"OverwriteInputRange", false},
                {"InputMode", false},
                {"InputMin", string.Empty},
                {"InputMax", string.Empty}
            };
            // Stored last; no method here uses it before the constructor finishes, so the order
            // within the constructor does not matter.
            _propertyFactory = propertyFactory;
        }

        #endregion Constructors

        #region Methods

		#region Interface Members

        /// <summary>
        /// Returns a newly created list on every call, so callers may change it without affecting
        /// other callers, unlike SharedDefaults.
        /// </summary>
        public IList<IProperty> GetDefaultProperties(RecipeEnums.RecipeObjectTypes recipeType)
        {
            switch (recipeType)
            {
                case RecipeEnums.RecipeObjectTypes.RecipeControl:
                    return GetDefaultPropertiesForRecipeControl();

                case RecipeEnums.RecipeObjectTypes.RecipeFamily:
                    return GetDefaultPropertiesForRecipeFamily();

                case RecipeEnums.RecipeObjectTypes.RecipeGroup:
                    return GetDefaultPropertiesForRecipeGroup();

                case RecipeEnums.RecipeObjectTypes.Recipe:
                    return GetDefaultPropertiesForRecipe();

                case RecipeEnums.RecipeObjectTypes.Ingredient:
                    return GetDefaultPropertiesForIngredient();
            }
            // Reached for any object type not listed above, so callers get null rather than an
            // empty list here.
            return null;
        }

	    /// <summary>
	    /// Produces a one-entry collection holding a "Value" String property bound to a variable;
	    /// if no variable has the given name, the binding still carries the name with id -1.
	    /// </summary>
	    public IPropertyCollection GetIngredientPropertiesWithVariableBinding(IIngredient ingredient, string variableName)
	    {
		    var properties = new PropertyCollection();

			// Resolved per call rather than injected; either service may be null, which the
			// null-conditional calls below allow for.
			var variableService = DomainServiceLocator.Default.Resolve<Interface.Services.Variable.IVariableService>();
			var targetService = DomainServiceLocator.Default.Resolve<ITargetService>();

            // When a variable with this name exists, its own Name replaces the argument so the
            // property value and binding use the stored name.
            var variableWithSameName = variableService?.FindByName(variableName);
			if (variableWithSameName != null)
			{
				variableName = variableWithSameName.Name;
			}
			// The final false is passed to the factory's flag parameter; Bindable.All sets the
			// binding scope for the value.
			var variableProperty = _propertyFactory.GetProperty("Value", "String",
				variableName, Bindable.All, false);
			// Binding is only possible on the concrete Property type; any other IProperty is added
			// without a binding.
			var property = variableProperty as Property;
			if (property != null)
			{
				// Example: no matching variable gives id -1, so the binding dictionary holds the
				// name with Expression -1.
				var variableId = variableWithSameName?.Id ?? -1;
				var variableDictionary = CreateVariableDictionary(variableName, variableId);

				// Uses CreateAndSync, unlike the record-based path, which uses Create; a null
				// target service passes null to SetBinding.
				property.SetBinding(targetService?.BindingService.CreateAndSync("Variable", variableDictionary));
			}
			properties.Add(variableProperty);

		    return properties;
	    }

        /// <summary>
        /// Builds properties from a database row; RecipeControl has no case here, so it falls
        /// through to null like any unknown type.
        /// </summary>
        public IPropertyCollection GetProperties(RecipeEnums.RecipeObjectTypes recipeType, IDataRecord record)
        {
            switch (recipeType)
            {
                case RecipeEnums.RecipeObjectTypes.RecipeFamily:
                    return GetPropertiesForRecipeFamily(record);

                case RecipeEnums.RecipeObjectTypes.RecipeGroup:
                    return GetPropertiesForRecipeGroup(record);

                case RecipeEnums.RecipeObjectTypes.Recipe:
                    return GetPropertiesForRecipe(record);

                case RecipeEnums.RecipeObjectTypes.Ingredient:
                    return GetPropertiesForIngredient(record);
            }
            return null;
        }

        /// <summary>
        /// Copies the ingredient's existing properties instead of building them from defaults.
        /// </summary>
        public IPropertyCollection GetIngredientProperties(IIngredient ingredient)
        {
            var collection = new PropertyCollection();

            var ingredientPropertyObject = ingredient as IPropertyObject;
            if (ingredientPropertyObject != null)
            {
                // An ingredient that is not an IPropertyObject, or that has a null or empty
                // Properties list, yields an empty collection.
                if (ingredientPropertyObject.Properties?.Count > 0)
                {
                    foreach (IProperty property in ingredientPropertyObject.Properties)
                    {
                        // Each property is cloned, so the returned collection does not hand out
                        // the ingredient's own property objects.
                        collection.Add(property.Clone());
                    }
                }
            }

            return collection;
        }

        /// <summary>
        /// Family and recipe ID properties are Bindable.All, while the group ID below uses the
        /// factory's default binding scope.
        /// </summary>
        public IPropertyCollection GetRecipeFamilyProperties(IRecipeFamily recipeFamily)
        {
            return new PropertyCollection
            {
                _propertyFactory.GetProperty("ID", "Int", recipeFamily.ID, Bindable.All),
                _propertyFactory.GetProperty("Label", "String", recipeFamily.Label),
                _propertyFactory.GetProperty("Description", "String", recipeFamily.Description)
            };
        }

        /// <summary>
        /// Same three properties as the family and recipe versions, but ID is created without a
        /// binding scope argument.
        /// </summary>
        public IPropertyCollection GetRecipeGroupProperties(IRecipeGroup recipeGroup)
        {
            return new PropertyCollection
            {
                _propertyFactory.GetProperty("ID", "Int", recipeGroup.ID),
                _propertyFactory.GetProperty("Label", "String", recipeGroup.Label),
                _propertyFactory.GetProperty("Description", "String", recipeGroup.Description)
            };
        }

        public IPropertyCollection GetRecipeProperties(IRecipe recipe)
        {
            return new PropertyCollection
            {
                _propertyFactory.GetProperty("ID", "Int", recipe.ID, Bindable.All),
                _propertyFactory.GetProperty("Label", "String", recipe.Label),
                _propertyFactory.GetProperty("Description", "String", recipe.Description)
            };
        }

        #endregion Interface Members

        /// <summary>
        /// Eight properties in a fixed order; Label is bindable only in the work area, Value
        /// everywhere.
        /// </summary>
        private IList<IProperty> GetDefaultPropertiesForIngredient()
        {
            return new List<IProperty>
            {
                _propertyFactory.GetProperty("Description", "String", ingredientDefaultValues["Description"].ToString()),
                _propertyFactory.GetProperty("Order", "Int", (int) ingredientDefaultValues["Order"]),
                _propertyFactory.GetProperty("Label", "String", ingredientDefaultValues["Label"].ToString(),
                    Bindable.Workarea),
                _propertyFactory.GetProperty("Value", "String", ingredientDefaultValues["Value"].ToString(),
                    Bindable.All),
                _propertyFactory.GetProperty("InputMode", "Bool", (bool) ingredientDefaultValues["InputMode"]),
                _propertyFactory.GetProperty("OverwriteInputRange", "Bool",
                    (bool) ingredientDefaultValues["OverwriteInputRange"]),
                _propertyFactory.GetProperty("InputMin", "String", ingredientDefaultValues["InputMin"].ToString()),
                _propertyFactory.GetProperty("InputMax", "String", ingredientDefaultValues["InputMax"].ToString())
            };
        }

        /// <summary>
        /// Reads the family default dictionary, so a new recipe starts with ID 1 and empty Label
        /// and Description, with ID Bindable.All.
        /// </summary>
        private IList<IProperty> GetDefaultPropertiesForRecipe()
        {
            return new List<IProperty>
            {
                _propertyFactory.GetProperty("ID", "Int", (int) recipeFamilyDefaultValues["ID"], Bindable.All),
                _propertyFactory.GetProperty("Label", "String", recipeFamilyDefaultValues["Label"].ToString()),
                _propertyFactory.GetProperty("Description", "String", recipeFamilyDefaultValues["Description"].ToString())
            };
        }

        /// <summary>
        /// Each Enum property gets its value from the default dictionary and its allowed options
        /// from a cached list, so the stored enum default must appear in that list.
        /// </summary>
        private IList<IProperty> GetDefaultPropertiesForRecipeControl()
        {
            return new List<IProperty>
            {
                _propertyFactory.GetProperty("ID", "Int", (int) recipeControlDefaultValues["ID"]),
                _propertyFactory.GetProperty("Name", "String", recipeControlDefaultValues["Name"].ToString()),
                _propertyFactory.GetProperty("FamilyLabel", "String", recipeControlDefaultValues["FamilyLabel"].ToString(),
                    Bindable.Workarea, true),
                _propertyFactory.GetProperty("GroupLabel", "String", recipeControlDefaultValues["GroupLabel"].ToString(),
                    Bindable.Workarea, true),
                _propertyFactory.GetProperty("RecipeLabel", "String", recipeControlDefaultValues["RecipeLabel"].ToString(),
                    Bindable.All, true),
                _propertyFactory.GetProperty("FamilyID", "Int", (int) recipeControlDefaultValues["FamilyID"], Bindable.All),
                _propertyFactory.GetProperty("GroupID", "Int", (int) recipeControlDefaultValues["GroupID"], Bindable.All),
                _propertyFactory.GetProperty("RecipeID", "Int", (int) recipeControlDefaultValues["RecipeID"], Bindable.All),
                _propertyFactory.GetProperty("NumberOfMismatchedData", "Int",
                    (int) recipeControlDefaultValues["NumberOfMismatchedData"], Bindable.Workarea, true),
                _propertyFactory.GetProperty("ExportImportDataLocation", "Enum",
                    (int) recipeControlDefaultValues["ExportImportDataLocation"],
                    GetRecipeControlExportImportDataLocationEnumValues()),
                _propertyFactory.GetProperty("ExportImportFolderName", "String",
                    recipeControlDefaultValues["ExportImportFolderName"].ToString()),
                _propertyFactory.GetProperty("RecipeDataDirection", "Enum",
                    (int) recipeControlDefaultValues["RecipeDataDirection"], GetRecipeControlDataDirectionEnumValues()),
                _propertyFactory.GetProperty("Status", "Enum", (int) recipeControlDefaultValues["Status"],
                    GetRecipeControlStatusEnumValues(), Bindable.Workarea, true),
                _propertyFactory.GetProperty("DataLocation", "Enum", (int) recipeControlDefaultValues["DataLocation"],
                    GetDataLocationList()),
                _propertyFactory.GetProperty("EncryptDatabase", "Bool", (bool) recipeControlDefaultValues["EncryptDatabase"])
            };
        }

        /// <summary>
        /// Same values as the recipe defaults but without a binding scope on ID.
        /// </summary>
        private IList<IProperty> GetDefaultPropertiesForRecipeFamily()
        {
            return new List<IProperty>
            {
                _propertyFactory.GetProperty("ID", "Int", (int) recipeFamilyDefaultValues["ID"]),
                _propertyFactory.GetProperty("Label", "String", recipeFamilyDefaultValues["Label"].ToString()),
                _propertyFactory.GetProperty("Description", "String", recipeFamilyDefaultValues["Description"].ToString())
            };
        }

        /// <summary>
        /// Also reads recipeFamilyDefaultValues, so group defaults match family defaults exactly.
        /// </summary>
        private IList<IProperty> GetDefaultPropertiesForRecipeGroup()
        {
            return new List<IProperty>
            {
                _propertyFactory.GetProperty("ID", "Int", (int) recipeFamilyDefaultValues["ID"]),
                _propertyFactory.GetProperty("Label", "String", recipeFamilyDefaultValues["Label"].ToString()),
                _propertyFactory.GetProperty("Description", "String", recipeFamilyDefaultValues["Description"].ToString())
            };
        }

		/// <summary>
		/// Builds the nested shape the binding service takes: result["Source"] = { Type: "Binding",
		/// Source: { Type: "IdentifierName", VariableName, Property: "Value", Expression: id,
		/// ObjectType: "Variable" } }.
		/// </summary>
		private static IDictionary<string, object> CreateVariableDictionary(string variableName, int variableId)
		{
			var result = new Dictionary<string, object>();
			var source = new Dictionary<string, object>();
			// The variable's id goes into the "Expression" entry, so a lookup miss shows up there
			// as -1 or 0 depending on the caller.
			var expression = new Dictionary<string, object>
			{
				{"Type", "IdentifierName"},
				{"VariableName", variableName},
				{"Property", "Value"},
				{"Expression", variableId},
				{"ObjectType", "Variable"}
			};
			source.Add("Type", "Binding");
			source.Add("Source", expression);
			result.Add("Source", source);
			return result;
		}

		/// <summary>
		/// Reads the "min" and "max" columns as strings and appends three properties in the order
		/// InputMin, InputMax, OverwriteInputRange.
		/// </summary>
		private void AddInputMinMaxProperties(ref PropertyCollection properties, IDataRecord record, Interface.Models.Variable.IVariable variable)
        {
            var min = record.GetString(record.GetOrdinal("min"));
            var max = record.GetString(record.GetOrdinal("max"));

            properties.Add(_propertyFactory.GetProperty("InputMin", "String", min));
            properties.Add(_propertyFactory.GetProperty("InputMax", "String", max));
            // OverwriteInputRange is always false for rows loaded from the database, whatever the
            // row holds.
            properties.Add(_propertyFactory.GetProperty("OverwriteInputRange", "Bool", false));
        }

		/// <summary>
		/// Attaches a variable binding when variableProperty is a concrete Property and returns it;
		/// otherwise returns the argument unchanged.
		/// </summary>
		private IProperty CreateVariableBinding(string variableName, int variableId, IProperty variableProperty, ITargetService targetService)
		{
			var property = variableProperty as Property;

			if(property != null)
			{
				var variableDictionary = CreateVariableDictionary(variableName, variableId);
				// Uses Create rather than CreateAndSync; with a null target service, SetBinding
				// receives null.
				property.SetBinding(targetService?.BindingService.Create("Variable", variableDictionary));

				return property;
			}

			return variableProperty;
		}

		/// <summary>
		/// The property value is the variable's name, or an empty string when variable is null, in
		/// which case no binding is attached.
		/// </summary>
		private IProperty CreateVariablePropertyForIngredient(IDataRecord record, Interface.Models.Variable.IVariable variable, ITargetService targetService)
		{
			string name = "";
			if(variable != null)
			{
				name = variable.Name;
			}

			IProperty result = _propertyFactory.GetProperty("Value", "String", name);

			if(variable != null)
			{
				result = CreateVariableBinding(variable.Name, variable.Id, result, targetService);
			}

			return result;
		}

        /// <summary>
        /// Row columns read here: ingredient_order, label, variable and editable, plus min and max
        /// through AddInputMinMaxProperties; the fallback lookup also reads family_id, group_id and
        /// ingredient_name.
        /// </summary>
        private IPropertyCollection GetPropertiesForIngredient(IDataRecord record)
        {
            var collection = new PropertyCollection
            {
                _propertyFactory.GetProperty("Order", "Int", record.GetInt32(record.GetOrdinal("ingredient_order"))),
                _propertyFactory.GetProperty("Label", "String", record.GetString(record.GetOrdinal("label")))
            };

			// The "variable" column holds the variable id, which is looked up first; the
			// name-based fallback runs only when no variable is found.
			var variableId = record.GetInt32(record.GetOrdinal("variable"));
			var variableService = DomainServiceLocator.Default.Resolve<Interface.Services.Variable.IVariableService>();
			var targetService = DomainServiceLocator.Default.Resolve<ITargetService>();

			// A null variable service makes variable null, which sends GetVariableProperty down
			// its fallback path.
			var variable = variableService?.FindById(variableId);
			var variableProperty = GetVariableProperty(variable, record, targetService, variableService);
			collection.Add(variableProperty);

            // The "editable" column feeds the InputMode property.
            collection.Add(_propertyFactory.GetProperty("InputMode", "Bool", record.GetBoolean(record.GetOrdinal("editable"))));
            // Must run after the Value and InputMode properties are added, so the collection keeps
            // the order Order, Label, Value, InputMode, InputMin, InputMax, OverwriteInputRange.
            AddInputMinMaxProperties(ref collection, record, variable);

            return collection;
        }

        /// <summary>
        /// Only ID and Label are read from the row; no Description property is produced, unlike
        /// GetRecipeProperties.
        /// </summary>
        private IPropertyCollection GetPropertiesForRecipe(IDataRecord record)
        {
            return new PropertyCollection
            {
                _propertyFactory.GetProperty("ID", "Int", record.GetInt32(record.GetOrdinal("recipe_id")), Bindable.All),
                _propertyFactory.GetProperty("Label", "String", record.GetString(record.GetOrdinal("label")))
            };
        }

        /// <summary>
        /// Reads the family_id and label columns; the ID is Bindable.All.
        /// </summary>
        private IPropertyCollection GetPropertiesForRecipeFamily(IDataRecord record)
        {
            return new PropertyCollection
            {
                _propertyFactory.GetProperty("ID", "Int", record.GetInt32(record.GetOrdinal("family_id")), Bindable.All),
                _propertyFactory.GetProperty("Label", "String", record.GetString(record.GetOrdinal("label")))
            };
        }

        /// <summary>
        /// Reads the group_id and label columns; unlike GetRecipeGroupProperties, the ID here is
        /// Bindable.All.
        /// </summary>
        private IPropertyCollection GetPropertiesForRecipeGroup(IDataRecord record)
        {
            return new PropertyCollection
            {
                _propertyFactory.GetProperty("ID", "Int", record.GetInt32(record.GetOrdinal("group_id")), Bindable.All),
                _propertyFactory.GetProperty("Label", "String", record.GetString(record.GetOrdinal("label")))
            };
        }

		/// <summary>
		/// Returns the ingredient's "Value" property, bound to a variable found by id, else by a
		/// name taken from the recipe binding, else left unbound.
		/// </summary>
		private IProperty GetVariableProperty(Interface.Models.Variable.IVariable variable,
				IDataRecord record, ITargetService targetService,
				Interface.Services.Variable.IVariableService variableService)
		{
			IProperty result = null;

			// Variable already found by id: bind to it directly with its real id.
			if(variable != null)
			{
				result = CreateVariablePropertyForIngredient(record, variable, targetService);
			}
			else
			{
				// in the case that variable doesn't exist, we need to get a default value based on
				// -recipe family id
				// -recipe group id
				// -and name of the ingredient
				// because variable and recipe family is 1:n so there are ingredients with the
				// same name but only seperated with ids
				var recipeFamilyId = record.GetInt32(record.GetOrdinal("family_id"));
				// The family id, group id and ingredient name together pick the ingredient, as the
				// comment above explains.
				var recipeGroupId = record.GetInt32(record.GetOrdinal("group_id"));
				var ingredientName = record.GetString(record.GetOrdinal("ingredient_name"));
				// Here targetService is used without a null check, unlike the binding calls
				// elsewhere.
				var variableName = targetService.RecipeService.GetVariableNameFromRecipeBinding(
							recipeFamilyId, recipeGroupId, ingredientName);

				// A second lookup by name; if it succeeds, the property is bound with the found
				// variable's real id.
				variable = variableService?.FindByName(variableName);

				if(variable != null)
				{
					result = CreateVariablePropertyForIngredient(record, variable, targetService);
				}
				else
				{
					// No variable matched the name, so the property value is the name itself,
					// which may be null or empty.
					result = _propertyFactory.GetProperty("Value", "String", variableName);

					// Example: name "Temp" with no matching variable gives a binding with
					// Expression 0; an empty name gives an unbound property.
					if(!string.IsNullOrEmpty(variableName))
					{
						result = CreateVariableBinding(variableName, 0, result, targetService);
					}
				}
			}

			return result;

		}

        /// <summary>
        /// Maps each DataLocation member to an option of (numeric value, member name, description
        /// text).
        /// </summary>
        private IEnumerable<IEnumValueItem> GetDataLocationList()
        {
            // Built only once per factory; later calls return the same list object.
            if (DataLocationList == null)
            {
                DataLocationList = new List<EnumValueItem>();
                foreach (var dataLocation in Enum.GetValues(typeof(DataLocation)))
                {
                    // The member is parsed back from its own name to get a typed value for the
                    // description helper.
                    var description =
                        EnumHelper.GetEnumDescriptionAttributeValue((DataLocation) Enum.Parse(typeof (DataLocation), dataLocation.ToString()));
                    // The (int) cast sets the option's value, which is matched against the int
                    // stored in the DataLocation default.
                    DataLocationList.Add(new EnumValueItem((int) dataLocation, dataLocation.ToString(), description));
                }
            }
            return DataLocationList;
        }

        /// <summary>
        /// Same lazy build as GetDataLocationList, for RecipeDataDirectionType.
        /// </summary>
        private IEnumerable<IEnumValueItem> GetRecipeControlDataDirectionEnumValues()
        {
            if (recipeControlDataDirectionTypes == null)
            {
                recipeControlDataDirectionTypes = new List<EnumValueItem>();
                foreach (var typeName in Enum.GetValues(typeof(RecipeEnums.RecipeDataDirectionType)))
                {
                    var description =
                        EnumHelper.GetEnumDescriptionAttributeValue((RecipeEnums.RecipeDataDirectionType) Enum.Parse(typeof (RecipeEnums.RecipeDataDirectionType), typeName.ToString()));
                    recipeControlDataDirectionTypes.Add(new EnumValueItem((int) typeName, typeName.ToString(), description));
                }
            }
            return recipeControlDataDirectionTypes;
        }

        /// <summary>
        /// Same lazy build, for RecipeExportImportDataLocation; its options include the USBStorage
        /// default set in the constructor.
        /// </summary>
        private IEnumerable<IEnumValueItem> GetRecipeControlExportImportDataLocationEnumValues()
        {
            if (recipeControlExportImportDataLocationTypes == null)
            {
                recipeControlExportImportDataLocationTypes = new List<EnumValueItem>();
                foreach (var typeName in Enum.GetValues(typeof(RecipeEnums.RecipeExportImportDataLocation)))
                {
                    var description =
                        EnumHelper.GetEnumDescriptionAttributeValue((RecipeEnums.RecipeExportImportDataLocation) Enum.Parse(typeof (RecipeEnums.RecipeExportImportDataLocation), typeName.ToString()));
                    recipeControlExportImportDataLocationTypes.Add(new EnumValueItem((int) typeName, typeName.ToString(), description));
                }
            }
            return recipeControlExportImportDataLocationTypes;
        }

        /// <summary>
        /// Same lazy build, for RecipeControlStatus; used by the Status property of both
        /// recipe-control lists.
        /// </summary>
        private IEnumerable<IEnumValueItem> GetRecipeControlStatusEnumValues()
        {
            if (recipeControlStatusTypes == null)
            {
                recipeControlStatusTypes = new List<EnumValueItem>();
                foreach (var typeName in Enum.GetValues(typeof(RecipeEnums.RecipeControlStatus)))
                {
                    var description =
                        EnumHelper.GetEnumDescriptionAttributeValue((RecipeEnums.RecipeControlStatus) Enum.Parse(typeof (RecipeEnums.RecipeControlStatus), typeName.ToString()));
                    recipeControlStatusTypes.Add(new EnumValueItem((int) typeName, typeName.ToString(), description));
                }
            }
            return recipeControlStatusTypes;
        }

        /// <summary>
        /// Returns the cached list for the type, so all callers share one instance and a change
        /// made by one caller is seen by all.
        /// </summary>
        public IList<IProperty> SharedDefaults(RecipeEnums.RecipeObjectTypes recipeType)
        {
            switch (recipeType)
            {
                case RecipeEnums.RecipeObjectTypes.RecipeControl:
                    return SharedRecipeControlDefaults();

                case RecipeEnums.RecipeObjectTypes.RecipeFamily:
                    return SharedRecipeFamilyDefaults();

                case RecipeEnums.RecipeObjectTypes.RecipeGroup:
                    return SharedRecipeGroupDefaults();

                case RecipeEnums.RecipeObjectTypes.Recipe:
                    return SharedRecipeDefaults();

                case RecipeEnums.RecipeObjectTypes.Ingredient:
                    return SharedIngredientDefaults();

                // Unknown types get a new empty list here, whereas GetDefaultProperties returns
                // null for them.
                default:
                    return new List<IProperty>();
            }
        }

        /// <summary>
        /// Same properties as GetDefaultPropertiesForIngredient, but built only once and then kept
        /// in _ingredientDefaults.
        /// </summary>
        private IList<IProperty> SharedIngredientDefaults()
        {
            if (_ingredientDefaults == null)
            {
                _ingredientDefaults = new List<IProperty>
                {
                    _propertyFactory.GetProperty("Description", "String", ingredientDefaultValues["Description"].ToString()),
                    _propertyFactory.GetProperty("Order", "Int", (int) ingredientDefaultValues["Order"]),
                    _propertyFactory.GetProperty("Label", "String", ingredientDefaultValues["Label"].ToString(),
                        Bindable.Workarea),
                    _propertyFactory.GetProperty("Value", "String", ingredientDefaultValues["Value"].ToString(),
                        Bindable.All),
                    _propertyFactory.GetProperty("InputMode", "Bool", (bool) ingredientDefaultValues["InputMode"]),
                    _propertyFactory.GetProperty("OverwriteInputRange", "Bool",
                        (bool) ingredientDefaultValues["OverwriteInputRange"]),
                    _propertyFactory.GetProperty("InputMin", "String", ingredientDefaultValues["InputMin"].ToString()),
                    _propertyFactory.GetProperty("InputMax", "String", ingredientDefaultValues["InputMax"].ToString())
                };
                // ToDefault runs once, when the list is first built, and not again on later calls.
                _ingredientDefaults.ToDefault();
            }
            return _ingredientDefaults;
        }

        /// <summary>
        /// Mirrors GetDefaultPropertiesForRecipeControl, and the cached enum option lists are
        /// shared between the two.
        /// </summary>
        private IList<IProperty> SharedRecipeControlDefaults()
        {
            if (_recipeControlDefaults == null)
            {
                _recipeControlDefaults = new List<IProperty>
                {
                    _propertyFactory.GetProperty("ID", "Int", (int) recipeControlDefaultValues["ID"]),
                    _propertyFactory.GetProperty("Name", "String", recipeControlDefaultValues["Name"].ToString()),
                    _propertyFactory.GetProperty("FamilyLabel", "String", recipeControlDefaultValues["FamilyLabel"].ToString(),
                        Bindable.Workarea, true),
                    _propertyFactory.GetProperty("GroupLabel", "String", recipeControlDefaultValues["GroupLabel"].ToString(),
                        Bindable.Workarea, true),
                    _propertyFactory.GetProperty("RecipeLabel", "String", recipeControlDefaultValues["RecipeLabel"].ToString(),
                        Bindable.All, true),
                    _propertyFactory.GetProperty("FamilyID", "Int", (int) recipeControlDefaultValues["FamilyID"],
                        Bindable.All),
                    _propertyFactory.GetProperty("GroupID", "Int", (int) recipeControlDefaultValues["GroupID"], Bindable.All),
                    _propertyFactory.GetProperty("RecipeID", "Int", (int) recipeControlDefaultValues["RecipeID"],
                        Bindable.All),
                    _propertyFactory.GetProperty("NumberOfMismatchedData", "Int",
                        (int) recipeControlDefaultValues["NumberOfMismatchedData"], Bindable.Workarea, true),
                    _propertyFactory.GetProperty("ExportImportDataLocation", "Enum",
                        (int) recipeControlDefaultValues["ExportImportDataLocation"],
                        GetRecipeControlExportImportDataLocationEnumValues()),
                    _propertyFactory.GetProperty("ExportImportFolderName", "String",
                        recipeControlDefaultValues["ExportImportFolderName"].ToString()),
                    _propertyFactory.GetProperty("RecipeDataDirection", "Enum",
                        (int) recipeControlDefaultValues["RecipeDataDirection"], GetRecipeControlDataDirectionEnumValues()),
                    _propertyFactory.GetProperty("Status", "Enum", (int) recipeControlDefaultValues["Status"],
                        GetRecipeControlStatusEnumValues(), Bindable.Workarea, true),
                    _propertyFactory.GetProperty("DataLocation", "Enum", (int) recipeControlDefaultValues["DataLocation"],
                           GetDataLocationList()),
                    _propertyFactory.GetProperty("EncryptDatabase", "Bool", (bool) recipeControlDefaultValues["EncryptDatabase"])
                };
                // Runs only on the first build, after every property has been added.
                _recipeControlDefaults.ToDefault();
            }
            return _recipeControlDefaults;
        }

        /// <summary>
        /// Cached counterpart of GetDefaultPropertiesForRecipe, including ID Bindable.All.
        /// </summary>
        private IList<IProperty> SharedRecipeDefaults()
        {
            if (_recipeDefaults == null)
            {
                _recipeDefaults = new List<IProperty>
                {
                    _propertyFactory.GetProperty("ID", "Int", (int) recipeFamilyDefaultValues["ID"], Bindable.All),
                    _propertyFactory.GetProperty("Label", "String", recipeFamilyDefaultValues["Label"].ToString()),
                    _propertyFactory.GetProperty("Description", "String", recipeFamilyDefaultValues["Description"].ToString())
                };
                _recipeDefaults.ToDefault();
            }
            return _recipeDefaults;
        }

        /// <summary>
        /// Cached counterpart of GetDefaultPropertiesForRecipeFamily; ID has no binding scope
        /// argument.
        /// </summary>
        private IList<IProperty> SharedRecipeFamilyDefaults()
        {
            if (_recipeFamilyDefaults == null)
            {
                _recipeFamilyDefaults = new List<IProperty>
                {
                    _propertyFactory.GetProperty("ID", "Int", (int) recipeFamilyDefaultValues["ID"]),
                    _propertyFactory.GetProperty("Label", "String", recipeFamilyDefaultValues["Label"].ToString()),
                    _propertyFactory.GetProperty("Description", "String", recipeFamilyDefaultValues["Description"].ToString())
                };
                _recipeFamilyDefaults.ToDefault();
            }
            return _recipeFamilyDefaults;
        }

        /// <summary>
        /// Cached counterpart of GetDefaultPropertiesForRecipeGroup; it also reads the family
        /// default dictionary.
        /// </summary>
        private IList<IProperty> SharedRecipeGroupDefaults()
        {
            if (_recipeGroupDefaults == null)
            {
                _recipeGroupDefaults = new List<IProperty>
                {
                    _propertyFactory.GetProperty("ID", "Int", (int) recipeFamilyDefaultValues["ID"]),
                    _propertyFactory.GetProperty("Label", "String", recipeFamilyDefaultValues["Label"].ToString()),
                    _propertyFactory.GetProperty("Description", "String", recipeFamilyDefaultValues["Description"].ToString())
                };
                _recipeGroupDefaults.ToDefault();
            }
            return _recipeGroupDefaults;
        }

        #endregion Methods
    }
}
