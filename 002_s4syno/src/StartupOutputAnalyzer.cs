/*
 * Classifies a database process's startup output by its first error line and picks the user-facing
 * texts that go with it. Evaluate clears Pattern and Description, drops null lines, and checks the
 * first line containing ERROR against the known disk-space, bind and dbpath errors in that order,
 * returning a RuleResult for each. For a disk-space error, it reads the next output line for a
 * size in MB and turns it into a whole number of gigabytes for the suggested fix.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BRASATRA.Sync.NoSql.Properties;

/// <summary>
/// A <see cref="StartupOutputAnalyzer"/> evaluates the exit state of a database service process.
/// </summary>
internal class StartupOutputAnalyzer : ISyncRule
{
    /// <summary>
    /// A constant specifying insufficient free space message.
    /// </summary>
    public const string InsufficientSpaceError = "ERROR: Insufficient free space for journal files";

    /// <summary>
    /// A constant specifying insufficient permissions message.
    /// </summary>
    public const string BindErrorAccessDenied = "ERROR: listen(): bind() failed errno:10013";

    /// <summary>
    /// A constant specifying socket is already in use message.
    /// </summary>
    public const string BindErrorInUse = "ERROR: listen(): bind() failed errno:10048";

    /// <summary>
    /// A constant specifying invalid database service data folder message.
    /// </summary>
    public const string DbPathError = "ERROR: dbpath";

    /// <summary>
    /// A constant specifying insufficient free space message pattern.
    /// </summary>
    private const string FreeSpacePattern = "[0-9]{1,4}MB ";

    /// <summary>
    /// Gets a value indicating the database configuration error message for the database service.
    /// </summary>
    /// <value>
    /// A <see cref="string"/> value that indicates the configuration error message for the database service.
    /// </value>
    public string Pattern { get; private set; }

    /// <summary>
    /// Gets a value indicating the database configuration error resolution for the database service.
    /// </summary>
    /// <value>
    /// A <see cref="string"/> value that indicates the configuration error resolution for the database service.
    /// </value>
    public string Description { get; private set; }

    /// <summary>
    /// Evaluates the exit state of a database service process from its messages.
    /// </summary>
    /// <param name="databaseMessages">
    /// The database messages to evaluate, cannot be <see langword="null"/>.
    /// </param>
    /// <returns>
    /// A <see cref="RuleResult"/> value that specifies the estimated exit state of the database service process.
    /// </returns>
    public RuleResult Evaluate(IEnumerable<string> databaseMessages)
    {
        // Null lines are dropped before Contains is called; the match is case-sensitive, so only
        // upper-case ERROR counts.
        var databaseServiceErrors = databaseMessages.Where(item => !(item is null)).Where(item => item.Contains("ERROR")).ToList();

        // Reset on every call, so texts from an earlier evaluation never linger when the output
        // has no errors.
        this.Pattern = string.Empty;
        this.Description = string.Empty;
        if (!databaseServiceErrors.Any())
        {
            return RuleResult.Unchanged;
        }

        // Only the first error decides, even if later lines report something else.
        var failure = databaseServiceErrors.First();
        if (failure.Contains(InsufficientSpaceError))
        {
            this.Pattern = Resources.InsufficientDiskSpaceErrorMessage;
            this.Description = GetDiskSpaceSolution(failure, databaseMessages.ToList());
            return RuleResult.Added;
        }

        // Both access denied (errno 10013) and address in use (errno 10048) return Updated, which
        // ManagedMongoServer answers by moving to the next port.
        if (failure.Contains(BindErrorAccessDenied) || failure.Contains(BindErrorInUse))
        {
            this.Pattern = Resources.GenericErrorMessage;
            this.Description = Resources.GenericSuggestedSolution;
            return RuleResult.Updated;
        }

        if (failure.Contains(DbPathError))
        {
            this.Pattern = Resources.MissingExecutableErrorMessage;
            this.Description = Resources.MissingExecutableSuggestedSolution;
            return RuleResult.Removed;
        }

        // Any other error gets the generic texts and Failed.
        this.Pattern = Resources.GenericErrorMessage;
        this.Description = Resources.GenericSuggestedSolution;
        return RuleResult.Failed;
    }

    /// <summary>
    /// Evaluates the configuration error defined by the specified database service message.
    /// </summary>
    /// <param name="prefix">
    /// The database service message prefix.
    /// </param>
    /// <param name="allMessages">
    /// All the database service messages.
    /// </param>
    /// <returns>
    /// A <see cref="string"/> that specifies the configuration error defined by the specified database service
    /// message, cannot be <see langword="null"/>, empty or contain only white space.
    /// </returns>
    private static string GetDiskSpaceSolution(string prefix, IList<string> allMessages)
    {
        // The size is read from the line right after the first occurrence of the error line in the
        // full output.
        var nextIndex = allMessages.IndexOf(prefix) + 1;
        var databaseServiceMessage = nextIndex < allMessages.Count ? allMessages[nextIndex] : null;
        if (databaseServiceMessage is null)
        {
            return Resources.InsufficientDiskSpaceSuggestedSolution;
        }

        // Takes the first run of one to four digits followed by MB and a space; without a match,
        // the fixed suggestion is used.
        var diskSpaceRemaining = Regex.Match(databaseServiceMessage, FreeSpacePattern);

        if (!diskSpaceRemaining.Success)
        {
            return Resources.InsufficientDiskSpaceSuggestedSolution;
        }

        var diskSpaceRequired = diskSpaceRemaining.Value.Replace("MB", string.Empty);
        var diskSpaceRequiredMB = int.Parse(diskSpaceRequired);
        // Adds 500 MB, then rounds up to whole thousands of MB: 1234MB gives 1734, which rounds to
        // 2000, so 2 GB; 500MB gives exactly 1000, so 1 GB.
        const float OFFSET = 500.0f;
        diskSpaceRequiredMB += (int)OFFSET;
        var diskSpaceRequiredMBOffsetNearestGB = (diskSpaceRequiredMB % 1000) != 0 ? diskSpaceRequiredMB - (diskSpaceRequiredMB % 1000) + 1000 : diskSpaceRequiredMB;
        diskSpaceRequiredMBOffsetNearestGB = diskSpaceRequiredMBOffsetNearestGB / 1000;

        return string.Format(Resources.InsufficientDiskSpaceSuggestedSolutionFormat, diskSpaceRequiredMBOffsetNearestGB);
    }
}
