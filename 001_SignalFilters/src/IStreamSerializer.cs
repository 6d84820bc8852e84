/*
 * Serializer described by name, label, author and major and minor version, with editable and
 * visible flags, stream probing, and saving and loading of a serialized model by file name.
 */
using System.IO;

public interface IStreamSerializer
	{
		string Name { get; }

        string Label { get; }

        string Author { get; }

		bool TryRead(Stream stream);

        int Major { get; }

        int Minor { get; }

        bool IsEditable { get; }

        bool IsVisible { get; }

		void SaveTo(string fileName, SerializedModel model);

        void LoadFrom(string fileName, out SerializedModel model);
	}
