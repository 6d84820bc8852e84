using System;
using System.Drawing;

namespace MigraDocReporting
{
    /// <summary>
    /// Offers a data structure to represent an image.
    /// </summary>
    public class ImageElement : ReportElement
    {
        private readonly Image image;
        private readonly float scale;
        private readonly string name = "";

        /// <summary>
        /// Initializes a new instance of <see cref="ImageElement"/>.
        /// </summary>
        /// <param name="image">The image as a bitmap.</param>
        /// <param name="scale">The scaleFactor the image should be scaled by.</param>
        public ImageElement(Image image, string name, float scale)
        {
            // Only values above 1 are rejected; zero and negative scales pass this check.
            if (scale > 1.0f)
            {
                throw new ArgumentOutOfRangeException("The scale relativ to the report page has to be 1 or smaller.");
            }
            this.image = image;
            this.name = name;
            this.scale = scale;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ImageElement"/>.
        /// </summary>
        /// <param name="image">The image as a bitmap.</param>
        public ImageElement(Image image, string name)
            : this(image, name, 1f)
        {
        }

        internal override void WriteContent(IReportRenderer visitor, NumberingState report, TagFilter render)
        {
            // A scale of exactly 1, which the two-argument constructor uses, takes the renderer's
            // overload without a scale.
            if (this.scale != 1)
            {
                visitor.AddImage(this.image, this.name, this.scale);
            }
            else
            {
                visitor.AddImage(this.image, this.name);
            }
        }
    }
}
