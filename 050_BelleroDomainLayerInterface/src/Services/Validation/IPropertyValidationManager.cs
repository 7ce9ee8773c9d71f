using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;

namespace Bellero.DomainLayer.Interface.Services.Validation
{
	#region IPropertyValidationManager

	/// <summary>
	/// Contains the contracts for Property Validation Manager. 
	/// </summary>
	public interface IPropertyValidationManager
	{
		#region methods

		/// <summary>
		/// adds validation function used to validate value for a particular property
		/// </summary>
		/// <param name="objectType">Type of the property</param>
		/// <param name="propertyName">property to validate</param>
		/// <param name="validationFunction">
		/// Function for proeprty validation
		///		first param: value to validate
		///		second param: data which has be passed for validation(ReadOnlyDictionary) for internal usage(for general use: string.emty)
		///		No exception is handled inside the validation function. In case of exception, the validation manager will cease execution.
		///		The exception must be handled within the function.
		/// </param>
		/// <param name="validationData">
		///		data which has be passed for validation(ReadOnlyDictionary) for internal usage(for general use: string.emty)
		/// </param>
		/// <param name="isCustomPropertyValidation">Indicate custom Property validation or not.</param>
		void AddValidator(string objectType, string propertyName, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> validationFunction, IReadOnlyDictionary<string, object> validationData, bool isCustomPropertyValidation);

		/// <summary>
		/// adds validation function used to validate value for a particular property
		/// </summary>
		/// <param name="propObject">Object of type IPropertyObject to which the property belongs</param>
		/// <param name="property">property to validate</param>
		/// <param name="validationFunction">
		/// Function for proeprty validation
		///		first param: value to validate
		///		second param: data which has be passed for validation(ReadOnlyDictionary) for internal usage(for general use: string.emty)
		///		No exception is handled inside the validation function. In case of exception, the validation manager will cease execution.
		///		The exception must be handled within the function.
		/// </param>
		/// <param name="validationData">
		///		data which has be passed for validation(ReadOnlyDictionary) for internal usage(for general use: string.emty)
		/// </param>
		void AddValidator(IPropertyObject propObject, IProperty property, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> validationFunction, IReadOnlyDictionary<string, object> validationData);

		/// <summary>
		/// looks up the validation function for a particular property
		/// </summary>
		/// <param name="propObject">prop whose validator has to be checked</param>
		/// <param name="property">property whose validation function has to be checked</param>
		/// <returns>returns the validation function for the property if found else an empty validation function.</returns>
		IValidator GetValidator(IPropertyObject propObject, IProperty property);

		/// <summary>
		/// looks up the validation function for a particular property
		/// </summary>
		/// <param name="type">type whose validator has to be checked</param>
		/// <param name="property">property whose validation function has to be checked</param>
		/// <returns>returns the validation function for the property if found else an empty validation function.</returns>
		IValidator GetValidator(string type, string property);

		/// <summary>
		/// create a new instance of the validator
		/// If a validation function and validation data are passed YOU need to take care of storing the validator instance to
		/// reuse it later on!
		/// </summary>
		/// <param name="validationFunction">validation function</param>
		/// <returns></returns>
		IValidator CreateValidator(Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> validationFunction);
		
		/// <summary>
		/// create a new instance of the validator
		/// If a validation function and validation data are passed YOU need to take care of storing the validator instance to
		/// reuse it later on!
		/// </summary>
		/// <param name="validationData">data for validation function</param>
		/// <returns></returns>
		IValidator CreateValidator(IReadOnlyDictionary<string, object> validationData);

		/// <summary>
		/// factory method to create an empty validator
		/// </summary>
		/// <returns>empty validator</returns>
		IValidator CreateEmptyValidator();

		/// <summary>
		/// validates against a value of a property of a propobject and all validation error identifiers of the property are returned
		/// indicating contraints for the value. The passed validator instance is used to validate. if no passed validator is found 
		/// the default validator is used for validation.
		/// </summary>
		/// <param name="propObject">property object to which the property belongs</param>
		/// <param name="property">property to validate</param>
		/// <param name="value">value to validate against</param>
		/// <param name="validator"> validator instance to be used for validation. If passed null the default validation function is used.</param>
		/// <returns>enumerable collection of error identifiers to the given controls</returns>
		IEnumerable<ErrorIdentifier> Validate(IPropertyObject propObject, IProperty property, object value, IValidator validator);

