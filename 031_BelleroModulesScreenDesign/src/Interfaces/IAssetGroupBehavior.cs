/*
 * Describes a disposable behavior that is loaded onto and unloaded from an asset group.
 */
using System;

namespace Bellero.Modules.ScreenDesign.Interfaces
{
	public interface IAssetGroupBehavior : IDisposable
	{
		void Load(IAssetGroup assetGroup);
		void Unload(IAssetGroup assetGroup);
	}
}
