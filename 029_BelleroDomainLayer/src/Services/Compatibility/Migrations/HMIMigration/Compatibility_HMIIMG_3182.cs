/*
 * Checks trend graphs, block trends and n-state lamps on every screen and content page and adds
 * validation errors for problems found. Migrate loads the validations file and binds the shared
 * validationData list to its FeedbackItems entry, creating that entry if it is missing.
 * MigrateScreen then pairs each binding file with its screen data file and walks the graphical
 * object tree recursively. Trend widgets get an error for a missing channel list, an empty channel
 * or an unassigned channel variable. Lamps get an error when their state count is out of range.
 * All new items are appended to the shared list, and the validations file is written back at the
 * end.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Enums;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    [ExcludeFromCodeCoverage]
    internal class Compatibility_HMIIMG_3182 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        #region Constructors

        /// <summary>
        /// Defaults used when a lamp property is missing or not numeric; a state count of 2 is also
        /// the value that skips the lamp range check.
        /// </summary>
        private const int DefaultNumberOfStatesValue = 2;
        private const int DefaultVariableTypeValue = 1;
        private const int DefaultBitStateTypeValue = 0;
        private const int DefaultWordStateTypeValue = 0;
        public Compatibility_HMIIMG_3182(string currentProjectCachePath)
            : base(currentProjectCachePath)
        {
            projectpath = currentProjectCachePath;
        }

        #endregion Constructors

        #region Public Methods
        /// <summary>
        /// Migrate must run first, because it sets validationData, which every feedback helper
        /// appends to.
        /// </summary>
        public void Migrate()
        {
            var validatorData = this.ScreenMigrator.Read(DomainConstants.Validation.ValidationsFileName);
            var validatorFeedbackItems = new object();
            if (validatorData.TryGetValue(DomainConstants.Validation.FeedbackItemsKey, out validatorFeedbackItems))
            {
                // A FeedbackItems value that is not a List<object> leaves validationData null, so
                // later feedback is dropped and nothing is written.
                validationData = validatorFeedbackItems as List<object>;
            }
            else
            {
                // The new list is added to the dictionary by reference, so items appended later
                // are saved with it.
                validationData = new List<object>();
                validatorData.Add(DomainConstants.Validation.FeedbackItemsKey, validationData);
            }

            this.MigrateScreen(HMIMigrationFilesAndDirectories.ScreensDirectory);
            this.MigrateScreen(HMIMigrationFilesAndDirectories.ContentsDirectory);

            // The file is written even when no feedback was added, as long as a list exists.
            if (validationData != null)
            {
                this.ScreenMigrator.Write(DomainConstants.Validation.ValidationsFileName, validatorData);
            }
        }

        /// <summary>
        /// Each entry in values is one channel, and its Value list holds that channel's settings;
        /// channel entries that are not dictionaries, or have no Value list, produce no feedback.
        /// </summary>
        private void CheckForChannels(int screenId, string panelType, string trendGraphName, List<object> values)
        {
            // Validate properties of all returneditems
            for (var i = 0; i < values.Count; i++)
            {
                var returnedItem = values[i] as IDictionary<string, object>;
                if (returnedItem != null)
                {
                    var returnedPropery = returnedItem;
                    if (returnedPropery.TryGetValue(DomainConstants.Validation.ValueKey, out List<object> properties))
                    {
                        // Checks if the variablesList.Count is 0
                        if (!properties.Any())
                        {
                            // Channel numbers in feedback are 1-based; the third channel (i = 2)
                            // is reported as 3.
                            CreateFeedbackItem(screenId, panelType, trendGraphName, i + 1);
                        }
                        else
                        {
                            // Checks if the widget variable is assigned
                            this.CheckForVariableProperty(screenId, panelType, trendGraphName, i, properties, DomainConstants.Validation.VariableKey);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Receives the 0-based channel index and reports it as i + 1. It reports at most one error
        /// per channel: for a missing Variable entry, a missing value, or a value that is empty or
        /// whitespace.
        /// </summary>
        private void CheckForVariableProperty(int screenId, string panelType, string trendGraphName, int i, List<object> properties, string propertyName)
        {
            var variableItem = this.GetPropertyDictionary(properties, propertyName);
            if (variableItem == null)
            {
                CreateFeedbackItem(screenId, panelType, trendGraphName, i + 1);
                return; // breaking because cannot validate missing object
            }

            if (!variableItem.TryGetValue(DomainConstants.Validation.ValueKey, out object valueRreturned))
            {
                CreateFeedbackItem(screenId, panelType, trendGraphName, i + 1);
                return; // breaking because cannot validate missing object
            }

            // Convert.ToString turns a null value into an empty string, so a null variable is
            // reported like a blank one.
            var valueString = Convert.ToString(valueRreturned, CultureInfo.InvariantCulture);
            if (string.IsNullOrEmpty(valueString) || string.IsNullOrWhiteSpace(valueString))
            {
                CreateFeedbackItem(screenId, panelType, trendGraphName, i + 1);
            }
        }

        private bool CompareName(IDictionary<string, object> value, string compareValue)
        {
            bool compared = false;
            object nameValue;
            if (value.TryGetValue(DomainConstants.Validation.NameKey, out nameValue))
            {
                // Non-string names are converted with the invariant culture before an exact,
                // case-sensitive compare; an entry without a Name never matches.
                compared = Convert.ToString(nameValue, CultureInfo.InvariantCulture) == compareValue;
            }

            return compared;
        }

        private void CreateFeedbackItem(int screenId, string panelType, string trendGraphName, int i)
        {
            // The property path is built as Channels key, channel number and Variable key joined
            // by dots. For channel 2 this is "<Channels>.2.<Variable>".
            var sFeedbackItem = new ScreenFeedbackItem(new ErrorIdentifier(ErrorLevels.Error, BuildValidationErrorMessages.VariableBinding, string.Empty), screenId, 0, trendGraphName, string.Format("{0}.{1}.{2}", DomainConstants.Validation.ChannelsKey, i, DomainConstants.Validation.VariableKey), panelType);
            // The item is stored as its save dictionary so that it serializes like the entries
            // already in the file; it is silently dropped when validationData is null.
            validationData?.Add(sFeedbackItem.GetSaveDictionary());
        }

        private void CreateStateCountFeedbackItem(int screenId, string panelType, string name, int min, int max)
        {
            // Reports that the lamp's number of states must lie between min and max, against the
            // Number of states property.
            var sFeedbackItem = new ScreenFeedbackItem(
                new ErrorIdentifier(
                    ErrorLevels.Error,
                    BuildValidationErrorMessages.RangeMessageForGraphicalObjectPropertyInvalid,
                    new object[] { min, max }),
                screenId,
                0,
                name,
                DomainConstants.Validation.NumberOfStates,
                panelType);

            validationData?.Add(sFeedbackItem.GetSaveDictionary());
        }

        private IDictionary<string, object> GetPropertyDictionary(List<object> properties, string propertyName)
        {
            // Returns the first entry with the given Name, or null; later duplicates are ignored.
            return properties.OfType<IDictionary<string, object>>().Where(prop => this.CompareName(prop, propertyName)).FirstOrDefault();
        }

        #endregion Public Methods

        #region Private Fields

        private readonly string projectpath;
        /// <summary>
        /// Shared across calls: set by Migrate and appended to by the feedback helpers.
        /// </summary>
        private List<object> validationData;

        #endregion Private Fields

        #region Private Methods

        /// <summary>
        /// Migrates the screen.
        /// </summary>
        /// <param name="folderName">Name of the folder.</param>
        private void MigrateScreen(string folderName)
        {
            var screenpath = Path.Combine(projectpath, folderName);
            if (!Directory.Exists(screenpath))
            {
                return;
            }

            // Only files whose path contains "binding" are read here; they supply the screen id
            // and type, and the matching data file is loaded next.
            foreach (var screenFiles in Directory.EnumerateFiles(screenpath).Where(x => x.Contains("binding")))
            {
                // -1 marks a screen whose binding file lacks the Screen id or type; such screens
                // are skipped below.
                var screenId = -1;
                var screentype = string.Empty;
                IDictionary<string, object> screenInfo;
                if (this.ScreenMigrator.Read(screenFiles).TryGetValue(DomainConstants.Validation.ScreenKey, out screenInfo) &&
                    screenInfo.TryGetValue(DomainConstants.Validation.ScreenIdKey, out object screenIdValue) && screenInfo.TryGetValue(DomainConstants.Validation.ScreenTypeKey, out object screenTypeValue))
                {
                    // A non-numeric id makes TryParse set screenId to 0 rather than keep -1, so
                    // that screen is still validated, with id 0.
                    int.TryParse(screenIdValue.ToString(), out screenId);

                    screentype = Convert.ToString(screenTypeValue, CultureInfo.InvariantCulture);
                }

                // The data file path is the binding path with "binding." removed, so a file named
                // like a.binding.dat maps to a.dat.
                var screenData = this.ScreenMigrator.Read(screenFiles.Replace("binding.", string.Empty));

                IDictionary<string, object> graphicalObjects;
                List<object> children;
                // Validation needs a screen id and GraphicalObjects with a Children list;
                // otherwise the screen is skipped.
                if (screenId != -1 && screenData.TryGetValue(DomainConstants.Validation.GraphicalObjectsKey, out graphicalObjects) && graphicalObjects.TryGetValue(DomainConstants.Validation.ChildrenKey, out children))
                {
                    this.ValidateProperties(children, screenId, screentype);
                }
            }
        }

        private void ValidateProperties(IEnumerable<object> data, int screenId, string panelType)
        {
            foreach (var item in data)
            {
                var itemDic = item as IDictionary<string, object>;
                var valueDic = itemDic;
                // Items that are not dictionaries or have no Type are skipped entirely, including
                // any children they hold.
                if (itemDic != null && valueDic.TryGetValue(DomainConstants.Validation.TypeKey, out object eType))
                {
                    var elementType = Convert.ToString(eType, CultureInfo.InvariantCulture);
                    if (elementType == GraphicalObjects.UserInteractionObjects.TrendControls.TrendGraph || elementType == GraphicalObjects.UserInteractionObjects.TrendControls.BlockTrend)
                    {
                        var trendGraphName = string.Empty;
                        // An element without a Name is reported with an empty name.
                        valueDic.TryGetValue(DomainConstants.Validation.NameKey, out trendGraphName);

                        List<object> properties;
                        if (valueDic.TryGetValue(DomainConstants.Validation.PropertiesKey, out properties))
                        {
                            // A widget with properties but no Channels entry gets a single error
                            // for channel 1.
                            if (this.GetPropertyDictionary(properties, DomainConstants.Validation.ChannelsKey) == null)
                            {
                                // Checks if the variablesList is null
                                this.CreateFeedbackItem(screenId, panelType, trendGraphName, 1);
                            }
                            else
                            {
                                // Validate properties of widget variable
                                foreach (var prop in properties)
                                {
                                    var itemProp = prop as IDictionary<string, object>;
                                    var propDic = itemProp;
                                    object nameValue;
                                    List<object> returnedValue;
                                    // Every property named Channels with a list Value is checked,
                                    // so duplicate Channels entries are each validated.
                                    if (itemProp != null && propDic.TryGetValue(DomainConstants.Validation.NameKey, out nameValue) && Convert.ToString(nameValue, CultureInfo.InvariantCulture) == DomainConstants.Validation.ChannelsKey && propDic.TryGetValue(DomainConstants.Validation.ValueKey, out returnedValue))
                                    {
                                        this.CheckForChannels(screenId, panelType, trendGraphName, returnedValue);
                                    }
                                }
                            }
                        }
                    }
                    else if (elementType == GraphicalObjects.UserInteractionObjects.GraphicalTypeId.NStateLamp)
                    {
                        this.ValidateNStateLampStateCount(valueDic, screenId, panelType);
                    }

                    List<object> children;
                    // Children are visited for every typed element, trend widgets and lamps
                    // included, so nested groups are validated at any depth.
                    if (valueDic.TryGetValue(DomainConstants.Validation.ChildrenKey, out children))
                    {
                        this.ValidateProperties(children, screenId, panelType);
                    }
                }
            }
        }

        /// <summary>
        /// Lamps without a Properties list are not checked.
        /// </summary>
        private void ValidateNStateLampStateCount(IDictionary<string, object> itemDic, int screenId, string panelType)
        {
            itemDic.TryGetValue(DomainConstants.Validation.NameKey, out string elementName);
            List<object> properties;
            if (itemDic.TryGetValue(DomainConstants.Validation.PropertiesKey, out properties))
            {
                var numberOfStates = this.GetIntPropertyValue(properties, DomainConstants.Validation.NumberOfStates);
                // A count of exactly 2, including a missing or non-numeric count that falls back
                // to 2, needs no further check.
                if (numberOfStates == DefaultNumberOfStatesValue)
                {
                    return;
                }

                var variableType = this.GetIntPropertyValue(properties, DomainConstants.Validation.VariableType);
                // Variable type 0 takes its state type from the bit state property; any other
                // value, including the default 1 for a missing type, uses the word state property.
                var stateType = variableType == 0
                    ? this.GetIntPropertyValue(properties, DomainConstants.Validation.BitStateType)
                    : this.GetIntPropertyValue(properties, DomainConstants.Validation.WordStateType);

                var max = ValidationHelper.GetMaxNumberOfStatesValue(variableType, stateType);
                // Counts from 2 up to the computed maximum are accepted. With a maximum of 8, a
                // count of 5 passes, while 1 or 9 adds a feedback item reporting the range 2 to
                // max.
                if (numberOfStates >= 2 && numberOfStates <= max)
                {
                    return;
                }

                this.CreateStateCountFeedbackItem(screenId, panelType, elementName, 2, max);
            }
        }

        /// <summary>
        /// For each known property name, returns its value parsed as an int, or that property's
        /// default when the entry is missing or its value is null or not an integer. Any other name
        /// returns 0. For example, a NumberOfStates value of "abc" yields 2.
        /// </summary>
        private int GetIntPropertyValue(List<object> properties, string propertyName)
        {
            var variableItem = this.GetPropertyDictionary(properties, propertyName);

            switch (propertyName)
            {
                case DomainConstants.Validation.NumberOfStates:
                    if (variableItem == null)
                    {
                        return DefaultNumberOfStatesValue;
                    }
                    if (variableItem.TryGetValue(DomainConstants.Validation.ValueKey, out object numberOfStates) && numberOfStates != null && int.TryParse(numberOfStates.ToString(), out var intValue))
                    {
                        return intValue;
                    }

                    return DefaultNumberOfStatesValue;

                case DomainConstants.Validation.VariableType:
                    if (variableItem == null)
                    {
                        return DefaultVariableTypeValue;
                    }
                    if (variableItem.TryGetValue(DomainConstants.Validation.ValueKey, out object variableType) && variableType != null && int.TryParse(variableType.ToString(), out var intVariableType))
                    {
                        return intVariableType;
                    }

                    return DefaultVariableTypeValue;

                case DomainConstants.Validation.BitStateType:
                    if (variableItem == null)
                    {
                        return DefaultBitStateTypeValue;
                    }
                    if (variableItem.TryGetValue(DomainConstants.Validation.ValueKey, out object bitStateType) && bitStateType != null && int.TryParse(bitStateType.ToString(), out var intBitStateType))
                    {
                        return intBitStateType;
                    }

                    return DefaultBitStateTypeValue;

                case DomainConstants.Validation.WordStateType:
                    if (variableItem == null)
                    {
                        return DefaultWordStateTypeValue;
                    }
                    if (variableItem.TryGetValue(DomainConstants.Validation.ValueKey, out object wordStateType) && wordStateType != null && int.TryParse(wordStateType.ToString(), out var intWordStateType))
                    {
                        return intWordStateType;
                    }

                    return DefaultWordStateTypeValue;

                default:
                    return 0;
            }
        }

        #endregion Private Methods
    }
}
