/*
 * A Prism event whose arguments hold a screen type together with the screen editor and block panel
 * view models. The constructor sets them once and the properties are get-only.
 */
using Bellero.Infrastructure.Interfaces.TOA;
using Bellero.SharedInterfaces.Defines;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using BRASANO.MiviTia.Interfaces;

namespace Bellero.Modules.ScreenDesign.Events
{
	public class ScreenTypeChangedEvent : PubSubEvent<ScreenTypeChangedEventArgs>
	{
	}

	public class ScreenTypeChangedEventArgs : EventArgs
	{
		/// <summary>
		/// The values are stored as given, with no null checks, so either view model may be null.
		/// </summary>
		public ScreenTypeChangedEventArgs(ScreenTypes screenType, IScreenEditorViewModel screenEditorViewModel,
			IBlockToaPanelViewModel blockToaPanelViewModel)

		{
			this.ScreenType = screenType;
			this.ScreenEditor = screenEditorViewModel;
			this.BlockEditor = blockToaPanelViewModel;
		}

		public IBlockToaPanelViewModel BlockEditor { get; }

		public IScreenEditorViewModel ScreenEditor { get; }

		public ScreenTypes ScreenType { get; }
	}
}
