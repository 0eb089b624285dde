namespace Rmcd
{
    /// <summary>
    /// One row per matched file. Empty DestinationFileName means no date could be read or
    /// converted; such rows are listed but never copied.
    /// </summary>
    public class FileListItem
    {
        public string SourceFileName;
        public string DestinationFileName;
        public string MediaCreationDateTime;
        public string ResultMessage;

        /// <summary> 変換前のファイルのパス </summary>
        public string SourceFilePath;
        /// <summary> 操作対象ディレクトリパス＋変換後ディレクトリ </summary>
        public string RenameDirPath;
        /// <summary> 変換後ファイル名（拡張子抜き） </summary>
        public string DestFileNameExcludeExt;
        /// <summary> 操作対象の拡張子 </summary>
        public string Extension;
    }
}
