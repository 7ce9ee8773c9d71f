/*
 * Adds an else slot to IfElement: ElseBlockPoints are applied to PART_ElseBlock, and a
 * PART_ElsePlaceHolder spacer is sized from the elements connected under the name ElseActions. It
 * moves the attach-depth allowance from the if section to the else section. The if section's
 * minimum and its computed height both lose AttachPointDepth, while the else section gains the
 * +AttachPointDepth that IfElement gives its if section. No primary points are set here, so it
 * keeps IfElement's inward-top and bottom points. A height change for ElseActions re-measures the
 * else spacer, and the call then passes to IfElement, which handles IfActions.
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
    public class IfElseElement : IfElement
    {
        public static readonly DependencyProperty ElseBlockPointsProperty;

        private ConnectedElementHeightPlaceHolder _elsePlaceHolder;

        [Bindable(true), Category("Appearance")]
        public AttachablePointCollection ElseBlockPoints
        {
            get
            {
                return (AttachablePointCollection)GetValue(ElseBlockPointsProperty);
            }
            set
            {
                SetValue(ElseBlockPointsProperty, value);
            }
        }

        /// <summary>
        /// With a SectionMinHeight of 30 and a depth of 6, this gives 24, where IfElement gives 36.
        /// </summary>
        protected override double IfSectionMinHeight => SectionMinHeight - AttachPointDepth;

        protected double ElseSectionMinHeight => SectionMinHeight + AttachPointDepth;

        static IfElseElement()
        {
            ElseBlockPointsProperty = DependencyProperty.Register(
                "ElseBlockPoints",
                typeof(AttachablePointCollection),
                typeof(IfElseElement),
                new FrameworkPropertyMetadata(GetBlockPoints(), null, (d, b) => CoercePoints(d, ElseBlockPointsProperty, b)));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(IfElseElement), new FrameworkPropertyMetadata(typeof(IfElseElement)));
            BackgroundProperty.OverrideMetadata(
                typeof(IfElseElement),
                new FrameworkPropertyMetadata(
                    DefaultBrushes.ControlBlockElementFill,
                    null,
                    CoerceBackground));
        }

        /// <inheritdoc />
        protected override void OnBottomElementHeightChanged(string connectedPartName)
        {
            if ("ElseActions".Equals(connectedPartName, StringComparison.Ordinal))
            {
                _elsePlaceHolder?.InvalidateMeasure();
            }

            base.OnBottomElementHeightChanged(connectedPartName);
        }

        /// <inheritdoc/>
        public override void OnApplyTemplate()
        {
            // This runs before IfElement.OnApplyTemplate. That method then hooks up the if
            // placeholder, which calls the CalculateIfSectionHeight override below through virtual
            // dispatch.
            _elsePlaceHolder = GetTemplateChild("PART_ElsePlaceHolder") as ConnectedElementHeightPlaceHolder;
            if (_elsePlaceHolder != null)
            {
                _elsePlaceHolder.HeightFunction = CalculateElseSectionHeight;
            }

            base.OnApplyTemplate();
        }

        private double CalculateElseSectionHeight()
        {
            // With a SectionMinHeight of 30, a depth of 6 and 40 for the connected elements, this
            // gives max(36, 46) = 46.
            return Math.Max(ElseSectionMinHeight, GetBottomConnectedElementsHeight(this, "ElseActions") + AttachPointDepth);
        }

        protected override double CalculateIfSectionHeight()
        {
            // With the same numbers, this gives max(24, 40 - 6) = 34.
            return Math.Max(IfSectionMinHeight, GetBottomConnectedElementsHeight(this, "IfActions") - AttachPointDepth);
        }
        
        /// <inheritdoc/>
        protected override IEnumerable<AttachableElement> GetDefaultPartAndAndUpdatePointsOverride()
        {
            // Fetches the else part before the base fetches the if part. The resulting order is
            // the BlockElement parts, then the if block, then the else block.
            var elsePart = GetTemplatePartAndUpdatePoints("PART_ElseBlock", ElseBlockPoints);
            var baseElements = base.GetDefaultPartAndAndUpdatePointsOverride();
            if (elsePart != null)
            {
                baseElements = baseElements.Concat(new[] { elsePart });
            }

            return baseElements;
        }
    }
}
