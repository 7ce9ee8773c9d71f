/*
 * Builds a WPF drop-shadow effect from a property collection. Thickness and alignment codes give a
 * signed x and y offset, which SetOffset turns into a direction angle and a depth. The brush
 * colour is brightened per channel, and its alpha becomes the opacity. One DropShadowEffect
 * instance is kept and changed in place, so the object handed out by GetImplementation reflects
 * later SetShadowProperty calls.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Effects;

using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.GalbeNor.Interfaces.Models;

namespace BRASANO.GalbeNor.Models
{
    internal static class QGraphicsDropShadowEffectExtensions
    {
        //https://en.wikipedia.org/wiki/Gamma_correction
        public static System.Windows.Media.Color Transform(this Color color)
        {
            return new Color
            {
                A = color.A,
                R = Transform(color.R),
                G = Transform(color.G),
                B = Transform(color.B)
            };
        }

        /// <summary>
        /// Raises the channel, scaled to 0..1, to the power 0.4545…, which lifts mid-tones. For
        /// example, 128 gives about 0.731, which times 255 is 186.4 and truncates to 186. The
        /// values 0 and 255 stay unchanged.
        /// </summary>
        private static byte Transform(byte source)
        {
            return (byte)(Math.Pow((source / (double)byte.MaxValue), 0.45454545454545453) * byte.MaxValue);
        }
    }

    public class QGraphicsDropShadowEffect : IGraphicsEffect
    {
        private DropShadowEffect shadow;

        /// <summary>
        /// Until SetShadowProperty supplies values, the shadow is black at half opacity, with no
        /// blur and the default offset.
        /// </summary>
        public QGraphicsDropShadowEffect()
        {
            shadow = new DropShadowEffect();
            shadow.BlurRadius = 0;
            shadow.Color = System.Windows.Media.Colors.Black;
            shadow.Opacity = 0.5;
            IsEnabled = true;
        }

        public bool IsEnabled { get; set; }

        public void SetShadowProperty(IPropertyCollectionCore prop, int offsetAngle = 0)
        {
            // A null collection or a missing Enabled value leaves everything unchanged. Past that
            // point, the thickness and alignment entries must hold boxed ints, since unboxing a
            // missing one throws.
            if (prop == null) return;

            var brush = prop["Color"] as IBrush;

            var enabled = prop["Enabled"];
            if (enabled == null) return;
            bool isEnabled = (bool)enabled;
            int hthick = (int)prop["HorizontalThickness"];
            int halign = (int)prop["HorizontalAlignment"];
            int vthick = (int)prop["VerticalThickness"];
            int valign = (int)prop["VerticalAlignment"];

            int depthX = hthick;
            // Alignment 1 flips the horizontal offset, 4 removes it, and 2 or any other code keeps
            // it as given.
            switch (halign)
            {
                case 1:
                    depthX = -depthX;
                    break;

                case 2:
                    break;

                case 4:
                    depthX = 0;
                    break;
            }

            int depthY = vthick;
            // Vertical offset follows the same scheme, with codes 32 (flip), 128 (remove) and 64
            // (keep).
            switch (valign)
            {
                case 32:
                    depthY = -depthY;
                    break;

                case 64:
                    break;

                case 128:
                    depthY = 0;
                    break;
            }

            SetOffset(depthX, depthY, offsetAngle);
            SetColor(brush);
            IsEnabled = isEnabled;
        }

        public object GetImplementation()
        {
            return shadow;
        }

        private void SetColor(IBrush brush)
        {
            // A missing brush or a non-solid fore brush keeps the current colour and opacity.
            if (brush == null) return;

            var brushType = brush.ForeBrush as SolidColorBrush;
            if (brushType != null)
            {
                shadow.Color = brushType.Color.Transform();
                // Opacity comes from the alpha byte; for example, 128 gives about 0.5.
                shadow.Opacity = brushType.Color.A / (double)byte.MaxValue;
            }
        }

        /// <summary>
        /// Direction in degrees comes from the offset vector with y negated. For example, (3, 4)
        /// gives atan(4/3) = 53.13, so Direction is -53.13 and depth is 5, while (-3, 4) gives 180
        /// + 53.13 = 233.13. With x at 0, the division gives an infinity and atan yields plus or
        /// minus 90.
        /// </summary>
        private void SetOffset(int positionX, int positionY, int offsetAngle)
        {
            var angle = Math.Atan(positionY / (double)positionX) * 180.0 / Math.PI;
            if (positionX < 0)
            {
                shadow.Direction = 180.0 - angle;
            }
            else
            {
                shadow.Direction = -angle;
            }
            // The extra angle is reduced modulo 360 and keeps its sign, so 370 adds 10 and -370
            // subtracts 10.
            shadow.Direction += offsetAngle % 360;
            shadow.ShadowDepth = Math.Sqrt(positionX * positionX + positionY * positionY);
        }
    }
}
