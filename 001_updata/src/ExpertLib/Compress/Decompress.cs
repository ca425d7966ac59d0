/*
 * Extracts every entry of a zip archive into an output directory using SharpZipLib, and reports on
 * the work through three events. Execute first walks the archive to count directories and files.
 * It then walks it again, raising DecompressProcess before each entry and extracting it in
 * ExtractEntry, which raises DecompressFile after each chunk it copies. One
 * DecompressProcessEventArgs instance is reused for the whole run, so its counters keep growing
 * and a Cancel set by a handler stays set. When extraction throws, a Failue handler uses
 * FailueEventArgs to choose whether to stop, retry the entry or skip it.
 */
namespace ExpertLib.Compress
{
  using System;
  using System.IO;
  using ICSharpCode.SharpZipLib.Zip;

  #region Argument Classes

  /// <summary>
  /// 圧縮進行状況通知イベント引数クラス
  /// </summary>
  public class DecompressProcessEventArgs : EventArgs
  {
    /// <summary>
    /// Starts with Cancel false and nothing processed; Execute fills in the totals before the first
    /// notification.
    /// </summary>
    public DecompressProcessEventArgs() { this.cancel = false; this.currentDirectoryCount = 0; this.currentFileCount = 0; }

      /// <summary>
      /// 現在処理中のファイル名
      /// </summary>
      public string CurrentFileName
      {
          get
          {
              return this.currentFileName;
          }
          internal set
          {
              this.currentFileName = value;
          }
      }

      /// <summary>
      /// 解凍ファイル数
      /// </summary>
      public long FileCount
      {
          get
          {
              return this.fileCount;
          }
          internal set
          {
              this.fileCount = value;
          }
      }

      /// <summary>
      /// 解凍ディレクトリ数
      /// </summary>
      public long DirectoryCount
      {
          get
          {
              return this.directoryCount;
          }
          internal set
          {
              this.directoryCount = value;
          }
      }

      /// <summary>
      /// 処理中のファイル数
      /// </summary>
      public long CurrentFileCount
      {
          get
          {
              return this.currentFileCount;
          }
          internal set
          {
              this.currentFileCount = value;
          }
      }

      /// <summary>
      /// 処理中のディレクトリ数
      /// </summary>
      public long CurrentDirectoryCount
      {
          get
          {
              return this.currentDirectoryCount;
          }
          internal set
          {
              this.currentDirectoryCount = value;
          }
      }

      /// <summary>
      /// 処理進行率
      /// </summary>
      public int ProcessValue
      {
          get
          {
              // Percentage of counted entries finished, truncated by integer division: with 3
              // files and 1 directory in total and 2 files plus 1 directory done, (2+1)*100/4
              // gives 75. An archive with no counted entries reports 100 instead of dividing by
              // zero.
              return (int)((this.fileCount + this.directoryCount) == 0 ? 100 : ((this.currentFileCount + this.currentDirectoryCount) * 100 / (this.fileCount + this.directoryCount)));
          }
      }

      /// <summary>
      /// 処理を中止するかどうか
      /// </summary>
      public bool Cancel
      {
          // A DecompressProcess handler sets this to stop Execute before the next entry is
          // extracted; nothing resets it during a run.
          set
          {
              this.cancel = value;
          }
          get
          {
              return this.cancel;
          }
      }

      /// <summary>
      /// 圧縮ファイル名
      /// </summary>
      public string CompresFileName
      {
          get
          {
              return compressFileName;
          }
          internal set
          {
              compressFileName = value;
          }
      }

      string currentFileName;
      bool cancel;
      string compressFileName;
      long fileCount;
      long directoryCount;
      long currentFileCount;
      long currentDirectoryCount;
  }

  /// <summary>
  /// 圧縮ファイル通知イベント引数クラス
  /// </summary>
  public class DecompressFileEventArgs : EventArgs
  {
      /// <summary>
      /// ExtractEntry creates a new instance on each extraction attempt, so a retried entry starts
      /// again from a CurrentSize of zero.
      /// </summary>
      public DecompressFileEventArgs(string filename) { fileName_ = filename; this.currentSize = 0; this.fileSize = 0; this.compressSize = 0; }

