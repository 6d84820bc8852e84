/*
 * Creates import jobs from paths: each path must exist as a file or a directory, a directory
 * stands for the files directly inside it, and the resulting file list goes to a new FileImporter
 * together with the three import steps given to the factory. Paths are checked and expanded when
 * the job is created, not when it runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Factory of importers for files and directories.
/// </summary>
internal class FileImportFactory : IImportFactory
{
    private readonly Func<string, ContentKind> _buildImageData;
    private readonly Func<ContentKind, IDocument> _buildLoadSave;
    private readonly Action<IDocument> _buildEntity;

    /// <summary>
    /// Initializes a new instance of the <see cref="FileImportFactory" /> class.
    /// </summary>
    /// <param name="buildImageData">Function creating the content of a file.</param>
    /// <param name="buildLoadSave">Function creating a document from the content.</param>
    /// <param name="buildEntity">Action that stores the document.</param>
    public FileImportFactory(Func<string, ContentKind> buildImageData, Func<ContentKind, IDocument> buildLoadSave, Action<IDocument> buildEntity)
    {
        _buildImageData = buildImageData;
        _buildLoadSave = buildLoadSave;
        _buildEntity = buildEntity;
    }

    /// <summary>
    /// Builds an importer for a single file or directory.
    /// </summary>
    /// <param name="infoToImport">Path of the file or directory to be imported.</param>
    /// <returns>
    /// An importer instance.
    /// </returns>
    public IImportJob Create(string infoToImport)
    {
        return this.CreateForPaths(new string[] { infoToImport });
    }

    /// <summary>
    /// Builds an importer for the given files and directories.
    /// </summary>
    /// <param name="infoToImport">Paths of the files or directories to be imported.</param>
    /// <returns>
    /// An importer instance.
    /// </returns>
    /// <exception cref="ArgumentException">If a path is neither an existing file nor an existing directory.</exception>
    public IImportJob CreateForPaths(IEnumerable<string> infoToImport)
    {
        // ToArray evaluates validation and expansion right here, so a bad path throws
        // ArgumentException before any job exists, and files added to a directory later are not
        // part of this job.
        string[] files = infoToImport.Select(path => ValidatePath(path)).SelectMany(path => ExpandPath(path)).ToArray();
        return new FileImporter(files, _buildImageData, _buildLoadSave, _buildEntity);
    }

    private static string ValidatePath(string path)
    {
        // Returns the path unchanged in both cases; its only effect is the ArgumentException,
        // which carries no message, for a path that is neither.
        if (Directory.Exists(path))
        {
            return path;
        }
        else if (File.Exists(path))
        {
            return path;
        }
        else throw new ArgumentException();
    }

    private static IEnumerable<string> ExpandPath(string path)
    {
        // Subdirectories are not searched: for a directory holding x.jpg, y.jpg and sub/z.jpg the
        // result is only x.jpg and y.jpg.
        FileAttributes attributes = File.GetAttributes(path);
        if ((attributes & FileAttributes.Directory) != FileAttributes.Directory)
        {
            return new string[] { path };
        }
        else return Directory.GetFiles(path);
    }
}
