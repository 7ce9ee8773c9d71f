 /*
  * Wraps one variable as a row for a variable selector, exposing the model's fields and a
  * flattened list of its leaf children. The constructor passes each child of the model to
  * GetAllChildVariables, which recurses through parent nodes and adds each leaf that passes the
  * selector-type filter as a new row in Children. Folder data comes from a variable service that
  * is resolved lazily from the "IocContainer" resource and cached in a field. Dispose tears down
  * the child rows recursively before releasing the model.
  */
 using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.Variable;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.Infrastructure;
using Bellero.Infrastructure.Helpers;
using Bellero.PropertyInspector.Defines;
using Bellero.Utilities;
using Microsoft.Practices.Unity;

namespace Bellero.PropertyInspector.ViewModels.BindingSelectors
{
	public sealed class VariableItemBindingViewModel : WeakViewModelBase<IVariable>, IDisposable
	{
		#region Constants and Fields

		/// <summary>
		/// FolderName returns this when no folder name is found, so variables without a folder sort
		/// together.
		/// </summary>
		private const string NotInFolder = "None";
		private ObservableCollection<VariableItemBindingViewModel> _children;
		private bool _isDetailsButtonVisible;
		private bool isSelected;
		private VariableSelectorType selectorType;
		private IVariableService variableService;

		#endregion Constants and Fields

		#region Constructors and Destructors

		/// <summary>
		/// Children are built before the details button state is set, and the button is shown only
		/// when at least one child passed the filter. Child rows are created with the default
		/// selector type None.
		/// </summary>
		public VariableItemBindingViewModel(IVariable variable, bool isSelected, VariableSelectorType selectorType = VariableSelectorType.None) : base(variable)
		{
			this.selectorType = selectorType;
            this.isSelected = isSelected;
			_children = new ObservableCollection<VariableItemBindingViewModel>();

			if (variable != null && variable.Children != null)
			{
				foreach (var item in Model.Children)
				{
					GetAllChildVariables(item, isSelected);
				}
				
				if (_children.Count > 0)
				{
					IsDetailsButtonVisible = true;
				}
			}
		}

        #endregion Constructors and Destructors

		#region Public Properties

	    public string Address
	    {
		    get { return Model.Address; }
		    set { Model.Address = value; }
	    }

	    public string ArrayDimension
	    {
		    get { return Model.ArrayDimension; }
	    }

	    public bool ArrayEnabled
	    {
		    get { return Model.ArrayEnabled; }
	    }

	    public ObservableCollection<VariableItemBindingViewModel> Children
		{
			get { return _children; }
		}

		public int FolderId
		{
			get { return Model.FolderId; }
		}
        
        /// <summary>
        /// To be able to Sort Property by FolderName (Replace of FolderId)
        /// </summary>
        public string FolderName
		{
			get
			{
				if (!string.IsNullOrEmpty(GetFolderName()))
				{
					return GetFolderName();
				}

				return NotInFolder;
			}
		}

		public ObservableCollection<IVariableFolder> Folders
		{
			get
			{
				var service = GetVariableService();

				// Each read builds a new collection from the service's folders; the result is null
				// when no service can be resolved.
				return service == null ? null : service.Folders.ToObservableCollection();
			}
		}

		public string FullName
		{
			get { return Model.FullName; }
		}

		public override bool HasErrors
		{
			get { return false; }
		}

		public int Id
		{
			get { return Model.Id; }
		}

		/// <summary>
		/// Decide if the Details Button on the Selector for Bool Variables should be visible
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is details button visible; otherwise, <c>false</c>.
		/// </value>
		public bool IsDetailsButtonVisible
		{
			get { return _isDetailsButtonVisible; }
			set
			{
				_isDetailsButtonVisible = value;
				OnPropertyChanged(() => IsDetailsButtonVisible);
			}
		}

		public bool IsSelected
		{
			get { return isSelected; }
			set
			{
				if (IsSelected != value)
				{
					this.SetProperty(ref isSelected, value, nameof(IsSelected));
				}
			}
		}

		public string Name
		{
			get { return Model.Name; }
			set { Model.Name = value; }
		}

		public string Source
		{
			get { return Model.Source; }
			set { Model.Source = value; }
		}

		public string Type
		{
			get { return Model.DataType; }
			set { Model.SetDataType(value, false); }
		}

