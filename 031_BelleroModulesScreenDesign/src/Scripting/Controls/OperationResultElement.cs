/*
 * Extends OperationElement with an inner operations slot. OperationPoints are applied to
 * PART_OperationsBlock, which is also the items host. A PART_ResultPlaceHolder spacer gets
 * CalculateResultSectionHeight as its height function. That height comes from the elements
 * connected under the name Operation, plus AttachPointDepth, and is at least SectionMinHeight plus
 * AttachPointDepth. When that chain changes height, the spacer is re-measured. The static
 * constructor sets the same background and primary points that OperationElement sets, and the
 * MinHeight default of 47 is inherited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using Bellero.Modules.ScreenDesign.Scripting.Defaults;
using Bellero.Shared.Extensions;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    /// <summary>
    /// Operation + expression
    /// </summary>
    public class OperationResultElement : OperationElement
    {
        /// <summary>
        /// Locates <see cref="OperationPoints"/>
        /// </summary>
        public static readonly DependencyProperty OperationPointsProperty;

        /// <summary>
        /// Stays null when the template has no matching PART_ResultPlaceHolder, and re-measuring is
        /// then skipped.
        /// </summary>
        private ConnectedElementHeightPlaceHolder _resultPlaceHolder;

        [Bindable(true), Category("Appearance")]
        public AttachablePointCollection OperationPoints
        {
            get
            {
                return (AttachablePointCollection)GetValue(OperationPointsProperty);
            }
            set
            {
                SetValue(OperationPointsProperty, value);
            }
        }

        static OperationResultElement()
        {
            OperationPointsProperty = DependencyProperty.Register(
                "OperationPoints",
                typeof(AttachablePointCollection),
                typeof(OperationResultElement),
                new FrameworkPropertyMetadata(GetBlockPoints(), null, (d, b) => CoercePoints(d, OperationPointsProperty, b)));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(OperationResultElement), new FrameworkPropertyMetadata(typeof(OperationResultElement)));
            BackgroundProperty.OverrideMetadata(
                typeof(OperationResultElement),
                new FrameworkPropertyMetadata(
                    DefaultBrushes.OperationElementFill,
                    null,
                    CoerceBackground));

            // Repeats OperationElement's inward-top and bottom pair for this type.
            var primaryAttachPoints = ToAttachablePoints(
                new AttachablePoint
                {
                    Alignment = AttachPointAlignment.TopAlignLeft,
                    Inward = true
                },
                new AttachablePoint
                {
                    Alignment = AttachPointAlignment.BottomAlignLeft,
                });
            PrimaryPointsProperty.OverrideMetadata(
                typeof(OperationResultElement),
                new FrameworkPropertyMetadata(
                    primaryAttachPoints,
                    null,
                    CoercePrimaryPoints));
        }

        /// <inheritdoc />
        protected override string GetItemsHostPartName()
        {
            return "PART_OperationsBlock";
        }

        /// <summary>
        /// Returns a new collection on each call, holding a single BottomAlignLeft point. It is
        /// used only as the default for OperationPoints.
        /// </summary>
        protected static AttachablePointCollection GetBlockPoints()
        {
            return new AttachablePointCollection(
                new[]
                {
                    new AttachablePoint
                    {
                        Alignment = AttachPointAlignment.BottomAlignLeft,
                    },
                }, true);
        }

        protected override void OnBottomElementHeightChanged(string connectedPartName)
        {
            // Only the name Operation, matched ordinally, triggers a re-measure. Every name is
            // still forwarded to the base.
            if ("Operation".Equals(connectedPartName, StringComparison.Ordinal))
            {
                _resultPlaceHolder?.InvalidateMeasure();
            }
            
            base.OnBottomElementHeightChanged(connectedPartName);
        }

        /// <inheritdoc/>
        public override void OnApplyTemplate()
        {
            // The height function is attached before the base template work runs.
            _resultPlaceHolder = GetTemplateChild("PART_ResultPlaceHolder") as ConnectedElementHeightPlaceHolder;
            if (_resultPlaceHolder != null)
            {
                _resultPlaceHolder.HeightFunction = CalculateResultSectionHeight;
            }

            base.OnApplyTemplate();
        }

        private double CalculateResultSectionHeight()
        {
            // With a SectionMinHeight of 30, an AttachPointDepth of 6 and 50 for the connected
            // elements, this gives max(36, 56) = 56. If the connected elements total 0, it gives
            // 36.
            return Math.Max(SectionMinHeight + AttachPointDepth,
                            GetBottomConnectedElementsHeight(this, "Operation") + AttachPointDepth);
        }
        
        /// <inheritdoc/>
        protected override IEnumerable<AttachableElement> GetDefaultPartAndAndUpdatePointsOverride()
        {
            // The operations part is appended after the parts returned by the base, and the
            // sequence is built lazily.
            var operationPart = GetTemplatePartAndUpdatePoints("PART_OperationsBlock", OperationPoints);
            var baseElements = base.GetDefaultPartAndAndUpdatePointsOverride();
            if (operationPart != null)
            {
                baseElements = baseElements.Concat(new[] { operationPart });
            }

            return baseElements;
        }
    }
}
