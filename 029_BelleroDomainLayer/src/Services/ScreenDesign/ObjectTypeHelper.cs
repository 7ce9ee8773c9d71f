/*
 * Resolves the dotted text references used in screen-design expressions to the domain objects they
 * name: screen objects, variables, target configuration, the language table, alarm groups and
 * alarms, data-logging groups, recipes, recipe control, the operation log and named constants.
 * GetObjectType asks each category in a fixed order, and each Is* predicate calls its
 * Get*TargetObject lookup and tests for non-null. Lookups read the services on an ITargetService.
 * The static state is the Globals list, refilled by Init and merged into every screen-object
 * search, and the dummy alarm object, built lazily from the first service that asks for it. The
 * helpers also map between alarm-group message references and variable references, and between
 * underscore-joined and dotted recipe names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Alarm;
using Bellero.DomainLayer.Interface.Services.DataLogging;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Models.ScreenDesign.Properties;
using Bellero.DomainLayer.Services.Alarm;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using IAlarmService = Bellero.DomainLayer.Interface.Services.Alarm.IAlarmService;
using IDataLoggingService = Bellero.DomainLayer.Interface.Services.DataLogging.ILoggingService;
using IVariableService = Bellero.DomainLayer.Interface.Services.Variable.IVariableService;
using IRecipeService = Bellero.DomainLayer.Interface.Services.Recipe.IRecipeService;
using IAlarmGroup = Bellero.DomainLayer.Interface.Models.Alarm.IAlarmGroup;
using IAlarm = Bellero.DomainLayer.Interface.Models.Alarm.IAlarm;
using IVariable = Bellero.DomainLayer.Interface.Models.Variable.IVariable;
using IIngredient = Bellero.DomainLayer.Interface.Models.Recipe.IIngredient;
using IRecipeFamily = Bellero.DomainLayer.Interface.Models.Recipe.IRecipeFamily;
using IRecipeGroup = Bellero.DomainLayer.Interface.Models.Recipe.IRecipeGroup;
using ILoggingGroup = Bellero.DomainLayer.Interface.Models.DataLogging.ILoggingGroup;
using DummyPropertyObject = Bellero.DomainLayer.Helpers.ScreenDesign.TOAHelper.DummyPropertyObject;

namespace Bellero.DomainLayer.Services.ScreenDesign
{
    public static class ObjectTypeHelper
    {
        /// <summary>
        /// Cached dummy "Alarm" object. It is built from whichever ITargetService first reaches
        /// DummyAlarmPropertyObject. Later calls with another service get this same instance.
        /// </summary>
        private static IPropertyObject dummyAlarmPropertyObject;
        /// <summary>
        /// Backing store for Globals. It is created on first access, and Init replaces its contents
        /// without replacing the list.
        /// </summary>
        private static IList<IPropertyObject> globals;

        /// <summary>
        /// Whole texts that GetObjectType classifies as NamedConstant. List.Contains uses ordinal
        /// string equality. These are checked last, so a name that also resolves in an earlier
        /// category is classified there.
        /// </summary>
        private static IList<string> namedConstantList = new List<string>
        {
            "_Math_PI",
            "_Math_Napier",
            "_Math_Random",
            "___FromData___",
            "___ToData___"
        };

        /// <summary>
        /// Property names a variable reference may carry, returned by GetVariableProperties. The
        /// AsReadOnly wrapper rejects Add and Remove through the collection interface.
        /// </summary>
        public static IEnumerable<string> VariableProps = new List<string>
        {
            "Value", "Upper", "Lower", "Initial", "Quality"
        }.AsReadOnly();

        private static IList<IPropertyObject> Globals
        {
            get { return globals ??= new List<IPropertyObject>(); }
        }

        /// <summary>
        /// Returns the cached object. The first call needs a service with non-null AlarmService and
        /// AllAlarmConfig, because InitializeAlarmPropertyObject reads both without checks.
        /// </summary>
        public static IPropertyObject DummyAlarmPropertyObject(ITargetService targetService)
        {
            return dummyAlarmPropertyObject ??= InitializeAlarmPropertyObject(targetService);
        }

        /// <summary>
        /// Maps a variable-side message reference to its alarm-group form. The last dotted segment
        /// carries an alarm-kind prefix plus a property, and everything before it is the alarm's
        /// variable name. For example, "Tank.Temp.HiHiText" gives variable "Tank.Temp", a Level
        /// alarm of type HiHi, and property "Text". A matching alarm yields target
        /// "Group.Tank.Temp_HiHi". With no matching alarm the target is just "Tank.Temp". Returns
        /// true whenever a prefix was recognised, even if no alarm was found.
        /// </summary>
        public static bool GetAlarmGroupMessageAlarmTargetAndProperty(string text, ITargetService service, out string targetName, out string propertyName)
        {
            var result = false;
            targetName = string.Empty;
            propertyName = string.Empty;
            if (string.IsNullOrEmpty(text)) return result;
            text = text.RemoveIfStartsWith("[undefined]");
            var alarmService = service?.AlarmService;
            if (alarmService == null) return result;

            var splited = text.Split('.');
            if (splited.Length < 2) return result;

            var orgTargetName = string.Join(".", splited.Take(splited.Length - 1));
            orgTargetName = orgTargetName.RemoveIfStartsWith("[undefined]");
            var orgPropertyName = splited.LastOrDefault() ?? string.Empty;
            string alarmTypeString;
            // Stays HiHi for the HiHi branch. For "Bool" alarms the search predicate
            // short-circuits before comparing the type, so the value is ignored there.
            var alarmType = AlarmType.HiHi;

            // HiHi and LoLo must be tested before Hi and Lo. "HiHiText" also starts with "Hi", so
            // the other order would produce type Hi with property "HiText".
            if (orgPropertyName.StartsWith("HiHi", StringComparison.Ordinal))
            {
                alarmTypeString = "Level";
                propertyName = orgPropertyName.RemoveIfStartsWith("HiHi");
            }
            else if (orgPropertyName.StartsWith("Hi", StringComparison.Ordinal))
            {
                alarmType = AlarmType.Hi;
                alarmTypeString = "Level";
                propertyName = orgPropertyName.RemoveIfStartsWith("Hi");
            }
            else if (orgPropertyName.StartsWith("LoLo", StringComparison.Ordinal))
            {
                alarmType = AlarmType.LoLo;
                alarmTypeString = "Level";
                propertyName = orgPropertyName.RemoveIfStartsWith("LoLo");
            }
            else if (orgPropertyName.StartsWith("Lo", StringComparison.Ordinal))
            {
                alarmType = AlarmType.Lo;
                alarmTypeString = "Level";
                propertyName = orgPropertyName.RemoveIfStartsWith("Lo");
            }
            else if (orgPropertyName.StartsWith("Alarm", StringComparison.Ordinal))
            {
                alarmTypeString = "Bool";
                propertyName = orgPropertyName.RemoveIfStartsWith("Alarm");
            }
            else
            {
                // An unrecognised prefix leaves both outputs empty and returns false.
                return result;
            }

            // From here on the result is true. If an alarm matches but no group has its
            // AlarmGroupId, targetName stays empty.
            result = true;
            IAlarm alarm = null;
            // Groups are searched in service order, and the first alarm matching kind, variable
            // name and (for Level) type wins.
            foreach (var alarmGroup in alarmService.AlarmGroups)
            {
                alarm = alarmGroup.Alarms?.FirstOrDefault(x =>
                    string.CompareOrdinal(x.AlarmTypeString, alarmTypeString) == 0 && string.CompareOrdinal(x.GetAlarmVariableName(), orgTargetName) == 0 && (string.CompareOrdinal(x.AlarmTypeString, "Bool") == 0 || x.AlarmType == alarmType));
                if (alarm != null) break;
            }

            if (alarm != null)
            {
                // The group is looked up again by the alarm's AlarmGroupId rather than taken from
                // the loop variable.
                var alarmGroup = alarmService.AlarmGroups.FirstOrDefault(x => x.ModelId == alarm.AlarmGroupId);
                if (alarmGroup != null)
                {
                    targetName = alarmGroup.Name + "." + GetAlarmName(alarm);
                }
            }
            else
            {
                targetName = orgTargetName;
            }
            return result;
        }

        /// <summary>
        /// Inverse of GetAlarmGroupMessageAlarmTargetAndProperty. "Group.Tank.Temp_HiHi.Text"
        /// resolves to the alarm "Tank.Temp_HiHi", leaving "Text". A Level alarm then gives target
        /// "Tank.Temp" with property "HiHiText", and a Bool alarm gives property "AlarmText". It
        /// returns false when the text does not resolve to an alarm with a variable name, or when
        /// the alarm kind is neither "Level" nor "Bool".
        /// </summary>
        public static bool GetAlarmGroupMessageVariableTargetAndProperty(string text, ITargetService service, out string targetName, out string propertyName)
        {
            var result = false;
            targetName = string.Empty;
            propertyName = string.Empty;
            if (string.IsNullOrEmpty(text)) return result;

            var alarmService = service?.AlarmService;
            if (alarmService == null) return result;

            string objectName;
            // Uses the default allowUndefine of false, so alarms whose variable name starts with
            // "[undefined]" are never found here.
            if (GetAlarmGroupTargetObject(text.RemoveIfStartsWith("[undefined]"), service, out objectName) is IAlarm alarm && !string.IsNullOrEmpty(alarm.GetAlarmVariableName()))
            {
                // Strips the resolved object path and its trailing dot, so only the property part
                // is prefixed with the alarm kind.
                var newText = text.RemoveIfStartsWith("[undefined]").RemoveIfStartsWith(objectName + ".");
                switch (alarm.AlarmTypeString)
                {
                    case "Level":
                        targetName = alarm.GetAlarmVariableName();
                        propertyName = alarm.AlarmType + newText;
                        result = true;
                        break;
                    case "Bool":
                        targetName = alarm.GetAlarmVariableName();
                        propertyName = "Alarm" + newText;
                        result = true;
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a new list on each call. Regular groups come first in service order, and the
        /// system error group is appended last only when requested and non-null. A null service
        /// yields an empty list.
        /// </summary>
        public static IEnumerable<IPropertyObject> GetAlarmGroupsAsIPropertyObject(IAlarmService service, bool withSystemErrorGroup)
        {
            var alarmGroupsAsIPropertyObject = new List<IPropertyObject>();
            var alarmGroups = service?.AlarmGroups?.Select(x => (IPropertyObject)x).ToList() ?? new List<IPropertyObject>();
            if (alarmGroups.Count > 0)
                alarmGroupsAsIPropertyObject.AddRange(alarmGroups);

            if (withSystemErrorGroup)
            {
                var systemErrorGroup = service?.SystemErrorGroup;
                if (systemErrorGroup != null)
                {
                    alarmGroupsAsIPropertyObject.Add(systemErrorGroup);
                }
            }
            return alarmGroupsAsIPropertyObject;
        }

        /// <summary>
        /// Resolves "Group.Alarm[.Property]". The first segment must name a group, including the
        /// system error group, or null is returned. The remaining segments are joined and matched
        /// against alarm names of the form variable_type. If that fails, one trailing segment is
        /// dropped and the match retried. For example, "G.Tank.Temp_HiHi.Text" first tries
        /// "Tank.Temp_HiHi.Text", then matches "Tank.Temp_HiHi", and objectName becomes
        /// "G.Tank.Temp_HiHi". When neither attempt matches, the group itself is returned.
        /// </summary>
        public static IPropertyObject GetAlarmGroupTargetObject(string text, ITargetService service, out string objectName, bool allowUndefine = false)
        {
            objectName = string.Empty;
            if (string.IsNullOrEmpty(text)) return null;
            var alarmService = service?.AlarmService;
            if (alarmService == null) return null;

            var splited = text.Split('.');
            IPropertyObject target = null;
            // String.Split always returns at least one element, so the group lookup always runs.
            if (splited.Length > 0)
            {
                var group = GetAlarmGroupsAsIPropertyObject(alarmService, true).FirstOrDefault(x => string.CompareOrdinal(x.Name, splited.First()) == 0);
                if (group == null) return target;
                target = group;
                objectName += target.Name;
                splited = splited.Skip(1).ToArray();
            }
            if (splited.Length > 0)
            {
                var findString = string.Join(".", splited);
                var alarm = GetAlarmObject(target, findString, allowUndefine);
                if (alarm == null)
                {
                    findString = string.Join(".", splited.Take(splited.Length - 1));
                    alarm = GetAlarmObject(target, findString, allowUndefine);
                    if (alarm == null)
                        return target;
                }
                target = alarm;
                objectName += "." + GetAlarmName(target as IAlarm);
            }
            return target;
        }

        /// <summary>
        /// Builds the name alarms are addressed by: the variable name, an underscore, then the
        /// alarm type's text, e.g. "Tank.Temp_HiHi". It is empty for a null alarm or an empty
        /// variable name, and GetAlarmObject never matches such an alarm.
        /// </summary>
        public static string GetAlarmName(IAlarm alarm)
        {
            return string.IsNullOrEmpty(alarm?.GetAlarmVariableName()) ? string.Empty : alarm.GetAlarmVariableName() + "_" + alarm.AlarmType;
        }

        /// <summary>
        /// The only candidate is the dummy "Alarm" object. The reference resolves only when its
        /// first segment is exactly "Alarm", and objectName is then "Alarm".
        /// </summary>
        public static IPropertyObject GetAlarmTargetObject(string text, ITargetService service, out string objectName)
        {
            objectName = string.Empty;
            if (string.IsNullOrEmpty(text)) return null;
            if (service?.AlarmService == null) return null;

            var properties = GetPropertyObjectList(DummyAlarmPropertyObject(service));

            var splited = text.Split('.');
            IPropertyObject target = null;
            if (splited.Length > 0)
            {
                var alarm = properties.FirstOrDefault(x => string.CompareOrdinal(x.Name, splited.First()) == 0);
                if (alarm == null)
                    return target;
                target = alarm;
                objectName += target.Name;
                splited = splited.Skip(1).ToArray();
            }
            return target;
        }

        /// <summary>
        /// Matches only the first segment against logging group names. Deeper segments are not
        /// resolved, so "Group1.Anything" returns Group1.
        /// </summary>
        public static IPropertyObject GetDataLoggingTargetObject(string text, ITargetService service, out string objectName)
        {
            objectName = string.Empty;
            if (string.IsNullOrEmpty(text)) return null;
            var dataLoggingService = service?.DataLoggingService;
            if (dataLoggingService == null) return null;

            var splited = text.Split('.');
            IPropertyObject target = null;
            if (splited.Length > 0)
            {
                var group = dataLoggingService.GetLoggingGroups().FirstOrDefault(x => string.CompareOrdinal(x.Name, splited.First()) == 0);
                if (group == null)
                    return target;
                target = group;
                objectName += target.Name;
                splited = splited.Skip(1).ToArray();
            }

            return target;
        }

        /// <summary>
        /// Returns the literal "LanguageTable" when the first dotted segment equals it exactly, and
        /// null otherwise. A text starting with '.' has an empty first segment and gives null.
        /// </summary>
        public static string GetLanguageBindingObject(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            IList<string> bindingObjects = new List<string>
            {
                "LanguageTable"
            };
            var name = text.Split('.').First();
            if (string.IsNullOrEmpty(name)) return null;
            return bindingObjects.FirstOrDefault(x => x == name);
        }

        /// <summary>
        /// Compares only the first dotted segment with the names of the given object, its
        /// descendants and the Globals, and returns the first match.
        /// </summary>
        public static IPropertyObject GetObjectBindingObject(string text, IPropertyObject propertyObject)
        {
            if (string.IsNullOrEmpty(text)) return null;
            return GetTreeNodes(propertyObject).Where(o => o.Name == text.Split('.').First()).FirstOrDefault();
        }

        /// <summary>
        /// The first category that resolves wins, so the order below decides ambiguous names. For
        /// example, a screen object named like a variable is classified as Object. Named constants
        /// are compared as the whole text, not its first segment.
        /// </summary>
        public static ObjectType GetObjectType(string text, IPropertyObject propertyObject, ITargetService service)
        {
            if (IsScreenObject(text, propertyObject))
                return ObjectType.Object;
            if (IsVariable(text, service))
                return ObjectType.Variable;
            if (IsTargetConfigurations(text, service))
                return ObjectType.TargetConfigurations;
            if (IsLanguageTable(text))
                return ObjectType.LanguageTable;
            if (IsAlarmGroup(text, service))
                return ObjectType.AlarmGroup;
            if (IsAlarm(text, service))
                return ObjectType.Alarm;
            if (IsDataLogging(text, service))
                return ObjectType.DataLogging;
            if (IsRecipe(text, service))
                return ObjectType.Recipe;
            if (IsRecipeControl(text, service))
                return ObjectType.RecipeControl;
            if (IsOperationLog(text, service))
                return ObjectType.OperationLog;
            if (namedConstantList.Contains(text))
                return ObjectType.NamedConstant;
            return ObjectType.Unknown;
        }

        /// <summary>
        /// The only candidate is the alarm service's OperationLogGroup, matched against the first
        /// segment. Null is returned when that group is missing or named differently.
        /// </summary>
        public static IPropertyObject GetOperationLogTargetObject(string text, ITargetService service, out string objectName)
        {
            objectName = string.Empty;
            if (string.IsNullOrEmpty(text)) return null;

            var alarmService = service?.AlarmService;
            if (alarmService == null) return null;

            var splited = text.Split('.');
            IPropertyObject target = null;
            if (splited.Length > 0)
            {
                var group = GetPropertyObjectList(alarmService.OperationLogGroup).FirstOrDefault(x => string.CompareOrdinal(x.Name, splited.First()) == 0);

                if (group == null)
                    return null;
                target = group;
                objectName += target.Name;
            }

            return target;
        }

        /// <summary>
        /// Wraps a single object in a new list, or returns an empty list for null, so callers can
        /// search it with FirstOrDefault without a separate null check.
        /// </summary>
        public static IList<IPropertyObject> GetPropertyObjectList(IPropertyObject obj)
        {
            if (obj != null)
                return new List<IPropertyObject>
                {
                    obj
                };
            return new List<IPropertyObject>();
        }

        /// <summary>
        /// Same single-candidate pattern as the operation log, using the recipe service's
        /// RecipeControl.
        /// </summary>
        public static IPropertyObject GetRecipeControlTargetObject(string text, ITargetService service, out string objectName)
        {
            objectName = string.Empty;
            if (string.IsNullOrEmpty(text)) return null;
            var recipeService = service?.RecipeService;
            if (recipeService == null) return null;

            var splited = text.Split('.');
            IPropertyObject target = null;
            if (splited.Length > 0)
            {
                var group = GetPropertyObjectList(recipeService.RecipeControl).FirstOrDefault(x => string.CompareOrdinal(x.Name, splited.First()) == 0);
                if (group == null)
                    return null;
                target = group;
                objectName += target.Name;
            }
            return target;
        }

        /// <summary>
        /// Takes the text after the last DirectorySeparatorChar of dir, or the whole of dir when it
        /// has none, since -1 + 1 is 0. It creates that folder under targetPath and returns its
        /// path. For example, "a/b/c" with target "/out" gives "/out/c" on a '/' platform.
        /// Directory.CreateDirectory does nothing if the folder already exists.
        /// </summary>
        internal static string CreateDirectoryatSpecificPath(string dir, string targetPath)
        {
            var folderName = dir.Substring(dir.LastIndexOf(Path.DirectorySeparatorChar) + 1);
            var newPath = Path.Combine(targetPath, folderName);
            Directory.CreateDirectory(newPath);
            return newPath;
        }

        /// <summary>
        /// Turns a dotted recipe path into an identifier by replacing every dot, e.g. "Mix.G1.Salt"
        /// becomes "Mix_G1_Salt". Null or empty input gives an empty string.
        /// </summary>
        public static string GetRecipeTargetCodeGenerateName(string text)
        {
            var codeGenerateName = string.Empty;
            if (!string.IsNullOrEmpty(text))
            {
                codeGenerateName = text.Replace('.', '_');
            }
            return codeGenerateName;
        }

        /// <summary>
        /// Reverses GetRecipeTargetCodeGenerateName even though names may themselves contain
        /// underscores. It resolves family, then group, then ingredient, each time taking the
        /// shortest underscore-joined run of tokens that names an existing object. For example,
        /// "Mix_A_G1_Salt" with family "Mix_A" gives "Mix_A.G1.Salt". The result holds only the
        /// part that resolved, and is empty when no family matches.
        /// </summary>
        public static string GetRecipeTargetName(string text, ITargetService service)
        {
            var result = string.Empty;
            if (string.IsNullOrEmpty(text)) return result;
            var recipeService = service?.RecipeService;
            if (recipeService == null) return result;

            var splited = text.Split('_');
            var propertyObject = GetRecipeTargetNameSub(null, service, false, ref splited, ref result);
            // Handles text that is dotted after the family part. For "Mix_A_G1.Salt", splitting on
            // '_' leaves the token "G1.Salt". The remainder is therefore rebuilt with dots turned
            // into underscores, giving tokens "G1" and "Salt".
            if (propertyObject != null && string.CompareOrdinal(text, result) != 0)
            {
                var findString = text.RemoveIfStartsWith(result + "_").Replace(".", "_");
                splited = findString.Split('_');
            }

            // Each step returns the family or group it found. An ingredient, or a failed match,
            // returns null and ends the loop.
            while (propertyObject != null)
            {
                propertyObject = GetRecipeTargetNameSub(propertyObject, service, true, ref splited, ref result);
            }
            return result;
        }

        /// <summary>
        /// Normalises an underscore form first through GetRecipeTargetName. If nothing resolves,
        /// the original text is used. It then walks family, group and ingredient by dotted
        /// segments. It returns the deepest object found and is null only when the family is
        /// missing. objectName collects the matched names.
        /// </summary>
        public static IPropertyObject GetRecipeTargetObject(string text, ITargetService service, out string objectName)
        {
            objectName = string.Empty;
            if (string.IsNullOrEmpty(text)) return null;
            var recipeService = service?.RecipeService;
            if (recipeService == null) return null;

            var newText = GetRecipeTargetName(text, service);
            if (!string.IsNullOrEmpty(newText))
            {
                text = newText;
            }
            var splited = text.Split('.');
            IPropertyObject target = null;
            if (splited.Length > 0)
            {
                var family = recipeService.RecipeFamilies.FirstOrDefault(x => string.CompareOrdinal(x.Name, splited[0]) == 0);
                if (family == null)
                    return null;
                target = family;
                objectName += target.Name;
            }
            if (splited.Length > 1)
            {
                var group = (target as IRecipeFamily)?.Groups.FirstOrDefault(x => string.CompareOrdinal(x.Name, splited[1]) == 0);
                if (group == null)
                    return target;
                target = group;
                objectName += "." + target.Name;
            }
            if (splited.Length > 2)
            {
                var ingredient = (target as IRecipeGroup)?.Ingredients?.FirstOrDefault(x => string.CompareOrdinal(x.Name, splited[2]) == 0);
                if (ingredient == null)
                    return target;
                target = ingredient;
                objectName += "." + target.Name;
            }
            return target;
        }

        /// <summary>
        /// Returns the family ID, group ID and ingredient Order, not its ID, for a dotted path. It
        /// gives [-1,-1,-1] for empty text, no recipe service or an unknown family, and
        /// [familyId,-1,-1] for an unknown group. A missing or unknown ingredient leaves only two
        /// entries, and a family-only path leaves one. Segments after the third are ignored, and
        /// unlike GetRecipeTargetObject the underscore form is not accepted.
        /// </summary>
        public static IList<int> GetRecipeTargetObjectIds(string text, ITargetService service)
        {
            var result = new List<int>();
            if (string.IsNullOrEmpty(text)) return new List<int> { -1, -1, -1 };
            var recipeService = service?.RecipeService;
            if (recipeService == null) return new List<int> { -1, -1, -1 };

            var splited = text.Split('.');
            IPropertyObject target = null;
            if (splited.Any())
            {
                var family = recipeService.RecipeFamilies.FirstOrDefault(x => string.CompareOrdinal(x.Name, splited.First()) == 0);
                if (family == null)
                    return new List<int> { -1, -1, -1 };
                target = family;
                result.Add(family.ID);
                splited = splited.Skip(1).ToArray();
            }
            if (splited.Any())
            {
                var group = (target as IRecipeFamily)?.Groups.FirstOrDefault(x => string.CompareOrdinal(x.Name, splited.First()) == 0);
                if (group == null)
                {
                    result.AddRange(new List<int> { -1, -1 });
                    return result;
                }
                target = group;
                result.Add(group.ID);
                splited = splited.Skip(1).ToArray();
            }
            if (splited.Any())
            {
                var ingredient = (target as IRecipeGroup)?.Ingredients?.FirstOrDefault(x => string.CompareOrdinal(x.Name, splited.First()) == 0);
                if (ingredient == null)
                    return result;
                result.Add(ingredient.Order);
            }
            return result;
        }

        /// <summary>
        /// The first segment may name the target itself, or any of its properties. In both cases
        /// the target is returned with objectName set to its name, so a bare "SomePropertyName"
        /// also counts as a target configuration reference.
        /// </summary>
        public static IPropertyObject GetTargetConfigurationsTargetObject(string text, ITargetService service, out string objectName)
        {
            objectName = string.Empty;
            if (string.IsNullOrEmpty(text)) return null;

            if (service == null) return null;

            var splited = text.Split('.');
            IPropertyObject target = null;
            if (splited.Length > 0)
            {
                var targetInfo = GetPropertyObjectList(service.Target).FirstOrDefault(x => string.CompareOrdinal(x.Name, splited.First()) == 0);
                if (targetInfo == null)
                {
                    if (service.Target?.Properties?.Any(x => string.CompareOrdinal(x.Name, splited.First()) == 0) == true)
                    {
                        objectName = service.Target.Name;
                        return service.Target;
                    }
                    return null;
                }
                target = targetInfo;
                objectName += target.Name;
            }
            return target;
        }

        /// <summary>
        /// Union removes duplicates, and the Globals from Init are searched whatever object is
        /// passed.
        /// </summary>
        public static IEnumerable<IPropertyObject> GetTreeNodes(IPropertyObject propertyObject)
        {
            return propertyObject.DescendantsAndSelf().Union(Globals);
        }

        /// <summary>
        /// Keeps the first dotted segment and drops any array index, so "Arr[3].Value" looks up the
        /// variable "Arr".
        /// </summary>
        public static IVariable GetVariableBindingObject(string text, ITargetService service)
        {
            if (string.IsNullOrEmpty(text)) return null;
            var node = text.Split('.').First().Split('[').First();
            if (string.IsNullOrEmpty(node)) return null;
            return service?.VariableService?.FindByName(node);
        }

        public static IEnumerable<string> GetVariableProperties()
        {
            return VariableProps;
        }

        /// <summary>
        /// Copies the given items into the shared list after clearing it, so every later
        /// screen-object lookup sees them. A null list throws in the foreach after the old contents
        /// are already gone.
        /// </summary>
        public static void Init(IEnumerable<IPropertyObject> list)
        {
            Globals.Clear();
            foreach (var p in list)
            {
                Globals.Add(p);
            }
        }

        public static bool IsAlarm(string text, ITargetService service)
        {
            // Resolves only for texts whose first segment is exactly "Alarm", because that dummy
            // object is the only candidate.
            return GetAlarmTargetObject(text, service, out _) != null;
        }

        public static bool IsAlarmGroup(string text, ITargetService service)
        {
            return GetAlarmGroupTargetObject(text, service, out _) != null;
        }

        public static bool IsDataLogging(string text, ITargetService service)
        {
            return GetDataLoggingTargetObject(text, service, out _) != null;
        }

        public static bool IsLanguageTable(string text)
        {
            return GetLanguageBindingObject(text) != null;
        }

        /// <summary>
        /// Compares the data type case-sensitively against IEC 61131-3 integer, bit-string and real
        /// type names. BOOL, strings, times and lowercase spellings are not numeric.
        /// </summary>
        public static bool IsNumericType(IVariable variable)
        {
            if (variable == null)
                return false;

            var numericVariableTypes = new[]
            {
                "BYTE", "DWORD", "INT", "DINT", "LINT", "SINT", "LREAL", "LWORD", "REAL",
                "UINT", "UDINT", "ULINT", "USINT", "WORD"
            };

            return numericVariableTypes.Contains(variable.DataType);
        }

        /// <summary>
        /// Enum properties count as numeric alongside Int and Double, and the comparison is
        /// case-sensitive.
        /// </summary>
        public static bool IsNumericType(IProperty property)
        {
            if (property == null)
                return false;

            var numericVariableTypes = new[]
            {
                "Int", "Enum", "Double"
            };

            return numericVariableTypes.Contains(property.Type);
        }

        public static bool IsOperationLog(string text, ITargetService service)
        {
            return GetOperationLogTargetObject(text, service, out _) != null;
        }

        public static bool IsRecipe(string text, ITargetService service)
        {
            return GetRecipeTargetObject(text, service, out _) != null;
        }

        public static bool IsRecipeControl(string text, ITargetService service)
        {
            return GetRecipeControlTargetObject(text, service, out _) != null;
        }

        public static bool IsScreenObject(string text, IPropertyObject propertyObject)
        {
            return GetObjectBindingObject(text, propertyObject) != null;
        }

        public static bool IsTargetConfigurations(string text, ITargetService service)
        {
            return GetTargetConfigurationsTargetObject(text, service, out _) != null;
        }

        public static bool IsVariable(string text, ITargetService service)
        {
            // The name is first tried as a variable, using its first segment without an index.
            // Failing that, the whole text is tried as a variable folder name.
            return GetVariableBindingObject(text, service) != null || service?.VariableService?.FindFolderByName(text) != null;
        }

        public enum ObjectType
        {
            Unknown,
            Object,
            Variable,
            Recipe,
            LanguageTable,
            RecipeControl,
            Alarm,
            AlarmGroup,
            DataLogging,
            TargetConfigurations,
            OperationLog,
            NamedConstant,
            BindingNode
        }

        /// <summary>
        /// Matches alarms of an alarm group by GetAlarmName, and any other target gives null.
        /// Unless allowUndefine is set, the alarm's VariableName must be non-null and must not
        /// start with "[undefined]", compared case-insensitively. A null VariableName makes the ?.
        /// comparison null, which is not false, so such alarms are excluded.
        /// </summary>
        private static IPropertyObject GetAlarmObject(IPropertyObject target, string name, bool allowUndefine)
        {
            return (target as IAlarmGroup)?.Alarms?.FirstOrDefault(x =>
                {
                    var alarmName = GetAlarmName(x);
                    return !string.IsNullOrEmpty(alarmName) && string.CompareOrdinal(alarmName, name)== 0 && (allowUndefine || x.VariableName?.StartsWith("[undefined]", StringComparison.OrdinalIgnoreCase) == false);
                });
        }

        /// <summary>
        /// Consumes tokens for one level of the recipe tree. It tries the first token alone, then
        /// ever longer underscore joins, and stops at the first match. For tokens ["Mix","A","G1"]
        /// with family "Mix_A", "Mix" fails and "Mix_A" matches with step 2, leaving ["G1"]. The
        /// name is appended to targetName, with a leading dot when AddDot is set. On no match, both
        /// ref values are left unchanged and null is returned.
        /// </summary>
        private static IPropertyObject GetRecipeTargetNameSub(IPropertyObject propertyObject, ITargetService service, bool AddDot, ref string[] strings, ref string targetName)
        {
            IPropertyObject result = null;
            if (strings == null) return result;
            var recipeService = service?.RecipeService;
            if (recipeService == null) return result;

            if (strings.Length > 0)
            {
                var doIt = false;
                var step = 1;
                var findString = strings.First();
                var target = GetRecipeTargetNameSubFindingObject(propertyObject, service, findString);

                if (target != null)
                {
                    doIt = true;
                }
                else
                {
                    var stringBuilder = new StringBuilder(strings[0]);
                    foreach (var nextPart in strings.Skip(1))
                    {
                        step++;
                        stringBuilder.Append("_").Append(nextPart);
                        findString = stringBuilder.ToString();
                        target = GetRecipeTargetNameSubFindingObject(propertyObject, service, findString);
                        if (target != null)
                        {
                            doIt = true;
                            break;
                        }
                    }
                }

                if (doIt)
                {
                    // An ingredient is a leaf, so it is returned as null to stop the caller's loop
                    // even though its name was appended.
                    result = target is IIngredient ? null : target;
                    targetName += AddDot ? "." + target.Name : target.Name;
                    strings = strings.Skip(step).ToArray();
                }
            }
            return result;
        }

        /// <summary>
        /// Looks for a child by exact name under the parent's level: families when the parent is
        /// null, groups under a family and ingredients under a group. Any other parent type gives
        /// null.
        /// </summary>
        private static IPropertyObject GetRecipeTargetNameSubFindingObject(IPropertyObject propertyObject, ITargetService service, string findingName)
        {
            IPropertyObject target = null;
            if (propertyObject == null)
            {
                target = service?.RecipeService?.RecipeFamilies?.FirstOrDefault(x =>
                {
                    return string.CompareOrdinal(x.Name, findingName) == 0;
                });
            }

            if (propertyObject is IRecipeFamily iRecipeFamily)
            {
                target = iRecipeFamily.Groups?.FirstOrDefault(x =>
                {
                    return string.CompareOrdinal(x.Name, findingName) == 0;
                });
            }
            else if (propertyObject is IRecipeGroup iRecipeGroup)
            {
                target = iRecipeGroup.Ingredients?.FirstOrDefault(x =>
                {
                    return string.CompareOrdinal(x.Name, findingName) == 0;
                });
            }

            return target;
        }

        /// <summary>
        /// Builds the "Alarm" object that alarm references bind to. It holds every property from
        /// the alarm service's AllAlarmConfig plus a read-only integer "LogCount".
        /// </summary>
        private static IPropertyObject InitializeAlarmPropertyObject(ITargetService targetService)
        {
            var Alarm = new DummyPropertyObject("Alarm")
            {
                Properties = new PropertyCollection()
            };
            foreach (var property in targetService.AlarmService.AllAlarmConfig.Properties)
            {
                Alarm.Properties.Add(property);
            }

            Alarm.Properties.Add(DummyPropertyObject.CreateIntProperty("LogCount", Bindable.ReadOnly));
            return Alarm;
        }
    }
}
