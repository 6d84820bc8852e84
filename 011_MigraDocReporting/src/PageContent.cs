using System.Collections.Generic;
using System.Drawing;

namespace MigraDocReporting
{
    /// <summary>
    /// Containing the title and subtitle information written on the front page.
    /// </summary>
    public class PageContent
    {
        /// <summary>
        /// Title lines are later joined with a newline after each one; for two lines "A" and "B"
        /// the text is "A\nB\n".
        /// </summary>
        public PageContent(Image image, float scale, string heading, ICollection<string> title)
        {
            Image = image;
            Heading = heading;
            Title = title;
            Scale = scale;
        }

        public ICollection<string> Title { get; set; }
        public Image Image { get; set; }
        public float Scale { get; set; }
        public string Heading { get; set; }
    }
}
