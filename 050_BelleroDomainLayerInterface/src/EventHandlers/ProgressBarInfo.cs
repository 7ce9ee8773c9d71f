/*
 * Mutable description of a progress bar's state: a progress value, a title, a message with an
 * optional argument, and an indeterminate flag. Both constructors set every field, and every
 * stored property has a public setter, so the state can change after construction.
 */
namespace Bellero.DomainLayer.Interface.EventHandlers
{
    public class ProgressBarInfo
    {
        private bool _isIndeterminate;

        private string _message;

        private string _messagearg;

        private int _progress;

        private string _title;

        /// <summary>
        /// Sets MessageArg to an empty string, so HasArg is false for objects built this way.
        /// </summary>
        public ProgressBarInfo(int progress, string message, string title, bool isIndeterminate = false)
        {
            this.Progress = progress;
            this.Message = message;
            this.IsIndeterminate = isIndeterminate;
            this.Title = title;
            this.MessageArg = string.Empty;
        }

        /// <summary>
        /// Passing null or an empty messageArg leaves HasArg false; any other string, such as "3",
        /// makes it true.
        /// </summary>
        public ProgressBarInfo(int progress, string message, string title, string messageArg, bool isIndeterminate = false)
        {
            this.Progress = progress;
            this.Message = message;
            this.IsIndeterminate = isIndeterminate;
            this.Title = title;
            this.MessageArg = messageArg;
        }

        /// <summary>
        /// Computed on every read from MessageArg, so setting MessageArg later changes the result.
        /// </summary>
        public bool HasArg
        {
            get
            {
                return !string.IsNullOrEmpty(MessageArg);
            }
        }

        public bool IsIndeterminate
        {
            get
            {
                return this._isIndeterminate;
            }

            set
            {
                this._isIndeterminate = value;
            }
        }

        public string Message
        {
            get
            {
                return this._message;
            }

            set
            {
                this._message = value;
            }
        }

        public string MessageArg
        {
            get
            {
                return this._messagearg;
            }

            set
            {
                this._messagearg = value;
            }
        }

        /// <summary>
        /// No range is checked, so any int, including a negative one, is stored as given.
        /// </summary>
        public int Progress
        {
            get
            {
                return this._progress;
            }

            set
            {
                this._progress = value;
            }
        }

        public string Title
        {
            get
            {
                return this._title;
            }

            set
            {
                this._title = value;
            }
        }
    }
}
