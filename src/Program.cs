/*
 * Allows only one running instance. A named mutex is tried with a zero timeout, and a second
 * process exits at once. The first process holds the mutex until the form closes and the using
 * block disposes it.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace Rmcd
{
    static class Program
    {
        static Mutex _mutex;
        static string MutexName = "Rmcd_fenvidor_20201016";

        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            using (_mutex = new Mutex(false, MutexName))
            {
                if (!_mutex.WaitOne(0, false))
                {
                    return; // 2重起動ならば終了
                }
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new Form1());
            }
        }
    }
}
