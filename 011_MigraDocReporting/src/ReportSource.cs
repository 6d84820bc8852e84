using System.Collections.Generic;

namespace MigraDocReporting
{
    /// <summary>Represents the source of the content and tags of a report.</summary>
    public abstract class ReportSource
    {
        /// <summary>When overridden, returns the collection of report elements.</summary>
        /// <returns>A collection of report elements.</returns>
        protected abstract System.Collections.Generic.ICollection<IElement> ReportContent();
        /// <summary>When overridden, returns the collection of tags of the report elements.</summary>
        /// <returns>A collection of tags.</returns>
        protected abstract IEnumerable<string> Tags();

        internal IEnumerable<IElement> GetContentItems()
        {
            // Passes through whatever collection the subclass returns, on each call.
            return this.ReportContent();
        }

        internal IEnumerable<string> GetTags()
        {
            return this.Tags();
        }
    }
}
