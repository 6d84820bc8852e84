/*
 * The contracts of s4sy (BRASATRA.Sync) that copy B implements and calls, declared nowhere in the
 * repository: the package record and its parts, the collection operation, the query and factory
 * interfaces and the storage client. Members are those the implementers in src/s4syno expose.
 */
namespace s4sy
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;

    /// <summary>
    /// A package of the library.
    /// </summary>
    public interface IRecord
    {
        string Id { get; }

        string Name { get; }

        string Description { get; }

        string Creator { get; }

        string Version { get; }

        DateTime LocalImportDate { get; }

        IEnumerable<string> Tags { get; }

        IDictionary<string, string> Flags { get; }

        IEnumerable<EntityBase> Dependencies { get; }

        IEnumerable<IPackageImage> Images { get; }

        string DataFileReference { get; set; }

        s4lo.ISaveableEntity Manifest { get; }
    }

    /// <summary>
    /// An image of a package, its bytes kept in the file store.
    /// </summary>
    public interface IPackageImage
    {
        Image Image { get; }

        string Name { get; }

        ImageFormat FileFormat { get; }

        string FileReference { get; set; }
    }

    /// <summary>
    /// Base of the dependency entries of a package.
    /// </summary>
    public abstract class EntityBase
    {
    }

    /// <summary>
    /// Base of the data type entry of a package.
    /// </summary>
    public abstract class DataTypeBase
    {
    }

    /// <summary>
    /// An operation that applies one record to a collection.
    /// </summary>
    public interface ICollectionOperation
    {
        void ApplyRecord(IRecord record);
    }

    /// <summary>
    /// Something that runs and gives a result.
    /// </summary>
    public interface IExecutable<out T>
    {
        T Execute();
    }

    /// <summary>
    /// A query with text, property, flag and data type criteria.
    /// </summary>
    public interface IQuery<out T> : IExecutable<T>
    {
        string Scope { get; set; }

        void SetSearchText(string term);

        void SetSearchFields(IEnumerable<string> newFieldsToSearchIn);

        void AddFlag(string name, string desiredFlagState);

        void AddPropertyTerm(string propertyName, string term);

        void AddDataType(string name, string version);
    }

    public interface IStringListQuery : IQuery<IEnumerable<string>>
    {
    }

    public interface IPagedQuery : IQuery<IEnumerable<IRecord>>
    {
        int PageNumber { get; set; }

        int PageSize { get; set; }
    }

    public interface ICountQuery : IQuery<int>
    {
    }

    public interface INewestQuery : IExecutable<IEnumerable<IRecord>>
    {
        int Limit { get; set; }
    }

    public interface IFilterQuery : IExecutable<IRecord>
    {
        string PackageId { get; set; }
    }

    public interface IProjectionQuery : IExecutable<IEnumerable<IRecord>>
    {
        ISet<string> PackageNames { get; }
    }

    public interface IBatchWriteOperation : IExecutable<int>
    {
    }

    public interface IUpdateCommand : IExecutable<IEnumerable<IRecord>>
    {
    }

    /// <summary>
    /// Makes the queries on one package collection.
    /// </summary>
    public interface IDataSource
    {
        IExecutable<int> CreateCounter();

        IStringListQuery CreateWriter();

        IPagedQuery CreateReader();

        ICountQuery CreateUpdater();

        INewestQuery CreateRemover();

        IExecutable<IEnumerable<string>> CreateNameLister();

        IExecutable<IEnumerable<IRecord>> CreateRecordQuery(string searchText, IEnumerable<string> searchValues);

        IExecutable<IEnumerable<IRecord>> CreateReverseRecordQuery(string searchText, IEnumerable<string> searchValues);

        IFilterQuery CreateFilteredQuery(string packageId);

        IProjectionQuery CreateProjectionQuery(IEnumerable<string> packageNames = null);

        IBatchWriteOperation CreateBatchWriter(string id, int rank, IDictionary<string, string> values, string guid = null, IEnumerable<string> blobIds = null);

        IUpdateCommand CreateSetter(IDictionary<string, string> values, string id = "", IEnumerable<string> deleteIds = null);
    }

    /// <summary>
    /// Makes the delete, insert and update operations on one package collection.
    /// </summary>
    public interface IClientFactory
    {
        ICollectionOperation CreateCollectionReader();

        ICollectionOperation CreateCollectionWriter();

        ICollectionOperation CreateCollectionRemover();
    }

    /// <summary>
    /// The local database server: start, state, and jobs run while it answers.
    /// </summary>
    public interface IStorageClient : IDisposable
    {
        int Port { get; }

        bool IsRunning { get; }

        string ConnectionString { get; }

        string StatusMessage { get; }

        string StatusDetail { get; }

        event Action Completed;

        bool IsServerAvailable();

        void RunJob(ICollectionOperation command, IRecord result);

        T RunJob<T>(IExecutable<T> command);
    }

    public interface IImageStoreClient
    {
        IPackageImage UploadImage(Image image, ImageFormat format, string bundleName = "", IEnumerable<string> blobIds = null);
    }

    public interface IRecordBuilderFactory
    {
        IRecord BuildRecord(
            string id,
            s4lo.ISaveableEntity manifest,
            string name,
            string version,
            DataTypeBase dataType,
            string creator,
            string description,
            IEnumerable<string> tags,
            IDictionary<string, string> flags,
            IEnumerable<EntityBase> dependencies,
            IEnumerable<IPackageImage> images);
    }

    /// <summary>
    /// Imports a set of files, reporting each file, the progress, failures and the end.
    /// </summary>
    public interface IImportPipeline
    {
        int FileCount { get; }

        event Action<string> FileImported;

        event Action<int> ProgressChanged;

        event Action<Exception> ErrorOccurred;

        event Action Completed;

        void Run();
    }

    public interface IPipelineFactory
    {
        IImportPipeline CreatePipeline(string path);

        IImportPipeline CreatePipeline(IEnumerable<string> paths);
    }
}