      /// <summary>
      /// 現在処理中の圧縮ファイルのサイズ
      /// </summary>
      public long CurrentSize
      {
          get
          {
              return this.currentSize;
          }
          internal set
          {
              this.currentSize = value;
          }
      }

      /// <summary>
      /// 解凍ファイルサイズ
      /// </summary>
      public long FileSize
      {
          get
          {
              return this.fileSize;
          }
          internal set
          {
              this.fileSize = value;
          }
      }

      /// <summary>
      /// 圧縮ファイルサイズ
      /// </summary>
      public long CompressSize
      {
          get
          {
              return this.compressSize;
          }
          internal set
          {
              this.compressSize = value;
          }
      }

      /// <summary>
      /// ファイルの処理進行率
      /// </summary>
      public int ProcessValue
      {
          get
          {
              // Byte progress within one file: 2048 bytes written of 8192 gives 25. A FileSize of
              // zero, as for an empty file, reports 100.
              return (int)(this.fileSize == 0 ? 100 : (this.currentSize * 100 / this.fileSize));
          }
      }

      /// <summary>
      /// 処理するファイル名
      /// </summary>
      public string FileName
        {
            get
            {
                return fileName_;
            }
        }

      long currentSize;
      long fileSize;
      long compressSize;
      string fileName_;
  }

  /// <summary>
  /// エラー通知用イベント引数クラス
  /// </summary>
  public class FailueEventArgs : EventArgs
  {
      public FailueEventArgs(string fileName, Exception ex)
      {
          // Exit is the default, so a Failue handler must set FailueProcess to Retry or Ignore for
          // Execute to continue after an exception.
          this.failueProcess = FailueProcess.Exit;
          this.ex_ = ex;
          this.currentFileName = fileName;
      }

      /// <summary>
      /// 処理手順
      /// </summary>
      public FailueProcess FailueProcess
      {
          get
          {
              return this.failueProcess;
          }
          set
          {
              this.failueProcess = value;
          }
      }

      /// <summary>
      /// 発生した例外
      /// </summary>
      public Exception Exception
      {
          get
          {
              return this.ex_;
          }
          internal set
          {
              this.ex_ = value;
          }
      }

      /// <summary>
      /// 例外の発生したファイル
      /// </summary>
      public string FileName
      {
          get
          {
              return this.currentFileName;
          }
          internal set
          {
              this.currentFileName = value;
          }
      }

      FailueProcess failueProcess;
      Exception ex_;
      string currentFileName;
  }
  #endregion

  /// <summary>
  /// エラー発生後の処理手順
  /// </summary>
  public enum FailueProcess
  {
      /// <summary>
      /// 処理を中止する
      /// </summary>
      Exit,
      /// <summary>
      /// 同じファイルを再試行する
      /// </summary>
      Retry,
      /// <summary>
      /// 無視して次のファイルへ進む
      /// </summary>
      Ignore
  }

  /// <summary>
  /// 解凍クラス
  /// </summary>
  public class Decompress
  {
      /// <summary>
      /// 解凍進行状況通知イベント
      /// </summary>
      public event EventHandler<DecompressProcessEventArgs> DecompressProcess;

      /// <summary>
      /// 解凍ファイル通知イベント
      /// </summary>
      public event EventHandler<DecompressFileEventArgs> DecompressFile;

      /// <summary>
      /// エラー通知イベント
      /// </summary>
      public event EventHandler<FailueEventArgs> Failue;

