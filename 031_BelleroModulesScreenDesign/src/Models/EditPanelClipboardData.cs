/*
 * A serializable holder for clipboard content: a sequence of property dictionaries plus a flag
 * telling whether a container is included.
 */
using System;
using System.Collections.Generic;

namespace Bellero.Modules.ScreenDesign.Models
{
	[Serializable()]
	public class EditPanelClipboardData
	{
		public IEnumerable<IDictionary<string, object>> ClipboardData { get; set; }

		public bool ClipboardHasContainer { get; set; }
	}
}