		/// <summary>
		/// validates against a value of a property of a propobject and all validation error identifiers of the property are returned
		/// indicating contraints for the value
		/// </summary>
		/// <param name="propObject">property object to which the property belongs</param>
		/// <param name="property">property to validate</param>
		/// <param name="value">value to validate against</param>
		/// <returns>enumerable collection of error identifiers to the given controls</returns>
		IEnumerable<ErrorIdentifier> Validate(IPropertyObject propObject, IProperty property, object value);

		/// <summary>
		/// validates against a value of a certain type and property that might not be availble yet
		/// </summary>
		/// <param name="type"></param>
		/// <param name="property"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		IEnumerable<ErrorIdentifier> Validate(string type, string property, object value);

		/// <summary>
		/// validates against a value of a certain type and property with the given validation parameters
		/// </summary>
		/// <param name="type">object (as string) to which the property belongs</param>
		/// <param name="property">property to validate</param>
		/// <param name="value">value to validate against</param>
		/// <param name="parameters">contains the validation parameters passed to the validation function</param>
		/// <returns>enumerable collection of error identifiers to the given controls</returns>
		IEnumerable<ErrorIdentifier> Validate(string type, string property, object value, IReadOnlyDictionary<string, object> parameters);

		/// <summary>
		/// validates against a value of a property of a propobject and all validation error identifiers of the property are returned
		/// indicating contraints for the value
		/// </summary>
		/// <param name="propObject">property object to which the property belongs</param>
		/// <param name="property">property to validate</param>
		/// <param name="value">value to validate against</param>
		/// <param name="parameters">
		/// contains the validation parameters. Validation parameters will be passed to the validation function so that the
		/// validation function can customize the validation routine.
		/// Validation parameters should not be null for proper executing of validation functions.
		/// The caller has to decide what parameters he wants to pass to the validator functions.
		/// </param>
		/// <param name="validator">Validation instance which has to be used for validation</param> 
		/// <returns>enumerable collection of error identifiers to the given controls</returns>
		IEnumerable<ErrorIdentifier> Validate(IPropertyObject propObject, IProperty property, object value, IReadOnlyDictionary<string, object> parameters, IValidator validator);

		/// <summary>
		/// validates against a value of a property of a propobject and all validation error identifiers of the property are returned
		/// indicating contraints for the value
		/// </summary>
		/// <param name="propObject">property object to which the property belongs</param>
		/// <param name="property">property to validate</param>
		/// <param name="value">value to validate against</param>
		/// <param name="parameters">
		/// contains the validation parameters. Validation parameters will be passed to the validation function so that the
		/// validation function can customize the validation routine.
		/// Validation parameters should not be null for proper executing of validation functions.
		/// The caller has to decide what parameters he wants to pass to the validator functions.
		/// </param>
		/// <returns>enumerable collection of error identifiers to the given controls</returns>
		IEnumerable<ErrorIdentifier> Validate(IPropertyObject propObject, IProperty property, object value, IReadOnlyDictionary<string, object> parameters);

		/// <summary>
		/// validates a token against a certain property
		/// </summary>
		/// <param name="token">Token that has to be validated</param>
		/// <returns>Validation Information</returns>
		IEnumerable<ErrorIdentifier> Validate(IToken token);

		/// <summary>
		/// validates against a value of a property of a propobject and all validation error identifiers of the property are returned
		/// indicating contraints for the value
		/// </summary>
		/// <param name="propObject">property object to which the property belongs</param>
		/// <param name="property">property to validate</param>
		/// <param name="value">value to validate against</param>
		/// <returns>enumerable collection of error identifiers to the given controls</returns>
		IEnumerable<ErrorIdentifier> Validate(IServiceBase propObject, string property, object value);

