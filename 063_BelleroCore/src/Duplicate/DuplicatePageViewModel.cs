using System.Threading.Tasks;

namespace Bellero.Core.Duplicate
{
    /// <summary>A page of the duplicate wizard, working on the wizard's context.</summary>
    public abstract class DuplicatePageViewModel : BindableBase
    {
        private object _duplicateContext;
        private string _iconName;

        public abstract string Title { get; }

        public string IconName
        {
            get => _iconName;
            set => SetProperty(ref _iconName, value);
        }

        /// <summary>The context of the wizard, set before the page is first shown.</summary>
        public virtual object DuplicateContext
        {
            get => _duplicateContext;
            set
            {
                if (SetProperty(ref _duplicateContext, value))
                {
                    OnContextUpdated();
                }
            }
        }

        /// <summary>Whether the wizard goes on past this page (false keeps it on the page).</summary>
        public virtual Task<bool> MoveNextAsync() => Task.FromResult(true);

        /// <summary>Whether the wizard passes this page by.</summary>
        public virtual Task<bool> CanSkipAsync() => Task.FromResult(false);

        /// <summary>Called each time the page is shown.</summary>
        public virtual Task OnActiveAsync() => Task.CompletedTask;

        protected virtual void OnContextUpdated()
        {
        }
    }

    /// <summary>The page the wizard starts on.</summary>
    public abstract class FirstDuplicatePageViewModel : DuplicatePageViewModel
    {
    }

    /// <summary>A page between the first and the last.</summary>
    public abstract class IntermediateDuplicatePageViewModel : DuplicatePageViewModel
    {
    }

    /// <summary>The page the wizard finishes on.</summary>
    public abstract class LastPageViewModel : DuplicatePageViewModel
    {
    }
}
