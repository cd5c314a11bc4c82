// Stands in for the commercial ComponentOne C1.C1Zip library (C1ZipFile, C1ZipEntryCollection, ZipFileException):
// only what Oblevex's MainApplication calls to save and open projects, handing on to SharpZipLib.
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace C1.C1Zip
{
    public class ZipFileException : Exception
    {
        public ZipFileException(string message, Exception inner) : base(message, inner) { }
    }

    public class C1ZipFile
    {
        internal string fileName;
        internal readonly List<string[]> pending = new List<string[]>(); // full path, entry name, password
        private readonly bool created;

        public C1ZipFile()
        {
            Entries = new C1ZipEntryCollection(this);
        }

        /// <summary>create true starts a new, empty archive at fileName (replacing one there); entries are written on Close.</summary>
        public C1ZipFile(string fileName, bool create) : this()
        {
            this.fileName = fileName;
            created = create;
            if (create)
                File.Delete(fileName);
            else
                Open(fileName);
        }

        public string Comment { get; set; } = string.Empty;
        public string Password { get; set; } = string.Empty;
        public C1ZipEntryCollection Entries { get; }

        public void Open(string fileName)
        {
            this.fileName = fileName;
            using (ZipFile zip = new ZipFile(fileName))
                Comment = zip.ZipFileComment ?? string.Empty;
        }

        public void Close()
        {
            if (!created || fileName == null)
                return;
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(fileName)))
            {
                zip.SetComment(Comment ?? string.Empty);
                foreach (string[] item in pending)
                {
                    zip.Password = string.IsNullOrEmpty(item[2]) ? null : item[2];
                    zip.PutNextEntry(new ZipEntry(item[1]) { DateTime = File.GetLastWriteTime(item[0]) });
                    using (FileStream fs = File.OpenRead(item[0]))
                        fs.CopyTo(zip);
                    zip.CloseEntry();
                }
            }
            pending.Clear();
            fileName = null;
        }
    }

    public class C1ZipEntryCollection
    {
        private readonly C1ZipFile owner;

        internal C1ZipEntryCollection(C1ZipFile owner)
        {
            this.owner = owner;
        }

        /// <summary>Adds the files of folderName matching searchPattern, named relative to folderName.</summary>
        public void AddFolder(string folderName, string searchPattern, bool includeSubfolders)
        {
            string root = Path.GetFullPath(folderName).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            SearchOption option = includeSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            foreach (string file in Directory.GetFiles(root, searchPattern, option))
            {
                string name = file.Substring(root.Length).Replace(Path.DirectorySeparatorChar, '/');
                owner.pending.Add(new string[] { file, name, owner.Password });
            }
        }

        /// <summary>Extracts every entry below destFolder; a wrong or missing password throws ZipFileException.</summary>
        public void ExtractFolder(string destFolder)
        {
            try
            {
                using (ZipFile zip = new ZipFile(owner.fileName))
                {
                    zip.Password = string.IsNullOrEmpty(owner.Password) ? null : owner.Password;
                    foreach (ZipEntry entry in zip)
                    {
                        string target = Path.Combine(destFolder, entry.Name.Replace('/', Path.DirectorySeparatorChar));
                        if (entry.IsDirectory)
                        {
                            Directory.CreateDirectory(target);
                            continue;
                        }
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        using (Stream input = zip.GetInputStream(entry))
                        using (FileStream output = File.Create(target))
                            input.CopyTo(output);
                    }
                }
            }
            catch (ZipException ex)
            {
                throw new ZipFileException(ex.Message, ex);
            }
        }
    }
}
