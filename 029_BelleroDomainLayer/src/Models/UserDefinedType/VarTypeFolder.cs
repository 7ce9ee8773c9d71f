/*
 * Folder model for variable types that holds an id, a parent id and a list of subfolders; each
 * setter stores its value and raises a property-change notification. ModelId reports the same
 * number as ID. RaiseDataChanged resolves the event publisher from the service locator and
 * publishes the general variable-service and variable-type-service change events. Validation
 * always yields no feedback items.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.EventHandlers;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Services;
using Bellero.ScriptServices.Interfaces;

namespace Bellero.DomainLayer.Models.UserDefinedType
{
    /// <summary>
    /// Defines the <see cref="VarTypeFolder" />
    /// </summary>
    internal class VarTypeFolder : DataModel, IVarTypeFolder
    {
        #region Fields

        private List<IVarTypeFolder> _varTypeFolderList;

        private int id;

        private int _parentId;
        #endregion
        #region Properties

        public int ID
        {
            get { return id; }
            set
            {
                id = value;
                OnPropertyChanged(nameof(ID));
            }
        }

        /// <summary>
        /// Gets the ModelId
        /// </summary>
        public override int ModelId
        {
            get { return ID; }
        }

        public List<IVarTypeFolder> VarTypeFolderList
        {
            get { return _varTypeFolderList; }
            set { _varTypeFolderList = value; OnPropertyChanged(nameof(VarTypeFolderList)); }
        }

        public int ParentId
        {
            get { return _parentId; }
            set { _parentId = value; OnPropertyChanged(nameof(ParentId)); }
        }

        #endregion

        #region Methods

        protected override void RaiseDataChanged(string propertyName)
        {
            // propertyName is ignored, so every data change publishes the same two events; if the
            // locator returns no publisher, nothing is published.
            var publisher = DomainServiceLocator.Default.Resolve<IEventPublisher>();

            publisher?.Publish(new VariableServiceDataChangedArgs());

            publisher?.Publish(new VariableTypeServiceDataChangedEvent(null));
        }

        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            // No feedback item is ever created for this model.
            return null;
        }

        protected override IEnumerable<IFeedbackItem> ValidateProperty(string propertyName)
        {
            // An empty list means every property counts as valid.
            return new List<IFeedbackItem>();
        }

        public VarTypeFolder(IScriptAccessService scriptService, IEventPublisher publisher) : base(scriptService, publisher)
        {

        }
        #endregion Methods
    }
}
