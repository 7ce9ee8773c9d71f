using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Services.Variable.ImportExport.Model;

namespace Bellero.DomainLayer.Services.Variable.ImportExport
{
    /// <summary>
    /// Creates the types and variables of an import (or of a symbol link) through the type and
    /// variable services, and announces what it created once, on CleanUp.
    /// </summary>
    internal class VariableImportFactory
    {
        private readonly IVariableService _variableService;
        private readonly IVariableTypeService _variableTypeService;
        private readonly bool _isSymbol;
        private readonly List<IVariableType> _addedTypes = new List<IVariableType>();
        private readonly List<IVariable> _addedVariables = new List<IVariable>();

        public VariableImportFactory(IVariableService variableService, IVariableTypeService variableTypeService, bool isSymbol)
        {
            _variableService = variableService;
            _variableTypeService = variableTypeService;
            _isSymbol = isSymbol;
        }

        /// <summary>
        /// A named structure or array that no project type carries yet; an array also needs its
        /// element type. The type service adds no other kind.
        /// </summary>
        public bool IsValidType(ImportExportVariableType type)
        {
            if (type == null || string.IsNullOrWhiteSpace(type.Name) || _variableTypeService.ContainsName(type.Name))
            {
                return false;
            }

            return type.VarTypeName == UdtTypes.Structure || (type.VarTypeName == UdtTypes.Array && !string.IsNullOrWhiteSpace(type.ElementType));
        }

        /// <summary>
        /// As IsValidType, against the symbol types of the project.
        /// </summary>
        protected bool IsValidSymbolType(ImportExportVariableType type)
        {
            if (type == null || string.IsNullOrWhiteSpace(type.Name) || _variableTypeService.IsVariableTypeExist(type.Name, true))
            {
                return false;
            }

            return type.VarTypeName == UdtTypes.Structure || (type.VarTypeName == UdtTypes.Array && !string.IsNullOrWhiteSpace(type.ElementType));
        }

        /// <summary>
        /// A type with a parent is an element of that structure; a structure of a plain import
        /// brings its elements along (a symbol link adds them one by one).
        /// </summary>
        public void CreateVariableType(ImportExportVariableType type)
        {
            IVariableType created = null;
            if (type.Parent != null)
            {
                created = _variableTypeService.AddStructureElement(type.Name, type.Parent.Name, type.ElementType, type.Folder, _isSymbol, false);
            }
            else if (type.VarTypeName == UdtTypes.Array)
            {
                created = _variableTypeService.AddArray(type.Name, type.ElementType, type.Folder, true, type.Dimensions, _isSymbol);
            }
            else if (type.VarTypeName == UdtTypes.Structure)
            {
                created = _variableTypeService.AddStructure(type.Name, type.Folder, true, _isSymbol);
                if (!_isSymbol)
                {
                    foreach (var element in type.ChildTypes)
                    {
                        _variableTypeService.AddStructureElement(element.Name, type.Name, element.ElementType, type.Folder, false, false);
                    }
                }
            }

            if (created != null && type.Parent == null)
            {
                _addedTypes.Add(created);
            }
        }

        /// <summary>
        /// A variable needs a name, a type the variable service can create and a free full name;
        /// else its name is listed as not imported.
        /// </summary>
        public bool ValidateVariable(ImportVariable variable, IgnoredVariableItem ignoredVariableItem)
        {
            if (!string.IsNullOrWhiteSpace(variable.Name) && _variableService.CanCreate(variable.DataType) && _variableService.FindByName(variable.FullName) == null)
            {
                return true;
            }

            ignoredVariableItem.Variables.Add(variable.FullName);
            return false;
        }

        public void TryCreateVariable(ImportVariable variable)
        {
            int folderId = string.IsNullOrEmpty(variable.FolderName) ? 0 : _variableService.CreateOrGetFolder(variable.FolderName);
            var created = _variableService.Create(variable.DataType, folderId, variable.Name, true);
            SetValues(created, variable);
            foreach (var child in variable.ChildVariable)
            {
                var childName = VariableNameNormalizer.Normalizer(child.Name);
                var createdChild = created.Children?.FirstOrDefault(x => x.Name == childName);
                if (createdChild != null)
                {
                    SetValues(createdChild, child);
                }
            }

            _addedVariables.Add(created);
        }

        public void CleanUp()
        {
            if (_addedTypes.Count > 0)
            {
                _variableTypeService.RaiseEventForAddedVariableTypes(_addedTypes.ToList(), AddedUdtType.NewVariableTypes);
            }

            if (_addedVariables.Count > 0)
            {
                _variableService.RaiseEventForAddedVariables(_addedVariables.ToList(), AddedVariableType.NewVariables);
            }

            _addedTypes.Clear();
            _addedVariables.Clear();
        }

        private static void SetValues(IVariable target, ImportVariable source)
        {
            if (!string.IsNullOrEmpty(source.InitialValue))
            {
                target.InitialValue = source.InitialValue;
            }

            if (!string.IsNullOrEmpty(source.Lower))
            {
                target.Lower = source.Lower;
            }

            if (!string.IsNullOrEmpty(source.Upper))
            {
                target.Upper = source.Upper;
            }

            if (!string.IsNullOrEmpty(source.Source))
            {
                target.Source = source.Source;
            }

            if (!string.IsNullOrEmpty(source.Address))
            {
                target.Address = source.Address;
            }

            target.Comments = source.Comments;
            target.RetentiveEnabled = source.RetentiveEnabled;
            target.DataSharing = source.DataSharing;
            target.EnableVariableLength = source.VariableLength;
            if (source.Size > 0)
            {
                target.Size = source.Size;
            }
        }
    }
}
