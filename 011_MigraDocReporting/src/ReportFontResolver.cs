using System;
using System.IO;
using System.Linq;
using PdfSharp.Fonts;

namespace MigraDocReporting
{
    /// <summary>
    /// Font resolver for PDFsharp/MigraDoc 6 (netstandard build): finds the report fonts (Arial, Times
    /// New Roman, Verdana, Courier New) in the Windows font folder, or their metric twins from Debian's
    /// fonts-liberation and fonts-dejavu-core packages. Any other family falls back to Arial.
    /// </summary>
    internal class ReportFontResolver : IFontResolver
    {
        private static readonly string[] Folders =
        {
            Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
            "/usr/share/fonts/truetype/liberation",
            "/usr/share/fonts/truetype/liberation2",
            "/usr/share/fonts/truetype/dejavu"
        };

        // Per family: file names for regular, bold, italic, bold italic (Windows name first).
        private static readonly string[][] Arial = { new[] { "arial.ttf", "LiberationSans-Regular.ttf" }, new[] { "arialbd.ttf", "LiberationSans-Bold.ttf" }, new[] { "ariali.ttf", "LiberationSans-Italic.ttf" }, new[] { "arialbi.ttf", "LiberationSans-BoldItalic.ttf" } };
        private static readonly string[][] Times = { new[] { "times.ttf", "LiberationSerif-Regular.ttf" }, new[] { "timesbd.ttf", "LiberationSerif-Bold.ttf" }, new[] { "timesi.ttf", "LiberationSerif-Italic.ttf" }, new[] { "timesbi.ttf", "LiberationSerif-BoldItalic.ttf" } };
        private static readonly string[][] Verdana = { new[] { "verdana.ttf", "DejaVuSans.ttf" }, new[] { "verdanab.ttf", "DejaVuSans-Bold.ttf" }, new[] { "verdanai.ttf", "DejaVuSans-Oblique.ttf" }, new[] { "verdanaz.ttf", "DejaVuSans-BoldOblique.ttf" } };
        private static readonly string[][] Courier = { new[] { "cour.ttf", "LiberationMono-Regular.ttf" }, new[] { "courbd.ttf", "LiberationMono-Bold.ttf" }, new[] { "couri.ttf", "LiberationMono-Italic.ttf" }, new[] { "courbi.ttf", "LiberationMono-BoldItalic.ttf" } };

        /// <summary>
        /// Sets the resolver once for the process, before a report document is built.
        /// </summary>
        public static void Register()
        {
            if (GlobalFontSettings.FontResolver == null)
            {
                GlobalFontSettings.FontResolver = new ReportFontResolver();
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            string[][] family;
            switch ((familyName ?? "").ToLowerInvariant())
            {
                case "times new roman": family = Times; break;
                case "verdana": family = Verdana; break;
                case "courier new": family = Courier; break;
                default: family = Arial; break;
            }
            var face = Find(family[(bold ? 1 : 0) + (italic ? 2 : 0)]);
            if (face != null)
            {
                return new FontResolverInfo(face);
            }
            // No styled file: simulate the style on the regular face.
            face = Find(family[0]) ?? Find(Arial[0]);
            return face == null ? null : new FontResolverInfo(face, bold, italic);
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(faceName);
        }

        private static string Find(string[] names)
        {
            return Folders.Where(f => !string.IsNullOrEmpty(f))
                .SelectMany(f => names.Select(n => Path.Combine(f, n)))
                .FirstOrDefault(File.Exists);
        }
    }
}