		public string TypeName
		{
			get
			{
				// Only a top-level UDT variable (empty VariableParent) with a known UdtType shows
				// a UDT name; every other variable shows its VariableType enum name.
				if (Model.VariableType == VariableTypes.UDT && Model.UdtType != null && string.IsNullOrEmpty(Model.VariableParent))
				{
                    if (Model.UdtType.VarTypeName.Equals(UdtTypes.Array))
	                {
		                // Each dimension appends "From...To,", then the trailing comma is removed
		                // and "]" is added: element type INT with dimensions 0..9 and 1..3 gives
		                // "INT[0...9,1...3]".
		                var arrayDims = Model.UdtType.ElementVariableTypes + "[";
		                Model.UdtType.ArrayDimensions.ForEach(x =>
		                {
			                arrayDims = arrayDims + x.From + "..." + x.To + ",";
		                });
		                arrayDims = arrayDims.Remove(arrayDims.Length - 1, 1);
		                arrayDims = arrayDims + "]";

		                return arrayDims;
	                }

                    return Model.UdtType.Name;
				}

				return Model.VariableType.ToString();
			}
		}

		public IVariable VariableModel
		{
			get { return Model; }
		}

		public string VariableParent
		{
			get { return Model.VariableParent; }
		}

		#endregion Public Properties

		#region IDisposable Members

		/// <summary>
		/// Child rows are disposed first and the collection is set to null, so Children returns
		/// null afterwards; CleanUp runs before Model is cleared.
		/// </summary>
		public void Dispose()
		{
			if (_children != null)
			{
				_children.ForEach(x => x.Dispose());
				_children = null;
			}

			CleanUp();
			Model = null;
		}

		#endregion IDisposable Members

		#region Public Methods

		/// <summary>
		/// Returns the leaves found under parent nodes and also adds each accepted leaf to this
		/// row's Children. A leaf is accepted when the selector type is None, is Bool and the
		/// variable is BOOL, or is Level and its type is not in UnsupportedLevelVariables. A
		/// variable that is not a parent with children is added as a row only when its
		/// VariableParent is non-null, and it never goes into the returned list.
		/// </summary>
		public IEnumerable<IVariable> GetAllChildVariables(IVariable variable, bool isVariableSelected)
		{
			var variableList = new List<IVariable>();

			if (variable.IsParent && variable.Children != null)
			{
				foreach (var item in variable.Children)
				{
					if (item.IsParent)
					{
						variableList.AddRange(GetAllChildVariables(item, isVariableSelected));
					}
					else
					{
                        if (selectorType == VariableSelectorType.None || (selectorType == VariableSelectorType.Bool && item.VariableType == VariableTypes.BOOL) || (selectorType == VariableSelectorType.Level && !VariableSelectorConstants.UnsupportedLevelVariables.Contains(item.VariableType)))
						{
							variableList.Add(item);
							_children.Add(new VariableItemBindingViewModel(item, isVariableSelected));
						}
					}
				}
			}
			else 
			{
                if (variable.VariableParent != null)
				{
                   if (selectorType == VariableSelectorType.None || (selectorType == VariableSelectorType.Bool && variable.VariableType == VariableTypes.BOOL) || (selectorType == VariableSelectorType.Level && !VariableSelectorConstants.UnsupportedLevelVariables.Contains(variable.VariableType)))
					{
						_children.Add(new VariableItemBindingViewModel(variable, isVariableSelected));
					}
				}
			}

			return variableList;
		}

        /// <summary>
        /// The service is resolved once and then cached. If the resource is missing or is not an
        /// IUnityContainer, null is returned and resolution is tried again on the next call.
        /// </summary>
        private IVariableService GetVariableService()
		{
			if (variableService == null)
			{
				var container = ResourceHelper.GetResource("IocContainer") as IUnityContainer;
				variableService = container?.Resolve<IVariableService>();
			}
			return variableService;
		}

		/// <summary>
		/// Builds a dotted path by following ParentId links until it reaches a root (ParentId 0) or
		/// a folder that is not found. For example, "Pumps" under "Plant" gives "Plant.Pumps". The
		/// result is empty when the model's own folder is not found.
		/// </summary>
		private string GetFolderName()
		{
			var folder = GetVariableService()?.FindFolderById(Model.FolderId, 0);
			if (folder == null)
			{
				return string.Empty;
			}

			var folderName = folder.Name;
			while (folder != null && folder.ParentId != 0)
			{
				folder = variableService?.FindFolderById(folder.ParentId, 0);
				if (folder != null)
				{
					folderName = folder.Name + "." + folderName;
				}
			}

			return folderName;
		}

		#endregion Public Methods
	}
}
