/*
 * Runs an import over a fixed list of paths, passing each path through three supplied steps in
 * order: build content from the path, build a document from that content, then hand the document
 * to a store action. Run works through the list one path at a time and reports each start, failure
 * and completed count through events, ending with Finished. A failure in one path is reported and
 * does not stop the remaining paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Importer of files given by their paths.
/// </summary>
internal class FileImporter : IImportJob
{
    private readonly IEnumerable<string> _infoToImport;
    private readonly Func<string, ContentKind> _buildImageData;
    private readonly Func<ContentKind, IDocument> _buildLoadSave;
    private readonly Action<IDocument> _buildEntity;

    /// <summary>
    /// Initializes a new instance of the <see cref="FileImporter" /> class.
    /// </summary>
    /// <param name="infoToImport">Paths of the files to be imported.</param>
    /// <param name="buildImageData">Function creating the content of a file.</param>
    /// <param name="buildLoadSave">Function creating a document from the content.</param>
    /// <param name="buildEntity">Action that stores the document.</param>
    internal FileImporter(IEnumerable<string> infoToImport, Func<string, ContentKind> buildImageData, Func<ContentKind, IDocument> buildLoadSave, Action<IDocument> buildEntity)
    {
        this._infoToImport = infoToImport;
        this._buildImageData = buildImageData;
        this._buildLoadSave = buildLoadSave;
        this._buildEntity = buildEntity;
    }

    /// <summary>
    /// Gets the amount of infos to be imported.
    /// </summary>
    /// <value>
    /// An integer >= 0.
    /// </value>
    public int FileCount
    {
        get
        {
            return _infoToImport.Count();
        }
    }

    /// <summary>
    /// Occurs when the import of a file is started.
    /// </summary>
    public event Action<string> FileStarted;

    /// <summary>
    /// Occurs when the import of a file is done, giving the count of files handled so far.
    /// </summary>
    public event Action<int> Progress;

    /// <summary>
    /// Occurs when the import of a file failed.
    /// </summary>
    public event Action<Exception> Failed;

    /// <summary>
    /// Occurs when all files have been handled.
    /// </summary>
    public event Action Finished;

    /// <summary>
    /// Starts the import.
    /// </summary>
    public void Run()
    {
        int count = 0;
        foreach (var info in _infoToImport)
        {
            EventRaiser.Raise<string>(FileStarted, info);
            try
            {
                this.Import(info);
            }
            catch (Exception ex)
            {
                EventRaiser.Raise<Exception>(Failed, ex);
            }
            // Progress counts every handled path, failed or not: with three paths where the second
            // fails, Progress reports 1, 2 and 3, and Failed is raised once, just before Progress
            // reports 2.
            EventRaiser.Raise<int>(Progress, ++count);
        }

        EventRaiser.Raise(Finished);
    }

    private void Import(string info)
    {
        // Each step's output feeds the next, so the order is fixed; OnImportError goes to
        // ActionRunner along with every step.
        ContentKind data = ActionRunner.Run<string, ContentKind>(this._buildImageData, info, OnImportError);
        IDocument entity = ActionRunner.Run<ContentKind, IDocument>(_buildLoadSave, data, OnImportError);
        ActionRunner.Run<IDocument>(_buildEntity, entity, OnImportError);
    }

    private static void OnImportError(Exception ex)
    {
        // The original exception becomes the InnerException, so the cause stays available to
        // whoever catches this one.
        throw new InvalidOperationException("Something went wrong during import.", ex);
    }
}
