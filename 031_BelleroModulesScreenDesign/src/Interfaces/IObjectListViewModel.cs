using Bellero.Infrastructure.Interfaces.Screens;
using System.Collections.Generic;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.Modules.ScreenDesign.Interfaces;

public interface IObjectListViewModel
{
	/// <summary>
	///   Contains any root element that could be either an IScreen or a tree view item.
	/// </summary>
	Dictionary<IScreen, IPropertyObjectWithState> RootElements { get; }
}
