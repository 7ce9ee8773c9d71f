/*
 * RecipeControl keeps its settings in the inherited Properties bag, keyed by name, and exposes
 * typed accessors that read from the bag and raise change notification on every set.
 * SetPropertyValue writes a value first and then validates it. Validation runs the functions from
 * RecipeControlValidators through UpdatePropertyErrors, with a parameter dictionary holding the
 * control, its Properties and the TargetService, and UpdateValidationResults records the outcome.
 * GetErrors walks the cached error keys and ValidateTargets, reusing existing feedback for
 * properties whose validation can be skipped and revalidating the rest. GetSaveDictionary flattens
 * the settings into a nested dictionary under "RecipeControls".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.Recipe;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Bellero.SharedInterfaces.Extensions;


namespace Bellero.DomainLayer.Models.Recipe
{
    /// <summary>
    /// Class used to describe an RecipeControl
    /// </summary>
    [Serializable]
    internal sealed class RecipeControl : DataModel, IRecipeControl
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="scriptService">Scripting Service</param>
        /// <param name="publisher">Event publisher</param>
        public RecipeControl(IScriptAccessService scriptService, IEventPublisher publisher) : base(scriptService, publisher)
        {
            Type = "RecipeControl";
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="defaults">Default values</param>
        /// <param name="scriptService">Scripting Service</param>
        /// <param name="publisher">Event publisher</param>
        public RecipeControl(IEnumerable<IProperty> defaults, IScriptAccessService scriptService, IEventPublisher publisher)
            : base(defaults, scriptService, publisher)
        {
            // Both constructors set the same Type tag, so a control has the same Type whichever
            // path built it.
            Type = "RecipeControl";
        }

        #region Properties
        public DataLocation DataLocation
        {
            // The setter stores the enum value itself, but a value from defaults may be a plain
            // string; parsing ToString() accepts both. A string that is not a member name throws
            // ArgumentException, and a null entry throws at ToString().
            get { return (DataLocation)Enum.Parse(typeof(DataLocation), Properties["DataLocation"].ToString()); }
            set
            {
                Properties["DataLocation"] = value;
                OnPropertyChanged("DataLocation", null);
            }
        }

        public bool EncryptDatabase
        {
            // This is a direct unbox, so the stored value must be a boxed bool; a string such as
            // "True" throws InvalidCastException.
            get { return (bool)Properties["EncryptDatabase"]; }
            set
            {
                Properties["EncryptDatabase"] = value;
                OnPropertyChanged("EncryptDatabase", null);
            }
        }

        public RecipeEnums.RecipeExportImportDataLocation ExportImportDataLocation
        {
            get { return (RecipeEnums.RecipeExportImportDataLocation)Enum.Parse(typeof(RecipeEnums.RecipeExportImportDataLocation), Properties["ExportImportDataLocation"].ToString()); }
            set
            {
                Properties["ExportImportDataLocation"] = value;
                OnPropertyChanged("ExportImportDataLocation", null);
            }
        }

        public string ExportImportFolderName
        {
            get { return Properties["ExportImportFolderName"].ToString(); }
            set
            {
                Properties["ExportImportFolderName"] = value;
                OnPropertyChanged("ExportImportFolderName", null);
            }
        }

        public int FamilyID
        {
            // This unbox needs an exact boxed int; a long, short or numeric string in the bag
            // throws InvalidCastException.
            get { return (int)Properties["FamilyID"]; }
            set
            {
                Properties["FamilyID"] = value;
                OnPropertyChanged("FamilyID", null);
            }
        }

        /// <summary>
        /// FamilyLabel has no setter, so it changes only when the bag entry is written directly,
        /// for example through SetPropertyValue.
        /// </summary>
        public string FamilyLabel
        {
            get { return Properties["FamilyLabel"].ToString(); }
        }

        public int GroupID
        {
            get { return (int)Properties["GroupID"]; }
            set
            {
                Properties["GroupID"] = value;
                OnPropertyChanged("GroupID", null);
            }
        }

        public string GroupLabel
        {
            get { return Properties["GroupLabel"].ToString(); }
        }

        public int ID
        {
            get { return (int)Properties["ID"]; }
            set
            {
                Properties["ID"] = value;
                OnPropertyChanged("ID", null);
            }
        }

        public override string Name
        {
            get { return Properties["Name"].ToString(); }
            // Assignments are ignored, so the name can come only from Properties["Name"].
            set { }
        }

        public int NumberOfMismatchedData
        {
            get { return (int)Properties["NumberOfMismatchedData"]; }
        }

        public RecipeEnums.RecipeDataDirectionType RecipeDataDirection
        {
            get { return (RecipeEnums.RecipeDataDirectionType)Enum.Parse(typeof(RecipeEnums.RecipeDataDirectionType), Properties["RecipeDataDirection"].ToString()); }
            set
            {
                Properties["RecipeDataDirection"] = value;
                OnPropertyChanged("RecipeDataDirection", null);
            }
        }

        public int RecipeID
        {
            get { return (int)Properties["RecipeID"]; }
            set
            {
                Properties["RecipeID"] = value;
                OnPropertyChanged("RecipeID", null);
            }
        }

        public string RecipeLabel
        {
            get { return Properties["RecipeLabel"].ToString(); }
        }

        public RecipeEnums.RecipeControlStatus Status
        {
            get { return (RecipeEnums.RecipeControlStatus)Enum.Parse(typeof(RecipeEnums.RecipeControlStatus), Properties["Status"].ToString()); }
        }
        #endregion Properties

        /// <summary>
        /// When CanValidateModel() is false, the result is an empty list and no validation runs.
        /// </summary>
        public override IEnumerable<IFeedbackItem> GetErrors()
        {
            var errs = new List<IFeedbackItem>();

            if (CanValidateModel())
            {
                foreach (var recipeControlId in errors.Keys)
                {
                    // For properties marked as skippable, the stored feedback is reused rather
                    // than rerunning the validators.
                    if (CanSkipValidation(recipeControlId))
                    {
                        var existingErrors = GetExistingErrors(recipeControlId);
                        if (existingErrors != null)
                        {
                            errs.AddRange(existingErrors);
                        }

                        continue;
                    }

                    // GetPropertyErrors can return null for a bound property that has no cached
                    // errors; ?? swaps in an empty list so UpdateValidationResults always gets a
                    // list.
                    var errorsList = GetPropertyErrors(recipeControlId) ?? new List<IFeedbackItem>();

                    UpdateValidationResults(recipeControlId, errorsList, true);
                    // The result is read back from errors rather than from errorsList, so it
                    // reflects whatever UpdateValidationResults actually stored.
                    if (errors.ContainsKey(recipeControlId))
                    {
                        var storedErrors = errors[recipeControlId];
                        if (storedErrors != null)
                        {
                            errs.AddRange(storedErrors);
                        }
                    }
                }

                // Only targets that are also IProperty are checked; any other validatable is
                // skipped. Each checked property adds its validator errors and then its own
                // GetErrors().
                foreach (var validatable in ValidateTargets)
                {
                    var property = validatable as IProperty;
                    if (property != null && !CanSkipValidation(property.Name))
                    {
                        var validateErrors = GetPropertyErrors(property.Name);
                        if (validateErrors != null)
                        {
                            errs.AddRange(validateErrors);
                        }

                        errs.AddRange(validatable.GetErrors());
                    }
                }
            }
            return errs;
        }

        public override IDictionary<string, object> GetSaveDictionary()
        {
            // The ten settings are nested under one "RecipeControls" key. Enums and the bool are
            // saved as strings, while the ids stay boxed ints. The labels, Status and
            // NumberOfMismatchedData are not saved.
            var saveDict = new Dictionary<string, object>();
            var recipeControlData = new Dictionary<string, object>();
            recipeControlData.Add("Name", Name);
            recipeControlData.Add("ID", ID);
            recipeControlData.Add("FamilyID", FamilyID);
            recipeControlData.Add("GroupID", GroupID);
            recipeControlData.Add("RecipeID", RecipeID);
            recipeControlData.Add("ExportImportDataLocation", ExportImportDataLocation.ToString());
            recipeControlData.Add("ExportImportFolderName", ExportImportFolderName);
            recipeControlData.Add("RecipeDataDirection", RecipeDataDirection.ToString());
            recipeControlData.Add("DataLocation", DataLocation.ToString());
            recipeControlData.Add("EncryptDatabase", EncryptDatabase.ToString());
            saveDict["RecipeControls"] = recipeControlData;
            return saveDict;
        }

        public void SetDefaults(IList<IProperty> defaults)
        {
            // A null list leaves the current defaults in place instead of clearing them.
            if (defaults == null)
            {
                return;
            }
            Properties.Defaults = defaults;
        }

        public override bool SetPropertyValue(IProperty property, IPropertyValue value)
        {
            // False means either that nothing changed or that validation produced feedback. The
            // static Equals treats two nulls, or values whose Equals matches, as unchanged.
            if (Equals(property.Value, value))
            {
                return false;
            }

            // A fresh dictionary is needed on every call because UpdatePropertyErrors adds
            // "TargetService" with Add, which would throw on a reused dictionary.
            var modelTarget = new Dictionary<string, object>();
            modelTarget.Add("RecipeControl", this);
            modelTarget.Add("Properties", Properties);

            var feedback = new List<IFeedbackItem>();

            // The value is stored before validation, so it stays stored even when feedback is
            // produced; the return value only reports whether validation passed.
            Properties[property.Name] = value;
            UpdatePropertyErrors(this, feedback, property, modelTarget);
            UpdateValidationResults(property.Name, feedback, true);
            return !feedback.Any();
        }

        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            // Feedback carries the control ID and the property name, the same two fields
            // GetExistingErrors filters on.
            return new RecipeControlFeedbackItem(errorIdentifier, ID, propertyName);
        }

        /// <summary>
        /// Each id lists itself plus the ids below it in the family, group, recipe chain. For
        /// example, "GroupID" gives [GroupID, RecipeID]. A name not in the switch, such as
        /// "EncryptDatabase", gives an empty list.
        /// </summary>
        protected override List<string> GetDependentProperties(string propertyName)
        {
            var ret = new List<string>();

            switch (propertyName)
            {
                case "FamilyID":
                    ret.Add("FamilyID");
                    ret.Add("GroupID");
                    ret.Add("RecipeID");
                    break;
                case "GroupID":
                    ret.Add("GroupID");
                    ret.Add("RecipeID");
                    break;
                case "RecipeID":
                    ret.Add("RecipeID");
                    break;
                case "ExportImportFolderName":
                    ret.Add("ExportImportFolderName");
                    break;
                case "ExportImportDataLocation":
                    ret.Add("ExportImportDataLocation");
                    break;
                case "DataLocation":
                    ret.Add("DataLocation");
                    break;
            }

            return ret;
        }

        protected override IEnumerable<IFeedbackItem> GetExistingErrors(string propertyName)
        {
            // With no TargetService, the ?. chain yields null and the base lookup is used.
            // Otherwise, the filtered result is returned even when it is empty. Cast throws if an
            // item of this feedback type is not a RecipeControlFeedbackItem, and the Where filter
            // runs only when the result is enumerated.
            var errs = (TargetService?.GetFeedbackItemsByType(FeedbackItemType.RecipeControl))
                       ?.Cast<RecipeControlFeedbackItem>()?.Where<RecipeControlFeedbackItem>(item =>
                           item.RecipeControlID == ID && item.PropertyName == propertyName);
            return errs ?? base.GetExistingErrors(propertyName);
        }

        protected override IEnumerable<IFeedbackItem> GetPropertyErrors(string propertyName)
        {
            var errs = new List<IFeedbackItem>();
            // The null-name check sits inside this guard, so an empty name only throws when the
            // model can be validated.
            if (CanValidateModel())
            {
                if (string.IsNullOrEmpty(propertyName))
                {
                    throw new ArgumentNullException(nameof(propertyName));
                }
                // The name is split on '.' so a dotted path can reach a nested property.
                var property = Properties.GetProperty(propertyName.Split('.'));
                if (property != null)
                {
                    if (property.Value is IBinding)
                    {
                        // A bound value is not validated here. TryGetValue sets errs to null when
                        // no entry exists, so callers must handle a null result.
                        errors.TryGetValue(propertyName, out errs);
                    }
                    else
                    {
                        var modelTarget = new Dictionary<string, object>();
                        modelTarget.Add("RecipeControl", this);
                        modelTarget.Add("Properties", Properties);
                        UpdatePropertyErrors(this, errs, property, modelTarget);
                        UpdateValidationResults(propertyName, errs, true);
                    }
                }
            }
            return errs;
        }

        protected override void RaiseDataChanged(string propertyName)
        {
            // The publisher comes from DomainServiceLocator rather than from the constructor
            // argument, and the event is skipped when none resolves. It is raised before the base
            // handling.
            DomainServiceLocator.Default.Resolve<IEventPublisher>()?.Publish(new Interface.EventHandlers.RecipeServiceDataChangedArgs());
            base.RaiseDataChanged(propertyName);
        }


        /// <summary>
        /// The parameter dictionary must not already contain "TargetService", or Add throws
        /// ArgumentException. Each ErrorIdentifier that Validate returns becomes a feedback item
        /// keyed by the property's full name, and a null result adds nothing.
        /// </summary>
        protected override void UpdatePropertyErrors(IPropertyObject propertyObject, List<IFeedbackItem> errs, IProperty validateProperty,
            IDictionary<string, object> parameter)
        {
            if (validateProperty != null)
            {
                parameter.Add("TargetService", TargetService);
                Validate(propertyObject, validateProperty, parameter)?
                    .ForEach(error => errs.Add(CreateFeedbackItem(validateProperty.GetFullName(), error)));
            }
        }

        /// <summary>
        /// Unlike GetPropertyErrors, this method looks up only top-level properties by exact name,
        /// skips the CanValidateModel check, and does not call UpdateValidationResults.
        /// </summary>
        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            var errs = new List<IFeedbackItem>();
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }
            var property = Properties.FirstOrDefault(prop => prop.Name == propertyName);
            if (property != null)
            {

                if (property.Value is IBinding)
                {
                    errors.TryGetValue(propertyName, out errs);
                }
                else
                {
                    var modelTarget = new Dictionary<string, object>();
                    modelTarget.Add("RecipeControl", this);
                    modelTarget.Add("Properties", Properties);
                    UpdatePropertyErrors(this, errs, property, modelTarget);
                }
            }
            // SkipValidation runs even when no property matched, so that name is marked as
            // skippable in any case.
            SkipValidation(propertyName);
            return errs;
        }

        public override IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>
            GetValidationFunction()
        {
            // Each function takes the value and a read-only parameter dictionary and yields
            // ErrorIdentifiers; Validate is given these functions to check each property.
            return RecipeControlValidators.GetAllValidationFunctions();
        }
    }
}
