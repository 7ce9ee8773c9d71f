/*
 * Builds IReferenceItem results for cross-reference work from several subjects: property objects,
 * text defines, screen folders, script tokens on a screen, and binding data of unloaded screens.
 * Most overloads pair the subject with either an IBindableProperty or a property name plus a
 * source full path.
 */
using Bellero.DomainLayer.Interface.Models.Binding;
using Bellero.DomainLayer.Interface.Models.Language;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interfaces.CrossReference
{
    public interface IReferenceItemFactory
    {
        IReferenceItem GetReferenceItem<T>(T propertyObject, IBindableProperty bindProperty) where T : IPropertyObject;
        IReferenceItem GetReferenceItem<T>(T propertyObject, string propertyName, string sourceFullPath) where T : IPropertyObject;
        IReferenceItem GetReferenceItem(ITextDefine textDefine, string propertyName, string sourceFullPath);
        IReferenceItem GetReferenceItem(IScreenFolderModel screenFolderModel, string propertyName, string sourceFullPath);
        IReferenceItem GetReferenceItem(IScreenFolderModel screenFolderModel, IBindableProperty bindProperty);
        /// <summary>
        /// T is constrained to AbstractToken, so any token subclass can be passed together with the
        /// screen that holds it.
        /// </summary>
        IReferenceItem GetScriptReferenceItem<T>(IScreen screenInfo, T token) where T : AbstractToken;
        IReferenceItem GetUnloadedScreenReferenceItem(IUnloadedBindingData screenBindingData);
    }
}
