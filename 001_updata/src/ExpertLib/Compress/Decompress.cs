namespace ExpertLib.Compress
{
  using System;
  using ICSharpCode.SharpZipLib.Zip;

  #region Argument Classes

  /// <summary>
  /// 圧縮進行状況通知イベント引数クラス
  /// </summary>
  public class DecompressProcessEventArgs : EventArgs
  {
    /// <summary>
    /// Totals start at zero, so ProcessValue reports 100 until FileCount or DirectoryCount is set.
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
              // Zero totals give 100, which avoids dividing by zero. The value is multiplied
              // before the integer division so small fractions are kept: 3 files and 1 directory
              // done out of 7 and 1 gives 4 * 100 / 8 = 50.
              return (int)((this.fileCount + this.directoryCount) == 0 ? 100 : ((this.currentFileCount + this.currentDirectoryCount) * 100 / (this.fileCount + this.directoryCount)));
          }
      }

      /// <summary>
      /// 処理を中止するかどうか
      /// </summary>
      public bool Cancel
      {
          // Unlike the counters, this setter is public, so an event handler outside the assembly
          // can set it.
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
      /// The sizes start at zero, so ProcessValue reports 100 until FileSize is set. The file name
      /// is fixed here and has no setter.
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
              // Zero size gives 100 instead of dividing by zero. For example, 512 of 2048 bytes
              // done gives 25.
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
          // The default is Exit unless a handler assigns another value through the public setter.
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
}
