/*
 * Shared matching for scopes that cover every screen-design item of one kind, with the kind
 * supplied by each subclass through ScreenType. Three entry points use the same tests: loaded
 * bindings, script tokens on a loaded screen, and binding data of screens that are not loaded.
 * Each one applies the screen-type filter, and the token and unloaded paths also require ScopeType
 * to agree with whether the data is script. A match is turned into a reference item by the
 * injected factory, and any mismatch returns null.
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
    public abstract class BaseAllScreenContentScopeItem : IUnloadedScreenScopeItem
    {
        private readonly IReferenceItemFactory _referenceItemFactory;

        protected BaseAllScreenContentScopeItem(IReferenceItemFactory referenceItemFactory,
            TargetScope scopeType)
        {
            _referenceItemFactory = referenceItemFactory;
            ScopeType = scopeType;
        }

        public TargetScope ScopeType { get; }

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

            var root = property.GetPropertyObject();

            // A loaded binding is never reported for the Scripts scope; script references come
            // only through the token and unloaded overloads.
            if (ScopeType == TargetScope.Scripts)
                return null;

            // The top-level object returned by Root() chooses the path, and a screen must pass the
            // subclass's type filter.
            if (root != null && root.Root() is IScreen)
            {
                if (IsScreenTypeNotMatched(root.Root().Type))
                    return null;

                // Converter bindings are keyed by the owning graphic object, the property's full
                // name and the converter element name; other bindings are keyed by the screen and
                // the property. The as-cast passes null when the owner is not an
                // AbstractGraphicObjectModel.
                return bindingSource is IConverterBindingSource ? _referenceItemFactory.GetReferenceItem<AbstractGraphicObjectModel>(root as AbstractGraphicObjectModel, property.GetFullName(), property.Binding.ConverterSource.ElementName) : _referenceItemFactory.GetReferenceItem(root.Root() as IScreen, property);
            }

            if (root != null && root.Root() is IScreenFolderModel)
            {
                var rootFolder = root.Root() as IScreenFolderModel;
                // Folder roots are filtered only by folder kind, not by ScreenType, so a binding
                // under a system, user or root folder matches in every subclass of this base.
                if (rootFolder.Type != ScreenDesignItemType.SystemFolder.ToString() &&
                    rootFolder.Type != ScreenDesignItemType.UserFolder.ToString() &&
                    rootFolder.Type != ScreenDesignItemType.Root.ToString())
                    return null;

                return bindingSource is IConverterBindingSource ? _referenceItemFactory.GetReferenceItem<AbstractGraphicObjectModel>(root as AbstractGraphicObjectModel, property.GetFullName(), property.Binding.ConverterSource.ElementName) : _referenceItemFactory.GetReferenceItem(rootFolder, property);
            }

            return null;
        }

        public IReferenceItem IsMatchSourceInScope(IPropertyObject propertyObject, AbstractToken token)
        {
            var screen = propertyObject as IScreen;
            if (screen == null) return null;
            if (IsScreenTypeNotMatched(screen.Type))
                return null;

            if (IsNotMatchingScope(true))
                return null;

            return _referenceItemFactory.GetScriptReferenceItem(screen, token);
        }

        private bool IsScreenTypeNotMatched(string screenInfoType)
        {
            // Example: ScreensScopeItem (ScreenFolder) accepts screens typed ScreenFolder or
            // GlobalObject and rejects the rest. ContentsScopeItem (Content) accepts only Content,
            // and "AllScripts" accepts every type.
            if (ScreenType == "AllScripts")
                return false;

            if (ScreenType == ScreenDesignItemType.ScreenFolder.ToString())
            {
                if (screenInfoType == ScreenType || screenInfoType == ScreenDesignItemType.GlobalObject.ToString())
                    return false;
            }
            else
                return screenInfoType != ScreenType;
            return true;
        }

        public IReferenceItem IsMatchSourceInScope(IUnloadedBindingData screenBindingData)
        {
            if (screenBindingData == null)
                return null;

            if (IsScreenTypeNotMatched(screenBindingData.ScreenType))
                return null;

            if (IsNotMatchingScope(screenBindingData.IsScript))
                return null;

            return _referenceItemFactory.GetUnloadedScreenReferenceItem(screenBindingData);
        }

        /// <summary>
        /// Script data matches only Scripts, other data only AllScreens; any other
        /// ScopeType rejects both.
        /// </summary>
        private bool IsNotMatchingScope(bool isScript)
        {
            return isScript
                ? ScopeType != TargetScope.Scripts
                : ScopeType != TargetScope.AllScreens;
        }

        protected abstract string ScreenType { get; }
    }
}
