/*
 * Variable token that points at an object and a property inside the screen held as PropertyObject,
 * and keeps that reference in step with service events. It can be built from a saved dictionary,
 * where a "TargetIsCurrentScreen" flag can move it onto the current screen. It can also be built
 * from a script node, whose text is split into target and property. The rename, remove and add
 * handlers act only when the event concerns a screen with the same Id and type, and
 * UnsubscribeEvents also releases the add subscription held in addEvent. For binding, the dotted
 * Property path becomes a chain of nested "Name"/"Property" dictionaries under a "Screen" source.
 */
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    public sealed class ScreenObjectVariableToken : VariableToken<PropertyObjectNameChanged, ScreenServiceObjectDeletedArgs>
    {
        /// <summary>
        /// Reports an error when no object is selected, meaning null or empty, or when IsUndefined
        /// is set.
        /// </summary>
        public override bool HasError => string.IsNullOrEmpty(SelectedObjectName) || IsUndefined;

        public override bool IsLocalOnly => true;

        public override IEnumerable<IPropertyObject> Objects
        {
            get
            {
                IEnumerable<IPropertyObject> result;
                // With no PropertyObject the result is an empty list, so callers can enumerate it
                // without a null check.
                if ((result = PropertyObject?.DescendantsAndSelf()) == null)
                {
                    result = new List<IPropertyObject>();
                }

                return result;
            }
        }

        /// <summary>
        /// Null when PropertyObject is not an IScreenModel. The binding methods read Screen.Id
        /// without a check, so they need a screen root.
        /// </summary>
        private IScreenModel Screen => PropertyObject as IScreenModel;

        public bool TargetIsCurrentScreen
        {
            get
            {
                // The comparison is ordinal and case-sensitive. With no PropertyObject, Target
                // matches only when it is an empty string.
                string b = PropertyObject?.Name ?? string.Empty;
                return string.CompareOrdinal(Target, b) == 0;
            }
        }

        protected override string Namespace => "@ScreenObject";

        protected override string TypeString => "ScreenObject";

        public ScreenObjectVariableToken(ITargetService service, TokenNode parentNode, IDictionary<string, object> data, IPropertyObject rootObject)
            : base(service, parentNode, data, rootObject)
        {
            IsBindingSupport = true;
            Type = TokenTypes.ScreenObjectVariable;
            InitializeAdditionalEvent();
            // Retargeting happens only when the saved flag is present and true, the root is a
            // screen object, and Target differs from the screen's name. Example: a token saved
            // with Target "ScreenA" and the flag true, loaded under a screen named "ScreenB", gets
            // Target "ScreenB". Its Property is cleared if the combined target and property path
            // is not valid on that screen.
            if (TOAHelper.GetBoolPropertiesFromDictionary("TargetIsCurrentScreen", data, out var result) && TOAHelper.IsScreenObject(PropertyObject))
            {
                string screenName = PropertyObject?.Name ?? string.Empty;
                if (result && string.CompareOrdinal(Target, screenName) != 0)
                {
                    Target = screenName;
                    if (!TOAHelper.IsValidPropertyPath(PropertyObject, GetTargetAndPropertyString()))
                    {
                        Property = string.Empty;
                    }
                }
            }
        }

        public ScreenObjectVariableToken(ITargetService service, TokenNode parentNode, ScriptNode node)
            : base(service, parentNode, node)
        {
            Type = TokenTypes.ScreenObjectVariable;
            // Target and Property are parsed from the script node's text. A null ScriptNode passes
            // null to the parser.
            var tuple = GetTargetAndProperty(ScriptNode?.ToString());
            Target = tuple.Item1;
            Property = tuple.Item2;
            InitializeAdditionalEvent();
        }

        public new static ScreenObjectVariableToken CreateDefault(ITargetService service, TokenNode parentNode, IPropertyObject rootObject)
        {
            IDictionary<string, object> data = TOAHelper.CreateDefaultDictionary();
            return new ScreenObjectVariableToken(service, parentNode, data, rootObject);
        }

        public override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();
            // addEvent is subscribed in this class, so it is released here as well as whatever the
            // base releases.
            ServiceEventHandler?.Unsubscribe(addEvent);
        }

        protected override IToken CloneInternal()
        {
            // This instance's events are detached before the copy is built. The copy's constructor
            // subscribes its own handlers through InitializeAdditionalEvent, so this instance no
            // longer receives events after cloning.
            UnsubscribeEvents();
            return new ScreenObjectVariableToken(Service, ParentNode, GetCloneDictionary(false), PropertyObject);
        }

        protected override IDictionary<string, object> GetBindingDictionary()
        {
            var bindingSourceDictionary = GetBindingSourceDictionary();
            bool hasSource = bindingSourceDictionary.Count > 0;
            IDictionary<string, object> result;
            if (hasSource)
            {
                // Mode OneWay and FallbackValue "string" are fixed. PanelId and
                // ScreenDesignItemType come from the root screen, and TargetName comes from the
                // token's Name. TargetProperty holds the whole dotted Property string, while the
                // source carries it split into nested dictionaries.
                result = new Dictionary<string, object>
                {
                    ["Type"] = "Binding",
                    ["BindingType"] = GetBindingTypeName(),
                    ["Source"] = bindingSourceDictionary,
                    ["FallbackValue"] = "string",
                    ["Mode"] = BindingMode.OneWay,
                    ["PanelId"] = Screen.Id,
                    ["TargetName"] = Name,
                    ["ScreenDesignItemType"] = Screen.Type,
                    ["TargetProperty"] = Property
                };
            }
            else
            {
                result = new Dictionary<string, object>();
            }

            return result;
        }

        protected override IDictionary<string, object> GetBindingSourceDictionary()
        {
            return GetBindingSourceDictionaryInternal();
        }

        protected override string GetBindingTypeName()
        {
            return "GraphicObject";
        }

        protected override void GetSaveDictionaryInternal(IDictionary<string, object> dictionary, bool needValidationID)
        {
            base.GetSaveDictionaryInternal(dictionary, needValidationID);
            dictionary.Add("TargetIsCurrentScreen", TargetIsCurrentScreen);
        }

        protected override void InitializeAdditionalEvent()
        {
            base.InitializeAdditionalEvent();
            // The token returned by Subscribe is kept so UnsubscribeEvents can release it. With no
            // ServiceEventHandler, addEvent stays null.
            addEvent = ServiceEventHandler?.Subscribe(delegate(ScreenServiceObjectAddedArgs x)
            {
                UpdateSourceOnAdd(x.Source);
            });
        }

        protected override void UpdateSourceOnRemove(object args)
        {
            var deletedArgs = args as ScreenServiceObjectDeletedArgs;
            var screen = Screen;
            // Remove events are ignored unless they carry ScreenServiceObjectDeletedArgs and this
            // token has a screen root.
            if (deletedArgs == null || screen == null)
            {
                return;
            }

            // The deletion must be in this same screen, matched by both Id and panel type, so a
            // deletion with an equal Id on another panel type is ignored.
            if (screen.Id != deletedArgs.ScreenId || screen.Type != deletedArgs.PanelType)
            {
                return;
            }

            UpdateSourceOnRemoveInternal(deletedArgs.OldName);
            // After the removed object is handled by its old name, its child PropertyObjects are
            // walked with the Remove action.
            IterateAndUpdateSource(deletedArgs.Source?.PropertyObjects, PropertyObjectSelectToken<PropertyObjectNameChanged, ScreenServiceObjectDeletedArgs>.ActionTypeEnum.Remove);
        }

        protected override void UpdateSourceOnRename(object args)
        {
            var nameChangedArgs = args as PropertyObjectNameChanged;
            if (nameChangedArgs == null)
            {
                return;
            }

            // The renamed object's screen is found through its ancestors. The new Name and the
            // OldName are passed on only when that screen matches this one.
            if (CheckScreen(nameChangedArgs.EventArgs?.Source))
            {
                UpdateSourceOnRenameInternal(nameChangedArgs.EventArgs?.Source?.Name, nameChangedArgs.EventArgs?.OldName);
            }
        }

        private bool CheckScreen(IPropertyObject source)
        {
            // Treats the last entry of AncestorsAndSelf as the screen. A null source, or a last
            // entry that is not an IScreenModel, gives false.
            var arg = source?.AncestorsAndSelf()?.LastOrDefault();
            IScreenModel screenModel = arg as IScreenModel;
            IScreenModel screen = Screen;
            bool result;
            if (screen == null || screenModel == null)
            {
                result = false;
            }
            else
            {
                result = screen.Id == screenModel.Id && screen.Type == screenModel.Type;
            }

            return result;
        }

        private IDictionary<string, object> GetBindingSourceDictionaryInternal()
        {
            var sourceDictionary = new Dictionary<string, object>();
            sourceDictionary.Add("Type", "Screen");
            // Screen must be non-null here. "Name" falls back to an empty string when no object is
            // selected.
            sourceDictionary.Add("PanelId", Screen.Id);
            sourceDictionary.Add("PanelName", Screen.Name);
            sourceDictionary.Add("IsExpression", true);
            sourceDictionary.Add("Name", SelectedObjectName ?? string.Empty);
            // A null Property yields a null list and so an empty "Property" dictionary. An empty
            // string splits into one empty segment, which gives a dictionary whose "Name" is
            // empty.
            string[] source = Property?.Split('.');
            sourceDictionary.Add("Property", GetProperty(source?.ToList<string>()));
            return sourceDictionary;
        }

        private IDictionary<string, object> GetProperty(IList<string> properties)
        {
            var property = new Dictionary<string, object>();
            if (properties == null)
            {
                return property;
            }

            // Builds from the last segment outward, so each earlier segment wraps the ones after
            // it. Example: "Font.Size" gives {Name: "Size"} at i = 1, then {Name: "Font",
            // Property: {Name: "Size"}} at i = 0.
            for (int i = properties.Count - 1; i >= 0; i--)
            {
                bool isInnermost = property.Count == 0;
                if (isInnermost)
                {
                    property.Add("Name", properties[i]);
                }
                else
                {
                    var innerProperty = property;
                    property = new Dictionary<string, object>
                    {
                        {
                            "Name",
                            properties[i]
                        },
                        {
                            "Property",
                            innerProperty
                        }
                    };
                }
            }

            return property;
        }

        private void UpdateSourceOnAdd(IPropertyObject source)
        {
            if (source == null)
            {
                return;
            }

            if (CheckScreen(source))
            {
                // An added object in this screen is handled like a rename from a null old name to
                // its current name. Its child PropertyObjects are then walked with the Rename
                // action.
                UpdateSourceOnRenameInternal(source.Name, null);
                IterateAndUpdateSource(source.PropertyObjects, PropertyObjectSelectToken<PropertyObjectNameChanged, ScreenServiceObjectDeletedArgs>.ActionTypeEnum.Rename);
            }
        }

        /// <summary>
        /// Subscription for object-added events; it is null until InitializeAdditionalEvent runs,
        /// and stays null when there is no ServiceEventHandler.
        /// </summary>
        private IEventSubscriptionToken addEvent;
    }
}
