/*
 * Starts the Windows Forms application only when no other process holds the named mutex, and tells
 * Form1 whether any command-line argument was given.
 */
using System;
using System.Windows.Forms;
using System.Threading;//线程

namespace updata
{
    static class Program
    {
        /// <summary> 
        /// 应用程序的主入口点。 
        /// </summary> 
        [STAThread]
        static void Main(string[] args)
        {
            Boolean bRun = false; // 用于判断程序是否已经运行过的变量。
            // Requests initial ownership of a system-wide named mutex; bRun is true only when this
            // call created it, so a second instance gets false.
            Mutex MyMutex = new Mutex(true, "MutexName", out bRun);
            if (bRun)
            {
                var param = false;
                if (args.Length > 0)
                {
                    param = true;
                }
                
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new Form1(param));
                // Runs after the form's message loop ends.
                MyMutex.ReleaseMutex();//释放互斥体（对象）
            }
            else
            {
                Application.Exit();
            }
        }

    }
}
