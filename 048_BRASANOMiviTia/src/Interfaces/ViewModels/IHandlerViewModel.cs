/*
 * Contract for view models holding replaceable lists of handles and handle paths, with an event
 * for changes to the handle paths.
 */
using BRASANO.MiviTia.Events;
using BRASANO.MiviTia.Helpers;
using BRASANO.MiviTia.Models;
using System;
using System.Collections.Generic;

namespace BRASANO.MiviTia.Interfaces.ViewModels
{
	public interface IHandlerViewModel
    {
		IList<HandlePath> HandlePaths { get; set; }
		IList<Handle> Handles { get; set; }
		event EventHandler<HandlePathsChangedEventArgs> HandlePathsChanged;
	}
}
