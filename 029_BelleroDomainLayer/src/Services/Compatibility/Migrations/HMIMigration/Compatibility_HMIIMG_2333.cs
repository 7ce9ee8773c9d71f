/*
 * Rewrites alarm summary widgets in every non-binding .dat file under the project's screens and
 * contents folders. Each file is read as a JSON dictionary and its GraphicalObjects children are
 * walked recursively down to leaf widgets. For each alarm summary leaf, column widths that are
 * neither integers nor "*" become "*". When the widget's alarm mode is 1, its "Date" sort column
 * and "Date" column names or titles become "Active Date". A single isModified flag is passed by
 * ref through every helper, and a file is written back only when some helper set it.
 */
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    [ExcludeFromCodeCoverage]
    internal class Compatibility_HMIIMG_2333 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        #region Public Constructors
        /// <summary>
        /// Keeps its own copy of the cache path, which Migrate combines with the screens and
        /// contents folder names.
        /// </summary>
        public Compatibility_HMIIMG_2333(string currentProjectCachePath)
            : base(currentProjectCachePath)
        {
            this._currentProjectCachePath = currentProjectCachePath;
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Migrates this instance.
        /// </summary>
        public void Migrate()
        {
            // Screens are processed before contents, but each folder is independent and a missing
            // one is simply skipped.
            UpdateAlarmSummarySortColumnName(Path.Combine(this._currentProjectCachePath, HMIMigrationFilesAndDirectories.ScreensDirectory));
            UpdateAlarmSummarySortColumnName(Path.Combine(this._currentProjectCachePath, HMIMigrationFilesAndDirectories.ContentsDirectory));
        }

        #endregion Public Methods

        #region Private Fields

        private readonly string _currentProjectCachePath;

        #endregion Private Fields

        #region Private Methods

        /// <summary>
        /// Changes the date to active date.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="isModified">if set to <c>true</c> [is modified].</param>
        private void ChangeDateToActiveDate(IDictionary<string, object> property, string propertyName, ref bool isModified)
        {
            // Acts only on the property whose Name equals propertyName, so the caller can run it
            // once for the columns list and once for the active columns list.
            if (property.TryGetValue(DataLoggingConstants.Properties.NameKey, out string alarmPropertyName) && alarmPropertyName.Equals(propertyName))
            {
                // The property's Value is a list of column groups, and each group's Value is a
                // list of column entries; entries that are not dictionaries are skipped by OfType.
                foreach (var columns in GetValueList(property).OfType<IDictionary<string, object>>())
                {
                    foreach (var column in GetValueList(columns).OfType<IDictionary<string, object>>())
                    {
                        // A column whose Name entry is "Name" and whose value is exactly "Date"
                        // (case-sensitive ordinal compare) is renamed to "Active Date"; "date" or
                        // "Date " stay unchanged.
                        if (column.TryGetValue(DataLoggingConstants.Properties.NameKey, out string name)
                            && name == "Name"
                            && column.TryGetValue(DataLoggingConstants.Properties.ValueKey, out string nameValue)
                            && string.Equals(nameValue, Date, StringComparison.Ordinal))
                        {
                            column[DataLoggingConstants.Properties.ValueKey] = ActiveDate;
                            isModified = true;
                        }

                        // Same rename for the Title entry, so a column shows "Active Date" both as
                        // its identifier and as its visible header.
                        if (column.TryGetValue(DataLoggingConstants.Properties.NameKey, out string nameProperty)
                            && nameProperty == Title
                            && column.TryGetValue(DataLoggingConstants.Properties.ValueKey, out string titleNameValue)
                            && string.Equals(titleNameValue, Date, StringComparison.Ordinal))
                        {
                            column[DataLoggingConstants.Properties.ValueKey] = ActiveDate;
                            isModified = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the value list.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <returns>Returns the list of value dictionaries or Null if no value exists.</returns>
        private IList<object> GetValueList(IDictionary<string, object> property)
        {
            // Returns the Value entry only when it is a list of objects; a missing Value or one of
            // any other type yields null.
            if (property.TryGetValue(DataLoggingConstants.Properties.ValueKey, out object value))
            {
                if (value is IList<object> valueCollection)
                {
                    return valueCollection;
                }
            }

            return null;
        }

        /// <summary>
        /// Iterates the alarm summary properties.
        /// </summary>
        /// <param name="childProp">The child prop.</param>
        /// <param name="isModified">if set to <c>true</c> [is modified].</param>
        private void IterateAlarmSummaryProperties(IDictionary<string, object> childProp, ref bool isModified)
        {
            // Only dictionaries whose Type is the alarm summary widget type and that carry a
            // Properties list are handled; every other node leaves isModified untouched.
            if (childProp.TryGetValue(DataLoggingConstants.Properties.TypeKey, out string type)
                   && type.Equals(WidgetTypes.AlarmSummary)
                   && childProp.TryGetValue(DataLoggingConstants.Properties.PropertiesKey, out IList<object> properties))
            {
                // Once set to true, the flag stays true for the rest of the loop, so the outcome
                // depends on list order. With [Sort, AlarmMode=1, Columns], Sort is not renamed
                // but Columns is.
                var isActiveAlarmMode = false;
                // Every entry of Properties must be a dictionary, because the explicit cast in
                // foreach throws on any other element.
                foreach (IDictionary<string, object> property in properties)
                {
                    // Alarm mode is recognised only when the value reads as a long equal to 1; any
                    // other value, or a missing one, leaves the flag as it was.
                    if (property.TryGetValue(DataLoggingConstants.Properties.NameKey, out string name)
                       && name.Equals(XAMLWidgetPropertyConstants.AlarmMode)
                       && property.TryGetValue(DataLoggingConstants.Properties.ValueKey, out long valueReadOnly)
                       && valueReadOnly == 1)
                    {
                        isActiveAlarmMode = true;
                    }

                    // Width normalisation runs on every property, regardless of alarm mode.
                    UpdateAlarmSummaryColumnWidth(property, ref isModified);
                    UpdateSortColumnName(isActiveAlarmMode, property, ref isModified);

                    // The remaining date renames apply only in active alarm mode.
                    if (!isActiveAlarmMode)
                    {
                        continue;
                    }

                    ChangeDateToActiveDate(property, AlarmSummaryConstants.XamlSerializer.Columns, ref isModified);
                    ChangeDateToActiveDate(property, AlarmSummaryConstants.XamlSerializer.ColumnsActive, ref isModified);
                }
            }
        }

        /// <summary>
        /// Iterates the children recursive.
        /// </summary>
        /// <param name="alarmSummaryProp">The alarm summary prop.</param>
        /// <param name="isModified">if set to <c>true</c> [is modified].</param>
        private void IterateChildrenRecursive(IDictionary<string, object> alarmSummaryProp, ref bool isModified)
        {
            // A node that has Children is treated as a container: only its children are examined,
            // and its own Type and Properties are never checked.
            if (alarmSummaryProp.TryGetValue(DataLoggingConstants.Properties.ChildrenPropertyKey, out IList<object> children))
            {
                foreach (IDictionary<string, object> child in children)
                {
                    // A child that has its own Children recurses, so nesting of any depth reaches
                    // the leaves; a child without Children is checked as a possible alarm summary.
                    if (child.TryGetValue(DataLoggingConstants.Properties.ChildrenPropertyKey, out IList<object> listOfProperty))
                    {
                        // Passing, if any children within children exists.
                        this.IterateChildrenRecursive(child, ref isModified);
                    }
                    else
                    {
                        // child property.
                        this.IterateAlarmSummaryProperties(child, ref isModified);
                    }
                }
            }
            else
            {
                // No children
                this.IterateAlarmSummaryProperties(alarmSummaryProp, ref isModified);
            }
        }

        /// <summary>
        /// Updates the alarm summary column width.
        /// </summary>
        /// <param name="property">The property.</param>
        /// <param name="isModified">if set to <c>true</c> [is modified].</param>
        private void UpdateAlarmSummaryColumnWidth(IDictionary<string, object> property, ref bool isModified)
        {
            // Updates the width with star, if width is not int. integer should not be available.
            if (property.TryGetValue(DataLoggingConstants.Properties.NameKey, out string name)
                && name.Equals("Columns")
                && property.TryGetValue(DataLoggingConstants.Properties.ValueKey, out object values)
                && values is IList<object> valueCollection)
            {
                // The Columns value is a list of groups, each with a Value list of column entries;
                // non-dictionary items are ignored.
                foreach (var value in valueCollection.OfType<IDictionary<string, object>>())
                {
                    if (value.TryGetValue(DataLoggingConstants.Properties.ValueKey, out object columns)
                        && columns is IList<object> columnCollection)
                    {
                        foreach (var column in columnCollection.OfType<IDictionary<string, object>>())
                        {
                            // Only a Width whose value reads as a string is changed, and only when
                            // it is not an integer and not already "*". For example, "Auto"
                            // becomes "*", while "120" and "*" stay as they are.
                            if (column.TryGetValue(DataLoggingConstants.Properties.NameKey, out string nameKey)
                                && nameKey.Equals(XAMLWidgetPropertyConstants.Width)
                                && column.TryGetValue(DataLoggingConstants.Properties.ValueKey, out string colValue)
                                && !int.TryParse(colValue, out _)
                                && !colValue.Equals("*"))
                            {
                                column[DataLoggingConstants.Properties.ValueKey] = "*";
                                isModified = true;
                                // After the first Width change, the rest of that column entry's
                                // list is skipped; the next group is still scanned.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates the alarm summary sort column name.
        /// </summary>
        /// <param name="directory">The directory.</param>
        private void UpdateAlarmSummarySortColumnName(string directory)
        {
            // A missing folder is not an error; the migration just has nothing to do there.
            if (!Directory.Exists(directory))
            {
                return;
            }

            // Paths that contain "binding" anywhere are excluded. ToArray takes a snapshot of the
            // file list before any file is rewritten.
            foreach (var file in Directory.GetFiles(directory, "*.dat").Where(f => !f.Contains("binding")).ToArray())
            {
                // The flag is reset for each file so that one modified file does not cause the
                // next one to be rewritten.
                var isModified = false;
                if (!File.Exists(file))
                {
                    continue;
                }

                // Files whose root is not a JSON object are left untouched.
                if (!(JsonHelper.Deserialize(File.ReadAllText(file)) is IDictionary<string, object> property))
                {
                    continue;
                }

                // The root must hold GraphicalObjects as a dictionary whose Children is a
                // List<object>; otherwise nothing is walked, isModified stays false and the file
                // is skipped.
                if (property.TryGetValue(XAMLWidgetPropertyConstants.GraphicalObjects, out IDictionary<string, object> dataLogsEditorModel)
                && dataLogsEditorModel.TryGetValue(DataLoggingConstants.Properties.ChildrenPropertyKey, out List<object> children))
                {
                    // Each top-level child must be a dictionary, because the cast in foreach
                    // throws on anything else.
                    foreach (IDictionary<string, object> child in children)
                    {
                        this.IterateChildrenRecursive(child, ref isModified);
                    }
                }

                // Replaces the file if modified.
                if (!isModified)
                {
                    continue;
                }

                // The whole dictionary is serialized again, including the in-place edits made by
                // the helpers.
                var json = JsonHelper.Serialize(property, false);
                // The file is written only when a width, sort or column change set isModified.
                File.WriteAllLines(file, new[] { json });
            }
        }

        /// <summary>
        /// Updates the name of the sort column.
        /// </summary>
        /// <param name="isActiveAlarmMode">if set to <c>true</c> [is alarm mode].</param>
        /// <param name="property">The property.</param>
        /// <param name="isModified">if set to <c>true</c> [is modified].</param>
        private void UpdateSortColumnName(bool isActiveAlarmMode, IDictionary<string, object> property, ref bool isModified)
        {
            // Runs only in active alarm mode on the property named Sort, whose Value is a list of
            // header sub-properties.
            if (isActiveAlarmMode
                && property.TryGetValue(DataLoggingConstants.Properties.NameKey, out string name)
                  && name.Equals(XAMLWidgetPropertyConstants.Sort)
                  && property.TryGetValue(DataLoggingConstants.Properties.ValueKey, out IList<object> headerProperties))
            {
                foreach (IDictionary<string, object> subProp in headerProperties)
                {
                    // Only the column-name sub-property with the exact value "Date" is rewritten,
                    // so a sort on another column is kept.
                    if (subProp.TryGetValue(DataLoggingConstants.Properties.NameKey, out string colName)
                       && colName.Equals(AlarmSummaryConstants.ColumnHeaders.ColumnName)
                       && subProp.TryGetValue(DataLoggingConstants.Properties.ValueKey, out string sortValue)
                       && sortValue.Equals(Date))
                    {
                        subProp[DataLoggingConstants.Properties.ValueKey] = ActiveDate;
                        isModified = true;
                    }
                }
            }
        }

        #endregion Private Methods

        #region Public Fields

        /// <summary>
        /// The active date
        /// </summary>
        public const string ActiveDate = "Active Date";

        /// <summary>
        /// The date
        /// </summary>
        public const string Date = "Date";

        /// <summary>
        /// The title
        /// </summary>
        public const string Title = "Title";

        #endregion Public Fields
    }
}
