using System.Collections.Generic;
using System.Linq;

namespace MigraDocReporting
{
    /// <summary>Provides a mechanism to figure out if the contents of a report element are to be hidden in the report.</summary>
    public class TagFilter
    {
        private readonly IEnumerable<string> hiddenTags;

        /// <summary>Initializes a new instance of the <see cref="TagFilter" /> class.</summary>
        /// <param name="tags">The collection of tags to hide.</param>
        public TagFilter(IEnumerable<string> tags)
        {
            hiddenTags = tags;
        }

        /// <summary>Determines whether the contents of the report element should be shown.</summary>
        /// <param name="reportElement">The element of which the contents might or might not be shown.</param>
        /// <returns><code>true</code> it should be shown; otherwise, <code>false</code>.</returns>
        public bool IsAllowed(ReportSource reportElement)
        {
            // An element with no tags is always allowed.
            bool result = true;
            foreach (var tagToHide in reportElement.GetTags())
            {
                // One matching tag is enough to hide the element. A null tag collection passed to
                // the constructor makes Contains throw here.
                if (hiddenTags.Contains(tagToHide))
                {
                    result = false;
                    break;
                }
            }

            return result;
        }
    }
}
