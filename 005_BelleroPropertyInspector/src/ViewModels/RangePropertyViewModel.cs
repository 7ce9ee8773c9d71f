/*
 * Edits a two-sided range value made of a left operator and number and a right operator and
 * number. The constructor and Reset copy the stored range into local fields and look up the
 * matching operator objects. Each bound setter changes one field, and when that field changes,
 * Update writes all four fields back into the stored range, records an undo step and raises a
 * modified notification. Errors for the operator selectors are read from the target object under
 * the property's dotted name.
 */
using Microsoft.Practices.Unity;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.PropertyMarker;
using BRASANO.MiviTia.Interfaces.Internal;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.PropertyInspector.ViewModels
{
    public sealed class RangePropertyViewModel : AbstractPropertyViewModel
    {
        /// <summary>
        /// Pairs an operator id, as stored in the range value, with the text shown for it in the
        /// selectors.
        /// </summary>
        public class Operator
        {
            public Operator(int id, string operation)
            {
                Id = id;
                Operation = operation;
            }

            public int Id { get; }

            public string Operation { get; }
        }

        #region Operators

        private const int LT = 1;
        private const int LTE = 2;
        private const int GT = 3;
        private const int GTE = 4;
        private const int EQ = 5;
        private const int NEQ = 6;
        /// <summary>
        /// Id 0 means no operator and is shown as empty text.
        /// </summary>
        private const int NONE = 0;
        #endregion

        #region Locals
        private int lhsValue;
        private int rhsValue;
        private Operator selectedLhsOperator;
        private Operator selectedRhsOperator;
        #endregion

        #region Constructor
        public RangePropertyViewModel(IProperty property, IUndoRedoGroup undoGroup, IPropertyObject graphicObj, IScreenFocusManager focusManager, IFactoryAggregator factoryAggregator, ITargetService targetService,
            IPropertyMarkerContainer propertyMarkerContainer, IUnityContainer unityContainer)
            : base(property, undoGroup, graphicObj, focusManager, factoryAggregator, targetService, propertyMarkerContainer, unityContainer)
        {
            // The left list holds every operator except "==", so a stored left EQ finds no match
            // and leaves the left selection null. The right list keeps all seven.
            LeftOperators = CreateOperators().Where(o => o.Id != EQ).ToList();
            RightOperators = CreateOperators();

            // The cast requires Value to hold an IRangeValue; any other type throws
            // InvalidCastException.
            IRangeValue range = (IRangeValue)Value;

            lhsValue = range.LeftValue;
            rhsValue = range.RightValue;

            selectedLhsOperator = LeftOperators.FirstOrDefault(x => x.Id == range.LeftOperator);
            selectedRhsOperator = RightOperators.FirstOrDefault(x => x.Id == range.RightOperator);

            OnPropertyChanged();
        }
        #endregion

        #region Properties
        public IList<Operator> LeftOperators { get; }

        public int LeftValue
        {
            get { return lhsValue; }
            set
            {
                // Update runs only when SetProperty reports a change, so setting the same number
                // again writes nothing and adds no undo step.
                if (SetProperty(ref lhsValue, value))
                {
                    Update();
                }
            }
        }

        public IList<Operator> RightOperators { get; }

        public int RightValue
        {
            get { return rhsValue; }
            set
            {
                if (SetProperty(ref rhsValue, value))
                {
                    Update();
                }
            }
        }

        public Operator SelectedLeftOperator
        {
            get { return selectedLhsOperator; }
            set
            {
                if (SetProperty(ref selectedLhsOperator, value))
                {
                    Update();
                }
            }
        }

        public Operator SelectedRightOperator
        {
            get { return selectedRhsOperator; }
            set
            {
                if (SetProperty(ref selectedRhsOperator, value))
                {
                    Update();
                }
            }
        }
        #endregion

        #region IDataErrorInfo Member

        /// <summary>
        /// Restores the local fields straight from the stored range without going through the
        /// setters, so no Update or undo entry happens. One combined notification then refreshes
        /// the view.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            IRangeValue v = (IRangeValue)Value;
            lhsValue = v.LeftValue;
            selectedLhsOperator = LeftOperators.FirstOrDefault(o => o.Id == v.LeftOperator);

            rhsValue = v.RightValue;
            selectedRhsOperator = RightOperators.FirstOrDefault(o => o.Id == v.RightOperator);

            OnPropertyChanged();
        }

        public override IEnumerable GetErrors(string propertyName)
        {
            if (propertyName == nameof(SelectedLeftOperator) || propertyName == nameof(SelectedRightOperator))
            {
                // Aggregate joins the names in the reverse of the order AncestorsAndSelf yields
                // them. For example, a sequence A, B, C becomes "C.B.A". A leading dot is trimmed
                // if present.
                string name = Property.AncestorsAndSelf().Select(x => x.Name).Aggregate((s, ss) => ss + "." + s).TrimStart('.');
                return ((INotifyDataErrorInfo)TargetObject).GetErrors(name);
            }

            // Only the two operator selectors carry errors; any other name gets null.
            return null;
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);
            OnPropertyChanged();
        }

        protected override void HandleErrorChanged(DataErrorsChangedEventArgs e)
        {
            // When the target reports errors for this property's full name, a selector left at the
            // empty operator re-raises its change so the view calls GetErrors again.
            if (Property?.GetFullName() == e.PropertyName)
            {
                if (SelectedLeftOperator?.Id == NONE)
                {
                    OnPropertyChanged(nameof(SelectedLeftOperator));
                }
                if (SelectedRightOperator.Id == NONE)
                {
                    OnPropertyChanged(nameof(SelectedRightOperator));
                }
            }
        }
        #endregion

        private static IList<Operator> CreateOperators()
        {
            return new List<Operator>
            {
                new Operator(NONE, string.Empty),
                new Operator(LT, "<"),
                new Operator(LTE, "<="),
                new Operator(GT, ">"),
                new Operator(GTE, ">="),
                new Operator(EQ, "=="),
                new Operator(NEQ,"!=")
            };
        }

        private void OnPropertyChanged()
        {
            OnPropertyChanged(nameof(LeftValue));
            OnPropertyChanged(nameof(RightValue));
            OnPropertyChanged(nameof(SelectedLeftOperator));
            OnPropertyChanged(nameof(SelectedRightOperator));
        }

        private void Update()
        {
            // The clone is taken before the stored range is changed in place below, so the later
            // comparison can detect a difference.
            IPropertyValue oldValue = Property.Value.Clone();

            UpdatePropertyAndValue(Property.Value);

            IRangeValue range = (IRangeValue)Property.Value;

            range.LeftValue = lhsValue;
            // Keeps the stored operator if none is selected. This happens when the stored id is
            // missing from the list, such as EQ on the left.
            range.LeftOperator = selectedLhsOperator?.Id ?? range.LeftOperator;

            range.RightOperator = selectedRhsOperator.Id;
            range.RightValue = rhsValue;

            IPropertyValue newValue = range as IPropertyValue;

            // Only a real change is recorded. Undo is pushed with redoOnPushed set, a child
            // property is marked checked, and the notification uses the property's ModifiedName.
            if (!oldValue.Equals(newValue))
            {
                UndoRedo(oldValue, newValue, redoOnPushed: true);
                IsChecked = Property.Parent != null;
                string propertyName = ModifiedName(Property);

                OnPropertyModified(new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
