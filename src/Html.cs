/*
 * Builds the HTML fragment drawn by the page's drawList call: a heading for check or run mode and
 * a table with one row per FileListItem. Each row's result cell gets an error or success class and
 * a message chosen from the item's name fields. That message is also written back into the item's
 * ResultMessage. File names and date text are HTML-encoded, while the messages and class markup
 * are fixed text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace Rmcd
{
    public static class Html
    {
        private static readonly string isExistsMediaCreationDatetime = "メディアの作成日付が存在します";
        private static readonly string failedToGetMediaCreationDatetime = "メディアの作成日付を取得できません";
        private static readonly string failedConvertDatetimeToFileName = "メディアの作成日付からファイル名に変換できませんでした";
        private static readonly string failedRenameAndCopyFile = "ファイルのリネームとコピーに失敗しました";
        private static readonly string successRenameAndCopyFile = "ファイルのリネームとコピーに成功しました";

        public static string CreateTable(List<FileListItem> items,bool isCheckOnly)
        {
            var sb = new StringBuilder();

            if (isCheckOnly) {
                sb.Append("<h3>チェック結果</h3>");
            } else {
                sb.Append("<h3>実行結果結果</h3>");
            }

            sb.Append("<table rules=\"all\"><tbody>");

            // An empty list gives a single error row and no header row.
            if (items.Count <= 0)
            {
                sb.Append("<tr><td class='error'>対象ファイルがありませんでした</td></tr>");
            }
            else
            {
                sb.Append("<tr>")
                .Append("<th>元ファイル名</th>")
                .Append("<th>メディア作成日時</th>")
                .Append("<th>変換ファイル名</th>")
                .Append("<th>結果</th>")
                .Append("</tr>");

                foreach (var item in items)
                {
                    string classString;
                    if (isCheckOnly)
                    {
                        // The scan fills DestinationFileName only when the date string is
                        // non-empty, so this branch means no date was read. The next branch means
                        // a date was read but could not be converted.
                        if (item.MediaCreationDateTime == string.Empty && item.DestinationFileName == string.Empty)
                        {
                            classString = "<td class='error'>";
                            item.ResultMessage = failedToGetMediaCreationDatetime;
                        }
                        else if (item.DestinationFileName == string.Empty)
                        {
                            classString = "<td class='error'>";
                            item.ResultMessage = failedConvertDatetimeToFileName;
                        }
                        else
                        {
                            classString = "<td class='success'>";
                            item.ResultMessage = isExistsMediaCreationDatetime;
                        }
                    }
                    else
                    {
                        // Run mode uses the same tests. A row is marked successful when it has a
                        // destination name, and the table is drawn only after copying has returned
                        // without an exception.
                        if (item.MediaCreationDateTime == string.Empty && item.DestinationFileName == string.Empty)
                        {
                            classString = "<td class='error'>";
                            item.ResultMessage = failedToGetMediaCreationDatetime;
                        }
                        else if (item.DestinationFileName == string.Empty)
                        {
                            classString = "<td class='error'>";
                            item.ResultMessage = failedRenameAndCopyFile;
                        }
                        else
                        {
                            classString = "<td class='success'>";
                            item.ResultMessage = successRenameAndCopyFile;
                        }
                    }

                    // Only these three values come from file data, which is why they are encoded.
                    sb.Append("<tr>")
                        .Append("<td>")
                        .Append(WebUtility.HtmlEncode(item.SourceFileName))
                        .Append("</td>")
                        .Append("<td>")
                        .Append(WebUtility.HtmlEncode(item.MediaCreationDateTime))
                        .Append("</td>")
                        .Append("<td>")
                        .Append(WebUtility.HtmlEncode(item.DestinationFileName))
                        .Append("</td>")
                        .Append(classString)
                        .Append(item.ResultMessage)
                        .Append("</td>")
                        .Append("</tr>");
                }
            }
            sb.Append("</tbody></table>");
            return sb.ToString();
        }
    }
}
