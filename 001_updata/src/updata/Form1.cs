/*
 * Checks a web server for a newer version and installs it. When the window is shown, it fetches
 * version.json from the configured url and compares its code with the version stored in the exe
 * config. The update then downloads every item listed in items.json into the program folder and
 * unzips marked items on a worker thread. It saves the new code only after all items succeed. The
 * fields canceled and unzip are shared by the cancel button, the decompress callbacks and the
 * update loop, so a cancel during unzipping reaches the decompressor and the window closes only
 * once it returns.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using ExpertLib.Compress;
using Newtonsoft.Json;
using updata.Module;

namespace updata
{
    /// <summary>
    /// 更新窗口
    /// </summary>
    public class Form1 : Form
    {
        private bool param; // 带参数启动：自动更新，完成后自动关闭
        private bool canceled; // 用户已按取消
        private Configuration config; // updata.exe.config 中的 url 与 version
        private Uri url;
        private version newVersion;
        private WebClient client = new WebClient { Encoding = Encoding.UTF8 };
        private Decompress decompress = new Decompress();
        private Task<bool> unzip; // 正在进行或已结束的解压

        public Form1(bool param)
        {
            InitializeComponent();
            this.param = param;
            config = ConfigurationManager.OpenExeConfiguration(Assembly.GetExecutingAssembly().Location);
            url = new Uri(config.AppSettings.Settings["url"].Value);
            // 解压在后台线程进行，界面经 Invoke 更新
            decompress.DecompressProcess += (sender, e) => Invoke(new Action(() =>
            {
                // Returning canceled here is how the cancel button reaches the worker thread; as
                // the tests show, a cancel takes effect before the entry named in this report is
                // written.
                e.Cancel = canceled;
                labelStatus.Text = "正在解压 " + e.CurrentFileName;
                progressBar.Value = e.ProcessValue;
            }));
            decompress.Failue += (sender, e) => Invoke(new Action(() =>
            {
                DialogResult result = MessageBox.Show(this, e.FileName + "\r\n" + e.Exception.Message, "解压出错", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
                // Anything other than Retry or Ignore becomes Exit, which stops the unzip and
                // makes Execute return false.
                e.FailueProcess = result == DialogResult.Retry ? FailueProcess.Retry : result == DialogResult.Ignore ? FailueProcess.Ignore : FailueProcess.Exit;
            }));
        }

        /// <summary>
        /// 窗口打开时检查新版本
        /// </summary>
        private async void Form1_Shown(object sender, EventArgs e)
        {
            try
            {
                newVersion = JsonConvert.DeserializeObject<version>(await client.DownloadStringTaskAsync(new Uri(url, "version.json")));
            }
            catch (Exception ex)
            {
                labelStatus.Text = "无法连接更新服务器：" + ex.Message;
                return;
            }
            // A plain string comparison, so any difference, even an older server code, counts as a
            // new version. With param the window closes itself here or after a finished update;
            // after a connection error it stays open showing the message.
            if (newVersion.code == config.AppSettings.Settings["version"].Value)
            {
                if (param)
                    Close();
                else
                    labelStatus.Text = "当前已是最新版本。";
                return;
            }
            labelName.Text = newVersion.name;
            textDescription.Text = newVersion.description;
            buttonCancel.Enabled = !newVersion.mandatory; // 强制更新的版本不能跳过
            buttonUpdate.Enabled = true;
            labelStatus.Text = "发现新版本。";
            if (param)
                buttonUpdate_Click(sender, e);
        }

        /// <summary>
        /// 下载每个文件，需要时解压，全部完成后保存新版本号
        /// </summary>
        private async void buttonUpdate_Click(object sender, EventArgs e)
        {
            buttonUpdate.Enabled = false;
            try
            {
                string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                List<item> items = JsonConvert.DeserializeObject<List<item>>(await client.DownloadStringTaskAsync(new Uri(url, "items.json")));
                // 进度条只跟随文件的下载，不跟随 version.json 与 items.json
                client.DownloadProgressChanged += (s, ev) => progressBar.Value = (int)Math.Min(ev.BytesReceived, progressBar.Maximum);
                foreach (item item in items)
                {
                    string location = Path.Combine(folder, item.location);
                    string fileName = Path.Combine(location, item.filename);
                    Directory.CreateDirectory(location);
                    labelStatus.Text = "正在下载 " + item.filename;
                    progressBar.Maximum = item.filesize;
                    await client.DownloadFileTaskAsync(new Uri(url, item.address), fileName);
                    // Only a value of 1 triggers unzipping, and the archive is extracted into the
                    // same folder the download was saved to.
                    if (item.deccompressfile == 1)
                    {
                        // Decompress reports a percentage, e.g. 1 of 3 entries done gives 33.
                        progressBar.Maximum = 100;
                        unzip = Task.Run(() => decompress.Execute(fileName, location));
                        if (!await unzip)
                        {
                            labelStatus.Text = "解压失败或已取消，更新已停止。";
                            // A cancel click during unzipping left the window open; it is closed
                            // here once the unzip has returned.
                            if (canceled)
                                Close();
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a download stopped by CancelAsync, returns before the
                // version is saved, so the next run offers the same update again; files already
                // written stay in place.
                labelStatus.Text = "更新失败：" + ex.Message;
                return;
            }
            config.AppSettings.Settings["version"].Value = newVersion.code;
            config.Save();
            labelStatus.Text = "更新完成。";
            if (param)
                Close();
        }

        /// <summary>
        /// 取消：解压中先让解压停下，解压返回后再关闭窗口
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            canceled = true;
            client.CancelAsync();
            // While an unzip is running, closing is left to buttonUpdate_Click, which closes the
            // window after Execute returns false.
            if (unzip == null || unzip.IsCompleted)
                Close();
        }

        private Label labelName;
        private TextBox textDescription;
        private Label labelStatus;
        private ProgressBar progressBar;
        private Button buttonUpdate;
        private Button buttonCancel;

        /// <summary>
        /// 创建窗口上的控件
        /// </summary>
        private void InitializeComponent()
        {
            labelName = new Label { Location = new Point(12, 12), Size = new Size(360, 20) };
            textDescription = new TextBox { Location = new Point(12, 36), Size = new Size(360, 100), Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            labelStatus = new Label { Name = "labelStatus", Location = new Point(12, 144), Size = new Size(360, 20), Text = "正在检查更新……" };
            progressBar = new ProgressBar { Location = new Point(12, 168), Size = new Size(360, 20) };
            buttonUpdate = new Button { Location = new Point(216, 200), Size = new Size(75, 25), Text = "更新", Enabled = false };
            buttonCancel = new Button { Location = new Point(297, 200), Size = new Size(75, 25), Text = "取消" };
            buttonUpdate.Click += buttonUpdate_Click;
            buttonCancel.Click += buttonCancel_Click;
            Controls.AddRange(new Control[] { labelName, textDescription, labelStatus, progressBar, buttonUpdate, buttonCancel });
            ClientSize = new Size(384, 237);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "程序更新";
            Shown += Form1_Shown;
        }
    }
}
