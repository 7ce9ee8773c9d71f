/*
 * Describes a named group of tool chest contents that can be expanded, filled, cleared and
 * disposed.
 */
using BRASANO.MiviTia.Interfaces.ViewModels;
using System;

namespace Bellero.Modules.ScreenDesign.Interfaces
{
	public interface IAssetGroup : IDisposable
	{
		string Name { get; set; }
		bool IsExpanded { get; set; }
		void Add(IToolChestContentsViewModel content);
		void Clear();
	}
}
