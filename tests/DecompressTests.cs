/*
 * Checks Decompress against a small zip built in a fresh temporary folder for each test. Progress
 * and per-file events must report the expected counts and percentages. A cancel from the progress
 * event must stop before the named entry is written. The Failue handler's choice must decide
 * whether extraction stops, skips the entry or retries it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ExpertLib.Compress;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

public class DecompressTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    private readonly string zip;
    private readonly string output;

    // A zip of a folder "sub/" and two files "a.txt" and "sub/b.txt", in that order.
    public DecompressTests()
    {
        zip = Path.Combine(folder, "test.zip");
        output = Path.Combine(folder, "out");
        Directory.CreateDirectory(output);
        using (var stream = new ZipOutputStream(File.Create(zip)))
        {
            stream.PutNextEntry(new ZipEntry("sub/"));
            foreach (var name in new[] { "a.txt", "sub/b.txt" })
            {
                stream.PutNextEntry(new ZipEntry(name));
                var data = System.Text.Encoding.UTF8.GetBytes(new string('x', 5000) + name);
                stream.Write(data, 0, data.Length);
            }
        }
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    private string Read(string name)
    {
        // Every entry holds 5000 'x' characters followed by its own name, so dropping the padding
        // leaves just the name to compare against.
        return File.ReadAllText(Path.Combine(output, name)).Substring(5000);
    }

    [Fact]
    public void UnzipsWithProgress()
    {
        var decompress = new Decompress();
        DecompressProcessEventArgs last = null;
        var values = new List<int>();
        var completed = new List<string>();
        decompress.DecompressProcess += (s, e) => { last = e; values.Add(e.ProcessValue); };
        // Counting only calls where CurrentSize equals FileSize records each file once, when it is
        // complete.
        decompress.DecompressFile += (s, e) => { if (e.CurrentSize == e.FileSize) completed.Add(e.FileName); };

        Assert.True(decompress.Execute(zip, output));
        Assert.Equal("a.txt", Read("a.txt"));
        Assert.Equal("sub/b.txt", Read("sub/b.txt"));
        // Two files and one folder; by the last report the current counts have reached the totals.
        Assert.Equal(new[] { 2L, 1L, 2L, 1L }, new[] { last.FileCount, last.DirectoryCount, last.CurrentFileCount, last.CurrentDirectoryCount });
        // One report before the first entry and one after each of the three: 1 of 3 gives 33 and 2
        // of 3 gives 66 by integer division.
        Assert.Equal(new[] { 0, 33, 66, 100 }, values);
        Assert.Equal(zip, last.CompresFileName);
        Assert.Equal(new[] { "a.txt", "sub/b.txt" }, completed);
    }

    [Fact]
    public void CancelStopsBeforeTheNextEntry()
    {
        var decompress = new Decompress();
        decompress.DecompressProcess += (s, e) => e.Cancel = e.CurrentFileName == "a.txt";

        Assert.False(decompress.Execute(zip, output));
        // The folder entry comes first and is extracted; the cancel set on a.txt's report takes
        // effect before that file is written.
        Assert.True(Directory.Exists(Path.Combine(output, "sub")));
        Assert.False(File.Exists(Path.Combine(output, "a.txt")));
    }

    [Theory]
    [InlineData(FailueProcess.Exit)]
    [InlineData(FailueProcess.Ignore)]
    [InlineData(FailueProcess.Retry)]
    public void FailueDecidesWhatFollows(FailueProcess process)
    {
        // A folder where "a.txt" should be written makes that entry fail.
        string blocked = Path.Combine(output, "a.txt");
        // A directory with the entry's name makes writing the file fail.
        Directory.CreateDirectory(blocked);
        var decompress = new Decompress();
        var failed = new List<string>();
        decompress.Failue += (s, e) =>
        {
            failed.Add(e.FileName);
            Assert.NotNull(e.Exception);
            if (process == FailueProcess.Retry)
                Directory.Delete(blocked);
            e.FailueProcess = process;
        };

        Assert.Equal(process != FailueProcess.Exit, decompress.Execute(zip, output));
        Assert.Equal(new[] { "a.txt" }, failed);
        // Exit stops before sub/b.txt is reached; Ignore skips only a.txt and carries on.
        Assert.Equal(process != FailueProcess.Exit, File.Exists(Path.Combine(output, "sub/b.txt")));
        Assert.Equal(process == FailueProcess.Retry, File.Exists(blocked));
    }
}
