/*
 * Derives all file paths from the process's current working directory, loads the saved window size
 * and position at construction, and writes them back as JSON on request. Load and save failures
 * are logged and otherwise ignored. After a failed load the defaults stay in place, and after a
 * failed save the previous file does.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text.Json;

namespace Rmcd
{
    public class Settings
    {
        private readonly Logger logger;
        /// <summary>
        /// Each name begins with a backslash, so plain concatenation with a directory gives a full
        /// path.
        /// </summary>
        private readonly string windowStateFileName = "\\windowstate.json";
        private readonly string logFileName = "\\system.log";
        private readonly string contentsDirName = "\\contents";

        public string Version { get; } = "1.2";

        public string CurrentDir { get; }

        public string LogFileFullPath { get; }
        public string WindowStateFileFullPath { get; }
        public string IndexHtmlFilePath { get; }
        public WindowState WindowState { get; set; }
        public string RenamedDirName { get; } = "\\rmcd_renamed";

        public Settings()
        {
            // This is the working directory, not the executable's folder, so every path depends on
            // how the program was started.
            this.CurrentDir = Directory.GetCurrentDirectory();
            this.LogFileFullPath = CurrentDir + this.logFileName;
            this.WindowStateFileFullPath = CurrentDir + this.windowStateFileName;
            this.IndexHtmlFilePath = "file://" + CurrentDir + this.contentsDirName + "\\index.html";
            // Created after LogFileFullPath is set, because Logger copies that path in its
            // constructor.
            this.logger = new Logger(this);
            // These defaults stay in effect when the file is absent or loading fails.
            this.WindowState = new WindowState();
            this.WindowStateLoad();
        }

        /// <summary>
        /// 起動時保存した前回のウィンドウ設定ファイルを読み込む
        /// </summary>
        private void WindowStateLoad()
        {
            try
            {
                if (File.Exists(WindowStateFileFullPath))
                {
                    string jsonString = File.ReadAllText(WindowStateFileFullPath);
                    WindowState = JsonSerializer.Deserialize<WindowState>(jsonString);
                }
            }
            catch (Exception ex)
            {
                this.logger.WriteLine(LogLevel.Error, ex.Message);
            }
        }

        /// <summary>
        /// ウィンドウの大きさ・位置の保存
        /// </summary>
        /// <param name="MainFormSize"></param>
        /// <param name="MainFormLocation"></param>
        public void WindowStateSave(Size MainFormSize, Point MainFormLocation)
        {
            try
            {
                // Both values are saved together, and the whole file is replaced.
                this.WindowState.WindowSize = MainFormSize;
                this.WindowState.WindowLocation = MainFormLocation;
                string jsonString = JsonSerializer.Serialize(this.WindowState);
                File.WriteAllText(WindowStateFileFullPath, jsonString);
            }
            catch (Exception ex)
            {
                this.logger.WriteLine(LogLevel.Error, ex.Message);
            }
        }
    }
}
