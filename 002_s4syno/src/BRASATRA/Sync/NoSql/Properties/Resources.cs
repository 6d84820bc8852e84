/*
 * The user texts of the local database server's status (missing database, start failure, too
 * little disk space); the part's resource file is not in the repository.
 */
namespace BRASATRA.Sync.NoSql.Properties
{
    internal static class Resources
    {
        internal static string DatabaseMissingError => "The package database could not be found.";

        internal static string DatabaseMissingErrorDetail => "Check that the database folder, its server program and the data folder exist, or reinstall the program.";

        internal static string ServerStartError => "The package database server could not be started.";

        internal static string ServerStartErrorDetail => "Close other programs that use the database port and restart the program.";

        internal static string DiskSpaceError => "There is not enough free disk space for the package database.";

        internal static string DiskSpaceErrorDetail => "Free some disk space on the drive of the data folder and restart the program.";

        internal static string DiskSpaceErrorDetailFormat => "Free at least {0} GB of disk space on the drive of the data folder and restart the program.";
    }
}
