using System.Collections.Generic;

namespace MigraDocReporting
{
    /// <summary>Manages the numbering patterns and their kind. <see cref="LevelSettings" /> provides a concrete implementation for one numbering pattern.</summary>
    public class LevelCollection
    {
        /// <summary>The predefined numbering style for each section level of the report.</summary>
        private readonly List<LevelSettings> levels = new List<LevelSettings>();

        public LevelSettings this[HeadingLevel type]
        {
            // The HeadingLevel value cast to int is used as the list position.
            get { return levels[(int)type]; }
            set { levels[(int)type] = value; }
        }
    }
}
