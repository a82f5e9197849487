/*
 * Once started, a background thread queues one thread-pool work item per registered root folder,
 * then sleeps a minute and repeats until stopped. Each work item queues its subfolders as further
 * work items, so the tree is walked in parallel, and raises FoundFile for each file in that folder
 * with a .doc, .pdf or .docx extension in any letter case. The same files are therefore reported
 * again on every pass. The folder list is shared between the loop thread and callers that add or
 * remove folders, and both sides lock on the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;
namespace DocumentsTagger.BL
{
    internal delegate void FoundFileHandler(string PathToFile);

    class DirectoriesScanner
    {
        private const int MAX_THREADS = 5;
        private const int SECOND = 1000;
        private const int MINUTE = SECOND * 60;
        private readonly List<string> r_FoldersToScan = new List<string>();
        private bool m_IsRunning = false;
        private Thread m_thread;
        private int m_FolderIndex = 0;
        private const int SLEEP_TIME = 5000;

        public event FoundFileHandler FoundFile;

        private void OnFoundFile(string pathToFile)
        {
            if (FoundFile != null)
            {
                FoundFile(pathToFile);
            }
        }

        /// <summary>
        /// Matched against the lowercased extension with its leading dot, so "a.docm" or a file
        /// with no extension is skipped.
        /// </summary>
        static string[] s_AllowedExtensions = { ".doc", ".pdf", ".docx" };


        public DirectoriesScanner()
        {
            // The cap applies to the process-wide pool, so every other user of the thread pool in
            // the process shares these five threads.
            ThreadPool.SetMaxThreads(MAX_THREADS, MAX_THREADS);
        }
        public bool IsRunning
        {
            get { return m_IsRunning; }
        }

        /// <summary>
        /// Takes object to fit WaitCallback. Subfolders are queued before this folder's files are
        /// listed, so deeper folders can be scanned at the same time. If a folder cannot be listed,
        /// the outer catch ends its scan, and none of its files or subfolders are reported.
        /// </summary>
        private void ScanDirectory(object folderToScanObj)
        {
            string folderToScan = folderToScanObj as string;

            string subDirectory;
            if (folderToScan != null)
            {
                try
                {
                    string[] subDirs = Directory.GetDirectories(folderToScan);
                    for (int i = 0; i < subDirs.Length; i++)
                    {
                        subDirectory = subDirs[i];
                        ThreadPool.QueueUserWorkItem(new WaitCallback(ScanDirectory), subDirectory);
                    }
                    string[] files = Directory.GetFiles(folderToScan, "*.*", SearchOption.TopDirectoryOnly);
                    string file;
                    for (int i = 0; i < files.Length; i++)
                    {
                        file = files[i];
                        // The whole path is lowercased before the extension is taken, so
                        // "Report.PDF" yields ".pdf".
                        if (s_AllowedExtensions.Contains(Path.GetExtension(file.ToLower())))
                        {
                            // A file that a handler fails on does not stop the rest of the folder.
                            try
                            {
                                // Runs on a pool thread, so handlers must tolerate several calls
                                // at once.
                                OnFoundFile(file);
                            }
                            catch (Exception)
                            { }
                        }
                    }
                }
                catch (Exception)
                { }
            }
        }

        private void ScanDirectories()
        {
            // The flag is read only between passes. Work items already queued do not check it and
            // finish their folders after Stop.
            while (IsRunning)
            {
                
                lock (this)
                {
                    foreach (var folder in r_FoldersToScan)
                    {
                        ThreadPool.QueueUserWorkItem(new WaitCallback(ScanDirectory), folder);
                    }
                }
                // A pass's work items may still be running when the next pass starts, so one
                // folder can be walked by two passes at once.
                Thread.Sleep(MINUTE);
            }
        }
        public void Start()
        {
            if (!IsRunning)
            {
                m_thread = new Thread(ScanDirectories);
                m_thread.Name = "DirectoryScanThread";
                // Set before the thread starts so its loop does not exit at once.
                m_IsRunning = true;
                m_thread.Start();
            }
        }

        public void Stop()
        {
            if (IsRunning)
            {
                m_IsRunning = false;
                m_thread.Abort();
                m_thread = null;
            }
        }

        public void AddFolderToScan(string Folder)
        {
            // A folder that does not exist is dropped silently, with no error to the caller.
            if (Directory.Exists(Folder) == false)
            {
                return;
            }

            // A folder already in the list is not added again, so it is scanned once a pass.
            lock (this)
            {
                if (r_FoldersToScan.Contains(Folder) == false)
                {
                    r_FoldersToScan.Add(Folder);
                }
            }
        }

        public bool RemoveFolderToScan(string Folder)
        {
            bool answer;
            lock (this)
            {
                // Returns false when the folder was not in the list.
                answer = r_FoldersToScan.Remove(Folder);
            }
            return answer;
        }

        internal void Clear()
        {
            // Empties the list, so a later Start scans only folders that were added again.
            r_FoldersToScan.Clear();
        }
    }
}
