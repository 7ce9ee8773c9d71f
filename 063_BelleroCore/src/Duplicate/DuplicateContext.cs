using System.Collections.Generic;
using System.Linq;

namespace Bellero.Core.Duplicate
{
    /// <summary>
    /// What the pages of one duplicate wizard share: how many copies to make, how many objects may still be added, and
    /// the error that stops the wizard on its page.
    /// </summary>
    public class DuplicateContext : BindableBase
    {
        private int _numberOfDuplicates;
        private string _error;

        public int NumberOfDuplicates
        {
            get => _numberOfDuplicates;
            set => SetProperty(ref _numberOfDuplicates, value);
        }

        /// <summary>How many objects of each kind the project may still take.</summary>
        public DuplicateLimits Limits { get; set; } = new DuplicateLimits();

        /// <summary>The error that keeps the wizard on its page; null when there is none.</summary>
        public string Error
        {
            get => _error;
            private set
            {
                if (SetProperty(ref _error, value))
                {
                    OnPropertyChanged(nameof(HasErrors));
                }
            }
        }

        public bool HasErrors => !string.IsNullOrEmpty(Error);

        public void SetError(string error) => Error = error;

        public void ClearErrors() => Error = null;
    }

    /// <summary>How many objects of each kind a duplicate may still add before the application limits.</summary>
    public class DuplicateLimits
    {
        public int Variables { get; set; }

        public int LocalVariables { get; set; }
    }

    public enum DuplicateErrorTypes
    {
        Warning,
        Error,
    }

    /// <summary>A message that the wizard's error page lists; two items of the same kind and text are one.</summary>
    public sealed class DuplicateErrorItem
    {
        public DuplicateErrorItem(DuplicateErrorTypes errorType, string message)
        {
            ErrorType = errorType;
            Message = message;
        }

        public DuplicateErrorTypes ErrorType { get; }

        public string Message { get; }

        public override bool Equals(object obj) => obj is DuplicateErrorItem other && other.ErrorType == ErrorType && other.Message == Message;

        public override int GetHashCode() => ((int)ErrorType * 397) ^ (Message?.GetHashCode() ?? 0);
    }
}
