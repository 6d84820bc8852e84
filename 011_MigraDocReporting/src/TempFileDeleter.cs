using System.Collections.Generic;
using System.Threading;
using System.IO;

namespace MigraDocReporting
{
    /// <summary>
    /// Trys some file removements.
    /// </summary>
    class TempFileDeleter
    {
        static List<Thread> runningThreads = new List<Thread>();

        readonly Thread thread;
        readonly string filePath;

        // Summary:
        //		Creates a new instance of a TempFileDeleter to delete files specified by a path.
        // Parameters:
        //		filePath:
        //			This parameter is the path to the file to be deleted.
        public TempFileDeleter(string filePath)
        {
            this.filePath = filePath;

            thread = new Thread(this.TryDelete);
            lock (runningThreads) runningThreads.Add(thread);
            thread.Start();
        }

        // Summary:
        //		Tries to delete the file specified in the constructor.
        private void TryDelete()
        {
            bool deleted = false;
            // Ten attempts with 500 ms pauses, giving up after about 5 seconds, cover a file that
            // is still held open.
            int availableTime = 10;
            while (!deleted && availableTime-- > 0)
            {
                try
                {
                    File.Delete(this.filePath);
                    deleted = true;
                }
                catch
                {
                    Thread.Sleep(500);
                }
            }

            // The thread leaves the shared list whether or not the delete succeeded.
            lock (runningThreads) runningThreads.Remove(thread);
        }
    }
}
