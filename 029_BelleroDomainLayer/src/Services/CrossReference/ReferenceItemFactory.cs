/*
 * Turns model objects, bindable properties, script tokens and unloaded screen binding data into
 * cross-reference records. Each record pairs a feedback item that locates the referencing object
 * with a SourceItem that holds the referenced path. Three lookup tables, built in the constructor,
 * route each request by type to a private builder for that kind of object. Most builders return
 * null when the input has the wrong type, is missing, or carries an undefined path. Binding-based
 * builders read the path from the binding's element name, skip it when it contains "[undefined]",
 * and gather the variable names used as array indirections. The target service, resolved once at
 * construction, supplies language, recipe and screen names while records are built.
 */
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.Alarm;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Converter;
using Bellero.DomainLayer.Interface.Models.DataLogging;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Language;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.UserManagement;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Language;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding.Expression;
using Bellero.DomainLayer.Models.CrossReference;
using Bellero.DomainLayer.Models.CrossReference.BaseScreenContentSourceFinder;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign.GraphicObjects;
using Bellero.DomainLayer.Models.ScreenDesign.PropertyValues;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Bellero.DomainLayer.Services.CrossReference
{
    public class ReferenceItemFactory : IReferenceItemFactory
    {
        /// <summary>
        /// Builders for plain (non-binding) references, keyed by the static type argument that the
        /// generic GetReferenceItem overload is called with; each takes the object, the property
        /// name and the source path.
        /// </summary>
        private readonly IReadOnlyDictionary<Type, Func<IPropertyObject, string, string, IReferenceItem>> _nonBindingReferenceDictionary;
        /// <summary>
        /// Builders for binding references, keyed the same way; each reads the source path from the
        /// bindable property's binding instead of taking it as an argument.
        /// </summary>
        private readonly IReadOnlyDictionary<Type, Func<IPropertyObject, IBindableProperty,IReferenceItem>> _referenceDictionary;
        /// <summary>
        /// Builders for script tokens, keyed by the token's exact runtime type.
        /// </summary>
        private readonly IReadOnlyDictionary<Type, Func<AbstractToken, IScreen, IReferenceItem>> _referenceTokenDictionary;

        /// <summary>
        /// Supplies language regions, recipe families and groups, and screen element names while
        /// records are created.
        /// </summary>
        private readonly ITargetService _targetService;

        /// <summary>
        /// Internal, so instances come from within this assembly; each instance builds its own
        /// tables, whose lambdas call back into that instance's builders.
        /// </summary>
        internal ReferenceItemFactory()
        {
            // Resolved once from the service locator and kept for the life of the factory.
            _targetService = DomainServiceLocator.Default.Resolve<ITargetService>();
            _referenceDictionary = CreateReferenceDictionary();
            _referenceTokenDictionary = CreateReferenceTokenDictionary();
            _nonBindingReferenceDictionary = CreateNonBindingReferenceDictionary();
        }

        /// <summary>
        /// Records a script constant token. It always produces a record, because no undefined check
        /// applies. The source path is the string constant, or null when the constant is not of
        /// the String type.
        /// </summary>
        public IReferenceItem CreateConstantTokenReferenceItem(AbstractToken token, IScreen screenInfo)
        {
            // Any token other than a ConstantToken gives null, so a token routed here by mistake
            // yields no record rather than an exception.
            if (!(token is ConstantToken constantToken))
            {
                return null;
            }

            int id = screenInfo.Id;
            string screenType = screenInfo.Type;
            string sourceFullPath = constantToken.SelectedConstantType.Equals("String") ? constantToken.Value : null;

            // The block feedback item locates the token by its validation ID and token ID within
            // the screen given by Id and Type; the screen name serves as both Source and
            // TargetName.
            return new ReferenceItem
            {
                TargetItem = new BlockFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), constantToken.ValidationID, id, screenType, constantToken.TokenId),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = screenInfo.Name,
                },
                TargetName = screenInfo.Name,
            };
        }

        /// <summary>
        /// Builds the record for a variable-style script token. T1 and T2 must be exactly the
        /// generic arguments of the token's VariableToken base, because the type test below fails
        /// for any other pair and the method then returns null; the token table fixes the pair for
        /// each token class.
        /// </summary>
        public IReferenceItem CreateTokenReferenceItem<T1,T2>(AbstractToken token, IScreen screenInfo) where T1:IEventSubscribeBase where T2 : IEventSubscribeBase
        {
            if (!(token is VariableToken<T1, T2> variableToken))
            {
                return null;
            }

            int id = screenInfo.Id;

            string screenType = screenInfo.Type;

            // Joins the selected object and the property; for example, SelectedObjectName "Motor1"
            // with Property "Speed" gives "Motor1.Speed". The property alone comes back through
            // the out parameter and becomes the record's Source.
            var sourceFullPath = GetSourceFullPath(variableToken, out string property);

            // Only a path that contains "[undefined]" is rejected here. An empty selected object
            // name yields string.Empty, which passes this check and produces a record with an
            // empty path.
            if (HasUndefinedValue(sourceFullPath))
            {
                return null;
            }

            // Only VariableVariableToken supplies per-element indirect variables; for every other
            // token type the cast gives null and ArrayIndirectList stays null.
            var variableVariableToken = token as VariableVariableToken;
            var indirects = variableVariableToken?.GetIndividualVariables(variableVariableToken.SelectedObjectName);

            
            return new ReferenceItem
            {
                TargetItem = new BlockFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), token.ValidationID, id, screenType, token.TokenId),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = property,
                    ArrayIndirectList = indirects
                },
                TargetName = screenInfo.Name,
            };
        }

        /// <summary>
        /// The table key is typeof(T), the compile-time type argument, not the runtime type of the
        /// object. A variable passed as IVariable finds its builder, while the same object passed
        /// through its concrete class type finds none and gives null.
        /// </summary>
        public IReferenceItem GetReferenceItem<T>(T propertyObject, string propertyName, string sourceFullPath)
            where T : IPropertyObject
        {
            if (_nonBindingReferenceDictionary.TryGetValue(typeof(T), out Func<IPropertyObject, string, string, IReferenceItem> func))
            {
                return func(propertyObject, propertyName, sourceFullPath);
            }

            return null;
        }

        /// <summary>
        /// Rejects a null text define and an empty property name or path. The record locates the
        /// text by region ID and text ID, uses the text itself as Source, and takes TargetName from
        /// the language region found through the target service, or an empty string when no region
        /// matches.
        /// </summary>
        public IReferenceItem GetReferenceItem(ITextDefine textDefine, string propertyName, string sourceFullPath)
        {
            if (textDefine == null || string.IsNullOrEmpty(propertyName) || string.IsNullOrEmpty(sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new LanguageTextFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), textDefine.RegionId,
                    textDefine.TextId, propertyName),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = textDefine.Text
                },
                TargetName = GetLanguageTableName(textDefine.RegionId),
            };
        }

        /// <summary>
        /// Screen folders have no table entry, so they get dedicated overloads. This one rejects a
        /// null folder and an empty name or path, and uses the folder name for Source, TargetName
        /// and the feedback location.
        /// </summary>
        public IReferenceItem GetReferenceItem(IScreenFolderModel screenFolderModel, string propertyName, string sourceFullPath)
        {
            if (screenFolderModel == null || string.IsNullOrEmpty(propertyName) || string.IsNullOrEmpty(sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new ScreenFolderFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), screenFolderModel.Name,
                    propertyName),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = screenFolderModel.Name
                },
                TargetName = screenFolderModel.Name
            };
        }

        /// <summary>
        /// Unlike the table-driven binding builders, this overload runs no undefined check and sets
        /// no ArrayIndirectList. The binding's element name is copied as it is, and the property's
        /// full name identifies the bound property.
        /// </summary>
        public IReferenceItem GetReferenceItem(IScreenFolderModel screenFolderModel, IBindableProperty bindProperty)
        {
            if (screenFolderModel == null || bindProperty == null)
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new ScreenFolderFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), screenFolderModel.Name,
                    bindProperty.GetFullName()),
                SourceItem = new SourceItem
                {
                    SourceFullPath = bindProperty.Binding.ElementName,
                    Source = screenFolderModel.Name
                },
                TargetName = screenFolderModel.Name
            };
        }

        /// <summary>
        /// Uses the same static-type keying as the non-binding overload. This table has 13 entries:
        /// it lacks the graphic object, recipe family, recipe group, recipe and user group keys of
        /// the non-binding table and adds ILoggingRecord, so those missing kinds give null here.
        /// </summary>
        public IReferenceItem GetReferenceItem<T>(T propertyObject, IBindableProperty bindProperty)
            where T : IPropertyObject
        {
            if (_referenceDictionary.TryGetValue(typeof(T), out Func<IPropertyObject, IBindableProperty, IReferenceItem> func))
            {
                return func(propertyObject, bindProperty);
            }

            return null;
        }

        /// <summary>
        /// Dispatches on token.GetType(), so only the exact token classes listed in the table
        /// match; a subclass of a listed token, or any unlisted token, gives null. The screen
        /// supplies the ID, type and name used to locate the token.
        /// </summary>
        public IReferenceItem GetScriptReferenceItem<T>(IScreen screenInfo,T token) where T:AbstractToken
        {
            if (_referenceTokenDictionary.TryGetValue(token.GetType(), out Func<AbstractToken, IScreen, IReferenceItem> func))
            {
                return func(token, screenInfo);
            }

            return null;
        }

        /// <summary>
        /// Handles screen binding data that exists without a loaded model object; only
        /// ScreenBindingData instances are processed, and anything else gives null.
        /// </summary>
        public IReferenceItem GetUnloadedScreenReferenceItem(IUnloadedBindingData screenBindingData)
        {
            if (!(screenBindingData is ScreenBindingData data))
            {
                return null;
            }

            // Indirect variables are gathered from the binding source before the undefined check
            // that each of the two builders runs, and "[undefined]" markers are removed from those
            // inner paths first.
            IList<string> indirects = UpdateArrayIndirectVariables(data.BindingSource);

            // Script data becomes a block feedback record keyed by token ID. All other data
            // becomes a screen feedback record keyed by graphical object and target property.
            return data.IsScript ? ScriptReferenceItem(data, indirects) : ScreenReferenceItem(data, indirects);
        }

        /// <summary>
        /// Alarm group records pass 0 as the alarm ID and the fixed type text "AlarmGroup", so the
        /// feedback item is identified by the group's GroupId alone.
        /// </summary>
        private IReferenceItem CreateAlarmGroupReferenceItem(IPropertyObject propertyObject, string propertyName, string sourceFullPath)
        {
            if (!(propertyObject is IAlarmGroup alarmGroup) || string.IsNullOrEmpty(propertyName) ||
                string.IsNullOrEmpty(sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new AlarmFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), 0, alarmGroup.GroupId,
                    "AlarmGroup", propertyName),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = alarmGroup.Name
                },
                TargetName = alarmGroup.Name
            };
        }

        /// <summary>
        /// This is the binding variant. The path comes from the binding's element name and must
        /// pass the undefined check, the target property is named by its full name, and the array
        /// indirections used in the binding are attached to the source item.
        /// </summary>
        private IReferenceItem CreateAlarmGroupReferenceItem(IPropertyObject propertyObject, IBindableProperty bindProperty)
        {
            if (!(propertyObject is IAlarmGroup alarmGroup) || bindProperty == null)
            {
                return null;
            }

            // A null element name also counts as undefined, so a bindable property without a
            // binding produces no record.
            if (HasUndefinedValue(bindProperty, out string sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new AlarmFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), 0, alarmGroup.GroupId,
                    "AlarmGroup", bindProperty.GetFullName()),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = alarmGroup.Name,
                    ArrayIndirectList = UpdateArrayIndirectVariables(bindProperty)
                },
                TargetName = alarmGroup.Name
            };
        }


        /// <summary>
        /// A single alarm is located by its own ID, its group ID and its alarm type text.
        /// </summary>
        private IReferenceItem CreateAlarmReferenceItem(IPropertyObject propertyObject, string propertyName, string sourceFullPath)
        {
            if (!(propertyObject is IAlarm alarm) || string.IsNullOrEmpty(propertyName) || string.IsNullOrEmpty(sourceFullPath))
            {
                return null;
            }
            
            return new ReferenceItem
            {
                TargetItem = new AlarmFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), alarm.Id, alarm.AlarmGroupId,
                    alarm.AlarmTypeString, propertyName),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = alarm.Name
                },
                TargetName= alarm.Name
            };
        }

        /// <summary>
        /// Locates the alarm the same way as the plain variant, with the property's full name in
        /// place of a passed property name.
        /// </summary>
        private IReferenceItem CreateAlarmReferenceItem(IPropertyObject propertyObject, IBindableProperty bindProperty)
        {
            if (!(propertyObject is IAlarm alarm) || bindProperty == null)
            {
                return null;
            }

            if (HasUndefinedValue(bindProperty, out string sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new AlarmFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), alarm.Id, alarm.AlarmGroupId,
                    alarm.AlarmTypeString, bindProperty.GetFullName()),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = alarm.Name,
                    ArrayIndirectList = UpdateArrayIndirectVariables(bindProperty)
                },
                TargetName = alarm.Name
            };
        }

        /// <summary>
        /// The all-alarm object carries no ID or group, so both are passed as 0 and its Type text
        /// identifies it.
        /// </summary>
        private IReferenceItem CreateAllAlarmReferenceItem(IPropertyObject propertyObject, string propertyName, string sourceFullPath)
        {
            if (!(propertyObject is IAllAlarm allAlarm) || string.IsNullOrEmpty(propertyName) ||
                string.IsNullOrEmpty(sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new AlarmFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), 0, 0, allAlarm.Type, propertyName),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = allAlarm.Name
                },
                TargetName = allAlarm.Name
            };
        }

        /// <summary>
        /// Follows the same binding pattern as the alarm group variant, again with 0 for both IDs.
        /// </summary>
        private IReferenceItem CreateAllAlarmReferenceItem(IPropertyObject propertyObject, IBindableProperty bindProperty)
        {
            if (!(propertyObject is IAllAlarm allAlarm) || bindProperty == null)
            {
                return null;
            }

            if (HasUndefinedValue(bindProperty, out string sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new AlarmFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), 0, 0, allAlarm.Type,
                    bindProperty.GetFullName()),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = allAlarm.Name,
                    ArrayIndirectList = UpdateArrayIndirectVariables(bindProperty)
                },
                TargetName = allAlarm.Name
            };
        }

        /// <summary>
        /// A converter is located by its ID alone.
        /// </summary>
        private IReferenceItem CreateConverterDataReferenceItem(IPropertyObject propertyObject, string propertyName, string sourceFullPath)
        {
            if (!(propertyObject is IConverterData converterData) || string.IsNullOrEmpty(propertyName) ||
                string.IsNullOrEmpty(sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new ConverterFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), converterData.Id, propertyName),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = converterData.Name
                },
                TargetName = converterData.Name
            };
        }


        /// <summary>
        /// Besides the usual source item, converter binding records carry an ExpressionSourceItem
        /// that holds the expression text.
        /// </summary>
        private IReferenceItem CreateConverterDataReferenceItem(IPropertyObject propertyObject, IBindableProperty bindProperty)
        {
            if (!(propertyObject is IConverterData converterData) || bindProperty == null)
            {
                return null;
            }

            if (HasUndefinedValue(bindProperty, out string sourceFullPath))
            {
                return null;
            }

            // Starts empty, so every property other than the expression records an empty
            // expression.
            string expressionSource = string.Empty;
            // The text is taken only for the property named exactly "Expression" whose value is an
            // ExpressionBinding. A source of another type leaves the expression null through the
            // conditional access.
            if (bindProperty.Name.Equals("Expression"))
            {
                if (bindProperty.Value is ExpressionBinding expressionBinding)
                {
                    expressionSource = (expressionBinding.Source as ExpressionBindingSource)?.ExpressionNode.ToString();
                }
            }

            return new ReferenceItem
            {
                TargetItem = new ConverterFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), converterData.Id,
                    bindProperty.GetFullName()),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = converterData.Name,
                    ArrayIndirectList = UpdateArrayIndirectVariables(bindProperty)
                },
                ExpressionSourceItem = new ExpressionSourceItem
                {
                    Expression = expressionSource
                },
                TargetName = converterData.Name
            };
        }

        /// <summary>
        /// A graphic object is located inside its screen: the record uses the screen's ID and type
        /// together with the object's own name and the property name.
        /// </summary>
        private IReferenceItem CreateGraphicObjectReferenceItem(IPropertyObject propertyObject, string propertyName, string sourceFullPath)
        {
            if (propertyObject == null || string.IsNullOrEmpty(propertyName) || string.IsNullOrEmpty(sourceFullPath))
            {
                return null;
            }

            // The last element of AncestorsAndSelf must be an IScreen. When it is not, or the
            // sequence is null or empty, no record is made.
            IScreen screen = propertyObject.AncestorsAndSelf()?.LastOrDefault() as IScreen;
            if (!(screen is { } screenStatus))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new ScreenFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), screenStatus.Id, 0, propertyObject.Name,
                    propertyName, screenStatus.Type),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = (screen).Name
                },
                TargetName = (screen).Name
            };

        }

        /// <summary>
        /// An ingredient is located by family ID, group ID and name, with 0 for the recipe. The
        /// Source names the family and group; for example, family "Bake" and group "Bread" give
        /// "Bake.Bread".
        /// </summary>
        private IReferenceItem CreateIngredientReferenceItem(IPropertyObject propertyObject, string propertyName, string sourceFullPath)
        {
            if (!(propertyObject is IIngredient ingredient) || string.IsNullOrEmpty(propertyName) ||
                string.IsNullOrEmpty(sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new RecipeFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), ingredient.FamilyID, ingredient.GroupID,
                    ingredient.Name, 0, propertyName),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = GetRecipeIngredientSource(ingredient)
                },
                TargetName = ingredient.Name
            };
        }

        /// <summary>
        /// Locates the ingredient the same way as the plain variant and adds the binding's array
        /// indirections.
        /// </summary>
        private IReferenceItem CreateIngredientReferenceItem(IPropertyObject propertyObject, IBindableProperty bindProperty)
        {
            if (!(propertyObject is IIngredient ingredient) || bindProperty == null)
            {
                return null;
            }

            if (HasUndefinedValue(bindProperty, out string sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new RecipeFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), ingredient.FamilyID, ingredient.GroupID,
                    ingredient.Name, 0, bindProperty.GetFullName()),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = GetRecipeIngredientSource(ingredient),
                    ArrayIndirectList = UpdateArrayIndirectVariables(bindProperty)
                },
                TargetName = ingredient.Name
            };
        }

        /// <summary>
        /// A logging group is located by its ID.
        /// </summary>
        private IReferenceItem CreateLoggingGroupReferenceItem(IPropertyObject propertyObject, string propertyName, string sourceFullPath)
        {
            if (!(propertyObject is ILoggingGroup loggingGroup) || string.IsNullOrEmpty(propertyName) ||
                string.IsNullOrEmpty(sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new LoggingGroupFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), loggingGroup.Id, propertyName),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = loggingGroup.Name
                },
                TargetName = loggingGroup.Name
            };
        }

        private IReferenceItem CreateLoggingGroupReferenceItem(IPropertyObject propertyObject, IBindableProperty bindProperty)
        {
            if (!(propertyObject is ILoggingGroup loggingGroup) || bindProperty == null)
            {
                return null;
            }

            if (HasUndefinedValue(bindProperty, out string sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new LoggingGroupFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), loggingGroup.Id,
                    bindProperty.GetFullName()),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = loggingGroup.Name,
                    ArrayIndirectList = UpdateArrayIndirectVariables(bindProperty)
                },
                TargetName = loggingGroup.Name
            };
        }

        /// <summary>
        /// Only a binding variant exists for logging records. It names the property by
        /// bindProperty.Name rather than its full name, and passes the owning LoggingGroupId
        /// alongside the record ID.
        /// </summary>
        private IReferenceItem CreateLoggingRecordReferenceItem(IPropertyObject propertyObject, IBindableProperty bindProperty)
        {
            if (!(propertyObject is ILoggingRecord loggingRecord) || bindProperty == null)
            {
                return null;
            }

            if (HasUndefinedValue(bindProperty, out string sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new LoggingRecordFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), loggingRecord.Id,
                    bindProperty.Name, loggingRecord.LoggingGroupId),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = loggingRecord.Name,
                    ArrayIndirectList = UpdateArrayIndirectVariables(bindProperty)
                },
                TargetName = loggingRecord.Name
            };
        }

        /// <summary>
        /// The table has 17 entries, and each lambda forwards to the three-argument builder for its
        /// kind. Two keys, AbstractGraphicObjectModel and KeypadModel, are classes, so calls for
        /// those kinds must use exactly those class types as T.
        /// </summary>
        private Dictionary<Type, Func<IPropertyObject,string, string,IReferenceItem>> CreateNonBindingReferenceDictionary()
        {
            return new Dictionary<Type, Func<IPropertyObject,string, string,IReferenceItem>>
            {
                [typeof(IVariable)] =
                    (propertyObject, propertyName, sourceFullPath) => CreateVariableReferenceItem(propertyObject,
                        propertyName,
                        sourceFullPath),
                [typeof(ITarget)] = (propertyObject, propertyName, sourceFullPath) =>
                    CreateTargetReferenceItem(propertyObject, propertyName,
                        sourceFullPath),
                [typeof(AbstractGraphicObjectModel)] = (propertyObject, propertyName, sourceFullPath) =>
                    CreateGraphicObjectReferenceItem(propertyObject, propertyName, sourceFullPath),
                [typeof(IScreen)] = (propertyObject, propertyName, sourceFullPath) =>
                    CreateScreenReferenceItem(propertyObject, propertyName,
                        sourceFullPath),
                [typeof(IRecipeControl)] = (propertyObject, propertyName, sourceFullPath) =>
                    CreateRecipeControlReferenceItem(propertyObject, propertyName, sourceFullPath),
                [typeof(ILoggingGroup)] = (propertyObject, propertyName, sourceFullPath) =>
                    CreateLoggingGroupReferenceItem(propertyObject, propertyName, sourceFullPath),
                [typeof(IIngredient)] = (propertyObject, propertyName, sourceFullPath) =>
                    CreateIngredientReferenceItem(propertyObject, propertyName, sourceFullPath),
                [typeof(IConverterData)] = (propertyObject, propertyName, sourceFullPath) =>
                    CreateConverterDataReferenceItem(propertyObject, propertyName, sourceFullPath),
                [typeof(IAllAlarm)] = (propertyObject, propertyName, sourceFullPath) =>
                    CreateAllAlarmReferenceItem(propertyObject, propertyName, sourceFullPath),
                [typeof(IAlarmGroup)] = (propertyObject, propertyName, sourceFullPath) =>
                    CreateAlarmGroupReferenceItem(propertyObject, propertyName, sourceFullPath),
                [typeof(IAlarm)] = (propertyObject, propertyName, sourceFullPath) =>
                    CreateAlarmReferenceItem(propertyObject, propertyName, sourceFullPath),
                [typeof(IOperationLog)] = (propertyObject, propertyName, sourceFullPath) =>
                    CreateOperationLogReferenceItem(propertyObject, propertyName, sourceFullPath),
                [typeof(IRecipeFamily)] = (propertyObject, propertyName, sourceFullPath) =>
                    CreateRecipeFamilyReferenceItem(propertyObject, propertyName, sourceFullPath),
                [typeof(IRecipeGroup)] = (propertyObject, propertyName, sourceFullPath) =>
                    CreateRecipeGroupReferenceItem(propertyObject, propertyName, sourceFullPath),
                [typeof(KeypadModel)] = (propertyObject, propertyName, sourceFullPath) =>
                    CreateSystemKeypadReferenceItem(propertyObject, propertyName, sourceFullPath),
                [typeof(IUserGroup)] = (propertyObject, propertyName, sourceFullPath) =>
                    CreateUserGroupReferenceItem(propertyObject, propertyName, sourceFullPath),
                [typeof(IRecipe)] = (propertyObject, propertyName, sourceFullPath) =>
                    CreateRecipeReferenceItem(propertyObject, propertyName, sourceFullPath)
            };
        }

        /// <summary>
        /// An operation log is not identified by any ID; only the property name is passed to its
        /// feedback item.
        /// </summary>
        private IReferenceItem CreateOperationLogReferenceItem(IPropertyObject propertyObject, string propertyName, string sourceFullPath)
        {
            if (!(propertyObject is IOperationLog operationLog) || string.IsNullOrEmpty(propertyName) ||
                string.IsNullOrEmpty(sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new OperationLogFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), propertyName),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = operationLog.Name
                },
                TargetName = operationLog.Name
            };
        }

        /// <summary>
        /// Follows the binding pattern, with the property's full name as the only location data.
        /// </summary>
        private IReferenceItem CreateOperationLogReferenceItem(IPropertyObject propertyObject, IBindableProperty bindProperty)
        {
            if (!(propertyObject is IOperationLog operationLog) || bindProperty == null)
            {
                return null;
            }

            if (HasUndefinedValue(bindProperty, out string sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new OperationLogFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), bindProperty.GetFullName()),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = operationLog.Name,
                    ArrayIndirectList = UpdateArrayIndirectVariables(bindProperty)
                },
                TargetName = operationLog.Name
            };
        }

        /// <summary>
        /// A recipe control is located by its ID.
        /// </summary>
        private IReferenceItem CreateRecipeControlReferenceItem(IPropertyObject propertyObject, string propertyName, string sourceFullPath)
        {
            if (!(propertyObject is IRecipeControl recipeControl) || string.IsNullOrEmpty(propertyName) ||
                string.IsNullOrEmpty(sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new RecipeControlFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), recipeControl.ID, propertyName),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = recipeControl.Name
                },
                TargetName = recipeControl.Name
            };
        }

        private IReferenceItem CreateRecipeControlReferenceItem(IPropertyObject propertyObject, IBindableProperty bindProperty)
        {
            if (!(propertyObject is IRecipeControl recipeControl) || bindProperty == null)
            {
                return null;
            }

            if (HasUndefinedValue(bindProperty, out string sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new RecipeControlFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), recipeControl.ID,
                    bindProperty.GetFullName()),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = recipeControl.Name,
                    ArrayIndirectList = UpdateArrayIndirectVariables(bindProperty)
                },
                TargetName = recipeControl.Name
            };
        }

        /// <summary>
        /// A family record fills only the family ID: group and recipe are 0, and the ingredient
        /// name is empty.
        /// </summary>
        private IReferenceItem CreateRecipeFamilyReferenceItem(IPropertyObject propertyObject, string propertyName, string sourceFullPath)
        {
            if (!(propertyObject is IRecipeFamily recipeFamily) || string.IsNullOrEmpty(propertyName) ||
                string.IsNullOrEmpty(sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new RecipeFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), recipeFamily.ID, 0, string.Empty, 0,
                    propertyName),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = recipeFamily.Name
                },
                TargetName = recipeFamily.Name
            };
        }

        /// <summary>
        /// A group record passes its family and group IDs. Its Source is the family name alone,
        /// which is null when the family is not found.
        /// </summary>
        private IReferenceItem CreateRecipeGroupReferenceItem(IPropertyObject propertyObject, string propertyName, string sourceFullPath)
        {
            if (!(propertyObject is IRecipeGroup recipeGroup) || string.IsNullOrEmpty(propertyName) ||
                string.IsNullOrEmpty(sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new RecipeFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), recipeGroup.FamilyID, recipeGroup.ID,
                    string.Empty, 0, propertyName),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = GetRecipeGroupSource(recipeGroup)
                },
                TargetName = recipeGroup.Name
            };
        }

        /// <summary>
        /// A recipe record fills the family, group and recipe IDs with an empty ingredient name,
        /// and its Source is "Family.Group", as for ingredients.
        /// </summary>
        private IReferenceItem CreateRecipeReferenceItem(IPropertyObject propertyObject, string propertyName, string sourceFullPath)
        {
            if (!(propertyObject is IRecipe recipe) || string.IsNullOrEmpty(propertyName) ||
                string.IsNullOrEmpty(sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new RecipeFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), recipe.FamilyID, recipe.GroupID,
                    string.Empty, recipe.ID, propertyName),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = GetRecipeSource(recipe)
                },
                TargetName = recipe.Name
            };
        }

        /// <summary>
        /// The table has 13 binding-based entries; see GetReferenceItem for how T selects an entry.
        /// </summary>
        private Dictionary<Type, Func<IPropertyObject, IBindableProperty, IReferenceItem>> CreateReferenceDictionary()
        {
            return new Dictionary<Type, Func<IPropertyObject, IBindableProperty, IReferenceItem>>
            {
                [typeof(IVariable)] =
                    (propertyObject, bindingInfo) => CreateVariableReferenceItem(propertyObject,
                        bindingInfo),
                [typeof(ITarget)] = (propertyObject, bindingInfo) => CreateTargetReferenceItem(propertyObject,
                    bindingInfo),
                [typeof(IScreen)] = (propertyObject, bindingInfo) => CreateScreenReferenceItem(propertyObject,
                        bindingInfo),
                [typeof(IRecipeControl)] = (propertyObject, bindingInfo) =>
                    CreateRecipeControlReferenceItem(propertyObject, bindingInfo),
                [typeof(ILoggingGroup)] = (propertyObject, bindingInfo) =>
                    CreateLoggingGroupReferenceItem(propertyObject, bindingInfo),
                [typeof(IIngredient)] = (propertyObject, bindingInfo) =>
                    CreateIngredientReferenceItem(propertyObject, bindingInfo),
                [typeof(IConverterData)] = (propertyObject, bindingInfo) =>
                    CreateConverterDataReferenceItem(propertyObject, bindingInfo),
                [typeof(IAllAlarm)] = (propertyObject, bindingInfo) =>
                    CreateAllAlarmReferenceItem(propertyObject, bindingInfo),
                [typeof(IAlarmGroup)] = (propertyObject, bindingInfo) =>
                    CreateAlarmGroupReferenceItem(propertyObject, bindingInfo),
                [typeof(IAlarm)] = (propertyObject, bindingInfo) =>
                    CreateAlarmReferenceItem(propertyObject, bindingInfo),
                [typeof(IOperationLog)] = (propertyObject, bindingInfo) =>
                    CreateOperationLogReferenceItem(propertyObject, bindingInfo),
                [typeof(ILoggingRecord)] = (propertyObject, bindingInfo) =>
                    CreateLoggingRecordReferenceItem(propertyObject, bindingInfo),
                [typeof(KeypadModel)] = (propertyObject, bindingInfo) =>
                    CreateSystemKeypadReferenceItem(propertyObject, bindingInfo)

            };
        }

        /// <summary>
        /// Each variable-token entry closes CreateTokenReferenceItem over an event pair. That pair
        /// must equal the generic arguments of the token class's VariableToken base, or the pattern
        /// match inside the builder fails and the token yields null. ConstantToken goes to its own
        /// builder.
        /// </summary>
        private Dictionary<Type, Func<AbstractToken, IScreen, IReferenceItem>> CreateReferenceTokenDictionary()
        {
            return new Dictionary<Type, Func<AbstractToken, IScreen, IReferenceItem>>
            {
                [typeof(VariableVariableToken)] =
                    (abstractToken, screenStatus) => CreateTokenReferenceItem<VariableModifiedBindingEvent,VariableRemoveBindingEvent>(abstractToken,
                        screenStatus),
                [typeof(AlarmVariableToken)] = (abstractToken, screenStatus) =>
                    CreateTokenReferenceItem<AlarmGroupChangedArgs, AlarmRemoveBindingEvent>(abstractToken, screenStatus),
                [typeof(AlarmGroupVariableToken)] = (abstractToken, screenStatus) =>
                    CreateTokenReferenceItem<AlarmGroupChangedArgs,AlarmRemoveBindingEvent>(abstractToken, screenStatus),
                [typeof(OperationLogVariableToken)] = (abstractToken, screenStatus) =>
                    CreateTokenReferenceItem<PropertyObjectNameChanged,ScreenServiceObjectDeletedArgs>(abstractToken, screenStatus),
                [typeof(RecipeVariableToken)] = (abstractToken, screenStatus) =>
                    CreateTokenReferenceItem<PropertyObjectNameChanged,IngredientRemovedBindingEvent>(abstractToken, screenStatus),
                [typeof(RecipeControlVariableToken)] = (abstractToken, screenStatus) =>
                    CreateTokenReferenceItem<PropertyObjectNameChanged,ScreenServiceObjectDeletedArgs>(abstractToken, screenStatus),
                [typeof(TargetConfigurationsVariableToken)] = (abstractToken, screenStatus) =>
                    CreateTokenReferenceItem<TargetRenamedEvent, TargetRemoveBindingEvent>(abstractToken,
                        screenStatus),
                [typeof(ScreenObjectVariableToken)] = (abstractToken, screenStatus) =>
                    CreateTokenReferenceItem<PropertyObjectNameChanged, ScreenServiceObjectDeletedArgs>(abstractToken,
                        screenStatus),
                [typeof(ConstantToken)] = (abstractToken, screenStatus) =>
                    CreateConstantTokenReferenceItem(abstractToken,
                        screenStatus)

            };
        }
        /// <summary>
        /// Screen-level records pass an empty custom text, as the binding variant does when the
        /// property's owner is the screen itself.
        /// </summary>
        private IReferenceItem CreateScreenReferenceItem(IPropertyObject propertyObject, string propertyName, string sourceFullPath)
        {
            if (!(propertyObject is IScreen screenStatus) || string.IsNullOrEmpty(propertyName) ||
                string.IsNullOrEmpty(sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new ScreenFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), screenStatus.Id, 0, string.Empty,
                    propertyName, screenStatus.Type),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = screenStatus.Name
                },
                TargetName = screenStatus.Name
            };
        }

        private IReferenceItem CreateScreenReferenceItem(IPropertyObject propertyObject, IBindableProperty bindProperty)
        {
            if (!(propertyObject is IScreen screenStatus) || bindProperty == null)
            {
                return null;
            }

            if (HasUndefinedValue(bindProperty, out string sourceFullPath))
            {
                return null;
            }

            // A null full name becomes an empty string, so the feedback item always receives text.
            string propertyName = bindProperty.GetFullName() ?? string.Empty;

            // customText names the object that owns the property; for example, a button "Start" on
            // screen "Main" gives "Start". When the owner's name equals the screen name, it is
            // cleared to empty, and any owner whose name matches the screen's is treated the same
            // way.
            string customText = bindProperty.GetPropertyObject.Invoke()?.Name ?? string.Empty;
            customText = customText.Equals(screenStatus.Name) ? string.Empty : customText;

            return new ReferenceItem
            {
                TargetItem = new ScreenFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), screenStatus.Id, 0,
                    customText, propertyName, screenStatus.Type),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = screenStatus.Name,
                    ArrayIndirectList = UpdateArrayIndirectVariables(bindProperty)
                },
                TargetName = screenStatus.Name
            };
        }

        /// <summary>
        /// A keypad is located by its keypad Type together with the property name.
        /// </summary>
        private IReferenceItem CreateSystemKeypadReferenceItem(IPropertyObject propertyObject, string propertyName, string sourceFullPath)
        {
            if (!(propertyObject is KeypadModel keypadModel) || string.IsNullOrEmpty(propertyName) ||
                string.IsNullOrEmpty(sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new KeypadModelFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), propertyName, keypadModel.Type),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = keypadModel.Name
                },
                TargetName = keypadModel.Name
            };
        }

        private IReferenceItem CreateSystemKeypadReferenceItem(IPropertyObject propertyObject, IBindableProperty bindProperty)
        {
            if (!(propertyObject is KeypadModel keypadModel) || bindProperty == null)
            {
                return null;
            }

            if (HasUndefinedValue(bindProperty, out string sourceFullPath))
            {
                return null;
            }

            // Unlike the other table-driven binding builders, this one sets no ArrayIndirectList,
            // so the SourceItem keeps its default for that property.
            return new ReferenceItem
            {
                TargetItem = new KeypadModelFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), bindProperty.GetFullName(),
                    keypadModel.Type),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = keypadModel.Name
                },
                TargetName = keypadModel.Name
            };
        }

        /// <summary>
        /// A target is reported through a system-architecture feedback item for the target service,
        /// with the fixed text "Target" and 0 for both numeric arguments. The target's own name
        /// appears only as Source and TargetName.
        /// </summary>
        private IReferenceItem CreateTargetReferenceItem(IPropertyObject propertyObject, string propertyName, string sourceFullPath)
        {
            if (!(propertyObject is ITarget target) || string.IsNullOrEmpty(propertyName) ||
                string.IsNullOrEmpty(sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new SystemArchitectureFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), ServiceType.TargetService, "Target",
                    0, 0,
                    propertyName),
                SourceItem = new SourceItem()
                {
                    SourceFullPath = sourceFullPath,
                    Source = target.Name
                },
                TargetName = target.Name
            };
        }

        private IReferenceItem CreateTargetReferenceItem(IPropertyObject propertyObject, IBindableProperty bindProperty)
        {
            if (!(propertyObject is ITarget target) || bindProperty == null)
            {
                return null;
            }

            if (HasUndefinedValue(bindProperty, out string sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new SystemArchitectureFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), ServiceType.TargetService, "Target",
                    0, 0,
                    bindProperty.GetFullName()),
                SourceItem = new SourceItem()
                {
                    SourceFullPath = sourceFullPath,
                    Source = target.Name,
                    ArrayIndirectList = UpdateArrayIndirectVariables(bindProperty)
                },
                TargetName = target.Name,
            };
        }

        /// <summary>
        /// A user group is located by its group ID, and the group name is passed both to the
        /// feedback item and as Source.
        /// </summary>
        private IReferenceItem CreateUserGroupReferenceItem(IPropertyObject propertyObject, string propertyName, string sourceFullPath)
        {
            if (!(propertyObject is IUserGroup userGroup) || string.IsNullOrEmpty(propertyName) ||
                string.IsNullOrEmpty(sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new UserGroupFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), userGroup.GroupId, userGroup.Name,
                    propertyName),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = userGroup.Name
                },
                TargetName = userGroup.Name
            };
        }

        /// <summary>
        /// A variable is located by its folder ID and variable ID. TargetName uses the variable's
        /// FullName, while Source uses its Name.
        /// </summary>
        private IReferenceItem CreateVariableReferenceItem(IPropertyObject propertyObject, IBindableProperty bindProperty)
        {
            if (!(propertyObject is IVariable variable) || bindProperty == null)
            {
                return null;
            }

            if (HasUndefinedValue(bindProperty, out string sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new VariableFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), variable.FolderId, variable.Id, bindProperty.GetFullName()),
                SourceItem = new SourceItem()
                {
                    SourceFullPath = sourceFullPath,
                    Source = variable.Name,
                    ArrayIndirectList = UpdateArrayIndirectVariables(bindProperty)
                },
                TargetName = variable.FullName,
            };
        }

        /// <summary>
        /// Uses the same location and naming as the binding variant, with the passed property name
        /// and no indirect list.
        /// </summary>
        private IReferenceItem CreateVariableReferenceItem(IPropertyObject propertyObject, string propertyName, string sourceFullPath)
        {
            if (!(propertyObject is IVariable variable) || string.IsNullOrEmpty(propertyName) ||
                string.IsNullOrEmpty(sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem =
                    new VariableFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), variable.FolderId, variable.Id, propertyName),
                SourceItem = new SourceItem()
                {
                    SourceFullPath = sourceFullPath,
                    Source = variable.Name
                },
                TargetName = variable.FullName
            };
        }

        /// <summary>
        /// Returns the path segments before the last one, each cut at its first '['. For example,
        /// "Folder.Values[Index].Item" drops ".Item", splits "Folder.Values[Index]" into "Folder"
        /// and "Values[Index]", and returns Folder and Values.
        /// </summary>
        private List<string> GetAllVariables(string data)
        {
            var variables = new List<string>();
            
            // The input must contain a '.', since LastIndexOf returning -1 makes Substring throw
            // ArgumentOutOfRangeException. Cutting at the last dot keeps the final member name out
            // of the result.
            data = data.Substring(0, data.LastIndexOf('.'));
            foreach (string indirect in data.Split('.'))
            {
                int subIndex = indirect.IndexOf('[');

                // A '[' at position 0 leaves the segment whole, because only indexes above 0
                // trigger the cut.
                variables.Add(subIndex > 0 ? indirect.Remove(subIndex) : indirect);
            }

            return variables;
        }

        /// <summary>
        /// Any null along the service chain, or no region with a matching ID, gives an empty name.
        /// </summary>
        private string GetLanguageTableName(int textDefineRegionId)
        {
            var language = _targetService?.LanguageService?.GetLanguageRegions()?.FirstOrDefault(language => language.ID == textDefineRegionId);

            return language == null ? string.Empty : language.Name;
        }

        /// <summary>
        /// Reads the property name from a script binding's source value map. When the "Property"
        /// entry is not a nested dictionary it is read as a string, and a missing entry gives an
        /// empty string.
        /// </summary>
        private string GetPropertyName(IReadOnlyDictionary<string, object> sourceValue)
        {
            string prop = string.Empty;

            sourceValue.TryGetValue("Property", out IDictionary<string, object> dictionary);

            if (dictionary == null)
            {
                if (sourceValue.TryGetValue("Property", out prop))
                {
                    return prop;
                }

                return string.Empty;
            }

            // Nested levels are followed only while each "Property" value is a Dictionary<string,
            // object>. The text assembled in the loop is replaced below, so the result is the Name
            // of the innermost level; for example, {Property: {Name: "A", Property: {Name: "B"}}}
            // descends once and returns "B".
            while (dictionary.ContainsKey("Property") && dictionary["Property"] is Dictionary<string, object>)
            {
                prop = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", prop, dictionary["Name"]);
                dictionary = dictionary["Property"] as Dictionary<string, object>;
            }

            // A level without a Name gives an empty result.
            prop = dictionary.TryGetValue("Name", out string name) ? name : string.Empty;

            return prop;
        }

        /// <summary>
        /// Returns the owning family's name, or null when the family ID is not found.
        /// </summary>
        private string GetRecipeGroupSource(IRecipeGroup recipeGroup)
        {
            return _targetService.RecipeService.FindRecipeFamilyByID(recipeGroup.FamilyID)?.Name;
        }

        /// <summary>
        /// Joins the family and group names with a dot. A missing family or group contributes an
        /// empty string, so a missing group gives "Bake.".
        /// </summary>
        private string GetRecipeIngredientSource(IIngredient recipeIngredient)
        {
            var recipeFamily = _targetService.RecipeService.FindRecipeFamilyByID(recipeIngredient.FamilyID)?.Name;
            var recipeGroup = _targetService.RecipeService
                .FindRecipeGroupByID(recipeIngredient.GroupID, recipeIngredient.FamilyID)?.Name;

            return recipeFamily + "." + recipeGroup;
        }

        /// <summary>
        /// Uses the same "Family.Group" form as for ingredients, built from the recipe's family and
        /// group IDs.
        /// </summary>
        private string GetRecipeSource(IRecipe recipe)
        {
            var recipeFamily = _targetService.RecipeService.FindRecipeFamilyByID(recipe.FamilyID)?.Name;
            var recipeGroup = _targetService.RecipeService.FindRecipeGroupByID(recipe.GroupID, recipe.FamilyID)?.Name;

            return recipeFamily + "." + recipeGroup;
        }

        /// <summary>
        /// The stored screen type text is converted by CommonHelper.Parse before the screen service
        /// is asked for the element name with that ID.
        /// </summary>
        private string GetScreenName(int id, string screenType)
        {
            var type = CommonHelper.Parse(screenType);

            return _targetService.ScreenService.GetElementName(id, type);
        }

        /// <summary>
        /// Works for any VariableToken instantiation. An empty selected object name returns empty
        /// even when a property is set, while the property still comes back through the out
        /// parameter.
        /// </summary>
        private string GetSourceFullPath<T,TS>(VariableToken<T,TS> variableToken, out string property) where T:IEventSubscribeBase where TS : IEventSubscribeBase
        {
            string sourceFullPath = variableToken.SelectedObjectName;
            property = variableToken.Property;

            if (string.IsNullOrEmpty(sourceFullPath))
            {
                return string.Empty;
            }

            if (!string.IsNullOrEmpty(property))
            {
                return sourceFullPath + "." + property;
            }

            return sourceFullPath;
        }

        /// <summary>
        /// Null counts as undefined, but an empty string does not; "[undefined]" anywhere in the
        /// name, as in "Arr[undefined].X", rejects it.
        /// </summary>
        private bool HasUndefinedValue(string elementName)
        {
            return elementName == null || elementName.Contains("[undefined]");
        }

        /// <summary>
        /// A null property or a missing binding yields a null name and therefore counts as
        /// undefined.
        /// </summary>
        private bool HasUndefinedValue(IBindableProperty bindProperty, out string elementName)
        {
            elementName = bindProperty?.Binding?.ElementName;
            return HasUndefinedValue(elementName);
        }

        /// <summary>
        /// Unloaded data follows the same rule, reading ElementName from the stored binding data.
        /// </summary>
        private bool HasUndefinedValue(ScreenBindingData screenBindingData, out string elementName)
        {
            elementName = screenBindingData?.ElementName;
            return HasUndefinedValue(elementName);
        }

        /// <summary>
        /// Builds the screen record for unloaded data. Source is the screen type text rather than a
        /// name, and TargetName is looked up through the screen service from the stored ID and
        /// type.
        /// </summary>
        private IReferenceItem ScreenReferenceItem(ScreenBindingData screenBindingData, IList<string> arrayIndirectList)
        {
            if (HasUndefinedValue(screenBindingData, out string sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new ScreenFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), screenBindingData.Id, 0,
                    screenBindingData.GraphicalObjectName,
                    screenBindingData.TargetProperty, screenBindingData.ScreenType),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = screenBindingData.ScreenType,
                    ArrayIndirectList = arrayIndirectList
                },
                TargetName = GetScreenName(screenBindingData.Id, screenBindingData.ScreenType),
            };
        }

        /// <summary>
        /// Builds the script record for unloaded data. The block is located by graphical object
        /// name, screen ID, screen type and token ID, and Source is the property name read from the
        /// binding source's value map.
        /// </summary>
        private IReferenceItem ScriptReferenceItem(ScreenBindingData screenBindingData,  IList<string> arrayIndirectList)
        {
            if (HasUndefinedValue(screenBindingData, out string sourceFullPath))
            {
                return null;
            }

            return new ReferenceItem
            {
                TargetItem = new BlockFeedbackItem(new ErrorIdentifier(ErrorLevels.Warning, 1), screenBindingData.GraphicalObjectName,
                    screenBindingData.Id, screenBindingData.ScreenType, screenBindingData.TokenId),
                SourceItem = new SourceItem
                {
                    SourceFullPath = sourceFullPath,
                    Source = GetPropertyName(screenBindingData.BindingSource.SourceValue),
                    ArrayIndirectList = arrayIndirectList
                },
                TargetName = GetScreenName(screenBindingData.Id, screenBindingData.ScreenType)
            };
        }

        /// <summary>
        /// Collects variables used as array indexes in a binding from two kinds of source. A
        /// variable-indirect source contributes the leading segments of each inner path, while an
        /// expression source contributes only segments that appear in one of its array-indirect
        /// expression texts.
        /// </summary>
        private IList<string> UpdateArrayIndirectVariables(IBindableProperty bindableProperty)
        {
            var variablesList = new List<string>();
            // For each inner variable path, GetAllVariables drops the last segment and strips
            // brackets; for example, "Recipe.Values[Idx].Item" adds Recipe and Values.
            if (bindableProperty.Value is IBinding { Source: IVariableIndirectBindingSource variableIndirect })
            {
                foreach (var source in variableIndirect.VariableBindingSources)
                {
                    variablesList.AddRange(GetAllVariables(source.ElementName));
                }
            }

            // Both checks run independently, so a source that satisfies both contributes through
            // both.
            if ((bindableProperty.Value as IBinding)?.Source is ExpressionBindingSource expressionBinding)
            {
                List<ArrayIndirectWrapperNode> protec = expressionBinding.ExpressionNode.Flatten()
                    .OfType<ArrayIndirectWrapperNode>()
                    .ToList();

                // Without any array-indirect node the expression sources are not scanned, and
                // nothing is added from them.
                if (protec.Any())
                {
                    List<string> arrayIndirect = protec.Select((ArrayIndirectWrapperNode arrayIndirect) => arrayIndirect.ToExpressionString()).ToList();

                    foreach (var source in expressionBinding.Sources)
                    {
                        foreach (var indirect in GetAllVariables(source.ElementName))
                        {
                            foreach(var indirectString in arrayIndirect)
                            {
                                // The match is a plain substring test on the expression text, so a
                                // name such as "Val" also matches an expression containing
                                // "Values". A name can be added several times, once per matching
                                // expression string.
                                if(indirectString.Contains(indirect))
                                {
                                    variablesList.Add(indirect);
                                }
                            }
                        }
                    }
                }
            }

            // Distinct removes the repeats, and an empty list rather than null comes back when
            // nothing matched.
            return variablesList.Distinct().ToList();
        }

        /// <summary>
        /// This variant serves unloaded binding sources: only variable-indirect sources are
        /// considered, and "[undefined]" placeholders are removed from each inner path before it is
        /// split.
        /// </summary>
        private IList<string> UpdateArrayIndirectVariables(IBindingSource bindingSource)
        {
            var variablesList = new List<string>();
            if (bindingSource is IVariableIndirectBindingSource variableIndirect)
            {
                foreach (var source in variableIndirect.VariableBindingSources)
                {
                    variablesList.AddRange(GetAllVariables(source.ElementName.Replace("[undefined]", string.Empty)));
                }
            }

            return variablesList.Distinct().ToList();
        }
    }
}
