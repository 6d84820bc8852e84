using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BRASATRA.Drawing.Themes;
using BRASATRA.Drawing.Themes.Interfaces;

namespace BRASATRA.GUI.WinForms.Extensions
{
    /// <summary>A toolbar button for a drawing view, showing the default icon of its image name.</summary>
    public class ToolbarButton : ToolStripButton
    {
        private static readonly IconLoader Icons = new IconLoader();
        private string _imageName;

        /// <summary>The view the button acts on.</summary>
        public IViewController ViewController { get; set; }

        /// <summary>Whether the image follows the theme (the default icons have one theme).</summary>
        public bool IsThemed { get; set; }

        public string ImageName
        {
            get { return _imageName; }
            set
            {
                _imageName = value;
                Image = Icons.GetImage(value);
            }
        }
    }

    /// <summary>One entry of a file dialog's type list, e.g. "Images" with png and jpg.</summary>
    public class FileTypeFilter
    {
        public FileTypeFilter(IEnumerable<string> extensions, string description)
        {
            Extensions = extensions.ToList();
            Description = description;
        }

        public IList<string> Extensions { get; }
        public string Description { get; }

        /// <summary>The dialog filter text: "Images (*.png;*.jpg)|*.png;*.jpg".</summary>
        public override string ToString()
        {
            string patterns = string.Join(";", Extensions.Select(e => "*." + e));
            return Description + " (" + patterns + ")|" + patterns;
        }
    }

    /// <summary>
    /// What to open and the file chosen: ShowDialog shows the open-file dialog and, when the user picks a
    /// file, returns true with its path in FileName.
    /// </summary>
    public class FileOpenOptions
    {
        public List<FileTypeFilter> Filetypes { get; set; } = new List<FileTypeFilter>();
        /// <summary>The chosen file (the file shown first on the way in).</summary>
        public string FileName { get; set; }
        /// <summary>Allows several files.</summary>
        public bool Multiselect { get; set; }
        /// <summary>The dialog's title.</summary>
        public string Title { get; set; }

        /// <summary>The filter text for all the types.</summary>
        public string Filter => string.Join("|", Filetypes.Select(f => f.ToString()));

        public bool ShowDialog()
        {
            using (var dialog = new OpenFileDialog { Filter = Filter, Title = Title, Multiselect = Multiselect, FileName = FileName })
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                FileName = dialog.FileName;
                return true;
            }
        }
    }
}
