/*
 * A control block with an inner if slot. Besides its inward top and outward bottom primary points,
 * it applies IfBlockPoints to the PART_IfBlock template part, which also serves as its items host.
 * A PART_IfPlaceHolder spacer gets CalculateIfSectionHeight as its height function. That height is
 * the total height of the elements connected under the name IfActions plus AttachPointDepth, and
 * never less than IfSectionMinHeight. When that chain's height changes,
 * OnBottomElementHeightChanged re-measures the spacer. The minimum and the calculation are
 * virtual, so IfElseElement can reshape the if section.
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
    /// Icerisinde If ve Then bloklari tutan ve If blogu icerisinde bulunan block.
    /// </summary>
    public class IfElement : BlockElement
    {
        /// <summary>
        /// Locates <see cref="IfBlockPoints"/>
        /// </summary>
        public static readonly DependencyProperty IfBlockPointsProperty;

        /// <summary>
        /// Assigned in OnApplyTemplate. When the template lacks the part it stays null, and height
        /// updates for the if section are skipped.
        /// </summary>
        private ConnectedElementHeightPlaceHolder _ifPlaceHolder;

        [Bindable(true), Category("Appearance")]
        public AttachablePointCollection IfBlockPoints
        {
            get
            {
                return (AttachablePointCollection)GetValue(IfBlockPointsProperty);
            }
            set
            {
                SetValue(IfBlockPointsProperty, value);
            }
        }

        /// <summary>
        /// For example, with a SectionMinHeight of 30 and an AttachPointDepth of 6, this gives 36.
        /// </summary>
        protected virtual double IfSectionMinHeight => SectionMinHeight + AttachPointDepth;

        static IfElement()
        {
            IfBlockPointsProperty = DependencyProperty.Register(
                "IfBlockPoints",
                typeof(AttachablePointCollection),
                typeof(IfElement),
                new FrameworkPropertyMetadata(GetBlockPoints(), null, (d, b) => CoercePoints(d, IfBlockPointsProperty, b)));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(IfElement), new FrameworkPropertyMetadata(typeof(IfElement)));
            BackgroundProperty.OverrideMetadata(
                typeof(IfElement),
                new FrameworkPropertyMetadata(
                    DefaultBrushes.ControlBlockElementFill,
                    null,
                    CoerceBackground));

            // Gives an inward point at the top and an outward point at the bottom.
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
                typeof(IfElement),
                new FrameworkPropertyMetadata(
                    primaryAttachPoints,
                    null,
                    CoercePrimaryPoints));
        }

        /// <inheritdoc />
        protected override string GetItemsHostPartName()
        {
            return "PART_IfBlock";
        }

        /// <summary>
        /// Builds a new collection on each call, holding one BottomAlignLeft point. IfElseElement's
        /// static constructor also calls it for the else slot.
        /// </summary>
        protected static AttachablePointCollection GetBlockPoints()
        {
            return new AttachablePointCollection(
                new[]
                {
                    new AttachablePoint
                    {
                        Alignment = AttachPointAlignment.BottomAlignLeft,
                    }
                }, true);
        }

        protected override void OnBottomElementHeightChanged(string connectedPartName)
        {
            // The comparison is ordinal and case-sensitive. Other part names skip the placeholder
            // and go straight to the base.
            if ("IfActions".Equals(connectedPartName, StringComparison.Ordinal))
            {
                _ifPlaceHolder?.InvalidateMeasure();
            }

            base.OnBottomElementHeightChanged(connectedPartName);
        }

        /// <inheritdoc/>
        public override void OnApplyTemplate()
        {
            // The height function is attached before the base template work runs.
            _ifPlaceHolder = GetTemplateChild("PART_IfPlaceHolder") as ConnectedElementHeightPlaceHolder;
            if (_ifPlaceHolder != null)
            {
                _ifPlaceHolder.HeightFunction = CalculateIfSectionHeight;
            }

            base.OnApplyTemplate();
        }

        protected virtual double CalculateIfSectionHeight()
        {
            // With the values above and 50 for the connected elements, this gives max(36, 50 + 6)
            // = 56. If the connected elements total 0, it gives max(36, 6) = 36.
            return Math.Max(IfSectionMinHeight, GetBottomConnectedElementsHeight(this, "IfActions") + AttachPointDepth);
        }
        
        /// <inheritdoc/>
        protected override IEnumerable<AttachableElement> GetDefaultPartAndAndUpdatePointsOverride()
        {
            // The if part is looked up first but added after the base parts, so the result lists
            // the base elements and then the if block. Concat is lazy, so the sequence is built
            // when it is enumerated.
            var ifPart = GetTemplatePartAndUpdatePoints("PART_IfBlock", IfBlockPoints);
            var baseElements = base.GetDefaultPartAndAndUpdatePointsOverride();
            if (ifPart != null)
            {
                baseElements = baseElements.Concat(new[] { ifPart });
            }

            return baseElements;
        }
    }
}
