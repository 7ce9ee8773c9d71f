/*
 * Keeps a token that selects an object on a screen up to date when objects on that same screen are
 * added, renamed or removed, and ignores events that come from other screens. Both constructors
 * take the root object as the owning screen and subscribe to the object-added event. The rename
 * and remove hooks are inherited from the base token and narrowed here: each event is checked
 * against the screen's Id and type before the base update helpers run. UnsubscribeEvents releases
 * the added-event subscription together with the base subscriptions.
 */
namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Interface;
    using Interface.Models.ScreenDesign;
    using Interface.Models.ScreenDesign.Expression;
    using Interface.Models.ScreenDesign.TOA;
    using SharedInterfaces.Extensions;
    using Interface.EventHandlers;
    using SharedInterfaces.Interfaces;

    public abstract class ScreenObjectSelectActionToken :
        PropertyObjectSelectActionToken<PropertyObjectNameChanged, ScreenServiceObjectDeletedArgs>
    {
        /// <summary>
        /// Subscription to the object-added event, released in UnsubscribeEvents.
        /// </summary>
        private IEventSubscriptionToken addEvent;

        public ScreenObjectSelectActionToken(TokenNode parentNode, ScriptNode node)
            : base(null, parentNode, node)
        {
            rootObject = node?.RootNode;
            InitializeEvent();
        }

        public ScreenObjectSelectActionToken(TokenNode parentNode, IDictionary<string, object> data, IPropertyObject root)
            : base(null, parentNode, data, root)
        {
            rootObject = root;
            InitializeEvent();
        }

        /// <summary>
        /// Null when the root object is not a screen model; every screen check below then fails, so
        /// no event updates the token.
        /// </summary>
        protected IScreenModel Screen => rootObject as IScreenModel;

        protected override string TypeString => string.Empty;

        public override void UnsubscribeEvents()
        {
            base.UnsubscribeEvents();

            ServiceEventHandler?.Unsubscribe(addEvent);
        }

        protected override void InitializeAdditionalEvent()
        {
            base.InitializeAdditionalEvent();

            InitializeEvent();
        }

        /// <summary>
        /// An added object, and each object under it, is passed to the rename helper with no old
        /// name, but only when it belongs to this token's screen.
        /// </summary>
        protected virtual void UpdateSourceOnAdd(IPropertyObject source)
        {
            if (source == null)
            {
                return;
            }

            if (CheckScreen(source))
            {
                UpdateSourceOnRenameInternal(source.Name, null);
                IterateAndUpdateSource(source.PropertyObjects, ActionTypeEnum.Rename);
            }
        }

        protected override void UpdateSourceOnRemove(object args)
        {
            if (!(args is ScreenServiceObjectDeletedArgs screenArgs) || Screen == null)
            {
                return;
            }

            // A removal counts only when both the screen Id and the panel type match this token's
            // screen.
            if (Screen.Id != screenArgs.ScreenId || Screen.Type != screenArgs.PanelType)
            {
                return;
            }

            UpdateSourceOnRemoveInternal(screenArgs.OldName);
            IterateAndUpdateSource(screenArgs.Source?.PropertyObjects, ActionTypeEnum.Remove);
        }

        protected override void UpdateSourceOnRename(object args)
        {
            if (!(args is PropertyObjectNameChanged renameArgs))
            {
                return;
            }

            if (CheckScreen(renameArgs.EventArgs?.Source))
            {
                UpdateSourceOnRenameInternal(renameArgs.EventArgs?.Source?.Name, renameArgs?.EventArgs?.OldName);
            }
        }

        /// <summary>
        /// Takes the last element of AncestorsAndSelf as the object's owning screen. The object
        /// matches when that screen has the same Id and type as this token's screen; a null source,
        /// a non-screen root or a missing screen gives false.
        /// </summary>
        private bool CheckScreen(IPropertyObject source)
        {
            var screen = source?.AncestorsAndSelf()?.LastOrDefault() as IScreenModel;

            if (Screen == null || screen == null)
            {
                return false;
            }

            if (Screen.Id == screen.Id && Screen.Type == screen.Type)
            {
                return true;
            }

            return false;
        }

        private void InitializeEvent()
        {
            this.addEvent = ServiceEventHandler?.Subscribe<ScreenServiceObjectAddedArgs>(
                x =>
                {
                    UpdateSourceOnAdd(x.Source);
                });
        }
    }
}
