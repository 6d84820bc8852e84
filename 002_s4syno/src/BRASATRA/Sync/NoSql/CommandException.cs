/*
 * The failure of a collection command (already run, nothing to remove or update, duplicate key),
 * naming the command.
 */
using System;
using s4sy;

namespace BRASATRA.Sync.NoSql
{
    public class CommandException : Exception
    {
        public CommandException(string message, ICollectionOperation command, Exception innerException)
            : base(message, innerException)
        {
            this.Command = command;
        }

        public ICollectionOperation Command { get; private set; }
    }
}
