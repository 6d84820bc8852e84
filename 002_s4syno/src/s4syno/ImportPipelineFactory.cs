/*
 * Builds ImportPipelines from file and directory paths, and every pipeline it creates shares the
 * same loader, converter and store. Each path is checked to exist, and directories are expanded to
 * the files directly inside them. The list is turned into an array before the pipeline is built,
 * so a bad path throws from CreatePipeline before any file is imported.
 */
using s4lo;
using s4sy;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace s4syno
{
    internal class ImportPipelineFactory : IPipelineFactory
    {
        private readonly Func<string, ISaveableEntity> loader;

        private readonly Func<ISaveableEntity, IRecord> converter;

        private readonly Action<IRecord> store;

        public ImportPipelineFactory(Func<string, ISaveableEntity> loader, Func<ISaveableEntity, IRecord> converter, Action<IRecord> store)
        {
            this.loader = loader;
            this.converter = converter;
            this.store = store;
        }

        public IImportPipeline CreatePipeline(string path)
        {
            return this.CreatePipeline(new string[] { path });
        }

        public IImportPipeline CreatePipeline(IEnumerable<string> paths)
        {
            // ToArray runs validation and expansion now and gives the pipeline a fixed snapshot of
            // file names.
            var contentFiles = paths.Select(ValidatePath).SelectMany(ExpandPath).ToArray();
            return new ImportPipeline(contentFiles, this.loader, this.converter, this.store);
        }

        private static string ValidatePath(string path)
        {
            if (Directory.Exists(path))
            {
                return path;
            }
            else if (File.Exists(path))
            {
                return path;
            }
            else
            {
                // A path that is neither a directory nor a file gets an ArgumentException with no
                // message.
                throw new ArgumentException();
            }
        }

        private static IEnumerable<string> ExpandPath(string path)
        {
            var attr = File.GetAttributes(path);
            if ((attr & FileAttributes.Directory) != FileAttributes.Directory)
            {
                return new[] { path };
            }
            else
            {
                // GetFiles without a search option returns only top-level files, not those in
                // subdirectories. An empty directory contributes nothing.
                return Directory.GetFiles(path);
            }
        }
    }
}
