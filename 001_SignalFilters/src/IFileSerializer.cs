/*
 * File format handler that describes itself by extension, description, MIME type and major and
 * minor version, reports whether it can read and write, probes a stream, and saves or loads a
 * serialized model by file name.
 */
using System.IO;

public interface IFileSerializer
	{
		string Extension { get; }

        string Description { get; }

        string MimeType { get; }

		bool TryRead(Stream stream);

        int MajorVersion { get; }

        int MinorVersion { get; }

        bool CanRead { get; }

        bool CanWrite { get; }

		void SaveFile(string fileName, SerializedModel model);

        void LoadFile(string fileName, out SerializedModel model);
	}
