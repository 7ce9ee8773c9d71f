/*
 * Raises every Channels index by one in the project cache, but only for projects whose saved
 * version is below 3.1.100.101. Migrate checks that version with CanUpdateChannelsIndex, then
 * updates binding files and script files in the Screens and Contents folders, then the validation
 * list. Each pass walks the deserialized JSON dictionaries. It raises the number in dotted names
 * such as Channels.0.Value, in bracketed binding names such as Channels[0].Value and in
 * Channels[...] element accesses inside script expressions. Helpers report changes through a
 * shared ref bool flag that they only ever set to true. A file is written back only when that flag
 * is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Bellero.DomainLayer.Interface.Services;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.Utilities;
using Bellero.DomainLayer.Interface;
using JetBrains.Annotations;
using IProjectService = Bellero.DomainLayer.Interface.Services.IProjectService;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    internal class Compatibility_HMIIMG_766 : HMIMigrations.BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        private readonly string _currentProjectCachePath;

        public Compatibility_HMIIMG_766([NotNull] string currentProjectCachePath)
            : base(currentProjectCachePath)
        {
            _currentProjectCachePath = currentProjectCachePath;
        }

        public void Migrate()
        {
            // The shift isn't idempotent, since running it twice adds two. This version check
            // alone decides whether any file is touched.
            if (!CanUpdateChannelsIndex())
            {
                return;
            }

            UpdateChannelsNoInScreenBinding(Path.Combine(_currentProjectCachePath, "Screens"));
            UpdateChannelsNoInScreenBinding(Path.Combine(_currentProjectCachePath, "Contents"));
            UpdateChannelsNoInScriptBinding(Path.Combine(_currentProjectCachePath, "Screens"));
            UpdateChannelsNoInScriptBinding(Path.Combine(_currentProjectCachePath, "Contents"));
            UpdateChannelsNoInValidation();
        }

        /// <summary>
        /// Handles only *.binding.dat files. A file with GraphicalObjects.Children has the
        /// Properties of each top-level child updated, without descending further. Otherwise a file
        /// with Screen.Bindings has that tree walked down to its leaves. If both exist, only
        /// GraphicalObjects is used.
        /// </summary>
        public void UpdateChannelsNoInScreenBinding(string directory)
        {
            if (!Directory.Exists(directory))
            {
                return;
            }

            string[] bindingFilePaths = Directory.GetFiles(directory, "*.binding.dat").ToArray();
            foreach (string savedFilePath in bindingFilePaths)
            {
                // Reset for each file so that a change in one file doesn't cause another to be
                // rewritten.
                bool isModified = false;
                if (File.Exists(savedFilePath))
                {
                    IDictionary<string, object> deserializeBindingFile = JsonHelper.Deserialize(File.ReadAllText(savedFilePath)) as IDictionary<string, object>;

                    if (deserializeBindingFile != null)
                    {
                        IDictionary<string, object> graphicalObjectValue;
                        List<object> childrenValue;
                        IDictionary<string, object> screenValue;
                        List<object> bindingValueChild;

                        if (deserializeBindingFile.TryGetValue("GraphicalObjects", out graphicalObjectValue) && graphicalObjectValue.TryGetValue("Children", out childrenValue))
                        {
                            foreach (IDictionary<string, object> child in childrenValue)
                            {
                                IterateChannelsProperties(child, ref isModified);
                            }
                        }
                        else if (deserializeBindingFile.TryGetValue("Screen", out screenValue) && screenValue.TryGetValue("Bindings", out bindingValueChild))
                        {
                            foreach (IDictionary<string, object> child in bindingValueChild)
                            {
                                IterateChildrenRecursive(child, ref isModified);
                            }
                        }

                        if (isModified)
                        {
                            // The file is rewritten as one serialized line, and only when at least
                            // one name or index was shifted.
                            File.WriteAllLines(savedFilePath, new[]
                            {
                                JsonHelper.Serialize(deserializeBindingFile, false)
                            });
                        }
                    }
                }
            }
        }

        public void UpdateChannelsNoInScriptBinding(string directory)
        {
            if (!Directory.Exists(directory))
            {
                return;
            }

            // Script expressions are searched in the remaining .dat files, those whose path
            // doesn't contain "binding".
            string[] bindingFilePaths = Directory.GetFiles(directory, "*.dat").Where(f => !f.Contains("binding")).ToArray();
            foreach (string savedFilePath in bindingFilePaths)
            {
                bool isModified = false;
                if (File.Exists(savedFilePath))
                {
                    IDictionary<string, object> deserializeBindingFile = JsonHelper.Deserialize(File.ReadAllText(savedFilePath)) as IDictionary<string, object>;

                    if (deserializeBindingFile != null)
                    {
                        IterateListOperations(deserializeBindingFile, ref isModified);

                        if (isModified)
                        {
                            File.WriteAllLines(savedFilePath, new[]
                            {
                                JsonHelper.Serialize(deserializeBindingFile, false)
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same read, modify and conditional write pattern as for the binding files, but over
        /// Validations.dat through ScreenMigrator. Only entries that are dictionaries are
        /// inspected.
        /// </summary>
        public void UpdateChannelsNoInValidation()
        {
            IDictionary<string, object> deserializedDictionary = ScreenMigrator.Read("Validations.dat");
            if (deserializedDictionary == null)
            {
                return;
            }

            bool isFileModified = false;

            object deserializedFeedbackItems;
            if (deserializedDictionary.TryGetValue("FeedbackItems", out deserializedFeedbackItems))
            {
                if (deserializedFeedbackItems is List<object> feedbackItems)
                {
                    foreach (object deserializedFeedbackItem in feedbackItems)
                    {
                        IDictionary<string, object> feedbackItem = deserializedFeedbackItem as IDictionary<string, object>;
                        if (feedbackItem != null)
                        {
                            UpdateFeedbackChannelProperty(feedbackItem, ref isFileModified);
                        }
                    }
                }
            }

            if (isFileModified)
            {
                ScreenMigrator.Write("Validations.dat", deserializedDictionary);
            }
        }

        private static void UpdateFeedbackChannelProperty(IDictionary<string, object> feedbackItem, ref bool modified)
        {
            string type; 
            IDictionary<string, object> extension; 
            string propertyName;

            // Only ScreenFeedbackItem entries that have an Extension dictionary with a
            // PropertyName string are considered.
            if (feedbackItem.TryGetValue("Type", out type) &&
                type.Equals("ScreenFeedbackItem") &&
                feedbackItem.TryGetValue("Extension", out extension) &&
                extension.TryGetValue("PropertyName", out propertyName))
            {
                // Needs at least three dot parts, with Channels first and an integer second.
                // Channels.0.Value becomes Channels.1.Value and Channels.4.A.B becomes
                // Channels.5.A.B. Channels.0 alone and Channels.x.Value are left unchanged.
                string[] propertyNameParts = propertyName.Split('.');
                int index;
                if (propertyNameParts.Length >= 3 &&
                    propertyNameParts[0].Equals("Channels") && 
                    int.TryParse(propertyNameParts[1], out index))
                {
                    extension["PropertyName"] =
                        $"{propertyNameParts[0]}.{index + 1}.{string.Join(".", propertyNameParts.Skip(2))}";
                    modified = true;
                }
            }
        }

        private bool CanUpdateChannelsIndex()
        {
            IProjectService projectService = DomainServiceLocator.Default.Resolve<IProjectService>();
            bool isSupportedVersion = false;
            if (projectService != null)
            {
                Version hmiiProjectVerion = projectService.ProjectModel.VersionModified;
                if (hmiiProjectVerion == null)
                {
                    return false;
                }

                if (hmiiProjectVerion.Major < 3 ||
                    hmiiProjectVerion.Major == 3 &&
                    (hmiiProjectVerion.Minor < 1 ||
                     hmiiProjectVerion.Minor == 1 &&
                     (hmiiProjectVerion.Build < 100 || 
                      hmiiProjectVerion.Build == 100 && 
                      hmiiProjectVerion.Revision < 101)))
                {
                    isSupportedVersion = true;
                }
            }

            return isSupportedVersion;
        }

        /// <summary>
        /// For each property, first shifts a dotted Channels name, then inspects its Value. A list
        /// is walked by UpdateValueProp. A dictionary with BindingType GraphicObject and a Source
        /// has its source property name shifted. The first lookup asks for a list and the second
        /// for a dictionary, which is what picks the branch.
        /// </summary>
        private void IterateChannelsProperties(IDictionary<string, object> child, ref bool isModified)
        {
            IList<object> propertiesValue;
            if (child.TryGetValue("Properties", out propertiesValue))
            {
                foreach (IDictionary<string, object> prop in propertiesValue)
                {
                    UpdateChannelPropertyName(prop, ref isModified);

                    IList<object> propValue;
                    IDictionary<string, object> graphicsObjectValue;
                    if (prop.TryGetValue("Value", out propValue))
                    {
                        UpdateValueProp(propValue, ref isModified);
                    }
                    else if (prop.TryGetValue("Value", out graphicsObjectValue) && 
                             graphicsObjectValue.TryGetValue("BindingType", out string bindingTypeValue) &&
                             bindingTypeValue.Equals("GraphicObject") &&
                             graphicsObjectValue.TryGetValue<IDictionary<string, object>>("Source", out var source))
                    {
                        UpdateChannelsBindingValue(source, ref isModified);
                    }
                }
            }
        }

        /// <summary>
        /// Same dotted rule as UpdateFeedbackChannelProperty, applied to the property's Name:
        /// Channels.2.Color becomes Channels.3.Color.
        /// </summary>
        private void UpdateChannelPropertyName(IDictionary<string, object> prop, ref bool isModified)
        {
            if (prop.TryGetValue("Name", out string propName))
            {
                string[] nameParts = propName.Split('.');
                int index;
                if (nameParts.Length >= 3 &&
                    nameParts[0].Equals("Channels") &&
                    int.TryParse(nameParts[1], out index))
                {
                    prop["Name"] =
                        $"{nameParts[0]}.{index + 1}.{string.Join(".", nameParts.Skip(2))}";

                    isModified = true;
                }
            }
        }

        /// <summary>
        /// Leaves of the Bindings tree, meaning nodes without Children, have their Properties
        /// updated. Nodes with Children are only descended into.
        /// </summary>
        private void IterateChildrenRecursive(IDictionary<string, object> bindingValue, ref bool isModified)
        {
            IList<object> children;
            if (bindingValue.TryGetValue("Children", out children))
            {
                foreach (IDictionary<string, object> child in children)
                {
                    IList<object> grandChildren;
                    if (child.TryGetValue("Children", out grandChildren))
                    {
                        IterateChildrenRecursive(child, ref isModified);
                    }
                    else
                    {
                        IterateChannelsProperties(child, ref isModified);
                    }
                }
            }
            else
            {
                IterateChannelsProperties(bindingValue, ref isModified);
            }
        }

        /// <summary>
        /// Follows the fixed path ListOperations, then Children, then Actions.Children, then
        /// Statements.Expression, and hands each Expression list to
        /// UpdateChannelsBindingValueInScript. A missing level skips that branch.
        /// </summary>
        private void IterateListOperations(IDictionary<string, object> deserializeBindingFile, ref bool isModified)
        {
            IList<object> listOperationValue;
            if (deserializeBindingFile.TryGetValue("ListOperations", out listOperationValue))
            {
                foreach (object listOperation in listOperationValue)
                {
                    IList<object> listOperationsChildrenValue;
                    if (((IDictionary<string, object>)listOperation).TryGetValue("Children", out listOperationsChildrenValue))
                    {
                        foreach (object listOperationChild in listOperationsChildrenValue)
                        {
                            IDictionary<string, object> actionOperationValue;
                            IList<object> actionOperationChildrenValue;
                            if (((IDictionary<string, object>)listOperationChild).TryGetValue("Actions", out actionOperationValue) && actionOperationValue.TryGetValue("Children", out actionOperationChildrenValue))
                            {
                                foreach (object actionOperationChild in actionOperationChildrenValue)
                                {
                                    IDictionary<string, object> statementValue;
                                    IList<object> expressionValue;
                                    if (((IDictionary<string, object>)actionOperationChild).TryGetValue("Statements", out statementValue) && statementValue.TryGetValue("Expression", out expressionValue))
                                    {
                                        UpdateChannelsBindingValueInScript(expressionValue, ref isModified);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles names such as Channels[0].Value. The text before the first '[' must be exactly
        /// Channels, the digits right after it are parsed, and everything from the first ']' on is
        /// kept. The result is Channels[1].Value. Names without '[' are ignored.
        /// </summary>
        private void UpdateChannelsBindingValue(IDictionary<string, object> source, ref bool isModified)
        {
            IDictionary<string, object> propertyValue;
            string nameValue;
            if (source.TryGetValue("Property", out propertyValue) &&
                propertyValue.TryGetValue("Name", out nameValue) &&
                nameValue.Contains('['))
            {
                string propertyName = nameValue.Substring(0, nameValue.IndexOf('['));

                int index;
                // All digits after '[' are parsed, so a two-digit index such as
                // "Channels[12]" becomes "Channels[13]".
                if (propertyName.Equals("Channels") && int.TryParse(new string(nameValue.Substring(nameValue.IndexOf('[') + 1).TakeWhile(char.IsDigit).ToArray()), out index))
                {
                    // specialIndexer begins with the ']' itself, so it closes the rebuilt bracket;
                    // for Channels[0].Value it is "].Value".
                    string specialIndexer = nameValue.Substring(nameValue.IndexOf(']'));
                    propertyValue["Name"] = $"{propertyName}[{index + 1}{specialIndexer}";
                    isModified = true;
                }
            }
        }

        /// <summary>
        /// Recurses through nested Expression lists. An ElementAccessExpression node goes to
        /// UpdateElementAccessExpressionValue, and its inner list isn't walked further here.
        /// </summary>
        private void UpdateChannelsBindingValueInScript(IList<object> expression, ref bool isModified)
        {
            foreach (IDictionary<string, object> exp in expression)
            {
                if (exp.TryGetValue("Type", out string typeValue) && typeValue.Equals("ElementAccessExpression"))
                {
                    IList<object> expressionValue;
                    if (exp.TryGetValue("Expression", out expressionValue))
                    {
                        UpdateElementAccessExpressionValue(expressionValue, ref isModified);
                    }
                }
                else
                {
                    IList<object> expressionValue;
                    if (exp.TryGetValue("Expression", out expressionValue))
                    {
                        UpdateChannelsBindingValueInScript(expressionValue, ref isModified);
                    }
                }
            }
        }

        /// <summary>
        /// Expects an element access list whose first entry is a SimpleMemberAccessExpression and
        /// whose last is a BracketedArgumentList. When one of the member-access parts has
        /// Expression equal to Channels, each argument's nested Expression text that parses as an
        /// integer is raised by one. For example, "2" becomes "3", while a variable name as index
        /// stays unchanged.
        /// </summary>
        private void UpdateElementAccessExpressionValue(IList<object> exp, ref bool isModified)
        {
            // Fewer than two entries can't hold both the accessed member and the bracketed
            // arguments.
            if (exp.Count < 2)
            {
                return;
            }

            IDictionary<string, object> expression = exp.FirstOrDefault() as IDictionary<string, object>;
            string typeValue;
            IList<object> expMemberValue;

            if (expression != null && expression.TryGetValue("Type", out typeValue) && typeValue.Equals("SimpleMemberAccessExpression") && expression.TryGetValue("Expression", out expMemberValue))
            {

                foreach (IDictionary<string, object> isChannelColumn in expMemberValue)
                {
                    string expressionValue;

                    if (isChannelColumn.TryGetValue("Expression", out expressionValue) && expressionValue.Equals("Channels"))
                    {

                        IDictionary<string, object> argumentListValue = exp.LastOrDefault() as IDictionary<string, object>;
                        string types;
                        IList<object> itemValue;
                        if (argumentListValue != null && argumentListValue.TryGetValue("Type", out types) && types.Equals("BracketedArgumentList") && argumentListValue.TryGetValue("Expression", out itemValue))
                        {
                            foreach (IDictionary<string, object> item in itemValue)
                            {
                                IList<object> expVal;
                                if (item.TryGetValue("Expression", out expVal))
                                {
                                    foreach (IDictionary<string, object> exps in expVal)
                                    {
                                        string expr;
                                        int intVal;
                                        if (exps.TryGetValue("Expression", out expr) && int.TryParse(expr, out intVal))
                                        {
                                            // int.TryParse above uses the current culture, and the
                                            // new value is formatted with the current culture too.
                                            exps["Expression"] = (intVal + 1).ToString(CultureInfo.CurrentCulture);
                                            isModified = true;
                                        }
                                    }
                                }

                            }
                        }

                    }

                }

            }
        }

        /// <summary>
        /// Walks nested Value lists recursively. An entry whose Value is a GraphicObject binding
        /// dictionary with a Source has its source property name shifted. Name keys of these nested
        /// entries aren't passed to UpdateChannelPropertyName.
        /// </summary>
        private void UpdateValueProp(IList<object> propValue, ref bool isModified)
        {
            foreach (IDictionary<string, object> value in propValue)
            {
                IList<object> propertyValue;
                if (value.TryGetValue("Value", out propertyValue))
                {
                    UpdateValueProp(propertyValue, ref isModified);
                }
                else
                {
                    IDictionary<string, object> graphicsObjectValue;
                    string bindingTypeValue;
                    if (value.TryGetValue("Value", out graphicsObjectValue) && graphicsObjectValue.TryGetValue("BindingType", out bindingTypeValue) && bindingTypeValue.Equals("GraphicObject") && graphicsObjectValue.TryGetValue("Source", out IDictionary<string, object> sourceValue))
                    {
                        UpdateChannelsBindingValue(sourceValue, ref isModified);
                    }
                }
            }
        }
    }
}
