/*
 * Hosts a local HTML page in a WebBrowser control and exposes the form to the page's script, which
 * calls RunProcess with the user's options. RunProcess asks for a folder and scans it with
 * FileProcessing, then copies the files unless it is in check mode. It sends an HTML result table
 * back through the page's drawList function and switches the page's isLoading function on and off
 * around the work. Window size and position come from Settings at startup and are saved on close.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices; //WebBrowserからJS操作する際に使用する

namespace Rmcd
{
    [ComVisible(true)]
    public partial class Form1 : Form
    {
        private readonly Settings settings;
        private readonly Logger logger;

        public Form1()
        {
            // Settings is created first because Logger reads its log path in its constructor.
            this.settings = new Settings();
            this.logger = new Logger(this.settings);

            InitializeComponent();
            this.Text += " version " + this.settings.Version;

            StartPosition = FormStartPosition.Manual;
            this.ClientSize = settings.WindowState.WindowSize;
            this.DesktopLocation = this.settings.WindowState.WindowLocation;

            // Together with ComVisible on the class, this lets page script call the public
            // RunProcess method.
            webBrowser.ObjectForScripting = this;
            webBrowser.Navigate(new Uri(this.settings.IndexHtmlFilePath));
        }



        /// <summary>
        /// 閉じるとき設定を保存する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            //ウィンドウが最大化・最小化されているなら、表示されている大きさ・位置を保存するために一旦元に戻す
            if (this.WindowState == FormWindowState.Minimized || this.WindowState == FormWindowState.Maximized)
            {
                this.WindowState = FormWindowState.Normal;
            }
            settings.WindowStateSave(this.ClientSize, this.Location);
        }


        /// <summary>
        /// ローディング画面の描画のON/OFF
        /// </summary>
        /// <param name="isLoading"></param>
        private void WebBrowserIsLoading(bool isLoading)
        {
            webBrowser.Document.InvokeScript("isLoading", new object[] { isLoading });
        }

        /// <summary>
        /// 処理結果をWebBrowser上に描画する
        /// </summary>
        /// <param name="html"></param>
        private void WebBrowserDrawList(string html)
        {
            webBrowser.Document.InvokeScript("drawList", new object[] { html, true });
        }


        /// <summary>
        /// 処理の実体
        /// </summary>
        /// <param name="extensionTypes">対象とするファイルの拡張子</param>
        /// <param name="propertyNumber">取得したい情報の番号</param>
        /// <param name="patternNumber">作成するファイル名のパターン</param>
        /// <param name="isCheck">チェックのみか変換まで行うのか（true:チェックのみ）</param>
        public async void RunProcess(string extensionTypes, int propertyNumber, int patternNumber, bool isCheck)
        {
            try
            {

                // The dialog accepts a placeholder file name that does not exist, so
                // GetDirectoryName of the returned path gives the folder that was open.
                if (openDirectoryDialog.ShowDialog() == DialogResult.OK)
                {
                    WebBrowserIsLoading(true);

                    var targetDirPath = Path.GetDirectoryName(openDirectoryDialog.FileName);
                    var fileProcessing = new FileProcessing(settings, logger, extensionTypes, propertyNumber, patternNumber);
                    // The scan runs on the UI thread; only the copy below moves to a worker
                    // thread.
                    var (isSome, results) = fileProcessing.GetTargetFileListsAndProcessing(targetDirPath);

                    // In check mode, or when no file got a name, nothing is copied and only the
                    // table is drawn.
                    if (!isCheck & isSome)
                    {
                        await Task.Run(() => fileProcessing.FileRenameAndCopy(results, targetDirPath));
                    }

                    var source = Html.CreateTable(results, isCheck);
                    this.WebBrowserDrawList(source);
                }

            }
            catch (Exception ex)
            {
                this.logger.WriteLine(LogLevel.Error, ex.Message);
                MessageBox.Show(ex.Message, "error");
            }
            finally
            {
                // This runs even when the dialog was cancelled, so the loading state is cleared on
                // every path.
                this.WebBrowserIsLoading(false);
            }
        }
    }
}
