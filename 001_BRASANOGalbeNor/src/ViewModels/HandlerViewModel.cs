/*
 * Holds an object's handle paths and handles, and announces every replacement of the path list.
 */
using System.Collections.Generic;

using Bellero.ScriptServices.Interfaces.ScriptHost;

using BRASANO.MiviTia.Events;
using BRASANO.MiviTia.Interfaces.ViewModels;
using BRASANO.MiviTia.Models;

namespace BRASANO.GalbeNor.ViewModels
{
	public class HandlerViewModel : IHandlerViewModel
	{
		#region Events

		public event System.EventHandler<HandlePathsChangedEventArgs> HandlePathsChanged;

		#endregion

		#region Public Properties

		IList<HandlePath> _handlePaths;
		public IList<HandlePath> HandlePaths
		{
			get
			{
				return _handlePaths;
			}
			set
			{
				_handlePaths = value;
				// Raised on every assignment, even when the same list or null is assigned; changes
				// made inside the list raise nothing.
				this.HandlePathsChanged?.Invoke(this, new HandlePathsChangedEventArgs { HandlePaths = _handlePaths });
			}
		}

		public IList<Handle> Handles { get; set; }

		#endregion
	}
}
