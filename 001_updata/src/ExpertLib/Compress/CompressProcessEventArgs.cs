/*
 * Carries the progress of a compress operation to event handlers: total and completed counts of
 * files and directories, the current file name, the archive name, and a Cancel flag. Code in this
 * assembly updates the values, while handlers outside it can only read them and set Cancel.
 */
using System;

namespace ExpertLib.Compress
{
    public class CompressProcessEventArgs : EventArgs 
    {
        private string currentFileName;
        private bool cancel;
        private string compressFileName;
        private long fileCount;
        private long directoryCount;
        private long currentFileCount;
        private long currentDirectoryCount;

        /// <summary>
        /// The totals also start at zero, so ProcessValue reports 100 until FileCount or
        /// DirectoryCount is set.
        /// </summary>
        public CompressProcessEventArgs() 
        {
            cancel = false;
            currentDirectoryCount = 0;
            currentFileCount = 0;
        }

        public string CurrentFileName
        {
            get { return currentFileName; }
            internal set { currentFileName = value; }
        }

        public long FileCount
        {
            get { return fileCount; }
            internal set { fileCount = value; }
        }

        public long DirectoryCount
        {
            get { return directoryCount; }
            internal set { directoryCount = value; }
        }

        public long CurrentFileCount
        {
            get { return currentFileCount; }
            internal set { currentFileCount = value; }
        }

        public long CurrentDirectoryCount
        {
            get { return currentDirectoryCount; }
            internal set { currentDirectoryCount = value; }
        }

        /// <summary>
        /// Completed items times 100, divided by total items, with integer division. For example, 3
        /// done of 8 gives 300 / 8 = 37.
        /// </summary>
        public int ProcessValue
        {
            get {
                if (fileCount + directoryCount == 0)
                {
                    return 100;
                }
                return (int)((currentFileCount + currentDirectoryCount) * 100 / (fileCount + directoryCount));
            }
        }

        /// <summary>
        /// The only property that code outside this assembly can write.
        /// </summary>
        public bool Cancel 
        {
            get { return cancel; }
            set { cancel = value; }
        }

        public string CompresFileName
        {
            get { return compressFileName; }
            internal set { compressFileName = value; }
        }
    }
}
