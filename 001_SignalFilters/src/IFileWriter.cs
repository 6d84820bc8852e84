/// <summary>
/// Saves a file sink under the given file name.
/// </summary>
internal interface IFileWriter
{
    void Save(string fileName, FileSink outFile);
}
