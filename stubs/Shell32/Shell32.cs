// Stand-in for the Windows Shell's automation objects (COM Shell32), which are not on this
// machine. Only the members that Rmcd.FileProcessing calls are here; the detail columns are read
// from the file itself with the MetadataExtractor package.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.QuickTime;

namespace Shell32
{
    public class ShellClass
    {
        /// <summary>
        /// The folder at the given path.
        /// </summary>
        public Folder NameSpace(object vDir)
        {
            return new Folder(vDir.ToString());
        }
    }

    public class Folder
    {
        /// <summary> Column "Date taken" </summary>
        private const int DateTakenColumn = 12;
        /// <summary> Column "Media created" </summary>
        private const int MediaCreatedColumn = 208;

        private readonly string path;

        public Folder(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// The item of a file in this folder.
        /// </summary>
        public FolderItem ParseName(string bName)
        {
            return new FolderItem(Path.Combine(this.path, bName));
        }

        /// <summary>
        /// The text of a detail column as the Shell shows it (yyyy/MM/dd H:mm, local time), or an
        /// empty string when the file has no such value, is not media, or the column is another.
        /// </summary>
        public string GetDetailsOf(object vItem, int iColumn)
        {
            try
            {
                var directories = ImageMetadataReader.ReadMetadata(((FolderItem)vItem).Path);
                DateTime value;
                if (iColumn == MediaCreatedColumn)
                {
                    var header = directories.OfType<QuickTimeMovieHeaderDirectory>().FirstOrDefault();
                    if (header != null && header.TryGetDateTime(QuickTimeMovieHeaderDirectory.TagCreated, out value))
                    {
                        return value.ToLocalTime().ToString("yyyy/MM/dd H:mm", CultureInfo.InvariantCulture);
                    }
                }
                else if (iColumn == DateTakenColumn)
                {
                    var exif = directories.OfType<ExifSubIfdDirectory>().FirstOrDefault();
                    if (exif != null && exif.TryGetDateTime(ExifDirectoryBase.TagDateTimeOriginal, out value))
                    {
                        return value.ToString("yyyy/MM/dd H:mm", CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (Exception ex) when (ex is ImageProcessingException || ex is IOException)
            {
            }
            return string.Empty;
        }
    }

    public class FolderItem
    {
        public FolderItem(string path)
        {
            this.Path = path;
        }

        public string Path { get; }
    }
}
