using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using updata;
using Xunit;

public class Form1Tests : IDisposable
{
    private static readonly string exe = typeof(Form1).Assembly.Location;
    private static readonly string folder = Path.GetDirectoryName(exe);
    private readonly HttpListener server = new HttpListener();

    // Serves the stand-in's files, copied beside the tests, on this machine.
    public Form1Tests()
    {
        server.Prefixes.Add("http://127.0.0.1:18081/");
        server.Start();
        Task.Run(() =>
        {
            while (true)
            {
                HttpListenerContext context = server.GetContext();
                // The request path, minus its leading slash, names the file under update-server,
                // e.g. "/version.json" serves update-server/version.json.
                byte[] data = File.ReadAllBytes(Path.Combine(folder, "update-server", context.Request.Url.AbsolutePath.Substring(1)));
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }
        });
        // Form1 writes into the folder of its own assembly, which is also this folder, so results
        // of an earlier test are removed first; File.Delete does nothing when the file is absent.
        File.Delete(Path.Combine(folder, "readme.txt"));
        if (Directory.Exists(Path.Combine(folder, "plugins")))
            Directory.Delete(Path.Combine(folder, "plugins"), true);
    }

    public void Dispose()
    {
        server.Close();
    }

    // Writes updata.exe.config, runs Form1 as Program.cs does, and closes it when the status line
    // satisfies stop, or after 30 s. Returns the last status line, or "timeout".
    private static string Run(string url, string version, Func<string, bool> stop)
    {
        // Form1 reads this file through OpenExeConfiguration, so it sets both the server url and
        // the installed version for the run.
        File.WriteAllText(exe + ".config", "<configuration><appSettings><add key=\"url\" value=\"" + url + "\" /><add key=\"version\" value=\"" + version + "\" /></appSettings></configuration>");
        var form = new Form1(true);
        string last = null;
        DateTime deadline = DateTime.Now.AddSeconds(30);
        var timer = new Timer { Interval = 100, Enabled = true };
        timer.Tick += (s, e) =>
        {
            // Polled every 100 ms on the UI thread; last stays null if the form closes itself
            // before the first tick, which still counts as not timing out.
            last = DateTime.Now > deadline ? "timeout" : form.Controls["labelStatus"].Text;
            if (last == "timeout" || stop(last))
                form.Close();
        };
        Application.Run(form);
        timer.Dispose();
        return last;
    }

    private static string SavedVersion()
    {
        return ConfigurationManager.OpenExeConfiguration(exe).AppSettings.Settings["version"].Value;
    }

    [Fact]
    public void UpdatesFromTheServer()
    {
        // The predicate never stops the form, so only Form1 closing itself after the update avoids
        // the timeout.
        Assert.NotEqual("timeout", Run("http://127.0.0.1:18081/", "1", s => false));
        Assert.Equal(File.ReadAllText(Path.Combine(folder, "update-server", "readme.txt")), File.ReadAllText(Path.Combine(folder, "readme.txt")));
        Assert.True(File.Exists(Path.Combine(folder, "plugins", "plugin.txt")));
        Assert.True(File.Exists(Path.Combine(folder, "plugins", "docs", "help.txt")));
        Assert.Equal("2", SavedVersion());
    }

    [Fact]
    public void CurrentVersionDownloadsNothing()
    {
        // Version 2 matches the server's code, so the form closes itself before any download.
        Assert.NotEqual("timeout", Run("http://127.0.0.1:18081/", "2", s => false));
        Assert.False(File.Exists(Path.Combine(folder, "readme.txt")));
    }

    [Fact]
    public void UnreachableServerKeepsTheVersion()
    {
        // Nothing listens on 18082, and Form1 stays open after the connection error, so the
        // predicate closes it once the message appears.
        Assert.StartsWith("无法连接", Run("http://127.0.0.1:18082/", "1", s => s.StartsWith("无法连接")));
        Assert.Equal("1", SavedVersion());
    }
}
