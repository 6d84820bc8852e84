/*
 * The helpers of s4sy (BRASATRA.Sync) that copy B calls, declared nowhere in the repository: the
 * folder-path normalizer of the server settings and the image-format names of the file store.
 */
namespace s4sy
{
    using System;
    using System.Drawing.Imaging;
    using System.Linq;

    internal static class PathHelper
    {
        /// <summary>
        /// Unescapes a folder path given in escaped (URI) form; null stays null.
        /// </summary>
        public static string Normalize(string path)
        {
            return path == null ? null : Uri.UnescapeDataString(path);
        }
    }

    internal static class MimeTypes
    {
        /// <summary>
        /// The file extension of the format's encoder, for example ".png"; ".bin" without one.
        /// </summary>
        public static string GetFileExtension(ImageFormat format)
        {
            var codec = ImageCodecInfo.GetImageEncoders().FirstOrDefault(c => c.FormatID == format.Guid);
            if (codec == null)
                return ".bin";

            return codec.FilenameExtension.Split(';').First().TrimStart('*').ToLowerInvariant();
        }

        /// <summary>
        /// The format's name, for example "Png".
        /// </summary>
        public static string GetFormatName(ImageFormat format)
        {
            return format.ToString();
        }
    }
}
