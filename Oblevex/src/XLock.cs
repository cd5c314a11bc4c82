/*
 * Holds files open for reading, keyed by the exact path string given, so other handles can still
 * read them but not write them. Folder locking walks every subdirectory and passes each file to
 * the single-file method, and the unlock methods close each stream before dropping its entry.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Oblevex
{
    class XLock
    {
        private Dictionary<String, FileStream> dicLockFiles; //dictionary for lock files that we are currently locking

        public XLock()
        {
            dicLockFiles = new Dictionary<string, FileStream>();
        }

        public void AddFileToLock(String filePath)
        {
            // A path already held is skipped, so repeated calls open no second stream.
            if (!dicLockFiles.ContainsKey(filePath))
            {
                FileStream stream = File.OpenRead(filePath);
                dicLockFiles.Add(filePath, stream);
            }
        }
        public void AddFolderToLock(String folderPath)
        {
            string[] wsFiles;
            // If one file fails to open, files opened earlier in the walk stay locked.
            wsFiles = Directory.GetFiles(folderPath, "*.*", SearchOption.AllDirectories);
            foreach (String filePath in wsFiles)
            {
                AddFileToLock(filePath);
            }
        }
        public void UnlockAll()
        {
            foreach (KeyValuePair<String, FileStream> pair in dicLockFiles)
            {
                pair.Value.Close();
            }
            // Clearing waits until after the loop because removing entries inside the foreach
            // would throw.
            dicLockFiles.Clear();
        }
        public FileStream GetStream(String filePath)
        {
            // An unheld path throws KeyNotFoundException, and the stream stays owned here.
            return dicLockFiles[filePath];
        }
        public void UnlockFile(String filePath)
        {
            if (dicLockFiles.ContainsKey(filePath))
            {
                dicLockFiles[filePath].Close();
                dicLockFiles.Remove(filePath);
            }
        }
        public bool IsAnyLockedFile(String path)
        {
            if (dicLockFiles.ContainsKey(path))
                return true;
            else
                return false;
        }
    }
}
