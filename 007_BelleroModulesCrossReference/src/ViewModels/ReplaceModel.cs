/*
 * Base for replace options: a fixed Name set at construction plus a subclass-supplied DisplayText.
 */
using Bellero.Core.TabManagement;

namespace Bellero.Modules.CrossReference.ViewModels
{
	public abstract class ReplaceModel : ViewModelBase
	{
		public string Name { get; }

		protected ReplaceModel(string name)
		{
			Name = name;
		}

		public abstract string DisplayText { get; }
	}
}
