/*
 * Scans the project cache's Screens, Contents and Scripts folders for panel ".dat" resource files
 * and walks the nested dictionaries of each file's script operations. During that walk it upgrades
 * some values in place: Int/Float constant types become Long/Double, and "OutputFileName"
 * properties become "FileName". Blocks whose ValidationID names a screen object, alarm, recipe or
 * operation log variable are turned into TokenInfo records. WriteBindingInFile runs the flow for
 * each file: GetTokenInfo collects tokens and a modified flag through a mutually recursive
 * list/dictionary walk, the resource is rewritten only if flagged, and AddBindingToCollection
 * appends one binding entry per token to the panel's "panelN.binding.dat", creating that file when
 * absent.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigrations;
using Bellero.Infrastructure.Interfaces.Compatibility;
using Bellero.Utilities;
using Regex = System.Text.RegularExpressions.Regex;
using StreamReader = System.IO.StreamReader;
using File = System.IO.File;
using Directory = System.IO.Directory;
using PathExtensions = System.IO.PathExtensions;
using Path = System.IO.Path;
using Convert = System.Convert;
using IFormatProvider = System.IFormatProvider;
using CultureInfo = System.Globalization.CultureInfo;
using StringComparison = System.StringComparison;

namespace Bellero.DomainLayer.Services.Compatibility.Migrations.HMIMigration
{
    /// <summary>
    /// Migration step that turns script references into binding-file entries; it keeps only the
    /// cache path and holds no state between files, so each call to WriteBindingInFile is
    /// independent.
    /// </summary>
    class Compatibility_HMIIMG_121 : BaseCompatibilityMigrator, ICompatibilityMigrator
    {
        /// <summary>
        /// Root of the project cache; the Screens, Contents and Scripts folders are resolved
        /// beneath it.
        /// </summary>
        private readonly string _currentProjectCachePath;

        public Compatibility_HMIIMG_121(string currentProjectCachePath) : base(currentProjectCachePath)
        {
            _currentProjectCachePath = currentProjectCachePath;
        }

        /// <summary>
        /// Processes the three folders in a fixed order, each one independently; a missing folder
        /// is skipped, so a project with only a Screens folder still migrates.
        /// </summary>
        public void Migrate()
        {
            WriteBindingInFile(GetScreenPath(_currentProjectCachePath));
            WriteBindingInFile(GetContentsPath(_currentProjectCachePath));
            WriteBindingInFile(GetScriptsPath(_currentProjectCachePath));
        }

        /// <summary>
        /// For each resource file in the folder it reads and deserializes the file, collects
        /// tokens, optionally rewrites the resource and then updates or creates the sibling binding
        /// file; being public, it can also be run on a single folder.
        /// </summary>
        public void WriteBindingInFile(string directory)
        {
            if (!Directory.Exists(directory))
            {
                return;
            }

            // Files whose full path contains "binding" (case-sensitive) are excluded, which keeps
            // generated "panelN.binding.dat" files from being read as resources on a later run.
            foreach (var resourceFile in Directory.GetFiles(directory, "*.dat")
                .Where(f => !f.Contains("binding")).ToArray())
            {
                string fileContent;
                using (var reader = File.OpenText(resourceFile))
                {
                    fileContent = reader.ReadToEnd();
                }

                // Parsed into a dictionary tree that GetTokenInfo walks; this same object is
                // serialized back to the resource when isModified is set.
                var deserializeFile = JsonHelper.Deserialize(fileContent) as IDictionary<string, object>;

                var fileName = PathExtensions.GetFileNameWithoutMultipleExtension(resourceFile);
                // The panel number is whatever follows the first "panel" in the name, matched
                // case-insensitively: for "Panel12", IndexOf gives 0, the start is 5 and panelId
                // is 12. Convert.ToInt32 throws FormatException when the remainder is not an
                // integer, for example when "panel" is absent, IndexOf returns -1 and the start
                // becomes 4.
                var panelIdStart = fileName.IndexOf("panel", StringComparison.OrdinalIgnoreCase) + "panel".Length;
                var panelId = Convert.ToInt32(fileName.Substring(panelIdStart), CultureInfo.InvariantCulture);
                // The binding file sits beside the resource in the same folder and uses the parsed
                // number, so "Panel012" and "panel12" both map to panel12.binding.dat.
                string bindingfilePath = $@"{directory}\panel{panelId}.binding.dat";

                // tokenInfo is null when the resource lacks Type, Name or ListOperations; an empty
                // list means the scripts were read but held no bindable references.
                List<TokenInfo> tokenInfo = GetTokenInfo(deserializeFile, panelId, out string panelType, out bool isModified);

                // The resource is rewritten only when a constant type or data-logging property
                // actually changed, so files that were already migrated are left untouched; the
                // JSON is written as a single line.
                if (isModified)
                {
                    File.WriteAllLines(resourceFile, new[] { JsonHelper.Serialize(deserializeFile) });
                }

                if (tokenInfo is not null)
                {
                    // An existing binding file is extended rather than replaced; new entries are
                    // appended without checking whether an entry with the same name is already
                    // there.
                    if (File.Exists(bindingfilePath))
                    {
                        var bindingSavedData = File.ReadAllText(bindingfilePath);
                        IDictionary<string, object> updatedBindingData = null;

                        // If the binding file does not deserialize to a dictionary,
                        // updatedBindingData stays null and the file is left as it was.
                        if ((JsonHelper.Deserialize(bindingSavedData) as IDictionary<string, object>) is { } deserializeBindingFile)
                        {
                            updatedBindingData = AddBindingToCollection(tokenInfo, ref deserializeBindingFile);
                        }

                        if (updatedBindingData is not null)
                        {
                            File.WriteAllLines(bindingfilePath, new[] { JsonHelper.Serialize(updatedBindingData) });
                        }
                    }
                    else
                    {
                        // A fresh binding document gets the shape {"Screen": {ScreenId,
                        // ScreenType, Resource, Bindings}}, which is the shape
                        // AddBindingToCollection looks for; ScreenType comes from the resource's
                        // "Type" value.
                        var bindingCollection = new List<object>();
                        var screenObjectContentsDict = new Dictionary<string, object>
                        {
                            ["ScreenId"] = panelId,
                            ["ScreenType"] = panelType,
                            ["Resource"] = null,
                            ["Bindings"] = bindingCollection
                        };
                        IDictionary<string, object> screenObjectDataForBindingDict = new Dictionary<string, object>
                        {
                            ["Screen"] = screenObjectContentsDict
                        };

                        // AddBindingToCollection returns its argument, so with an empty token list
                        // this still writes a binding file holding an empty Bindings list.
                        var updatedBindingData = AddBindingToCollection(tokenInfo, ref screenObjectDataForBindingDict);
                        if (updatedBindingData is not null)
                        {
                            File.WriteAllLines(bindingfilePath, new[] { JsonHelper.Serialize(updatedBindingData) });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds an alarm-record binding with the alarm group, level and variable left empty and
        /// the group id and expression set to -1; AlarmBindObjectType is written both in Source and
        /// in Value.
        /// </summary>
        private static void AlarmBindingDataToAdd(TokenInfo tokenInfo, List<object> bindings)
        {
            Dictionary<string, object> sourceDict;
            Dictionary<string, object> valueDict;
            Dictionary<string, object> scriptDict;

            sourceDict = new Dictionary<string, object>
            {
                ["Name"] = tokenInfo.SourceName,
                ["AlarmGroupName"] = string.Empty,
                ["Level"] = string.Empty,
                ["VariableName"] = string.Empty,
                ["AlarmGroupId"] = -1,
                ["Expression"] = -1,
                ["Property"] = tokenInfo.Property,
                ["AlarmBindObjectType"] = AlarmBindObjectType.AlarmRecord.ToString()
            };

            valueDict = new Dictionary<string, object>
            {
                ["Type"] = tokenInfo.Type,
                ["BindingType"] = tokenInfo. BindingType,
                ["Source"] = sourceDict,
                ["FallbackValue"] = tokenInfo.FallbackValue,
                ["Mode"] = tokenInfo.Mode,
                ["Converter"] = tokenInfo.FallbackValue,
                ["AlarmBindObjectType"] = AlarmBindObjectType.AlarmRecord.ToString()
            };

            scriptDict = new Dictionary<string, object>
            {
                ["Value"] = valueDict,
                ["Name"] = tokenInfo.SourceName,
                ["Script"] = tokenInfo.PropertyScript,
                ["TokenId"] = tokenInfo.PropertyTokenId
            };

            // Each token yields one entry {Name, Properties:[{Value, Name, Script, TokenId}]};
            // only the outer entry carries the token's Name (its ValidationID), while the inner
            // property item carries the source object name.
            bindings.Add(new Dictionary<string, object>
            {
                ["Name"] = tokenInfo.Name,
                ["Properties"] = new List<object> { scriptDict }
            }); ;
        }

        /// <summary>
        /// Builds a screen-object binding, the only kind whose Source records the panel id and
        /// panel name where the token was found, plus the expression flag and source type.
        /// </summary>
        private static void GraphicObjectBindingDataToAdd(TokenInfo tokenInfo, List<object> bindings)
        {
            Dictionary<string, object> sourceDict;
            Dictionary<string, object> valueDict;
            Dictionary<string, object> scriptDict;

            sourceDict = new Dictionary<string, object>
            {
                ["Type"] = tokenInfo.SourceType,
                ["PanelId"] = tokenInfo.SourcePanelId,
                ["PanelName"] = tokenInfo.SourcePanelName,
                ["IsExpression"] = tokenInfo.SourceIsExpression,
                ["Name"] = tokenInfo.SourceName,
                ["Property"] = tokenInfo.Property
            };

            valueDict = new Dictionary<string, object>
            {
                ["Type"] = tokenInfo.Type,
                ["BindingType"] = tokenInfo.BindingType,
                ["Source"] = sourceDict,
                ["FallbackValue"] = tokenInfo.FallbackValue,
                ["Mode"] = tokenInfo.Mode,
                ["Converter"] = tokenInfo.FallbackValue
            };

            scriptDict = new Dictionary<string, object>
            {
                ["Value"] = valueDict,
                ["Name"] = tokenInfo.SourceName,
                ["Script"] = tokenInfo.PropertyScript,
                ["TokenId"] = tokenInfo.PropertyTokenId
            };

            bindings.Add(new Dictionary<string, object>
            {
                ["Name"] = tokenInfo.Name,
                ["Properties"] = new List<object> { scriptDict }
            }); ;
        }

        /// <summary>
        /// Builds an operation-log binding; unlike the alarm builder it writes no alarm group
        /// fields, and Converter is taken from the token, which CreateOperationLogToken sets to
        /// null.
        /// </summary>
        private static void OperationLogBindingDataToAdd(TokenInfo tokenInfo, List<object> bindings)
        {
            Dictionary<string, object> sourceDict;
            Dictionary<string, object> valueDict;
            Dictionary<string, object> scriptDict;

            sourceDict = new Dictionary<string, object>
            {
                ["Name"] = tokenInfo.SourceName,
                ["Expression"] = -1,
                ["Property"] = tokenInfo.Property,
                ["AlarmBindObjectType"] = AlarmBindObjectType.OperationLog.ToString()
            };

            valueDict = new Dictionary<string, object>
            {
                ["Type"] = tokenInfo.Type,
                ["BindingType"] = tokenInfo.BindingType,
                ["Source"] = sourceDict,
                ["FallbackValue"] = tokenInfo.FallbackValue,
                ["Mode"] = tokenInfo.Mode,
                ["Converter"] = tokenInfo.Converter,
                ["AlarmBindObjectType"] = AlarmBindObjectType.OperationLog.ToString()
            };

            scriptDict = new Dictionary<string, object>
            {
                ["Value"] = valueDict,
                ["Name"] = tokenInfo.SourceName,
                ["Script"] = tokenInfo.PropertyScript,
                ["TokenId"] = tokenInfo.PropertyTokenId
            };

            bindings.Add(new Dictionary<string, object>
            {
                ["Name"] = tokenInfo.Name,
                ["Properties"] = new List<object> { scriptDict }
            }); 
        }

        /// <summary>
        /// Builds a recipe binding whose Source is tagged RecipeControl with Expression 1, where
        /// the alarm and operation-log builders use -1; Converter is always written as null.
        /// </summary>
        private static void RecipeBindingDataToAdd(TokenInfo tokenInfo, List<object> bindings)
        {
            Dictionary<string, object> sourceDict;
            Dictionary<string, object> valueDict;
            Dictionary<string, object> scriptDict;

            sourceDict = new Dictionary<string, object>
            {
                ["Name"] = tokenInfo.SourceName,
                ["Expression"] = 1,
                ["Property"] = tokenInfo.Property,
                ["RecipeBindingIdentifier"] = RecipeBindingType.RecipeControl.ToString()
            };

            valueDict = new Dictionary<string, object>
            {
                ["Type"] = tokenInfo.Type,
                ["BindingType"] = tokenInfo.BindingType,
                ["Source"] = sourceDict,
                ["FallbackValue"] = tokenInfo.FallbackValue,
                ["Mode"] = tokenInfo.Mode,
                ["Converter"] = null
            };

            scriptDict = new Dictionary<string, object>
            {
                ["Value"] = valueDict,
                ["Name"] = tokenInfo.SourceName,
                ["Script"] = tokenInfo.PropertyScript,
                ["TokenId"] = tokenInfo.PropertyTokenId
            };

            bindings.Add(new Dictionary<string, object>
            {
                ["Name"] = tokenInfo.Name,
                ["Properties"] = new List<object> { scriptDict }
            });
        }

        /// <summary>
        /// Adds a token only when validationId starts with
        /// "AlarmVariable_&lt;digits&gt;_&lt;digits&gt;"; the pattern is anchored at the start
        /// only, so trailing text after the second number still matches.
        /// </summary>
        private void AddAlarmObjectInfos(ref List<TokenInfo> tokenInfos, string validationId, IDictionary<string, object> destination)
        {
            if (Regex.IsMatch(validationId, @"^(AlarmVariable_)(\d{1,})(_)(\d{1,})"))
            {
                destination.TryGetValue("SelectedObjectName", out string sourceName);
                destination.TryGetValue("Property", out string property);
                destination.TryGetValue("TokenId", out long propertyTokenId);

                tokenInfos.Add(CreateAlarmToken(validationId, sourceName, property, propertyTokenId));
            }
        }

        /// <summary>
        /// Appends to the "Bindings" list inside "Screen" in place and returns the same dictionary
        /// it was given, whether or not anything was added; when either key is missing nothing is
        /// appended.
        /// </summary>
        private IDictionary<string, object> AddBindingToCollection(IList<TokenInfo> tokenInfos, ref IDictionary<string, object> deserializeBindingFile)
        {
            if (deserializeBindingFile.TryGetValue("Screen", out IDictionary<string, object> screenObjectsDict)
                && screenObjectsDict.TryGetValue("Bindings", out List<object> bindings))
            {
                foreach (TokenInfo tokenInfo in tokenInfos)
                {
                    // The checks are separate ifs, but a token has one BindingType, so each token
                    // is routed to at most one builder; a token whose types match none of them is
                    // dropped without notice.
                    if (tokenInfo.BindingType == "GraphicObject")
                    {
                        GraphicObjectBindingDataToAdd(tokenInfo, bindings);
                    }

                    // Tokens from CreateOperationLogToken arrive with BindingType "Alarm" and
                    // SourceType "OperationLog", so they reach the operation-log builder through
                    // this branch.
                    if (tokenInfo.BindingType == "Alarm")
                    {
                        if (tokenInfo.SourceType == "Alarm")
                        {
                            AlarmBindingDataToAdd(tokenInfo, bindings);
                        }
                        else if (tokenInfo.SourceType == "OperationLog")
                        {
                            OperationLogBindingDataToAdd(tokenInfo, bindings);
                        }
                    }

                    if (tokenInfo.BindingType == "Recipe")
                    {
                        RecipeBindingDataToAdd(tokenInfo, bindings);
                    }

                    if (tokenInfo.BindingType == "OperationLog")
                    {
                        OperationLogBindingDataToAdd(tokenInfo, bindings);
                    }
                }
            }

            return deserializeBindingFile;
        }

        /// <summary>
        /// Same matching as the alarm case, but for the
        /// "OperationLogVariable_&lt;digits&gt;_&lt;digits&gt;" prefix.
        /// </summary>
        private void AddOperationLogObjectInfos(ref List<TokenInfo> tokenInfos, string validationId, IDictionary<string, object> destination)
        {
            if (Regex.IsMatch(validationId, @"^(OperationLogVariable_)(\d{1,})(_)(\d{1,})"))
            {
                destination.TryGetValue("SelectedObjectName", out string sourceName);
                destination.TryGetValue("Property", out string property);
                destination.TryGetValue("TokenId", out long propertyTokenId);

                tokenInfos.Add(CreateOperationLogToken(validationId, sourceName, property, propertyTokenId));
            }
        }

        /// <summary>
        /// Matches "RecipeControlVariable_&lt;digits&gt;_&lt;digits&gt;" blocks and records them as
        /// recipe tokens.
        /// </summary>
        private void AddRecipeInfos(ref List<TokenInfo> tokenInfos, string validationId, IDictionary<string, object> destination)
        {
            if (Regex.IsMatch(validationId, @"^(RecipeControlVariable_)(\d{1,})(_)(\d{1,})"))
            {
                destination.TryGetValue("SelectedObjectName", out string sourceName);
                destination.TryGetValue("Property", out string property);
                destination.TryGetValue("TokenId", out long propertyTokenId);

                tokenInfos.Add(CreateRecipeToken(validationId, sourceName, property, propertyTokenId));
            }
        }

        /// <summary>
        /// Matches "ScreenObjectVariable_&lt;digits&gt;_&lt;digits&gt;" blocks; only this kind also
        /// receives the panel id and the screen name, which end up in the binding's Source.
        /// </summary>
        private void AddScreenObjectInfos(ref List<TokenInfo> tokenInfos, int panelId, string validationId, IDictionary<string, object> destination, string screenName)
        {
            if (Regex.IsMatch(validationId, @"^(ScreenObjectVariable_)(\d{1,})(_)(\d{1,})"))
            {
                destination.TryGetValue("SelectedObjectName", out string sourceName);
                destination.TryGetValue("Property", out string property);
                destination.TryGetValue("TokenId", out long propertyTokenId);

                tokenInfos.Add(CreateScreenObjectToken(validationId, panelId, screenName, sourceName, property, propertyTokenId));
            }
        }

        /// <summary>
        /// Each Create*Token method fills a fresh TokenInfo with fixed binding settings; they
        /// differ only in BindingType, SourceType, FallbackValue, Mode and, for screen objects, the
        /// panel fields. The alarm token is the only one with TwoWay mode.
        /// </summary>
        private TokenInfo CreateAlarmToken(string name, string sourceName, string property, long propertyTokenId)
        {
            var token = new TokenInfo();
            token.Name = name;
            token.Type = "Binding";
            token.BindingType = "Alarm";
            token.SourceType = "Alarm";
            token.SourceIsExpression = true;
            token.SourceName = sourceName;
            // The dotted property path becomes a nested dictionary; a null property gives an empty
            // dictionary because the null-conditional Split passes null to GetProperty.
            token.Property = GetProperty(property?.Split('.'));
            token.FallbackValue = null;
            token.Mode = "TwoWay";
            token.Converter = null;
            token.PropertyTokenId = propertyTokenId;
            token.PropertyScript = true;
            return token;
        }

        /// <summary>
        /// Operation-log tokens use BindingType "Alarm", so AddBindingToCollection sends them down
        /// its alarm branch, where SourceType "OperationLog" picks the operation-log builder; their
        /// fallback is the string "0.0".
        /// </summary>
        private TokenInfo CreateOperationLogToken(string name, string sourceName, string property, long propertyTokenId)
        {
            var token = new TokenInfo();
            token.Name = name;
            token.Type = "Binding";
            token.BindingType = "Alarm";
            token.SourceType = "OperationLog";
            token.SourceIsExpression = true;
            token.SourceName = sourceName;
            token.Property = GetProperty(property?.Split('.'));
            token.FallbackValue = "0.0";
            token.Mode = "OneWay";
            token.Converter = null;
            token.PropertyTokenId = propertyTokenId;
            token.PropertyScript = true;
            return token;
        }

        private TokenInfo CreateRecipeToken(string name, string sourceName, string property, long propertyTokenId)
        {
            var token = new TokenInfo();
            token.Name = name;
            token.Type = "Binding";
            token.BindingType = "Recipe";
            token.SourceType = "Screen";
            token.SourceIsExpression = true;
            token.SourceName = sourceName;
            token.Property = GetProperty(property?.Split('.'));
            token.FallbackValue = null;
            token.Mode = "OneWay";
            token.Converter = null;
            token.PropertyTokenId = propertyTokenId;
            token.PropertyScript = true;
            return token;
        }

        /// <summary>
        /// Records where the reference was found: sourcePanelId and sourcePanelName come from the
        /// resource file being scanned, not from the referenced object.
        /// </summary>
        private TokenInfo CreateScreenObjectToken(string name, int sourcePanelId, string sourcePanelName, string sourceName, string property, long propertyTokenId)
        {
            var token = new TokenInfo();
            token.Name = name;
            token.Type = "Binding";
            token.BindingType = "GraphicObject";
            token.SourcePanelId = sourcePanelId;
            token.SourcePanelName = sourcePanelName;
            token.SourceType = "Screen";
            token.SourceIsExpression = true;
            token.SourceName = sourceName;
            token.Property = GetProperty(property?.Split('.'));
            token.FallbackValue = null;
            token.Mode = "OneWay";
            token.Converter = null;
            token.PropertyTokenId = propertyTokenId;
            token.PropertyScript = true;
            return token;
        }

        /// <summary>
        /// Folder paths are formed by concatenating the cache path, the separator string and the
        /// folder name; WriteBindingInFile skips any folder that does not exist.
        /// </summary>
        private string GetContentsPath(string currentProjectCachePath)
        {
            return currentProjectCachePath + "\\\\" + "Contents";
        }

        /// <summary>
        /// Turns a path split on dots into nested Name/Property dictionaries, built from the last
        /// segment outward. For ["Label1","Text","Size"], i=2 gives {Name:"Size"}, i=1 wraps it as
        /// {Name:"Text", Property:{Name:"Size"}}, and i=0 gives {Name:"Label1",
        /// Property:{Name:"Text", Property:{Name:"Size"}}}.
        /// </summary>
        private IDictionary<string, object> GetProperty(IList<string> properties)
        {
            var destinationDict = new Dictionary<string, object>();

            // Null input yields an empty dictionary, not null, so the binding always has a
            // Property object.
            if (properties == null)
            {
                return destinationDict;
            }

            for (var i = properties.Count - 1; i >= 0; i--)
            {
                // The first pass (the last segment) has no inner level; every later pass wraps the
                // dictionary built so far. A single segment such as "Text" gives just
                // {Name:"Text"}.
                if (destinationDict.Count == 0)
                {
                    destinationDict.Add("Name", properties[i]);
                }
                else
                {
                    var subDict = destinationDict;

                    destinationDict = new Dictionary<string, object>
                    {
                       ["Name"] = properties[i],
                       ["Property"] = subDict
                    };
                }
            }

            return destinationDict;
        }

        private string GetScreenPath(string currentProjectCachePath)
        {
            return currentProjectCachePath + "\\\\" + "Screens";
        }

        private string GetScriptsPath(string currentProjectCachePath)
        {
            return currentProjectCachePath + "\\\\" + "Scripts";
        }

        /// <summary>
        /// Entry point of the walk: it reads the screen's Type and Name, then visits
        /// ListOperations, each row's Children, and each item's Actions and Trigger. isModified
        /// starts false and is set by any nested edit through the ref chain.
        /// </summary>
        private List<TokenInfo> GetTokenInfo(IDictionary<string, object> tokenSavedData, int panelId, out string panelType, out bool isModified)
        {
            var tokenInfos = new List<TokenInfo>();
            isModified = false;

            // Each missing key returns null before any traversal, so nothing is edited and
            // WriteBindingInFile neither rewrites the resource nor touches the binding file.
            if (!tokenSavedData.TryGetValue("Type", out panelType))
            {
                return null;
            }

            if (!tokenSavedData.TryGetValue("Name", out string screenName))
            {
                return null;
            }

            if (!tokenSavedData.TryGetValue("ListOperations", out List<object> scriptRows))
            {
                return null;
            }

            // Rows that are not dictionaries or have no Children list are skipped.
            foreach (var dictRow in scriptRows)   // 스크립트 블럭 row의 루트 Dictionary
            {
                if (dictRow is IDictionary<string, object> dictItems && dictItems.TryGetValue("Children", out List<object> actionList))   // 루트 아래에 Children이 있으면
                {
                    foreach (var dictItem in actionList)    // 조건문, 지정문, 조작? 카테고리별 리스트 안의 Dictionary
                    {
                        if (dictItem is IDictionary<string, object> dictItem2 && dictItem2.TryGetValue("Actions", out IDictionary<string, object> actions))
                        {
                            // Actions are scanned for both tokens and edits; the Trigger beside
                            // them is only checked for constant type changes and never yields
                            // tokens.
                            tokenInfos = UpdateActionsInfo(panelId, ref isModified, actions, tokenInfos, screenName);

                            if (dictItem2.TryGetValue("Trigger", out IDictionary<string, object> trigger))
                            {
                                UpdateTriggerInfo(ref isModified, trigger);
                            }
                        }
                    }
                }
            }

            return tokenInfos;
        }

        /// <summary>
        /// One half of a mutual recursion with UpdateActionsListInfo: list values go to the list
        /// walker, and dictionary values are first checked as a block and then descended into, so
        /// each nested dictionary is checked once, at the level where it is found.
        /// </summary>
        private void UpdateActionsDictInfo(IDictionary<string, object> dictItems, int panelId, ref bool isModified, List<TokenInfo> tokenInfos, string screenName)
        {
            foreach (var subDictItem in dictItems)             // 각 Dictionary 안의 요소가 존재
            {
                if (subDictItem.Value is List<object> actions)      // Children 또는 요소값이 List: 동작 실행으로 넘어가기
                {
                    UpdateActionsListInfo(actions, panelId, ref isModified, tokenInfos, screenName);
                }
                else if (subDictItem.Value is IDictionary<string, object> conditsOrComps)   // Dictionary: ValidationID, Comparator, Evaluations(조건조작일 때만 넘어감), LeftValue, RightValue(조건/지정조작일때만 넘어감)
                {
                    UpdateBlockValue(panelId, ref tokenInfos, screenName, conditsOrComps, ref isModified);
                    UpdateActionsDictInfo(conditsOrComps, panelId, ref isModified, tokenInfos, screenName);
                }
            }
        }

        /// <summary>
        /// Only the "Children" list under Actions is walked; other keys of Actions are not
        /// examined, and the same list instance is returned.
        /// </summary>
        private List<TokenInfo> UpdateActionsInfo(int panelId, ref bool isModified, IDictionary<string, object> actions, List<TokenInfo> tokenInfos, string screenName)
        {
            if (actions.TryGetValue("Children", out List<object> scriptRows))
            {
                UpdateActionsListInfo(scriptRows, panelId, ref isModified, tokenInfos, screenName);
            }

            return tokenInfos;
        }

        /// <summary>
        /// Every element of scriptRows must be a dictionary, because the typed foreach casts each
        /// one and throws InvalidCastException otherwise. The row dictionary itself is not passed
        /// to UpdateBlockValue; only the dictionary values inside it are.
        /// </summary>
        private void UpdateActionsListInfo(List<object> scriptRows, int panelId, ref bool isModified, List<TokenInfo> tokenInfos, string screenName)
        {
            foreach (IDictionary<string, object> objList in scriptRows)     // 요소가 리스트 ValueContainer,Dictionaries
                                                                            // [[  or  [
                                                                            //     , { ActionContainer }
                                                                            // ]]  or ]
            {
                foreach (var item in objList)
                {
                    if (item.Value is List<object> subObjList)  // 요소값이 리스트: ValueContainer
                    {
                        UpdateActionsListInfo(subObjList, panelId, ref isModified, tokenInfos, screenName);
                    }
                    else if (item.Value is IDictionary<string, object> subDictItem)    // Dictionary: ActionContainer
                    {
                        // The block is checked before descending so that its own ValidationID is
                        // handled, then its nested dictionaries are visited.
                        UpdateBlockValue(panelId, ref tokenInfos, screenName, subDictItem, ref isModified);
                        UpdateActionsDictInfo(subDictItem, panelId, ref isModified, tokenInfos, screenName);
                    }
                }
            }
        }

        /// <summary>
        /// The four Add* calls test distinct prefixes anchored at the start, so a block yields at
        /// most one token.
        /// </summary>
        private void UpdateBlockValue(int panelId, ref List<TokenInfo> tokenInfos, string screenName, IDictionary<string, object> subDictItem, ref bool isModified)
        {
            if (!subDictItem.TryGetValue("ValidationID", out string validationId))
            {
                return;
            }

            AddScreenObjectInfos(ref tokenInfos, panelId, validationId, subDictItem, screenName);

            AddAlarmObjectInfos(ref tokenInfos, validationId, subDictItem);

            AddRecipeInfos(ref tokenInfos, validationId, subDictItem);

            AddOperationLogObjectInfos(ref tokenInfos, validationId, subDictItem);

            // Short-circuit: when the constant type changes, the data-logging check is skipped;
            // the two test different prefixes, so a block needs at most one of them anyway.
            if (UpdateConstantType(validationId, subDictItem) || UpdateDataLoggingType(validationId, subDictItem))
            {
                isModified = true;
            }
        }

        /// <summary>
        /// For "Constant_" or "Option_" blocks, widens "Int" to "Long" and "Float" to "Double". The
        /// match is exact and case-sensitive, and true is returned only when a value changed, so a
        /// second run on the same file reports nothing.
        /// </summary>
        private bool UpdateConstantType(string validationId, IDictionary<string, object> destination)
        {
            if (ConstantRegex.IsMatch(validationId) || ConstantOptionRegex.IsMatch(validationId))
            {
                if (destination.TryGetValue("Type", out string value))
                {
                    if (value.Equals("Int"))
                    {
                        destination["Type"] = "Long";
                        return true;
                    }
                    if (value.Equals("Float"))
                    {
                        destination["Type"] = "Double";
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// For "DataLoggingVariable_" blocks, renames the OutputFileName segment of Property, so
        /// "Logger1.OutputFileName" becomes "Logger1.FileName"; the result no longer contains
        /// "OutputFileName", so the change is made only once.
        /// </summary>
        private bool UpdateDataLoggingType(string validationId, IDictionary<string, object> destination)
        {
            if (DataLoggingRegex.IsMatch(validationId) && destination.TryGetValue("Property", out string value) && value.Contains("OutputFileName"))
            {
                destination["Property"] = value.Replace("OutputFileName", "FileName");
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only triggers whose ValidationID starts with
        /// "ConditionTrigger_&lt;digits&gt;_&lt;digits&gt;" are examined, and within them only the
        /// LeftValue and RightValue operands, which get the same constant-type widening as action
        /// blocks.
        /// </summary>
        private void UpdateTriggerInfo(ref bool isModified, IDictionary<string, object> trigger)
        {
            if (trigger.TryGetValue("ValidationID", out string triggerValidationId) &&
                            ConditionTriggerRegex.IsMatch(triggerValidationId))
            {
                // Left and right are tested separately, so both operands are updated even when the
                // first has already set isModified.
                if (trigger.TryGetValue("LeftValue", out IDictionary<string, object> conditionLeftValue) &&
                    conditionLeftValue.TryGetValue("ValidationID", out string conditionLeftValueValidationId) &&
                    UpdateConstantType(conditionLeftValueValidationId, conditionLeftValue))
                {
                    isModified = true;
                }

                if (trigger.TryGetValue("RightValue", out IDictionary<string, object> conditionRightValue) &&
                    conditionRightValue.TryGetValue("ValidationID", out string conditionRightValueValidationId) &&
                    UpdateConstantType(conditionRightValueValidationId, conditionRightValue))
                {
                    isModified = true;
                }
            }
        }

        /// <summary>
        /// Static compiled patterns shared by all instances; each is anchored at the start only, so
        /// "Constant_1_2" and "Constant_1_2_x" both match but "MyConstant_1_2" does not.
        /// </summary>
        private static readonly Regex ConstantRegex = new(@"^(Constant_)(\d{1,})(_)(\d{1,})", RegexOptions.Compiled);
        private static readonly Regex ConstantOptionRegex = new(@"^(Option_)(\d{1,})(_)(\d{1,})", RegexOptions.Compiled);
        private static readonly Regex ConditionTriggerRegex = new(@"^(ConditionTrigger_)(\d{1,})(_)(\d{1,})", RegexOptions.Compiled);
        private static readonly Regex DataLoggingRegex = new(@"^(DataLoggingVariable_)(\d{1,})(_)(\d{1,})", RegexOptions.Compiled);
    }

    /// <summary>
    /// Plain data carrier between GetTokenInfo and the binding builders: the Create*Token methods
    /// fill it, and the *BindingDataToAdd methods copy its fields into dictionaries.
    /// </summary>
    internal class TokenInfo
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string BindingType { get; set; }
        public int SourcePanelId { get; set; }
        public string SourcePanelName { get; set; }
        public string SourceType { get; set; }
        public bool SourceIsExpression { get; set; }
        public string SourceName { get; set; }
        /// <summary>
        /// Nested Name/Property dictionary produced by GetProperty from a dotted path.
        /// </summary>
        public IDictionary<string, object> Property { get; set; }
        public string FallbackValue { get; set; }
        public string Mode { get; set; }
        public string Converter { get; set; }
        public string ScreenObject { get; set; }
        /// <summary>
        /// The block's own TokenId, written to the binding under "TokenId".
        /// </summary>
        public long PropertyTokenId { get; set; }
        public bool PropertyScript { get; set; }
    }
}
