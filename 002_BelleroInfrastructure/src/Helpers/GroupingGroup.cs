/*
 * Forwards grouping commands to whichever IGrouping was last passed to SetActive. With none set,
 * CanGroup and CanUngroup are false and Group and Ungroup do nothing. SetActive and
 * CanExecuteChanged raise a change for "Grouping" so that bindings query again.
 */
using Bellero.Infrastructure.Interfaces;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Infrastructure.Helpers
{
	public class GroupingGroup : BindableBase, IGroupingGroup
	{
		private IGrouping groupingStack;

		public bool CanGroup => groupingStack?.CanGroup ?? false;

		public bool CanUngroup => groupingStack?.CanUngroup ?? false;

		public void CanExecuteChanged()
		{
			OnPropertyChanged("Grouping");
		}

		public void Group()
		{
			groupingStack?.Group();
		}

		public void SetActive(IGrouping stack)
		{
			groupingStack = stack;
			OnPropertyChanged("Grouping");
		}

		public void Ungroup()
		{
			groupingStack?.Ungroup();
		}
	}
}
