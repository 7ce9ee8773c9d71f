/*
 * A block element that uses the trigger fill, has a single primary attach point at the bottom, and
 * allows comments. A PART_ValueSectionPlaceHolder spacer gets its height from the elements
 * connected below with no part name, and the height is at least SectionMinHeight. Any bottom
 * height change re-measures that spacer.
 */
using System;
using System.Windows;
using Bellero.Modules.ScreenDesign.Scripting.Defaults;
using System.Windows.Controls;

namespace Bellero.Modules.ScreenDesign.Scripting.Controls
{
    /// <summary>
    /// Merkez ve sag kenarlik icerigi olan kontaniner.
    /// </summary>
    public class TriggerElement : BlockElement
    {
        /// <summary>
        /// Stays null when the template lacks the part, and the height-change handler then does
        /// nothing.
        /// </summary>
        private ConnectedElementHeightPlaceHolder _valueSectionPlaceHolder;

        static TriggerElement()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TriggerElement), new FrameworkPropertyMetadata(typeof(TriggerElement)));
            BackgroundProperty.OverrideMetadata(
                typeof(TriggerElement),
                new FrameworkPropertyMetadata(
                    DefaultBrushes.TriggerElementFill,
                    null,
                    CoerceBackground));

            // The only primary point is at the bottom.
            var primaryAttachPoints = ToAttachablePoints(new AttachablePoint { Alignment = AttachPointAlignment.BottomAlignLeft });
            PrimaryPointsProperty.OverrideMetadata(
                typeof(TriggerElement),
                new FrameworkPropertyMetadata(
                    primaryAttachPoints,
                    null,
                    CoercePrimaryPoints));
        }

        /// <inheritdoc/>
        public override void OnApplyTemplate()
        {
            _valueSectionPlaceHolder = GetTemplateChild("PART_ValueSectionPlaceHolder") as ConnectedElementHeightPlaceHolder;
            if (_valueSectionPlaceHolder != null)
            {
                _valueSectionPlaceHolder.HeightFunction = CalculateValueSectionHeight;
            }

            base.OnApplyTemplate();
        }

        private double CalculateValueSectionHeight()
        {
            // The part name is null, and no AttachPointDepth is added. For example, 20 connected
            // against a minimum of 30 gives 30.
            return Math.Max(SectionMinHeight, GetBottomConnectedElementsHeight(this, null));
        }

        internal protected override bool IsCommentAllowed()
        {
            return true;
        }

        /// <inheritdoc />
        protected override void OnBottomElementHeightChanged(string connectedPartName)
        {
            // Re-measures for every part name. Unlike the other elements in this namespace, this
            // override does not call the base handler.
            _valueSectionPlaceHolder?.InvalidateMeasure();
        }
    }
}