		/// <summary>
		/// validates against a value of a property of a propobject and all validation error identifiers of the property are returned
		/// indicating contraints for the value
		/// </summary>
		/// <param name="propObject">property object to which the property belongs</param>
		/// <param name="property">property to validate</param>
		/// <param name="value">value to validate against</param>
		/// <param name="parameters">
		/// contains the validation parameters. Validation parameters will be passed to the validation function so that the
		/// validation function can customize the validation routine.
		/// Validation parameters should not be null for proper executing of validation functions.
		/// The caller has to decide what parameters he wants to pass to the validator functions.
		/// </param>
		/// <returns>enumerable collection of error identifiers to the given controls</returns>
		IEnumerable<ErrorIdentifier> Validate(IServiceBase propObject, string property, object value, IReadOnlyDictionary<string, object> parameters);

		/// <summary>
		/// validates against a value of a property of a propobject and all validation error identifiers of the property are returned
		/// indicating contraints for the value
		/// </summary>
		/// <param name="type">object (as string) to which the property belongs</param>
		/// <param name="property">property to validate</param>
		/// <param name="value">value to validate against</param>
		/// <param name="parameters">
		/// contains the validation parameters. Validation parameters will be passed to the validation function so that the
		/// validation function can customize the validation routine.
		/// Validation parameters should not be null for proper executing of validation functions.
		/// The caller has to decide what parameters he wants to pass to the validator functions.
		/// </param>
		/// <param name="validator">Validation instance which has to be used for validation</param> 
		/// <returns>enumerable collection of error identifiers to the given controls</returns>
		IEnumerable<ErrorIdentifier> Validate(string type, string property, object value, IReadOnlyDictionary<string, object> parameters, IValidator validator);

		/// <summary>
		/// validates against a value of a property of a propobject and all validation error identifiers of the property are returned
		/// indicating contraints for the value with changed parameter.
		/// </summary>
		/// <param name="type">object (as string) to which the property belongs</param>
		/// <param name="property">property to validate</param>
		/// <param name="value">value to validate against</param>
		/// <param name="parameters">
		///	contains the validation parameters. Validation parameters will be passed to the validation function so that the
		/// validation function can customize the validation routine.
		///	Validation parameters should not be null for proper executing of validation functions.
		///	The caller has to decide what parameters he wants to pass to the validator functions.
		/// </param>
		/// <param name="validator">Validation instance which has to be used for validation</param> 
		/// <returns>enumerable collection of error identifiers to the given controls</returns>
		IEnumerable<ErrorIdentifier> ValidateWithParameters(IPropertyObject type, IProperty property, object value, IReadOnlyDictionary<string, object> parameters, IValidator validator);

		/// <summary>
		/// validates against a value of a property of a propobject and all validation error identifiers of the property are returned
		/// indicating contraints for the value with changed parameter.
		/// </summary>
		/// <param name="type">object (as string) to which the property belongs</param>
		/// <param name="property">property to validate</param>
		/// <param name="value">value to validate against</param>
		/// <param name="parameters">
		///	contains the validation parameters. Validation parameters will be passed to the validation function so that the
		/// validation function can customize the validation routine.
		///	Validation parameters should not be null for proper executing of validation functions.
		///	The caller has to decide what parameters he wants to pass to the validator functions.
		/// </param>
		/// <returns>enumerable collection of error identifiers to the given controls</returns>
		IEnumerable<ErrorIdentifier> ValidateWithParameters(IPropertyObject type, IProperty property, object value, IReadOnlyDictionary<string, object> parameters);

		/// <summary>
		/// initializes the validatino functions for a simulation controller type using the script API!
		/// This function is called by the scripting mechanisms but should not be used otherwise. The properties will be searched
		/// and be registered automatically!
		/// </summary>
		/// <param name="properties">a list of property names that call validation functions</param>
		void InitializeSimulationValidationProperties(string type, IEnumerable<string> properties);

		/// <summary>
		/// initializes the validatino functions for a simulation controller type using the script API!
		/// This function is called by the scripting mechanisms but should not be used otherwise. The properties will be searched
		/// and be registered automatically!
		/// </summary>
		/// <param name="script">the simulation script to check</param>
		void InitializeSimulationValidationProperties(string type, object script);

		/// <summary>
		/// return a list of all available simulation properties that have validators. The argument type specifies the type of
		/// the script. properties for all scripts will be returned if no type has been specified.
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		IEnumerable<string> GetSimulationValidationProperty(string type);
		#endregion
	}
	#endregion
}
