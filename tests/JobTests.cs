/*
 * Tests that run the listing, copying and table-building jobs against a throwaway temp folder, and
 * that save and read back window state. xUnit builds a new instance for each test, so every test
 * gets its own folder as the current directory, and Dispose undoes both. Process fills the folder
 * with two real MP4s made 20 seconds apart plus three decoy files, then drives FileProcessing and
 * Html.CreateTable the same way for every job test.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Rmcd.Tests
{
    /// <summary>
    /// The jobs as Form1.RunProcess and Form1's window state join them, each in a new folder that is
    /// also the current directory, since Settings finds its files there.
    /// </summary>
    public class JobTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        /// <summary>
        /// Captured before the constructor changes the current directory, so Dispose can restore
        /// it.
        /// </summary>
        private readonly string oldCurrentDir = Directory.GetCurrentDirectory();

        public JobTests()
        {
            Directory.CreateDirectory(this.dir);
            Directory.SetCurrentDirectory(this.dir);
        }

        public void Dispose()
        {
            // Restoring first matters, since Windows will not delete a folder that is a process's
            // current directory.
            Directory.SetCurrentDirectory(this.oldCurrentDir);
            // Recursive, so it also removes the rmcd_renamed copies.
            Directory.Delete(this.dir, true);
        }

        [Fact]
        public void CheckListsTheMoviesWithTheirDatesAndCopiesNothing()
        {
            var (isSome, results, html) = this.Process(".mp4", 1, true);

            Assert.True(isSome);
            Assert.Equal(new[] { "a.mp4", "b.mp4", "c.mp4" }, results.Select(r => r.SourceFileName).OrderBy(n => n));
            var movie = results.Single(r => r.SourceFileName == "a.mp4");
            // a.mp4 was made at 9:05:30 local time, and the column shows only minutes, so the
            // seconds in the derived name are always 00.
            Assert.Equal("2020/07/03 9:05", movie.MediaCreationDateTime);
            Assert.Equal("20200703090500.mp4", movie.DestinationFileName);
            // c.mp4 holds text, so the metadata read yields no date and the item gets no
            // destination name.
            var unreadable = results.Single(r => r.SourceFileName == "c.mp4");
            Assert.Equal(string.Empty, unreadable.MediaCreationDateTime);
            Assert.Equal(string.Empty, unreadable.DestinationFileName);
            Assert.Equal("メディアの作成日付を取得できません", unreadable.ResultMessage);
            Assert.Contains("<h3>チェック結果</h3>", html);
            Assert.Contains("<td>20200703090500.mp4</td><td class='success'>", html);
            Assert.False(Directory.Exists(Path.Combine(this.dir, "rmcd_renamed")));
        }

        [Fact]
        public void RunCopiesUnderRenamedFolderWithDateNames()
        {
            var (_, _, html) = this.Process(".mp4", 1, false);

            // b.mp4 (9:05:50) shows the same minute as a.mp4, so its copy gets the _1 suffix.
            // c.mp4 has no date and is not copied.
            var copies = Directory.GetFiles(Path.Combine(this.dir, "rmcd_renamed")).Select(Path.GetFileName).OrderBy(n => n);
            Assert.Equal(new[] { "20200703090500.mp4", "20200703090500_1.mp4" }, copies);
            Assert.True(File.Exists(Path.Combine(this.dir, "a.mp4")) && File.Exists(Path.Combine(this.dir, "b.mp4")));
            Assert.Contains("<h3>実行結果結果</h3>", html);
            Assert.Contains("<td class='success'>ファイルのリネームとコピーに成功しました</td>", html);
            Assert.Contains("<td class='error'>メディアの作成日付を取得できません</td>", html);
        }

        [Theory]
        [InlineData(1, "20200703090500.mp4")]
        [InlineData(2, "20200703_090500.mp4")]
        [InlineData(3, "20200703-090500.mp4")]
        [InlineData(4, "2020-07-03 09-05-00.mp4")]
        [InlineData(5, "2020-07-03 09.05.00.mp4")]
        public void PatternsNameTheCopies(int patternNumber, string expected)
        {
            // Every pattern renders the same 9:05 time from a.mp4, e.g. pattern 4 gives
            // "2020-07-03 09-05-00".
            var (_, results, _) = this.Process(".mp4", patternNumber, true);

            Assert.Equal(expected, results.Single(r => r.SourceFileName == "a.mp4").DestinationFileName);
        }

        [Fact]
        public void ExtensionsMatchWithDotAndCase()
        {
            // With these two entries, none of the three lowercase .mp4 files is selected, so the
            // listing comes back empty.
            var (isSome, results, html) = this.Process(".MP4\nmp4\n", 1, true);

            Assert.False(isSome);
            Assert.Empty(results);
            Assert.Contains("対象ファイルがありませんでした", html);
        }

        [Fact]
        public void SavedWindowStateIsReadBack()
        {
            // The read uses a second Settings instance, not the one that saved.
            new Settings().WindowStateSave(new Size(900, 700), new Point(30, 40));

            var state = new Settings().WindowState;
            Assert.Equal(new Size(900, 700), state.WindowSize);
            Assert.Equal(new Point(30, 40), state.WindowLocation);
        }

        [Fact]
        public void UnreadableWindowStateKeepsDefaultsAndLogsError()
        {
            // Truncated JSON, so the window state falls back to 800x600 at (100, 100).
            File.WriteAllText(Path.Combine(this.dir, "windowstate.json"), "{");

            var state = new Settings().WindowState;
            Assert.Equal(new Size(800, 600), state.WindowSize);
            Assert.Equal(new Point(100, 100), state.WindowLocation);
            Assert.Contains("[Error]", File.ReadAllText(Path.Combine(this.dir, "system.log")));
        }

        /// <summary>
        /// Fills the folder with two movies made in the same minute, a file that is not a movie, one
        /// of another extension and one without, then lists, copies unless checking, and builds the table.
        /// </summary>
        private (bool, System.Collections.Generic.List<FileListItem>, string) Process(string extensionTypes, int patternNumber, bool isCheck)
        {
            // Stored as UTC because the mvhd box holds UTC and Folder converts it back with
            // ToLocalTime.
            var created = new DateTime(2020, 7, 3, 9, 5, 30, DateTimeKind.Local).ToUniversalTime();
            WriteMovie(Path.Combine(this.dir, "a.mp4"), created);
            WriteMovie(Path.Combine(this.dir, "b.mp4"), created.AddSeconds(20));
            // Has the .mp4 extension but is not a movie, so it is listed with an error.
            File.WriteAllText(Path.Combine(this.dir, "c.mp4"), "not a movie");
            File.WriteAllText(Path.Combine(this.dir, "d.txt"), "other");
            File.WriteAllText(Path.Combine(this.dir, "e"), "no extension");

            var settings = new Settings();
            // 208 is the column that Folder answers from the QuickTime creation time.
            var fileProcessing = new FileProcessing(settings, new Logger(settings), extensionTypes, 208, patternNumber);
            var (isSome, results) = fileProcessing.GetTargetFileListsAndProcessing(this.dir);
            // Copies only on a run, and only when something was listed.
            if (!isCheck & isSome)
            {
                fileProcessing.FileRenameAndCopy(results, this.dir);
            }
            return (isSome, results, Html.CreateTable(results, isCheck));
        }

        /// <summary>
        /// A tiny MP4: an ftyp box and a moov box holding an mvhd with the given creation time.
        /// </summary>
        private static void WriteMovie(string path, DateTime createdUtc)
        {
            // mvhd counts seconds since 1904-01-01 UTC in an unsigned 32-bit field.
            var seconds = (uint)(createdUtc - new DateTime(1904, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            var mvhd = new byte[100];
            // BitConverter gives little-endian bytes on common hosts; reversing them writes the
            // big-endian creation time at offset 4, after the version and flags.
            BitConverter.GetBytes(seconds).Reverse().ToArray().CopyTo(mvhd, 4);
            // Bytes 12–15 are the big-endian timescale, so this sets it to 1.
            mvhd[15] = 1;
            // The ftyp body is major brand isom, a zero minor version, and compatible brand isom.
            File.WriteAllBytes(path, Box("ftyp", Encoding.ASCII.GetBytes("isom\0\0\0\0isom")).Concat(Box("moov", Box("mvhd", mvhd))).ToArray());
        }

        private static byte[] Box(string type, byte[] body)
        {
            // Box header: a big-endian 4-byte size that counts its own 8 header bytes, then the
            // 4-character type.
            return BitConverter.GetBytes(body.Length + 8).Reverse().Concat(Encoding.ASCII.GetBytes(type)).Concat(body).ToArray();
        }
    }
}
