/*
 * Computes the rectangle an image occupies inside a layout area from the layout's
 * ProportionalMode, HorizontalAlignment and VerticalAlignment values. The constructor reads three
 * name-to-value mappings from script globals and registers one handler per mode name.
 * ApplyProportionalMode turns the layout's numeric mode into a name through the mapping and calls
 * the matching handler. Alignments are compared against the numbers mapped for Right, Center and
 * Bottom, so any other alignment keeps the incoming position. Sizes are cast with (int) and
 * offsets use integer division, so both are truncated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Bellero.ScriptServices.Interfaces;
using Bellero.SharedInterfaces.Interfaces;
using BRASANO.GalbeNor.Interfaces.Models;

namespace BRASANO.GalbeNor.Models.DrawingUtilities
{
    class ProportionalModeHelper
    {
        /// <summary>
        /// Keys must equal the names in the script's ProportionalMode mapping. A name with no entry
        /// here falls back to the plain rectangle.
        /// </summary>
        IDictionary<string, Func<IImage, int, int, int, int, IPropertyCollectionCore, Rect>> applyProportionalModeFunc;
        /// <summary>
        /// Name-to-value maps from script globals. Each value is cast to int when compared, so
        /// every value must be a boxed int.
        /// </summary>
        IDictionary<string, object> horizontalAlignmentDictionary;
        IDictionary<string, object> proportionalModeDictionary;
        IDictionary<string, object> verticalAlignmentDictionary;

        /// <summary>
        /// First throws InvalidOperationException when the mapping has no "Center" key. These four
        /// properties repeat the lookup on every access.
        /// </summary>
        int HorizontalAlignmentCenter
        {
            get
            {
                return (int)horizontalAlignmentDictionary.First(x => x.Key == "Center").Value;
            }
        }

        int HorizontalAlignmentRight
        {
            get
            {
                return (int)horizontalAlignmentDictionary.First(x => x.Key == "Right").Value;
            }
        }

        int VerticalAlignmentBottom
        {
            get
            {
                return (int)verticalAlignmentDictionary.First(x => x.Key == "Bottom").Value;
            }
        }

        int VerticalAlignmentCenter
        {
            get
            {
                return (int)verticalAlignmentDictionary.First(x => x.Key == "Center").Value;
            }
        }

        public ProportionalModeHelper(IScriptAccessService scriptAccessor)
        {
            applyProportionalModeFunc = new Dictionary<string, Func<IImage, int, int, int, int, IPropertyCollectionCore, Rect>>();
            applyProportionalModeFunc.Add("None", ProportionalModeNone);
            applyProportionalModeFunc.Add("Stretch", ProportionalModeStretch);
            applyProportionalModeFunc.Add("ProportionalStretch", ProportionalModeProportionalStretch);
            applyProportionalModeFunc.Add("Uniform", ProportionalModeUniform);
            applyProportionalModeFunc.Add("UniformToFill", ProportionalModeUniformToFill);

            // Requires the script to define these three globals. Their values are read as ints
            // later.
            proportionalModeDictionary = scriptAccessor.GetGlobal("ProportionalMode").Mapping();
            horizontalAlignmentDictionary = scriptAccessor.GetGlobal("HorizontalAlignment").Mapping();
            verticalAlignmentDictionary = scriptAccessor.GetGlobal("VerticalAlignment").Mapping();
        }

        /// <summary>
        /// Negative width or height is clamped to 0 first. Without a layout, the area is returned
        /// as given.
        /// </summary>
        public Rect ApplyProportionalMode(IImage image, IPropertyCollectionCore imageLayout, int pointX, int pointY, int width, int height)
        {
            var newWidth = width < 0 ? 0 : width;
            var newHeight = height < 0 ? 0 : height;

            if (imageLayout == null)
            {
                return new Rect(pointX, pointY, newWidth, newHeight);
            }

            // Reverse lookup: the first entry whose value equals the layout's mode number gives
            // the mode name. No match yields a default pair with a null Key. Its substitute is not
            // a registered name, so the plain rectangle below is used.
            var proportionalModeName = proportionalModeDictionary.FirstOrDefault(x=> (int)x.Value == (int)imageLayout["ProportionalMode"]).Key ?? string.Empty;
            Func<IImage, int, int, int, int, IPropertyCollectionCore, Rect> proportionalModeFunc;

            if (applyProportionalModeFunc.TryGetValue(proportionalModeName, out proportionalModeFunc))
            {
                return proportionalModeFunc(image, pointX, pointY, newWidth, newHeight, imageLayout);
            }

            return new Rect(pointX, pointY, newWidth, newHeight);
        }

        /// <summary>
        /// Keeps the image's own size and only positions it. Right puts x at width minus the image
        /// width, and Center at half of that, both measured from 0 rather than from pointX.
        /// Example: area width 200 and image 120 give Right 80 and Center 40; an image 160 wide in
        /// a 100 area gives Right -60.
        /// </summary>
        Rect ProportionalModeNone(IImage image, int pointX, int pointY, int width, int height, IPropertyCollectionCore imageLayout)
        {
            var newPointX = pointX;
            var newPointY = pointY;
            var size = image.getSize();

            if ((int)imageLayout["HorizontalAlignment"] == HorizontalAlignmentRight)
            {
                newPointX = width - size.Width;
            }
            else if ((int)imageLayout["HorizontalAlignment"] == HorizontalAlignmentCenter)
            {
                newPointX = (width - size.Width)/2;
            }

            if ((int)imageLayout["VerticalAlignment"] == VerticalAlignmentBottom)
            {
                newPointY = height - size.Height;
            }
            else if ((int)imageLayout["VerticalAlignment"] == VerticalAlignmentCenter)
            {
                newPointY = (height - size.Height)/2;
            }

            return new Rect(newPointX, newPointY, size.Width, size.Height);
        }

        /// <summary>
        /// Fits the image inside the area at its aspect ratio and keeps the top-left at (pointX,
        /// pointY). Example: a 400×200 area (ratio 2) and a square image (ratio 1): the area is
        /// wider, so width becomes 200 × 1 = 200 and the rectangle is 200×200. A 200×400 area
        /// instead keeps width 200 and sets height 200 / 1 = 200.
        /// </summary>
        Rect ProportionalModeProportionalStretch(IImage image, int pointX, int pointY, int width, int height, IPropertyCollectionCore imageLayout)
        {
            var size = image.getSize();
            var imageAspectRatio = (double)size.Width/size.Height;
            var viewerAspectRatio = (double)width/height;

            var nextWidth = width;
            var nextHeight = height;

            if (viewerAspectRatio > imageAspectRatio)
            {
                nextWidth = (int)(height*imageAspectRatio);
            }
            else
            {
                nextHeight = (int)(width/imageAspectRatio);
            }

            return new Rect(pointX, pointY, nextWidth, nextHeight);
        }

        /// <summary>
        /// Fills the whole area and ignores the image's aspect ratio.
        /// </summary>
        Rect ProportionalModeStretch(IImage image, int pointX, int pointY, int width, int height, IPropertyCollectionCore imageLayout)
        {
            return new Rect(pointX, pointY, width, height);
        }

        /// <summary>
        /// Uses the same fit as ProportionalStretch, then aligns only along the axis with spare
        /// room, measured from 0. Example: a 400×200 area and a square image give width 200; Center
        /// x = (400 - 200) / 2 = 100 and Right x = 200.
        /// </summary>
        Rect ProportionalModeUniform(IImage image, int pointX, int pointY, int width, int height, IPropertyCollectionCore imageLayout)
        {
            var size = image.getSize();
            var imageAspectRatio = (double)size.Width/size.Height;
            var viewerAspectRatio = (double)width/height;

            var nextPointX = pointX;
            var nextPointY = pointY;
            var nextWidth = width;
            var nextHeight = height;

            if (viewerAspectRatio > imageAspectRatio)
            {
                nextWidth = (int)(height*imageAspectRatio);

                if ((int)imageLayout["HorizontalAlignment"] == HorizontalAlignmentRight)
                {
                    nextPointX = width - nextWidth;
                }
                else if ((int)imageLayout["HorizontalAlignment"] == HorizontalAlignmentCenter)
                {
                    nextPointX = (width - nextWidth)/2;
                }
            }
            else
            {
                nextHeight = (int)(width/imageAspectRatio);

                if ((int)imageLayout["VerticalAlignment"] == VerticalAlignmentBottom)
                {
                    nextPointY = height - nextHeight;
                }
                else if ((int)imageLayout["VerticalAlignment"] == VerticalAlignmentCenter)
                {
                    nextPointY = (height - nextHeight)/2;
                }
            }

            return new Rect(nextPointX, nextPointY, nextWidth, nextHeight);
        }

        /// <summary>
        /// Covers the area at the image's aspect ratio, overflowing on one axis, and uses negative
        /// offsets to choose the visible part. Example: a 400×200 area and a square image give
        /// height 400 / 1 = 400; Bottom y = -(400 - 200) = -200, Center y = -100, and otherwise y
        /// stays pointY. A 200×400 area gives width 400 and Right x = -200.
        /// </summary>
        Rect ProportionalModeUniformToFill(IImage image, int pointX, int pointY, int width, int height, IPropertyCollectionCore imageLayout)
        {
            var size = image.getSize();
            var imageAspectRatio = (double)size.Width/size.Height;
            var viewerAspectRatio = (double)width/height;

            var nextPointX = pointX;
            var nextPointY = pointY;
            var nextWidth = width;
            var nextHeight = height;

            if (viewerAspectRatio > imageAspectRatio)
            {
                nextHeight = (int)(width/imageAspectRatio);

                if ((int)imageLayout["VerticalAlignment"] == VerticalAlignmentBottom)
                {
                    nextPointY = -(nextHeight - height);
                }
                else if ((int)imageLayout["VerticalAlignment"] == VerticalAlignmentCenter)
                {
                    nextPointY = -(nextHeight - height) / 2;
                }
            }
            else
            {
                // The (int) cast truncates: height 100 with ratio 4/3 gives 133.
                nextWidth = (int)(height*imageAspectRatio);

                if ((int)imageLayout["HorizontalAlignment"] == HorizontalAlignmentRight)
                {
                    nextPointX = -(nextWidth - width);
                }
                else if ((int)imageLayout["HorizontalAlignment"] == HorizontalAlignmentCenter)
                {
                    nextPointX = -(nextWidth - width) /2;
                }
            }

            return new Rect(nextPointX, nextPointY, nextWidth, nextHeight);
        }
    }
}
