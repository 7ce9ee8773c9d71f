/*
 * Represents one row of cross-reference search results for binding. It wraps the found reference
 * item, the feedback message that describes the target, and the source info. TargetPath and
 * TargetType are derived from the feedback message, and SourceProperty is derived from the source
 * info. Dispose releases both the source info and the target info.
 */
using System;
using Bellero.DomainLayer.Interfaces.Models.CrossReference;
using Bellero.Infrastructure.FeedbackMessages;
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Modules.CrossReference.ViewModels
{
    public class CrossReferenceItemViewModel : BindableBase, IDisposable
    {
        private readonly FeedbackMessage _targetInfo;

        private IReferenceItem _referenceItem;

        private ISourceInfo _sourceInfo;

        public CrossReferenceItemViewModel(IReferenceItem referenceItem, FeedbackMessage feedbackMessage, ISourceInfo sourceInfo)
        {
            _referenceItem = referenceItem;
            _targetInfo = feedbackMessage;
            _sourceInfo = sourceInfo;
        }

        public IReferenceItem ReferenceItem
        {
            get { return _referenceItem; }
        }

        public ISourceInfo SourceInfo
        {
            get { return _sourceInfo; }
            set
            {
                _sourceInfo = value;
                OnPropertyChanged("SourceInfo");
            }
        }

        /// <summary>
        /// Reads through SourceInfo, so SourceInfo must be non-null whenever this is read.
        /// </summary>
        public string SourceProperty
        {
            get { return this.SourceInfo.SourceProperty; }
        }

        public FeedbackMessage TargetInfo
        {
            get { return _targetInfo; }
            set
            {
                SetProperty(ref value, _targetInfo);
            }
        }

        /// <summary>
        /// Appends the property to the path when a property is present. For example, Path
        /// "Screen1.Button" with Property "Text" gives "Screen1.Button.Text", and a null or empty
        /// Property gives just "Screen1.Button".
        /// </summary>
        public string TargetPath
        {
            get
            {
                if (!string.IsNullOrEmpty(TargetInfo.Property))
                    return $"{TargetInfo.Path}.{TargetInfo.Property}";
                return TargetInfo.Path;
            }
        }

        /// <summary>
        /// Shows the feedback message's source display name as the row's target type.
        /// </summary>
        public string TargetType
        {
            get { return TargetInfo.SourceDisplayName; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clears SourceInfo through its setter, which raises a change notification; after this,
        /// SourceProperty can no longer be read.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                SourceInfo = null;
                TargetInfo = null;
            }
        }
    }
}
