using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace MigraDocReporting
{
    class TempImageStore : IDisposable
    {
        readonly List<string> savedFiles = new List<string>();

        /// <summary>
        /// Saves an image temporarily and returns the path to it.
        /// </summary>
        /// <param name="image">Recently inserted images; these images are stored temporarily to save memory.</param>
        /// <returns>The string containing the path to the temporarily saved image.</returns>
        public string SaveTempImage(Image image)
        {
            // A random name avoids clashes between images; the .png suffix only names the file,
            // since Save without a format argument picks its own encoder.
            string filePath = Path.GetTempPath() + Path.GetRandomFileName() + ".png";
            image.Save(filePath);

            savedFiles.Add(filePath);

            return filePath;
        }
        public void Dispose()
        {
            // cleaning up
            foreach (var ele in this.savedFiles)
            {
                // Each deletion runs on its own background thread, so Dispose returns before the
                // files are removed.
                new TempFileDeleter(ele);
            }
        }
    }
}