      /// <summary>
      /// 圧縮ファイルを指定ディレクトリに解凍する
      /// </summary>
      /// <param name="compressFileName">圧縮ファイル名</param>
      /// <param name="outputDirectory">出力先ディレクトリ</param>
      /// <returns>すべて処理した場合は true、途中で中止した場合は false</returns>
      public bool Execute(string compressFileName, string outputDirectory)
      {
          // The using block disposes the archive on every return path, including cancellation and
          // Exit after a failure.
          using (ZipFile zipFile = new ZipFile(compressFileName))
          {
              DecompressProcessEventArgs process = new DecompressProcessEventArgs();
              process.CompresFileName = compressFileName;
              // This first pass only counts entries, so ProcessValue has its totals before any
              // entry is extracted. Entries that are neither a directory nor a file are counted in
              // neither total.
              foreach (ZipEntry entry in zipFile)
              {
                  if (entry.IsDirectory)
                  {
                      process.DirectoryCount++;
                  }
                  else if (entry.IsFile)
                  {
                      process.FileCount++;
                  }
              }

              foreach (ZipEntry entry in zipFile)
              {
                  process.CurrentFileName = entry.Name;
                  // Raised before extraction, with CurrentFileName set to the entry about to be
                  // processed and the counters holding the entries finished so far.
                  this.OnDecompressProcess(process);
                  if (process.Cancel)
                  {
                      return false;
                  }

                  // Repeats until the entry is extracted or skipped. Retry falls through to the
                  // next pass and calls ExtractEntry again for the same entry, as often as the
                  // handler keeps choosing Retry.
                  while (true)
                  {
                      try
                      {
                          this.ExtractEntry(zipFile, entry, outputDirectory);
                          break;
                      }
                      catch (Exception ex)
                      {
                          // ハンドラがない場合は Exit のまま中止する
                          FailueEventArgs failue = new FailueEventArgs(entry.Name, ex);
                          if (this.Failue != null)
                          {
                              this.Failue(this, failue);
                          }
                          // Exit returns false without raising the final DecompressProcess
                          // notification.
                          if (failue.FailueProcess == FailueProcess.Exit)
                          {
                              return false;
                          }
                          if (failue.FailueProcess == FailueProcess.Ignore)
                          {
                              break;
                          }
                      }
                  }

                  // An ignored entry is counted as done as well, so progress can still reach 100
                  // at the end.
                  if (entry.IsDirectory)
                  {
                      process.CurrentDirectoryCount++;
                  }
                  else if (entry.IsFile)
                  {
                      process.CurrentFileCount++;
                  }
              }

              // 最後の通知で処理進行率は 100 になる
              this.OnDecompressProcess(process);
              // Cancel is not checked after the last notification, so a run that gets this far
              // returns true.
              return true;
          }
      }

      /// <summary>
      /// エントリを一つ解凍する
      /// </summary>
      private void ExtractEntry(ZipFile zipFile, ZipEntry entry, string outputDirectory)
      {
          // Entry names are paths relative to the archive root; combining one with the output
          // directory gives the target path.
          string path = Path.Combine(outputDirectory, entry.Name);
          if (entry.IsDirectory)
          {
              Directory.CreateDirectory(path);
              return;
          }

          // Creates the file's parent directories because an archive need not hold a separate
          // entry for each directory. Directories that already exist are left as they are.
          Directory.CreateDirectory(Path.GetDirectoryName(path));
          DecompressFileEventArgs file = new DecompressFileEventArgs(entry.Name);
          // FileSize takes the uncompressed size recorded in the entry, which is the total that
          // ProcessValue divides by.
          file.FileSize = entry.Size;
          file.CompressSize = entry.CompressedSize;
          // Data is copied in chunks of at most 4096 bytes. File.Create overwrites any existing
          // file at the path, so a retried entry is written again from the start.
          byte[] buffer = new byte[4096];
          using (Stream input = zipFile.GetInputStream(entry))
          using (FileStream output = File.Create(path))
          {
              int count;
              while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
              {
                  output.Write(buffer, 0, count);
                  file.CurrentSize += count;
                  if (this.DecompressFile != null)
                  {
                      // Raised after every chunk with the same arguments object, whose CurrentSize
                      // has grown by the bytes just written. It has no cancel flag, so a handler
                      // cannot stop a file partway through the copy.
                      this.DecompressFile(this, file);
                  }
              }
          }
      }

      /// <summary>
      /// 解凍進行状況を通知する
      /// </summary>
      private void OnDecompressProcess(DecompressProcessEventArgs e)
      {
          // Handlers are optional; with none attached, Execute still runs and Cancel stays false.
          if (this.DecompressProcess != null)
          {
              this.DecompressProcess(this, e);
          }
      }
  }
}
