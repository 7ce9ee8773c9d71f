/*
 * Base view model for a small value indicator shown beside a graphic object. Assigning ObjectVM
 * reads the read-only state and the current value from the object's parent, for the property that
 * the subclass names. It hides the indicator when there is no parent or no value. Update rereads
 * the value and moves the indicator to the point the subclass computes. Setting Value to a new
 * integer stores it, raises a delayed change notification and writes back to the parent if the
 * parent holds a different value.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Windows;

using Microsoft.Practices.Prism.Mvvm;

using BRASANO.MiviTia.Interfaces;
using BRASANO.MiviTia.Interfaces.Internal;
using BRASANO.MiviTia.Helpers;

namespace BRASANO.MiviTia.ViewModels.IndicatorControl
{
    public abstract class AbstractIndicatorControlViewModel : BindableBase, IIndicatorControlViewModel
    {
        #region フィールド

        protected string propertyName;

        private bool disposed;
        private int intValue;
        private bool isReadOnly;
        private bool isVisible;
        private int left;
        private IGraphicObjectViewModel objectVM;
        private int top;
        private Subject<object> valueChange;

        #endregion

        #region コンストラクタ

        public AbstractIndicatorControlViewModel() : base()
        {
            left = 0;
            top = 0;
            intValue = 0;
            objectVM = null;
            isVisible = true;
            isReadOnly = false;
            valueChange = new Subject<object>();

            // Bursts of changes collapse into one "Value" notification, raised 32 ms after the
            // last change. It runs on the synchronization context that was current when the view
            // model was built.
            valueChange
                .Throttle(TimeSpan.FromMilliseconds(32))
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(_ => OnPropertyChanged("Value"));
        }

        #endregion

        #region インスタンスメソッド

        public void Dispose()
        {
            Dispose(true);
        }

        private void InitIsReadOnly()
        {
            // Read-only if the object itself reports so, or if the parent reports so for this
            // property. A missing object or parent counts as false.
            var readOnly = ObjectVM?.GetIndicatorReadOnly(null, null) ?? false;
            var parentReadOnly = ObjectVM?.Parent?.GetIndicatorReadOnly(ObjectVM, propertyName) ?? false;
            IsReadOnly = readOnly | parentReadOnly;
        }

        #endregion

        #region プロパティ

        public bool IsReadOnly
        {
            get { return isReadOnly; }

            protected set
            {
                SetProperty(ref isReadOnly, value);
            }
        }

        public bool IsVisible
        {
            get { return isVisible; }

            protected set
            {
                SetProperty(ref isVisible, value);
            }
        }

        public int Left
        {
            get { return left; }

            protected set
            {
                SetProperty(ref left, value);
            }
        }

        public IGraphicObjectViewModel ObjectVM
        {
            get { return objectVM; }

            set
            {
                if (ObjectVM != value)
                {
                    if (SetProperty(ref objectVM, value))
                    {
                        InitIsReadOnly();

                        // An object without a parent supplies no value, so the indicator is hidden
                        // and the old value is kept.
                        if (ObjectVM?.Parent == null)
                        {
                            Hide();
                            return;
                        }

                        // The pattern match fails only for a null value, which hides the
                        // indicator. Otherwise the notification here is raised at once, not
                        // throttled.
                        if (ObjectVM.Parent.GetIndicatorValue(ObjectVM, propertyName) is object indicatorValue)
                        {
                            Value = indicatorValue;
                            OnPropertyChanged("Value");
                        }
                        else
                        {
                            Hide();
                        }
                    }
                }
            }
        }

        public int Top
        {
            get { return top; }

            protected set
            {
                SetProperty(ref top, value);
            }
        }

        public object Value
        {
            get { return intValue; }

            set 
            {
                // A null value is ignored, and visibility stays as it is.
                if (value == null)
                    return;

                Show();

                // Any value whose text parses as an int is accepted, so "45" and 45 act alike. A
                // value such as "12.5" leaves the stored value unchanged, but the indicator has
                // already been shown.
                if (int.TryParse(value.ToString(), out int parsedValue) && intValue != parsedValue)
                {
                    var oldValue = intValue;
                    intValue = parsedValue;

                    valueChange.OnNext(null);

                    SetIndicatorValue(oldValue);
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                valueChange.Dispose();
            }

            disposed = true;
        }

        protected void Hide()
        {
            IsVisible = false;
        }

        protected void Show()
        {
            // Only a change from hidden to visible raises the extra, immediate Value notification.
            if (isVisible)
                return;

            IsVisible = true;
            OnPropertyChanged("Value");
        }

        #endregion

        #region インスタンスメソッド

        /// <summary>
        /// Does nothing until an ObjectVM with a parent is set, which also keeps the subclass
        /// GetControlPosition from reaching a null object.
        /// </summary>
        public void Update(Rect rect, double scale)
        {
            if (ObjectVM == null || ObjectVM.Parent == null)
                return;

            var value = ObjectVM.Parent.GetIndicatorValue(ObjectVM, propertyName);
            Value = value;

            var position = GetControlPosition(rect, scale);
            // The int casts truncate toward zero, so 12.9 becomes 12.
            Left = (int)position.X;
            Top = (int)position.Y;
        }

        #endregion

        #region インスタンスメソッド

        private void SetIndicatorValue(int oldValue)
        {
            if (ObjectVM == null || ObjectVM.Parent == null)
                return;

            var parent = ObjectVM.Parent;
            var value = parent.GetIndicatorValue(ObjectVM, propertyName);
            // Writes back only when the parent's value differs. After Update reads 30 the check
            // sees 30 and writes nothing; setting 45 later sends old value 30 and new value 45
            // under PropertyFullName.
            if (intValue != (int)value)
            {
                parent.SetIndicatorValue(ObjectVM, PropertyFullName, oldValue, intValue);
            }
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// Name used for writes to the parent; reads always use propertyName.
        /// </summary>
        protected virtual string PropertyFullName
        {
            get { return propertyName; }
        }

        #endregion

        #region インスタンスメソッド

        public abstract Point GetControlPosition(Rect rect, double scale);

        #endregion
    }
}
