/*
 * Adds nothing to DataModelObservableCollection; it only restricts elements to IDataModel.
 */
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Models;

namespace Bellero.DomainLayer.Services.Device
{
	internal class DataModelCollection<T> : DataModelObservableCollection<T> where T : IDataModel
	{
	}
}
