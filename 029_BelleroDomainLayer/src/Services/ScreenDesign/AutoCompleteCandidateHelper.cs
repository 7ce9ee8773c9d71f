using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;
using Bellero.DomainLayer.Models.ScreenDesign.Expressions.Parsers;
using Bellero.SharedInterfaces.Defines;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.ScreenDesign
{
    using System.Text.RegularExpressions;
    using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
    using Bellero.SharedInterfaces.Extensions;

    using global::Bellero.DomainLayer.Interface.Helpers;
    using global::Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
    using global::Bellero.DomainLayer.Models.ScreenDesign.Expressions.BinaryExpressions;
    using global::Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions;
    using global::Bellero.DomainLayer.Models.ScreenDesign.Expressions.Names;

    /// <summary>
    /// Holds no state apart from the shared parser, so callers pass the text typed so far together
    /// with the service accessor or root object on each call.
    /// </summary>
    [CoverageExcludeAttribute]
    public class AutoCompleteCandidateHelper
    {
        /// <summary>
        /// Shared empty sequence typed as IEnumerable&lt;string&gt;.
        /// </summary>
        public static IEnumerable<string> EmptyList = new List<string>();

        /// <summary>
        /// Created once for the type and reused by every Parse call in this helper, so all parsing
        /// here goes through the same instance.
        /// </summary>
        private static IExpressionParser expressionParser = ExpressionParser.CreateParser(false);

        /// <summary>
        /// As an expression-bodied property it hands back a delegate on each access; it is the
        /// single bindability test used by CanShowProperty, GetVariableNamesOrProperties and the
        /// wrapper's ShowObject.
        /// </summary>
        private static Func<IProperty, bool> CheckPropertyBindable => x =>
                    {
                        // Bindable.None and Bindable.ReadOnly (a value that only flows out) cannot take a binding typed here, so
                        // properties with either value are never offered.
                        return x.Bindable != Bindable.None && x.Bindable != Bindable.ReadOnly;
                    };

        /// <summary>
        /// Null gives false; otherwise visibility comes from the wrapper's recursive ShowObject, so
        /// an object counts as showable when it or any descendant object has a bindable leaf
        /// property.
        /// </summary>
        public static bool CanShowObject(IPropertyObject propertyObject)
        {
            if (propertyObject == null)
            {
                return false;
            }

            // An existing wrapper is reused rather than wrapped again, which keeps the wrapper's
            // alarm naming and child handling in effect for nested calls.
            var autoCompletePropertyObjectWrapper = propertyObject as AutoCompletePropertyObjectWrapper ?? new AutoCompletePropertyObjectWrapper(propertyObject);
            return autoCompletePropertyObjectWrapper.ShowObject;
        }

        /// <summary>
        /// True when the property itself or any of its descendants passes CheckPropertyBindable, so
        /// a struct whose own Bindable is None is still offered if one of its nested members can be
        /// bound; null input or a null descendant list gives false.
        /// </summary>
        public static bool CanShowProperty(IProperty property)
        {
            if (property == null)
            {
                return false;
            }

            // Includes the property itself, so a plain bindable property needs no children to
            // pass.
            var values = property.DescendantsAndSelfSafe();
            if (values == null)
            {
                return false;
            }

            return values.Any(p => CheckPropertyBindable(p));
        }

        public static IEnumerable<object> GetAlarmGroupSourceCandidate(string stringValue, ITargetService accessor)
        {
            return GetSourceCandidateSub(ObjectTypeHelper.ObjectType.AlarmGroup, stringValue, accessor);
        }

        public static IEnumerable<object> GetAlarmSourceCandidate(string stringValue, ITargetService accessor)
        {
            return GetSourceCandidateSub(ObjectTypeHelper.ObjectType.Alarm, stringValue, accessor);
        }

        public static IEnumerable<object> GetDataLoggingSourceCandidate(string stringValue, ITargetService accessor)
        {
            return GetSourceCandidateSub(ObjectTypeHelper.ObjectType.DataLogging, stringValue, accessor);
        }

        /// <summary>
        /// Walks the dotted text by segment count. Empty text, a first segment that
        /// ObjectTypeHelper does not accept as a language table, or a single segment all yield
        /// LanguageTable. With two segments, as in 'X.' after an accepted table name, the candidate
        /// depends on the type string: String gives StringTable, Enum gives FontType, Int gives
        /// FontSize, anything else nothing. Three segments whose middle one is exactly StringTable
        /// give Index; every deeper or other shape gives an empty list.
        /// </summary>
        public static IEnumerable<string> GetLanguageTableSourceCandidate(string text, string type)
        {
            if (string.IsNullOrEmpty(text))
            {
                return GetResourceBindTarget();
            }

            // A trailing dot still produces a segment, so 'X.' splits into two parts, the second
            // one empty.
            string[] splited = text.Split('.');
            if (!ObjectTypeHelper.IsLanguageTable(splited.First()))
            {
                return GetResourceBindTarget();
            }

            if (splited.Length == 1)
            {
                return GetResourceBindTarget();
            }
            else if (splited.Length == 2)
            {
                switch (type)
                {
                    case "String":
                        return new List<string> { "StringTable" };
                    case "Enum":
                        return new List<string> { "FontType" };
                    case "Int":
                        return new List<string> { "FontSize" };
                    default:
                        return new List<string>();
                }
            }
            else if (splited.Length == 3
                && splited[1] == "StringTable")
            {
                return new List<string> { "Index" };
            }

            return new List<string>();
        }

        /// <summary>
        /// Behaves like the other source-specific entries, except that a FolderName candidate is
        /// swapped for OutputFolderName after filtering; every other candidate, null included,
        /// passes through unchanged.
        /// </summary>
        public static IEnumerable<object> GetOperationLogSourceCandidate(string stringValue, ITargetService accessor)
        {
            return GetSourceCandidateSub(ObjectTypeHelper.ObjectType.OperationLog, stringValue, accessor)

                // ソースコードに利用者の作成した識別子が混入しないようにhardcordされた識別子を置き換える。
                .Select(x => x?.ToString() == "FolderName" ? "OutputFolderName" : x);
        }

        public static IEnumerable<object> GetRecipeControlSourceCandidate(string stringValue, ITargetService accessor)
        {
            return GetSourceCandidateSub(ObjectTypeHelper.ObjectType.RecipeControl, stringValue, accessor);
        }

        public static IEnumerable<object> GetRecipeSourceCandidate(string stringValue, ITargetService accessor)
        {
            return GetSourceCandidateSub(ObjectTypeHelper.ObjectType.Recipe, stringValue, accessor);
        }

        /// <summary>
        /// Resolves the object named at the start of the text; when none matches, every tree node
        /// name under the root that starts with the last segment is offered. For 'Obj.' (one dot,
        /// nothing after it) all bindable properties of Obj are listed. For 'Obj.Prop.' the path
        /// 'Prop' is looked up and its children are offered. For 'Obj.Pr' the lookup of 'Pr' fails,
        /// so the method recurses on 'Obj.' and keeps names starting with 'Pr'. Every filter is a
        /// case-insensitive prefix match.
        /// </summary>
        public static IEnumerable<string> GetScreenObjectSourceCandidate(string text, IPropertyObject rootObject)
        {
            IPropertyObject targetObject = ObjectTypeHelper.GetObjectBindingObject(text, rootObject);
            // Null text becomes a single empty segment, so splited.Last() can be read below and,
            // being empty, filters nothing out.
            var splited = text?.Split('.') ?? new[] { string.Empty };
            if (targetObject != null)
            {
                // Matches only when a dot has non-dot characters on both sides and no segment is
                // empty in the middle, that is, when the text reaches past the object name into a
                // property path.
                if (Regex.IsMatch(text, @"[^\.]+\.[^\.]+") && !text.Contains(".."))
                {
                    var prop = GetProperty(splited, targetObject);
                    if (prop != null)
                    {
                        return GetGraphicObjectProperties(prop).Where(x => x.StartsWith(splited.Last(), true, null));
                    }
                    else if (splited.Last().Any())
                    {
                        // Rebuilds the text up to its last dot, e.g. 'Obj.Fill.Co' becomes
                        // 'Obj.Fill.', so the recursive call lists the children of the deepest
                        // resolved part and the partial last segment then narrows them.
                        var propertyChildrenCandidates = GetScreenObjectSourceCandidate(splited.Take(splited.Length - 1).Aggregate((x, y) => x + "." + y) + ".", rootObject);
                        return propertyChildrenCandidates.Where(x => x.StartsWith(splited.Last(), true, null));
                    }
                }
                else if (text.Count(x => x == '.') == 1)
                {
                    return GetGraphicObjectProperties(targetObject).Where(x => x.StartsWith(splited.Last(), true, null));
                }

                // Shapes such as 'Obj..' or 'Obj.A.' with an unknown path and empty tail fall
                // through to here and get no candidates.
                return new List<string>();
            }
            else
            {
                return GetGraphicObjectsCandidates(rootObject).Where(x => x.StartsWith(splited.Last(), true, null));
            }
        }

        /// <summary>
        /// Works on parsed nodes rather than raw text. Empty text, no member access, a first
        /// identifier that is not of type Object, or an object name not found among the root's tree
        /// nodes all fall back to the whole tree node list. Otherwise it returns the object's
        /// properties or, when the last identifier names a Struct property holding a property
        /// collection, that struct's members. Items are therefore IPropertyObject or IProperty,
        /// which FilteringGraphicObjectFunc later tells apart.
        /// </summary>
        public static IEnumerable<object> GetScreenObjectSourceCandidate(string stringValue, ITargetService accessor, IPropertyObject rootObject)
        {
            if (string.IsNullOrEmpty(stringValue))
            {
                return ObjectTypeHelper.GetTreeNodes(rootObject);
            }

            // Only the last member access in the flattened tree is used, so for a longer
            // expression the candidates follow the access nearest the end of the text.
            var node =
                expressionParser.Parse(accessor, rootObject, stringValue)
                .Flatten()
                .OfType<SimpleMemberAccessExpressionNode>()
                .LastOrDefault();

            if (node == null)
            {
                return ObjectTypeHelper.GetTreeNodes(rootObject);
            }

            var nodes = node.Flatten().OfType<IdentifierNameNode>();
            var objectNode = nodes.FirstOrDefault();
            if (objectNode == null || objectNode.IdentifierType != ObjectTypeHelper.ObjectType.Object)
            {
                return ObjectTypeHelper.GetTreeNodes(rootObject);
            }

            // The object is matched by exact, case-sensitive Name against the identifier node's
            // text.
            var targetObject = ObjectTypeHelper.GetTreeNodes(rootObject).FirstOrDefault(obj => obj.Name == objectNode.ToString());
            if (targetObject == null)
            {
                return ObjectTypeHelper.GetTreeNodes(rootObject);
            }

            if (nodes.Count() > 1)
            {
                // The last identifier is looked up as a direct property of the object, so a path
                // deeper than one property is not walked here.
                var property = targetObject.Properties.FirstOrDefault(prop => prop.Name == nodes.LastOrDefault().ToString());
                if (property != null && property.Type == PropertyTypes.Struct)
                {
                    if (property.Value is IPropertyCollectionCore propertyCollectionCore)
                    {
                        return propertyCollectionCore.Select(x => x);
                    }
                }
            }

            return targetObject.Properties.Select(x => x);
        }

        /// <summary>
        /// Shared engine for alarms, alarm groups, data logging, recipes, recipe control, operation
        /// logs and target configurations. GetTargetObjectAndName resolves the known prefix to an
        /// object and reports its name; the text after that name is rejoined to the name's last
        /// segment, so the path starts at the object, and the object is wrapped for uniform child
        /// access. When nothing resolves, the names of the showable top-level objects of this kind
        /// that start with the last typed segment are offered.
        /// </summary>
        public static IEnumerable<string> GetSourceCandidateSub(ObjectTypeHelper.ObjectType objectType, string stringValue, ITargetService accessor)
        {
            // targetName is empty unless one of the ObjectTypeHelper resolvers sets it.
            IPropertyObject targetObject = GetTargetObjectAndName(objectType, stringValue, accessor, out var targetName);

            var splited = stringValue?.Split('.') ?? new[] { string.Empty };
            if (targetObject != null)
            {
                var wrapper = new AutoCompletePropertyObjectWrapper(targetObject);

                // Example: with targetName 'Group1' and text 'Group1.Alm', the remainder is
                // '.Alm'; prefixed with 'Group1' it becomes 'Group1.Alm' and splits into
                // ['Group1', 'Alm'], so the first segment stands for the object and GetProperty
                // skips it. A dotted targetName such as 'Fam.Grp' contributes only 'Grp'.
                var childrenProperty = stringValue.RemoveIfStartsWith(targetName, StringComparison.OrdinalIgnoreCase);
                splited = targetName.Split('.');
                childrenProperty = splited.Last() + childrenProperty;
                splited = childrenProperty.Split('.');

                if (Regex.IsMatch(childrenProperty, @"[^\.]+\.[^\.]+") && !childrenProperty.Contains(".."))
                {
                    var prop = GetProperty(splited, wrapper);
                    if (prop != null)
                    {
                        return GetGraphicObjectProperties(prop).Where(x => x.StartsWith(splited.Last(), true, null));
                    }
                    else if (splited.Last().Any())
                    {
                        // The recursion restarts from the full typed text, not from the
                        // object-relative path, because GetTargetObjectAndName has to see the
                        // whole prefix again; e.g. 'Group1.Prop.X' recurses with 'Group1.Prop.'
                        // and the results are narrowed by 'X'.
                        if (stringValue != null)
                        {
                            splited = stringValue.Split('.');
                        }

                        var propertyChildrenCandidates = GetSourceCandidateSub(objectType, splited.Take(splited.Length - 1).Aggregate((x, y) => x + "." + y) + ".", accessor);
                        return propertyChildrenCandidates.Where(x => x.StartsWith(splited.Last(), true, null));
                    }
                }
                else if (childrenProperty.Count(x => x == '.') == 1)
                {
                    // Exactly one dot in the relative path, as in 'Group1.', lists both child
                    // objects and bindable properties of the wrapped object.
                    return GetChiledObjectAndProperties(wrapper).Where(x => x.StartsWith(splited.Last(), true, null));
                }

                return new List<string>();
            }
            else
            {
                // Only objects whose CanShowObject is true appear, so top-level objects with
                // nothing bindable anywhere beneath them are never suggested.
                return GetAutoCompletePropertyObjects(objectType, accessor).Select(o => o.Name).Where(x => x.StartsWith(splited.Last(), true, null)) ?? new List<string>();
            }
        }

        public static IEnumerable<object> GetTargetConfigurationsSourceCandidate(string stringValue, ITargetService accessor)
        {
            return GetSourceCandidateSub(ObjectTypeHelper.ObjectType.TargetConfigurations, stringValue, accessor);
        }

        /// <summary>
        /// For 'Left.Right' where Left is a valid variable and 'Left.Right' is not, offers Left's
        /// members (see GetVariableNamesOrProperties) minus a member named exactly as the typed
        /// Right. Any other shape, including a full valid 'Left.Right', returns every valid
        /// variable full name. Indirect variable references are looked up by their default name
        /// through GetVariableName.
        /// </summary>
        public static IEnumerable<object> GetVariableSourceCandidate(string stringValue, ITargetService accessor, IPropertyObject rootObject)
        {
            // Unlike the screen-object overload, the root node itself is checked, so only text
            // that parses as a single member access at the top takes the member path.
            var node = expressionParser.Parse(accessor, rootObject, stringValue);
            if (node.Type == "SimpleMemberAccessExpression")
            {
                var left = node.Children.ElementAtOrDefault(0);
                var right = node.Children.ElementAtOrDefault(1);
                var leftName = GetVariableName(left.As<ScriptNode>());
                var rightName = GetVariableName(right.As<ScriptNode>());

                if (Any(accessor.VariableService, leftName) && !Any(accessor.VariableService, leftName + "." + rightName))
                {
                    IVariable leftVariable = accessor.VariableService.FindByName(leftName);
                    return GetVariableNamesOrProperties(accessor.VariableService, leftVariable).Except(new List<string> { rightName });
                }

                return VariableNames(accessor.VariableService);
            }

            return VariableNames(accessor.VariableService);
        }

        /// <summary>
        /// Splits a chosen value into the target name and the property path after it. Empty value,
        /// null object or empty targetName return false with both outputs null. If nothing follows
        /// the target name, the target itself is the result and the property path is empty.
        /// Otherwise the leading dot is dropped and the path must pass
        /// TOAHelper.IsValidMyPropertyPath; e.g. 'Group1.Color.R' with targetName 'Group1' gives
        /// 'Group1' and 'Color.R'. A path that fails returns false and resets targetString to null.
        /// </summary>
        public static bool IsValidateSelectedValue(string valueString, IPropertyObject targetObject, string targetName, out string targetString, out string propertyString)
        {
            targetString = null;
            propertyString = null;

            if (string.IsNullOrEmpty(valueString) || targetObject == null || string.IsNullOrEmpty(targetName))
            {
                return false;
            }

            // The prefix is compared ignoring case, so 'group1.Color' still splits against
            // targetName 'Group1'.
            var propString = valueString.RemoveIfStartsWith(targetName, StringComparison.OrdinalIgnoreCase);
            if ((string.IsNullOrEmpty(propString) == false))
            {
                targetString = targetName;
                propString = propString.RemoveIfStartsWith(".", StringComparison.OrdinalIgnoreCase);
                if (TOAHelper.IsValidMyPropertyPath(targetObject, propString))
                {
                    // Each piece is appended with a trailing dot and the final dot is then
                    // removed, so 'A.B' becomes 'A.B.' and then 'A.B' again.
                    var splited = propString.Split(".".ToCharArray());
                    StringBuilder propBuilder = new StringBuilder();
                    foreach (var split in splited)
                    {
                        propBuilder.Append(split);
                        propBuilder.Append(".");
                    }

                    propBuilder.Remove(propBuilder.Length - 1, 1);
                    propertyString = propBuilder.ToString();
                }
                else
                {
                    targetString = null;
                    return false;
                }
            }
            else
            {
                targetString = targetName;
                propertyString = string.Empty;
            }

            return true;
        }

        /// <summary>
        /// True only when the name resolves to a variable that also reports a valid name.
        /// </summary>
        private static bool Any(IVariableService service, string target)
        {
            var variable = service.FindByName(target);
            return variable != null && variable.IsValidName;
        }

        /// <summary>
        /// Case-insensitive prefix test of a candidate against typed text; an empty target matches
        /// every candidate.
        /// </summary>
        private static bool Compare(string source, string target)
        {
            return source.StartsWith(target, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Case-sensitive substring search over every valid variable full name, so a name merely
        /// containing the target also counts.
        /// </summary>
        private static bool Contains(IVariableService service, string target)
        {
            return VariableNames(service).Any(x => x.Contains(target));
        }

        private static IEnumerable<IPropertyObject> GetAutoCompletePropertyObjects(ObjectTypeHelper.ObjectType objectType, ITargetService accessor)
        {
            return GetPropertyObjects(objectType, accessor).Where(o => CanShowObject(o));
        }

        /// <summary>
        /// Child objects come first, then properties, each kept only when it can be shown; child
        /// objects without a name are skipped. A null target gives an empty list.
        /// </summary>
        private static IEnumerable<string> GetChiledObjectAndProperties(IPropertyObject targetObject)
        {
            var candidateList = new List<string>();
            if (targetObject != null)
            {
                var propertyObjects = targetObject?.PropertyObjects?.Where(o => CanShowObject(o) && string.IsNullOrEmpty(o?.Name) == false).Select(x => x.Name);
                if (propertyObjects?.Count() > 0)
                {
                    candidateList.AddRange(propertyObjects);
                }

                var propertyProperties = targetObject?.Properties?.Where(p => CanShowProperty(p)).Select(p => p.Name);
                if (propertyProperties?.Count() > 0)
                {
                    candidateList.AddRange(propertyProperties);
                }
            }

            return candidateList;
        }

        private static IEnumerable<string> GetGraphicObjectProperties(IPropertyObject targetObject)
        {
            return GetGraphicObjectProperties(targetObject.Properties);
        }

        /// <summary>
        /// Only Struct values and the children of Brush or Color values are expanded; for any other
        /// type, or a value of an unexpected kind, the collection stays null and the result is
        /// empty.
        /// </summary>
        private static IEnumerable<string> GetGraphicObjectProperties(IProperty targetProperty)
        {
            IPropertyCollectionCore propertyCollectionCore = null;
            if (targetProperty.Type == PropertyTypes.Struct)
            {
                propertyCollectionCore = targetProperty.Value as IPropertyCollectionCore;
            }
            else if (targetProperty.Type == PropertyTypes.Brush || targetProperty.Type == PropertyTypes.Color)
            {
                propertyCollectionCore = (targetProperty.Value as IBrushValue)?.Children as IPropertyCollectionCore;
            }

            return GetGraphicObjectProperties(propertyCollectionCore);
        }

        /// <summary>
        /// Showable properties are listed by name, and list-valued ones expand to one indexed entry
        /// per element: Channels counts from 1, giving Channels[1], Channels[2], while any other
        /// list counts from 0, giving Name[0], Name[1]. A null collection gives an empty list.
        /// </summary>
        private static IEnumerable<string> GetGraphicObjectProperties(IEnumerable<IProperty> properties)
        {
            var result = new List<string>();
            if (properties != null)
            {
                properties.Where(x => CanShowProperty(x))
                    .ForEach(x =>
                    {
                        if (x.Value is IListProperty list)
                        {
                            for (int i = 0; i < list.Count; i++)
                            {
                                string arrayName = x.Name.Equals("Channels") ? string.Format(CultureInfo.InvariantCulture, "{0}[{1}]", x.Name, i + 1) : string.Format(CultureInfo.InvariantCulture, "{0}[{1}]", x.Name, i);
                                result.Add(arrayName);
                            }
                        }
                        else
                        {
                            result.Add(x.Name);
                        }
                    });
            }

            return result;
        }

        private static IEnumerable<string> GetGraphicObjectsCandidates(IPropertyObject rootObject)
        {
            var objects = ObjectTypeHelper.GetTreeNodes(rootObject);
            return objects.Select(o => o.Name);
        }

        /// <summary>
        /// Drops the first segment, which names the object, and any empty segments, then looks up
        /// the remaining dotted path; e.g. ['Obj', 'Fill', ''] looks up 'Fill'.
        /// </summary>
        private static IProperty GetProperty(string[] splited, IPropertyObject targetObj)
        {
            var childrenPropertyName = string.Join(".", splited.Skip(1).Where(x => x.Any()));
            return targetObj.FindProperty(childrenPropertyName);
        }

        /// <summary>
        /// Top-level objects for each source kind. A null accessor, a kind with no case here such
        /// as Object, or a null service result all give an empty list instead of null, so callers
        /// can filter it directly.
        /// </summary>
        private static IEnumerable<IPropertyObject> GetPropertyObjects(ObjectTypeHelper.ObjectType objectType, ITargetService accessor)
        {
            if (accessor == null)
            {
                return new List<IPropertyObject>();
            }

            IEnumerable<IPropertyObject> targetObject = null;
            switch (objectType)
            {
                case ObjectTypeHelper.ObjectType.TargetConfigurations:
                    targetObject = ObjectTypeHelper.GetPropertyObjectList(accessor.Target);
                    break;
                case ObjectTypeHelper.ObjectType.AlarmGroup:
                    targetObject = ObjectTypeHelper.GetAlarmGroupsAsIPropertyObject(accessor.AlarmService, true);
                    break;
                case ObjectTypeHelper.ObjectType.Alarm:
                    // Alarms are listed through one object that ObjectTypeHelper builds from the
                    // accessor, turned into a list by GetPropertyObjectList.
                    targetObject = ObjectTypeHelper.GetPropertyObjectList(ObjectTypeHelper.DummyAlarmPropertyObject(accessor));
                    break;
                case ObjectTypeHelper.ObjectType.DataLogging:
                    targetObject = accessor.DataLoggingService?.GetLoggingGroups();
                    break;
                case ObjectTypeHelper.ObjectType.Recipe:
                    targetObject = accessor.RecipeService?.RecipeFamilies;
                    break;
                case ObjectTypeHelper.ObjectType.RecipeControl:
                    targetObject = ObjectTypeHelper.GetPropertyObjectList(accessor.RecipeService?.RecipeControl);
                    break;
                case ObjectTypeHelper.ObjectType.OperationLog:
                    targetObject = ObjectTypeHelper.GetPropertyObjectList(accessor.AlarmService?.OperationLogGroup);
                    break;
            }

            if (targetObject == null)
            {
                targetObject = new List<IPropertyObject>();
            }

            return targetObject;
        }

        private static IEnumerable<string> GetResourceBindTarget()
        {
            return new List<string> { "LanguageTable" };
        }

        /// <summary>
        /// Dispatches to the ObjectTypeHelper resolver for the kind; for any kind with no case here
        /// the result is null and targetName stays empty, which sends GetSourceCandidateSub to its
        /// top-level list.
        /// </summary>
        private static IPropertyObject GetTargetObjectAndName(
            ObjectTypeHelper.ObjectType objectType,
            string stringValue,
            ITargetService accessor,
            out string targetName)
        {
            IPropertyObject targetObject = null;
            targetName = string.Empty;

            switch (objectType)
            {
                case ObjectTypeHelper.ObjectType.TargetConfigurations:
                    targetObject = ObjectTypeHelper.GetTargetConfigurationsTargetObject(stringValue, accessor, out targetName);
                    break;
                case ObjectTypeHelper.ObjectType.AlarmGroup:
                    targetObject = ObjectTypeHelper.GetAlarmGroupTargetObject(stringValue, accessor, out targetName, false);
                    break;
                case ObjectTypeHelper.ObjectType.Alarm:
                    targetObject = ObjectTypeHelper.GetAlarmTargetObject(stringValue, accessor, out targetName);
                    break;
                case ObjectTypeHelper.ObjectType.DataLogging:
                    targetObject = ObjectTypeHelper.GetDataLoggingTargetObject(stringValue, accessor, out targetName);
                    break;
                case ObjectTypeHelper.ObjectType.Recipe:
                    targetObject = ObjectTypeHelper.GetRecipeTargetObject(stringValue, accessor, out targetName);
                    break;
                case ObjectTypeHelper.ObjectType.RecipeControl:
                    targetObject = ObjectTypeHelper.GetRecipeControlTargetObject(stringValue, accessor, out targetName);
                    break;
                case ObjectTypeHelper.ObjectType.OperationLog:
                    targetObject = ObjectTypeHelper.GetOperationLogTargetObject(stringValue, accessor, out targetName);
                    break;
            }

            return targetObject;
        }

        /// <summary>
        /// A UDT structure variable offers every valid variable name, an array variable offers
        /// none, and any other variable offers the names of its bindable properties; a null
        /// variable or a null property list gives an empty list.
        /// </summary>
        private static IEnumerable<string> GetVariableNamesOrProperties(IVariableService service, IVariable variable)
        {
            if (variable?.IsUdtStructure == true)
            {
                return VariableNames(service);
            }

            if (variable?.ArrayEnabled == true)
            {
                return new List<string>();
            }

            return variable?.Properties?.Where(p => CheckPropertyBindable(p))?.Select(p => p.Name) ?? new List<string>();
        }

        /// <summary>
        /// A null service, an unknown name or a missing flag all count as not a parent.
        /// </summary>
        private static bool IsParent(IVariableService service, string target)
        {
            var parent = service?.FindByName(target)?.IsParent;
            if (parent.HasValue == false)
            {
                return false;
            }

            return parent.GetValueOrDefault();
        }

        /// <summary>
        /// The LINQ sequence is lazy, so it reflects the service's variables at the time it is
        /// enumerated.
        /// </summary>
        private static IEnumerable<string> VariableNames(IVariableService service)
        {
            return service.Variables.Where(x => x.IsValidName).Select(v => v.FullName);
        }

        /// <summary>
        /// Filters by the text after the last dot, ignoring case. Empty search text returns the
        /// source unchanged. Otherwise items whose text starts with '[' are dropped, items must
        /// start with the search text, and an item equal to it is removed because it is already
        /// typed; e.g. 'Obj.Fi' keeps 'Fill' and 'FillColor' but not 'Fi'. A null source gives
        /// null.
        /// </summary>
        public static IEnumerable<object> FilterFunc(string text, IEnumerable<object> itemsSource)
        {
            var searchTxt = text.Split('.').Last();
            if (string.IsNullOrEmpty(searchTxt))
            {
                return itemsSource;
            }
            else
            {
                return itemsSource?
                    .Where(x1 => !x1.ToString().StartsWith("[", StringComparison.OrdinalIgnoreCase))
                    .Where(x2 => x2.ToString().StartsWith(searchTxt, StringComparison.OrdinalIgnoreCase))
                    .Where(x3 => x3.ToString().IndexOf(searchTxt, StringComparison.OrdinalIgnoreCase) != -1)
                    .Where(x4 => string.Compare(x4.ToString(), searchTxt, StringComparison.OrdinalIgnoreCase) != 0);
            }
        }

        /// <summary>
        /// Matching objects are tried first, and IProperty items are filtered only when no
        /// IPropertyObject matches, so object and property names never mix in one result.
        /// </summary>
        public static IEnumerable<object> FilteringGraphicObjectFunc(string stringValue, IEnumerable<object> itemsSource)
        {
            var filterdObjects = FilterFunc(stringValue, itemsSource.OfType<IPropertyObject>());
            if (filterdObjects.Count() > 0)
            {
                return filterdObjects;
            }

            return FilterFunc(stringValue, itemsSource.OfType<IProperty>());
        }

        /// <summary>
        /// For 'Left.Right' where Left is a valid, non-parent variable and no variable name
        /// contains 'Left.Right', items are treated as Left's member names and filtered by Right.
        /// Otherwise items are full names: those starting with 'Left.Right' go through
        /// CommonHelper.TrimFirstSpecificString with 'Left.' and are cut at the next dot, e.g. text
        /// 'Tank.Le' and 'Tank.Level.Max' give 'Level'. For an element access only last segments
        /// containing '[' are kept. Any other text keeps the first segment of each full name
        /// starting with it. Duplicates are removed except on the member path.
        /// </summary>
        public static IEnumerable<object> FilteringVariableFunc(string stringValue, IEnumerable<object> itemsSource, ITargetService service, IPropertyObject root)
        {
            // The raw text is parsed here, so unlike GetSearchText the node names keep the user's
            // casing.
            var node = expressionParser.Parse(service, root, stringValue);
            switch (node.Type)
            {
                case "SimpleMemberAccessExpression":
                    var left = node.Children.ElementAtOrDefault(0);
                    var right = node.Children.ElementAtOrDefault(1);
                    string leftName = GetVariableName(left.As<ScriptNode>());
                    string rightName = GetVariableName(right.As<ScriptNode>());
                    string nodeName = leftName + "." + rightName;
                    if (Any(service.VariableService, leftName) && !IsParent(service.VariableService, leftName) && !Contains(service.VariableService, nodeName))
                    {
                        return itemsSource.OfType<string>().Where(s => Compare(s, rightName));
                    }

                    // 左側のスコープで
                    return itemsSource.OfType<string>().Where(s => Compare(s, nodeName))
                        .Select(x => CommonHelper.TrimFirstSpecificString(x, leftName + ".").Split('.').FirstOrDefault()).Distinct();
                case "ElementAccessExpression":
                    return itemsSource.OfType<string>().Where(s => Compare(s, stringValue)).Select(x => x.Split('.').LastOrDefault())
                        .Where(x => x.Contains('[')).Distinct();
            }

            return itemsSource.OfType<string>().Where(s => Compare(s, stringValue)).Select(x => x.Split('.').FirstOrDefault()).Distinct();
        }

        /// <summary>
        /// Parses an upper-cased copy so identifier matching ignores case, takes the last
        /// identifier as the word being typed, then copies the same span from the original text to
        /// keep the user's casing; e.g. 'Tank.le' yields LE, found at index 5, and returns 'le'.
        /// Without an identifier the whole text is the search text.
        /// </summary>
        public static string GetSearchText(ITargetService accessor, IPropertyObject rootObject, string stringValue)
        {
            var node = expressionParser.Parse(accessor, rootObject, stringValue.ToUpperInvariant())
                .Flatten()
                .OfType<IdentifierNameNode>()
                .LastOrDefault();
            string searchText = node?.ToString() ?? stringValue;
            // IndexOf returns the first occurrence, and -1 leaves the upper-cased identifier text
            // as the result.
            var catchedText = stringValue.IndexOf(searchText, StringComparison.OrdinalIgnoreCase);
            if (catchedText != -1)
            {
                searchText = stringValue.Substring(catchedText, searchText.Length);
            }

            return searchText;
        }

        /// <summary>
        /// Replaces the partial word at the end of the typed text with the chosen candidate: the
        /// last identifier's length is cut from the end, so 'Tank.Le' with 'Level' gives
        /// 'Tank.Level'. When the parse ends in a bracketed argument list, or the search text is
        /// empty, the selection is appended instead. Only the identifier's length is used, so the
        /// identifier has to sit at the very end of basedText.
        /// </summary>
        public static string UpdateTextValue(ITargetService accessor, IPropertyObject rootObject, string basedText, string selectedText)
        {
            var nodes = expressionParser.Parse(accessor, rootObject, basedText.ToUpperInvariant()).Flatten();
            var last = nodes.LastOrDefault();
            var objectNode = nodes.OfType<IdentifierNameNode>().LastOrDefault();
            // With no identifier the whole text is taken as the word, so a non-empty basedText is
            // replaced outright by the selection.
            string searchText = objectNode?.ToString() ?? basedText;

            // 要素のアクセス[0]などは文字列に含まれない
            if (last is BracketedArgumentListNode)
            {
                return basedText + selectedText;
            }
            else if (string.IsNullOrEmpty(searchText))
            {
                return basedText + selectedText;
            }
            else
            {
                return basedText.Remove(basedText.Length - searchText.Length, searchText.Length) + selectedText;
            }
        }

        #region Auto Complete 実現用処理関数
        /// <summary>
        /// Null gives an empty string; an indirect variable reference is replaced by TOAHelper's
        /// default name so it can be looked up in the variable service.
        /// </summary>
        private static string GetVariableName(ScriptNode node)
        {
            string variableName = node?.ToString() ?? string.Empty;
            if (node != null && TOAHelper.IsIndirectVariable(node))
            {
                variableName = TOAHelper.GetDefaultNameIndirect(node);
            }

            return variableName;
        }

        /// <summary>
        /// Adapts any model to IPropertyObject for reading: Name, Properties, Parent, Type and
        /// similar members forward to the wrapped object when it is an IPropertyObject and give
        /// null or empty otherwise. Setters, Script, Theme and the mutating methods throw
        /// NotImplementedException, so the wrapper serves only candidate lookup.
        /// </summary>
        private class AutoCompletePropertyObjectWrapper : IPropertyObject
        {
            public string BaseType
            {
                get
                {
                    return (this.io as IPropertyObject)?.BaseType;
                }

                set
                {
                    throw new NotImplementedException();
                }
            }

            public string Identifier => (this.io as IPropertyObject)?.Identifier;

            public string Name
            {
                get
                {
                    // Alarms take their shown name from ObjectTypeHelper.GetAlarmName rather than
                    // from their own Name.
                    if (this.io is IAlarm alarm)
                    {
                        return ObjectTypeHelper.GetAlarmName(alarm);
                    }

                    return (this.io as IPropertyObject)?.Name ?? string.Empty;
                }

                set
                {
                    throw new NotImplementedException();
                }
            }

            public bool NameSupported { get; set; }

            public IPropertyObject Parent
            {
                get
                {
                    return (this.io as IPropertyObject)?.Parent;
                }

                set
                {
                    throw new NotImplementedException();
                }
            }

            public IPropertyCollection Properties => (this.io as IPropertyObject)?.Properties;

            /// <summary>
            /// Recipe families, groups and ingredients expose their nested parts as children, and
            /// alarm group alarms come back wrapped so their names use the alarm naming. These
            /// cases build a new collection on each read; only the fallback hands back the model's
            /// own collection.
            /// </summary>
            public ObservableCollection<IPropertyObject> PropertyObjects
            {
                get
                {
                    if (this.io is IRecipeFamily recipeFamily)
                    {
                        return this.CreateObservableCollection(recipeFamily.Groups);
                    }
                    else if (this.io is IRecipeGroup recipeGroup)
                    {
                        return this.CreateObservableCollection(recipeGroup.Ingredients);
                    }
                    else if (this.io is IIngredient ingredient)
                    {
                        return this.CreateObservableCollection(ingredient.PropertyObjects);
                    }
                    else if (this.io is IAlarmGroup alarmGroup)
                    {
                        if (alarmGroup.Alarms == null)
                        {
                            return new ObservableCollection<IPropertyObject>();
                        }

                        return new ObservableCollection<IPropertyObject>(alarmGroup.Alarms.Select(x =>
                            new AutoCompletePropertyObjectWrapper(x)));
                    }

                    // A model that is not an IPropertyObject, or one with a null collection,
                    // yields an empty collection, so callers can enumerate it without checks.
                    return (this.io as IPropertyObject)?.PropertyObjects ?? new ObservableCollection<IPropertyObject>();
                }

                set
                {
                    throw new NotImplementedException();
                }
            }

            public object Script => throw new NotImplementedException();

            /// <summary>
            /// Visible when any leaf property (one without children) is bindable or, failing that,
            /// when any child object is visible, checked recursively. Logging records are never
            /// visible through their own properties but still become visible through a visible
            /// child.
            /// </summary>
            public bool ShowObject
            {
                get
                {
                    var showObject = this.EnumerateProperties().Where(p =>
                        p.Children.Any() == false)
                        .Any(p => CheckPropertyBindable(p));
                    if (this.io is ILoggingRecord)
                    {
                        showObject = false;
                    }

                    if (showObject == false)
                    {
                        foreach (var item in this.PropertyObjects)
                        {
                            // Existing wrappers are reused so wrapped alarm children keep their
                            // alarm naming during the recursive check.
                            var wrapper = item as AutoCompletePropertyObjectWrapper ?? new AutoCompletePropertyObjectWrapper(item);
                            if (wrapper.ShowObject)
                            {
                                showObject = true;
                                break;
                            }
                        }
                    }

                    return showObject;
                }
            }

            public string Theme
            {
                get
                {
                    throw new NotImplementedException();
                }

                set
                {
                    throw new NotImplementedException();
                }
            }

            public string Type
            {
                get
                {
                    return (this.io as IPropertyObject)?.Type;
                }

                set
                {
                    throw new NotImplementedException();
                }
            }

            /// <summary>
            /// A null source gives an empty collection, so PropertyObjects never returns null for
            /// the recipe cases.
            /// </summary>
            private ObservableCollection<IPropertyObject> CreateObservableCollection(IEnumerable<IPropertyObject> source)
            {
                if (source != null)
                {
                    return new ObservableCollection<IPropertyObject>(source);
                }
                else
                {
                    return new ObservableCollection<IPropertyObject>();
                }
            }

            /// <summary>
            /// The wrapped model, which may be any object, not only an IPropertyObject. Dispose
            /// clears it, after which forwarded members give null or empty values.
            /// </summary>
            private object io;

            public AutoCompletePropertyObjectWrapper(object io)
            {
                this.io = io;
            }

            public void Add(IPropertyObject model)
            {
                throw new NotImplementedException();
            }

            public void Dispose()
            {
                this.io = null;
            }

            public IDictionary<string, object> GetSaveDictionary()
            {
                throw new NotImplementedException();
            }

            public void Insert(int index, IPropertyObject model)
            {
                throw new NotImplementedException();
            }

            public bool SetPropertyValue(IProperty property, IPropertyValue value)
            {
                throw new NotImplementedException();
            }
        }

        #endregion Auto Complete 実現用
    }
}
