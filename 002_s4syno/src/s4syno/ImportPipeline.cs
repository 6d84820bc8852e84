/*
 * Imports a fixed list of files one at a time by passing each through the loader, the converter
 * and the store, in that order. A failure in any step for one file is reported through
 * ErrorOccurred, and the loop moves on to the next file. FileImported is raised before each file,
 * ProgressChanged after each file with the running count whether or not it succeeded, and
 * Completed once at the end. All events are raised through EventRaiser.SafeInvoke.
 */
using EventRaiser = Core.DelegateExtensions;
using s4lo;
using s4ut;
using s4sy;
using System;
using System.Collections.Generic;
using System.Linq;

namespace s4syno
{
    internal class ImportPipeline : IImportPipeline
    {
        private readonly IEnumerable<string> files;
        private readonly Func<string, ISaveableEntity> loader;
        private readonly Func<ISaveableEntity, IRecord> converter;
        private readonly Action<IRecord> store;

        internal ImportPipeline(IEnumerable<string> files, Func<string, ISaveableEntity> loader, Func<ISaveableEntity, IRecord> converter, Action<IRecord> store)
        {
            this.files = files;
            this.loader = loader;
            this.converter = converter;
            this.store = store;
        }

        /// <summary>
        /// Enumerates the files on each call. It equals the last value ProgressChanged reports.
        /// </summary>
        public int FileCount
        {
            get
            {
                return this.files.Count();
            }
        }

        public event Action<string> FileImported;

        public event Action<int> ProgressChanged;

        public event Action<Exception> ErrorOccurred;

        public event Action Completed;

        public void Run()
        {
            var index = 0;
            foreach (var file in this.files)
            {
                EventRaiser.SafeInvoke(this.FileImported, file);
                try
                {
                    this.ImportFile(file);
                }
                catch (Exception ex)
                {
                    EventRaiser.SafeInvoke(this.ErrorOccurred, ex);
                }
                // Example: with three files where the second fails, progress reports 1, 2 and 3,
                // and ErrorOccurred is raised once between them.
                EventRaiser.SafeInvoke(this.ProgressChanged, ++index);
            }
            EventRaiser.SafeInvoke(this.Completed);
        }

        private void ImportFile(string file)
        {
            // Each step gets ThrowImportFailed as its exception handler. When that handler runs,
            // it throws, which ends this file's remaining steps and lands in Run's catch.
            var loadSave = SafeInvoker.Run(this.loader, file, new Action<Exception>(ThrowImportFailed));
            var serializableItem = SafeInvoker.Run(this.converter, loadSave, new Action<Exception>(ThrowImportFailed));
            SafeInvoker.Run(this.store, serializableItem, new Action<Exception>(ThrowImportFailed));
        }

        private static void ThrowImportFailed(Exception exception)
        {
            // The original exception is kept as InnerException, so ErrorOccurred handlers can see
            // which step failed and why.
            throw new InvalidOperationException("Something went wrong during import.", exception);
        }
    }
}
