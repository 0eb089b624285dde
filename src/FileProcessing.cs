/*
 * Scans one folder for files whose extension is in a configured list, reads one shell detail
 * column of each file as a date-time string, turns that string into a new file name, and copies
 * the matched files into a subfolder under those names. GetTargetFileListsAndProcessing builds one
 * FileListItem per match, calling GetMediaCreationDatetime and then
 * GetDestinationFileNameExcludeExt for each file. FileRenameAndCopy then takes those items as they
 * are. The extension list, column index and name layout are fixed at construction and used by
 * every call, and one Shell32 object serves the whole instance. The scan has to run before
 * copying, since copying relies on RenameDirPath, DestFileNameExcludeExt and Extension being
 * filled in by it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Shell32;

namespace Rmcd
{
    public class FileProcessing
    {
        public string ErrorMessage { get; set; }

        private readonly Settings settings;
        private readonly Logger logger;

        /// <summary>
        /// Column index passed to Shell32 GetDetailsOf; it selects which detail of each file is
        /// read as its date-time.
        /// </summary>
        private readonly int propertyNumber;
        /// <summary>
        /// Selects the output name layout in GetDestinationFileNameExcludeExt: 1 to 4 pick fixed
        /// layouts, and any other value falls to the default layout.
        /// </summary>
        private readonly int patternNumber;
        /// <summary>
        /// Entries are compared with FileInfo.Extension, which includes the leading dot, so an
        /// entry has to read like ".jpg" to match.
        /// </summary>
        private readonly List<string> extensionLists;

        private readonly Shell32.ShellClass shell;


        public FileProcessing(Settings s, Logger l, string extensionTypes, int propertyNumber, int patternNumber)
        {
            this.settings = s;
            this.logger = l;

            this.extensionLists = GetExtensionList(extensionTypes);
            this.propertyNumber = propertyNumber;
            this.patternNumber = patternNumber;

            // Every date lookup made by this instance goes through this one shell object.
            this.shell = new Shell32.ShellClass();
        }


        /// <summary>
        /// 処理対象のファイル情報リストを取得,DestinationFileNameの取得もする
        /// </summary>
        /// <param name="targetDirPath">選択されたフォルダ</param>
        /// <returns></returns>
        public (bool ,List<FileListItem>) GetTargetFileListsAndProcessing(string targetDirPath)
        {
            // Becomes true once any file gets a destination name; the caller copies only when this
            // is set.
            bool isSome=false;
            var filePaths = Directory.GetFiles(targetDirPath);
            var results = new List<FileListItem>();

            foreach (var file in filePaths)
            {
                var fileInfo = new FileInfo(file);
                // The comparison is exact and case-sensitive, so ".JPG" does not match ".jpg", and
                // files that match no entry are skipped.
                foreach (var ext in extensionLists)
                {
                    if (fileInfo.Extension == ext)
                    {
                        var name = Path.GetFileName(file);
                        string datetime = this.GetMediaCreationDatetime(targetDirPath, name);

                        var excludeExt = string.Empty;
                        var destinationFileName = string.Empty;
                        // An empty detail string skips conversion and leaves both name fields
                        // empty; the item is still added so that the table can report it.
                        if (datetime != string.Empty)
                        {
                            (bool, string) result = this.GetDestinationFileNameExcludeExt(datetime);
                            if (result.Item1)
                            {
                                isSome = true;
                                excludeExt = result.Item2;
                                destinationFileName = excludeExt + fileInfo.Extension;
                            }
                        }
                        // RenamedDirName begins with a backslash, so plain concatenation gives the
                        // subfolder path under the chosen folder.
                        var dirPath = targetDirPath +this.settings.RenamedDirName;

                        var item = new FileListItem
                        {
                            SourceFileName = name,
                            MediaCreationDateTime = datetime,
                            DestinationFileName = destinationFileName,
                            SourceFilePath = file,
                            RenameDirPath = dirPath,
                            DestFileNameExcludeExt = excludeExt,
                            Extension= fileInfo.Extension
                        };
                        results.Add(item);
                    }
                }
            }
            return (isSome, results);
        }

        /// <summary>
        /// ファイルをコピーアンドリネーム
        /// </summary>
        /// <param name="items"></param>
        /// <param name="targetDirPath"></param>
        /// <returns></returns>
        public bool FileRenameAndCopy(List<FileListItem> items, string targetDirPath)
        {
            // The subfolder is created up front, even when no item will be copied.
            if (!Directory.Exists(targetDirPath + this.settings.RenamedDirName))
            {
                Directory.CreateDirectory(targetDirPath + this.settings.RenamedDirName);
            }
            foreach (var item in items)
            {
                // Items that got no converted name are not copied.
                if (!string.IsNullOrEmpty(item.DestFileNameExcludeExt) && !string.IsNullOrEmpty(item.DestinationFileName))
                {
                    var distpath = new StringBuilder().Append(item.RenameDirPath).Append("\\").Append(item.DestFileNameExcludeExt).Append(item.Extension).ToString();
                    int number = 1;
                    // Probes for a free name: if "X.ext" exists it tries "X_1.ext", then
                    // "X_2.ext", and so on. Two sources that map to the same minute therefore land
                    // as "X.ext" and "X_1.ext", and neither overwrites the other.
                    while (true)
                    {
                        if (!File.Exists(distpath))
                        {
                            break;
                        }

                        distpath = new StringBuilder().Append(item.RenameDirPath).Append("\\").Append(item.DestFileNameExcludeExt).Append("_").Append(number.ToString()).Append(item.Extension).ToString();
                        number++;
                    }
                    // File.Copy is called without overwrite; an IO exception leaves the loop and
                    // reaches the caller, so the items after it are not copied.
                    File.Copy(item.SourceFilePath, distpath);
                }
            }
            // The method returns true whenever the loop finishes; failures come out as exceptions
            // instead.
            return true;
        }

        /// <summary>
        /// メディアの作成日付をファイル名に変換するのに適した形式に変形させる
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>

        private (bool, string) GetDestinationFileNameExcludeExt(string dateTime)
        {
            // Pads a single character with a leading zero, so "7" becomes "07"; longer strings and
            // the empty string pass through unchanged.
            string DigitCompletion(string val)
            {

                return val.Length != 1 ? val : "0" + val;
            }

            // Keeps only digits, spaces, '/' and ':', dropping every other character the shell
            // string carries, so the splits below see only the date and time parts.
            string removeGarbage(string val)
            {
                var validValue = new List<string> { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", " ", "/", ":" };
                StringBuilder sb = new StringBuilder();

                foreach (var c in val)
                {
                    if (validValue.Contains(c.ToString()))
                    {
                        sb.Append(c.ToString());
                    }
                }
                return sb.ToString();
            }

            var sBuilder = new StringBuilder();
            bool ret = true;
            try
            {
                // The cleaned string is expected as "year/month/day hour:minute"; a missing space
                // or part throws IndexOutOfRangeException, which the catch turns into a false
                // result.
                dateTime = removeGarbage(dateTime);

                var dateTimes = dateTime.Split(' ');
                var dates = dateTimes[0].Split('/');
                var times = dateTimes[1].Split(':');

                // Builds fixed yyyyMMddHHmm text: a month "3", day "7", hour "8" and minute "5"
                // become "03", "07", "08" and "05" after the year.
                sBuilder.Append(dates[0])
                    .Append(DigitCompletion(dates[1]))
                    .Append(DigitCompletion(dates[2]))
                    .Append(DigitCompletion(times[0]))
                    .Append(DigitCompletion(times[1]));


                // ParseExact throws into the catch when the text does not fit, for example with
                // month 13. Because only minutes are parsed, Second is always 0, so every layout
                // below ends in "00" seconds.
                var mediaCreationDateTime = DateTime.ParseExact(sBuilder.ToString(), "yyyyMMddHHmm", null);

                sBuilder.Clear();
                // Layouts: 1 gives yyyyMMddHHmmss, 2 gives yyyyMMdd_HHmmss, 3 gives
                // yyyyMMdd-HHmmss, 4 gives "yyyy-MM-dd HH-mm-ss", and any other value gives
                // "yyyy-MM-dd HH.mm.ss".
                switch (this.patternNumber)
                {
                    case 1:
                        sBuilder.Append(mediaCreationDateTime.Year.ToString())
                            .Append(DigitCompletion(mediaCreationDateTime.Month.ToString()))
                            .Append(DigitCompletion(mediaCreationDateTime.Day.ToString()))
                            .Append(DigitCompletion(mediaCreationDateTime.Hour.ToString()))
                            .Append(DigitCompletion(mediaCreationDateTime.Minute.ToString()))
                            .Append(DigitCompletion(mediaCreationDateTime.Second.ToString()));
                        break;
                    case 2:
                        sBuilder.Append(mediaCreationDateTime.Year.ToString())
                            .Append(DigitCompletion(mediaCreationDateTime.Month.ToString()))
                            .Append(DigitCompletion(mediaCreationDateTime.Day.ToString()))
                            .Append("_")
                            .Append(DigitCompletion(mediaCreationDateTime.Hour.ToString()))
                            .Append(DigitCompletion(mediaCreationDateTime.Minute.ToString()))
                            .Append(DigitCompletion(mediaCreationDateTime.Second.ToString()));
                        break;
                    case 3:
                        sBuilder.Append(mediaCreationDateTime.Year.ToString())
                            .Append(DigitCompletion(mediaCreationDateTime.Month.ToString()))
                            .Append(DigitCompletion(mediaCreationDateTime.Day.ToString()))
                            .Append("-")
                            .Append(DigitCompletion(mediaCreationDateTime.Hour.ToString()))
                            .Append(DigitCompletion(mediaCreationDateTime.Minute.ToString()))
                            .Append(DigitCompletion(mediaCreationDateTime.Second.ToString()));
                        break;
                    case 4:
                        sBuilder.Append(mediaCreationDateTime.Year.ToString())
                            .Append("-")
                            .Append(DigitCompletion(mediaCreationDateTime.Month.ToString()))
                            .Append("-")
                            .Append(DigitCompletion(mediaCreationDateTime.Day.ToString()))
                            .Append(" ")
                            .Append(DigitCompletion(mediaCreationDateTime.Hour.ToString()))
                            .Append("-")
                            .Append(DigitCompletion(mediaCreationDateTime.Minute.ToString()))
                            .Append("-")
                            .Append(DigitCompletion(mediaCreationDateTime.Second.ToString()));
                        break;
                    default:
                        sBuilder.Append(mediaCreationDateTime.Year.ToString())
                            .Append("-")
                            .Append(DigitCompletion(mediaCreationDateTime.Month.ToString()))
                            .Append("-")
                            .Append(DigitCompletion(mediaCreationDateTime.Day.ToString()))
                            .Append(" ")
                            .Append(DigitCompletion(mediaCreationDateTime.Hour.ToString()))
                            .Append(".")
                            .Append(DigitCompletion(mediaCreationDateTime.Minute.ToString()))
                            .Append(".")
                            .Append(DigitCompletion(mediaCreationDateTime.Second.ToString()));
                        break;
                }
            }
            catch
            {
                // On failure the returned string may hold partial text; the scan reads it only
                // when the flag is true.
                ret = false;
            }

            return (ret, sBuilder.ToString());
        }

        /// <summary>
        /// フォルダからShell32を使用してメディアの作成日付を取得する
        /// </summary>
        /// <param name="dirName"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private string GetMediaCreationDatetime(string dirName, string fileName)
        {
            // NameSpace opens the folder again on each call; GetDetailsOf then reads column
            // propertyNumber for the item that ParseName finds.
            Shell32.Folder objFolder = shell.NameSpace(dirName);
            Shell32.FolderItem objFolderItem = objFolder.ParseName(fileName);
            // A null detail becomes an empty string, which the scan treats as having no date.
            return objFolder.GetDetailsOf(objFolderItem, this.propertyNumber) ?? string.Empty;
        }

        /// <summary>
        /// 引数string型の､改行区切りの拡張子のお文字列を､リスト型に変換するだけの関数
        /// </summary>
        /// <param name="extensionTypes"></param>
        /// <returns></returns>
        private List<string> GetExtensionList(string extensionTypes)
        {
            var results = new List<string>();
            // Splits on '\n' only, so CRLF input leaves a trailing '\r' on entries and they will
            // not match any extension. Empty entries are dropped, as they would match files
            // without an extension.
            var splitedExtensionTypes = extensionTypes.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            results.AddRange(splitedExtensionTypes);
            return results;
        }
    }
}
