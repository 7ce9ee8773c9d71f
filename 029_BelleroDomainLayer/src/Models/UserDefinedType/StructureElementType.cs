/*
 * Specializes VariableType for one element of a structure: every constructor passes its arguments
 * to the matching base constructor and then sets VarTypeName to UdtTypes.StructureElement. The
 * overridden setters block changes, since Dimensions can never be assigned and VarTypeName accepts
 * only that one value. When the type changes, the Dimensions and ArrayNoOfElements entries in
 * Properties are reset, and Dimensions is copied from ElementUdtVariableType when that is set.
 * When saving, the element's position among its parent's children is added under Index.
 */
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Services.UserDefinedTypes;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.UserDefinedType
{
    [Serializable]
    internal sealed class StructureElementType : VariableType
    {
        #region Constructor

        public StructureElementType(IScriptAccessService scriptService,IEventPublisher publisher)
            : base(scriptService, publisher)
        {
            // Set after the base constructor has run; the overridden setter accepts this value, so
            // the assignment does not throw.
            VarTypeName = UdtTypes.StructureElement;
        }

        public StructureElementType(IVariableTypeFactory variableTypeFactory, IScriptAccessService scriptService, IEventPublisher publisher)
            : base(variableTypeFactory, scriptService, publisher)
        {
            VarTypeName = UdtTypes.StructureElement;
        }

        public StructureElementType(VariableTypes type, IVariableTypeFactory variableTypeFactory, IScriptAccessService scriptService, IEventPublisher publisher)
            : base(type, variableTypeFactory, scriptService, publisher)
        {
            VarTypeName = UdtTypes.StructureElement;
        }

        public StructureElementType(IEnumerable<IProperty> defualts, IScriptAccessService scriptService, IEventPublisher publisher)
            : base(defualts, scriptService, publisher)
        {
            VarTypeName = UdtTypes.StructureElement;
        }

        public StructureElementType(
            IEnumerable<IProperty> defualts,
            IVariableTypeFactory variableTypeFactory,
            IScriptAccessService scriptService,
            IEventPublisher publisher) :
            base(defualts, variableTypeFactory, scriptService, publisher)
        {
            VarTypeName = UdtTypes.StructureElement;
        }

        public StructureElementType(
            IEnumerable<IProperty> defualts,
            VariableTypes type,
            IVariableTypeFactory variableTypeFactory,
            IScriptAccessService scriptService,
            IEventPublisher publisher)
            : base(defualts, type, variableTypeFactory, scriptService, publisher)
        {
            VarTypeName = UdtTypes.StructureElement;
        }
        #endregion

        #region Overridden Properties
        public override string Dimensions
        {
            get
            {
                return base.Dimensions;
            }
            set
            {
                // Any assignment throws, even one equal to the current value;
                // RaiseVariableTypeChangedEvent writes the Dimensions entry through Properties
                // instead.
                throw new NotSupportedException("Dimension of the structure element cannot be changed");
            }
        }

        public override UdtTypes VarTypeName
        {
            get
            {
                return base.VarTypeName;
            }
            set
            {
                // Only UdtTypes.StructureElement is stored; any other value raises
                // NotSupportedException and leaves the type unchanged.
                if (value == UdtTypes.StructureElement)
                {
                    base.VarTypeName = value;
                }
                else
                {
                    throw new NotSupportedException("VarTypeName can be set to UdtTypes.StructureElemento only.");
                }
            }
        }

        #endregion

        #region Overridden Methods
        public override void RaiseVariableTypeChangedEvent(bool firePropertyChanged = true)
        {
            // Both entries are cleared first, so a value left from an earlier element type does
            // not survive when ElementUdtVariableType is null; they are written before the base
            // call runs.
            Properties["Dimensions"] = string.Empty;
            Properties["ArrayNoOfElements"] = string.Empty;

            if (ElementUdtVariableType != null)
            {
                // Only Dimensions follows the element type; ArrayNoOfElements stays empty in every
                // case.
                Properties["Dimensions"] = ElementUdtVariableType.Dimensions;
            }

            base.RaiseVariableTypeChangedEvent(firePropertyChanged);
        }



        public override IDictionary<string, object> GetSaveDictionary()
        {
            var dic = base.GetSaveDictionary();

            // Index is the element's position in the parent's Children, for example 2 for the
            // third child. It is left out when the parent is not an IVariableType or has no
            // Children list.
            if (Parent is IVariableType parent && parent.Children != null)
                dic.Add("Index", parent.Children.IndexOf(this));

            return dic;
        }
        #endregion Overridden Methods
    }
}
