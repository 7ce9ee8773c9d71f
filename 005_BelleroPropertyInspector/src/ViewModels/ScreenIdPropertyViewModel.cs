/*
 * Edits a screen or screen-folder id so that it stays positive and unique within its item type.
 * The Data setter finds the item type from the graphic object and asks the screen service whether
 * the new id is already taken; if it is, the id is replaced with the next available one. The value
 * is stored, applied to the graphic object, recorded for undo and announced only when the result
 * differs from the current id.
 */
using Microsoft.Practices.Unity;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Services.ScreenDesign.Property;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.SharedInterfaces.Interfaces;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Bellero.PropertyInspector.ViewModels
{
    public class ScreenIdPropertyViewModel : AbstractPropertyViewModel
    {
        private IScreenService mScreenService;

        #region Constructor

        public ScreenIdPropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService,
                                            IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            // The screen service is kept for the id checks in Data and released in Dispose.
            mScreenService = targetService.ScreenService;
        }
        #endregion

        #region Abstract Properties Overrides

        public override object Data
        {
            get { return (Property.Value as IValueContainer)?.Data; }
            set
            {
                if (!Equals(Data, value))
                {
                    int newId = (int) value;

                    // Zero and negative ids are ignored without any change.
                    if (newId > 0)
                    {
                        int oldId = (int) Data;

                        // For any graphic object other than a screen or a folder, the type stays
                        // empty and is passed to the id lookup as an empty string.
                        var currType = string.Empty;

                        if (GraphicObject is IScreen screen)
                        {
                            currType = screen.Type;
                        }
                        else if (GraphicObject is IScreenFolderModel)
                        {
                            currType = ScreenDesignItemType.ScreenFolder.ToString();
                        }

                        if (mScreenService.DoesIdExist(newId, currType))
                        {
                            // The replacement id comes from CommonHelper.GetNextAvailableId. It is
                            // given the ids already used by the same item type, plus the requested
                            // id and the current id.
                            newId = CommonHelper.GetNextAvailableId(mScreenService.GetElementIds(CommonHelper.Parse(currType)), newId, oldId);
                        }

                        // If the adjusted id equals the current one, nothing is stored, applied or
                        // recorded.
                        if (newId != oldId)
                        {
                            IPropertyValue newValue = PropertyHelper.GetPropertyValue(newId, Type);
                            IPropertyValue oldValue = PropertyHelper.GetPropertyValue(Data, Type);

                            IsValueChangedFromPropertyInspector = true;

                            UpdatePropertyAndValue(newValue);

                            // In this class the graphic object is updated before the undo step is
                            // recorded.
                            GraphicObject.SetPropertyValue(Property, newValue);
                            UndoRedo(oldValue, newValue);

                            // A child property reports as "P_" plus the parent name and becomes
                            // checked. A top-level property reports its own name and is unchecked.
                            if (Property.Parent != null)
                            {
                                string propertyName = "P_" + Property.Parent.Name;
                                OnPropertyModified(new PropertyChangedEventArgs(propertyName));
                                IsChecked = true;
                            }
                            else
                            {
                                IsChecked = false;
                                OnPropertyModified(new PropertyChangedEventArgs(Property.Name));
                            }
                        }
                    }
                }
            }
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            OnPropertyChanged(() => Data);
        }
        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            mScreenService = null;
        }
        #endregion
    }
}
