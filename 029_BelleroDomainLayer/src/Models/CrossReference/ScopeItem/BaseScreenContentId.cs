/*
 * Matches references that belong to one screen-design item chosen by its numeric Id, with the item
 * kind given by the subclass through ScreenType. It handles loaded bindings, script tokens on a
 * loaded screen and binding data of unloaded screens. Each path must pass both a kind check and an
 * Id check before the injected factory builds the reference item. Token and unloaded data must
 * also agree with ScopeType through IsNotMatchingScope, and anything that fails a test returns
 * null.
 */
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interfaces.CrossReference;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.Binding;
using Bellero.DomainLayer.Models.ScreenDesign.GraphicObjects;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.CrossReference.ScopeItem
{
    public abstract class BaseScreenContentId : IUnloadedScreenScopeItem
    {
        private readonly IReferenceItemFactory _referenceItemFactory;
        /// <summary>
        /// The single item id that every path compares against, set once at construction.
        /// </summary>
        protected readonly int Id;
        

        protected BaseScreenContentId(IReferenceItemFactory referenceItemFactory, int id,
            TargetScope scopeType)
        {
            _referenceItemFactory = referenceItemFactory;
            Id = id;
            ScopeType = scopeType;
        }

        public IReferenceItem IsMatchSourceInScope(IBindingSource bindingSource)
        {
            var source = bindingSource as BindingSource;

            if (source == null)
            {
                return null;
            }

            var property = source.TargetProperty as IBindableProperty;

            if (property == null || property.Hidden)
            {
                return null;
            }

            IPropertyObject root = property.GetPropertyObject();
            // The Scripts scope never matches a loaded binding; only the token and unloaded
            // overloads can produce script references.
            if (ScopeType == TargetScope.Scripts)
                return null;

            if (root != null && root.Root() is IScreen)
            {
                var screenInfo = root.Root() as IScreen;
                if (IsScreenIdNotMatched(screenInfo.Type, screenInfo.Id))
                    return null;
                // Converter bindings are keyed by the owning graphic object (null when the owner
                // is not an AbstractGraphicObjectModel), the property's full name and the
                // converter element name. Other bindings are keyed by the screen and the property.
                return bindingSource is IConverterBindingSource ? _referenceItemFactory.GetReferenceItem<AbstractGraphicObjectModel>(root as AbstractGraphicObjectModel, property.GetFullName(), property.Binding.ConverterSource.ElementName) : _referenceItemFactory.GetReferenceItem(screenInfo, property);
            }
            if (root != null && root.Root() is IScreenFolderModel)
            {
                var screenInfo = root.Root() as IScreenFolderModel;
                // Only system and user folders pass this gate, so a binding whose top object is
                // any other folder kind, the root folder included, is rejected before its id is
                // compared.
                if (screenInfo.Type != ScreenDesignItemType.SystemFolder.ToString() &&
                    screenInfo.Type != ScreenDesignItemType.UserFolder.ToString())
                    return null;
                if (IsFolderScreenIdNotMatched(screenInfo.Type, screenInfo.Id))
                    return null;

                return bindingSource is IConverterBindingSource ? _referenceItemFactory.GetReferenceItem<AbstractGraphicObjectModel>(root as AbstractGraphicObjectModel, property.GetFullName(), property.Binding.ConverterSource.ElementName) : _referenceItemFactory.GetReferenceItem(screenInfo, property);
             }

            return null;
        }

        public IReferenceItem IsMatchSourceInScope(IPropertyObject propertyObject, AbstractToken token)
        {
            var screen = propertyObject as IScreen;
            if (screen == null) return null;
            if (IsScreenIdNotMatched(screen.Type, screen.Id))
                return null;

            if (IsNotMatchingScope(true))
                return null;

            return _referenceItemFactory.GetScriptReferenceItem(screen, token);
        }

        public IReferenceItem IsMatchSourceInScope(IUnloadedBindingData screenBindingData)
        {
            if (screenBindingData == null)
                return null;

            if (IsScreenIdNotMatched(screenBindingData.ScreenType, screenBindingData.Id))
                return null;

            if (IsNotMatchingScope(screenBindingData.IsScript))
                return null;

            return _referenceItemFactory.GetUnloadedScreenReferenceItem(screenBindingData);
        }
        /// <summary>
        /// The system, user and root folder kinds match only when their id equals Id; any other
        /// kind counts as not matched.
        /// </summary>
        private bool IsFolderScreenIdNotMatched(string screenInfoType, int screenId)
        {
            if (screenInfoType == ScreenDesignItemType.SystemFolder.ToString()
                || screenInfoType == ScreenDesignItemType.UserFolder.ToString())
                return screenId != Id;

            if (screenInfoType == ScreenDesignItemType.Root.ToString())
                return screenId != Id;

            return true;
        }
        /// <summary>
        /// Script data is accepted only by the Scripts scope and non-script data only by
        /// AllScreens. For example, an AllScreens item rejects a script token even on the right
        /// screen.
        /// </summary>
        private bool IsNotMatchingScope(bool isScript)
        {
            return isScript
                ? ScopeType != TargetScope.Scripts
                : ScopeType != TargetScope.AllScreens;
        }

        /// <summary>
        /// Example with Id 5: a ScreenFolder subclass accepts a ScreenFolder or GlobalObject screen
        /// with id 5, and rejects id 7 or a Content screen. A Content subclass accepts only a
        /// Content screen with id 5.
        /// </summary>
        private bool IsScreenIdNotMatched(string screenInfoType, int screenId)
        {
            if (ScreenType == ScreenDesignItemType.ScreenFolder.ToString())
            {
                if (screenInfoType == ScreenType || screenInfoType == ScreenDesignItemType.GlobalObject.ToString())
                    return screenId != Id;
            }
            else
                return screenInfoType != ScreenType || screenId != Id;
            return true;
        }

        protected abstract string ScreenType { get; }

        public TargetScope ScopeType { get; }
    }
}
