/*
 * Classifies the output that a newly launched server printed into a ResolutionState, and sets
 * Prefix and Suffix to the matching user-facing texts. Only lines containing ERROR count, and only
 * the first such line decides the result. The checks run in a fixed order: journal space, then the
 * two bind failures, then the data directory, and finally any other error, which gives Closed.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using BRASATRA.Sync.NoSql.Properties;

namespace s4syno
{
    internal class MongoStartupAnalyzer
    : IKeyResolver
    {
        public const string JournalSpaceError = "ERROR: Insufficient free space for journal files";
        public const string PortAccessDeniedError = "ERROR: listen(): bind() failed errno:10013";
        public const string PortInUseError = "ERROR: listen(): bind() failed errno:10048";
        public const string DataDirectoryError = "ERROR: dbpath";
        private const string RequiredSpaceRegex = "[0-9]{1,4}MB ";

        public ResolutionState Resolve(IEnumerable<string> outputMessages)
        {
            var executionErrors = outputMessages
                .Where(m => m != null && m.Contains("ERROR"))
                .ToList();

            // Reset on each call, so an Unset result leaves both texts empty rather than stale.
            this.Prefix = string.Empty;
            this.Suffix = string.Empty;

            if (!executionErrors.Any())
                return ResolutionState.Unset;

            var executionError = executionErrors.First();

            // Pending for journal space; the suffix tries to read the needed size from the line
            // after the error.
            if (executionError.Contains(JournalSpaceError))
            {
                this.Prefix = Resources.DiskSpaceError;
                this.Suffix = FormatRequiredSpace(executionError, outputMessages.ToList());
                return ResolutionState.Pending;
            }

            // Active for either bind failure, which MongoServer2 answers by retrying on the next
            // port.
            if (executionError.Contains(PortAccessDeniedError)
                || executionError.Contains(PortInUseError))
            {
                this.Prefix = Resources.ServerStartError;
                this.Suffix = Resources.ServerStartErrorDetail;
                return ResolutionState.Active;
            }

            if (executionError.Contains(DataDirectoryError))
            {
                this.Prefix = Resources.DatabaseMissingError;
                this.Suffix = Resources.DatabaseMissingErrorDetail;
                return ResolutionState.Suspended;
            }

            this.Prefix = Resources.ServerStartError;
            this.Suffix = Resources.ServerStartErrorDetail;
            return ResolutionState.Closed;
        }

        public string Prefix { get; private set; }
        public string Suffix { get; private set; }

        private static string FormatRequiredSpace(string outputMessage, IList<string> outputMessages)
        {
            // IndexOf finds the first line equal to the error. If that is the last line, there is
            // nothing to parse and the generic detail is used.
            var nextIndex = outputMessages.IndexOf(outputMessage) + 1;
            if (nextIndex >= outputMessages.Count)
                return Resources.DiskSpaceErrorDetail;

            var nextline = outputMessages[nextIndex];
            // Matches the first run of 1 to 4 digits followed by MB and a space; a null next line
            // is matched as empty.
            var matched = Regex.Match(nextline ?? string.Empty, RequiredSpaceRegex);

            if (!matched.Success)
                return Resources.DiskSpaceErrorDetail;

            var lastMatch = matched.Value.Replace("MB", "");
            // At most four digits remain, so the parse stays well within int range.
            var mbytes = int.Parse(lastMatch);

            // Adds 500 MB, rounds up to a whole thousand and then divides by 1000. For example,
            // 1234 MB becomes 1734, then 2000, then 2, while 500 MB becomes 1000, which is kept as
            // is, giving 1.
            mbytes += 500;
            var roundedUp = (mbytes % 1000) != 0
                ? mbytes - (mbytes % 1000) + 1000
                : mbytes;

            roundedUp /= 1000;

            return string.Format(Resources.DiskSpaceErrorDetailFormat, roundedUp);
        }
    }
}
