/*
 * Keeps a per-terminal copy of dated set_ text logs from a watched folder, adding to each copy
 * only the lines its source has gained. The constructor creates the copy folder and fills it at
 * once through BankLog. DoWatcher then starts a watcher whose create, rename and change handlers
 * act only on the file named for the current local date. Create replaces the copy outright, while
 * rename and change make an empty copy if needed and pass both paths to compareFile, which reads
 * them side by side and calls Writer to append new lines. Failures in the handlers, BankLog and
 * the file helpers other than isValidFileContent go to ShowError instead of being thrown.
 */
using DorviRel.API.Ocs;
using DorviRel.Common;
using ZenbeRix.FileWatcher;
using ZenbeRix.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace ZenbeRix.FileMonitor
{
    public class DoFileWatcher
    {
        /// <summary>
        /// Folder that holds the copies, one per terminal. The last segment is Md532 of the
        /// lowercased name, so names that differ only in case share a folder.
        /// </summary>
        private string TempLogPath;
        private string DataPath;
        /// <summary>
        /// Matches names ending in set_, eight digits and txt. BankLog uses it to choose which
        /// existing files to copy.
        /// </summary>
        private Regex regex;
        private FileSysWatcher watcher;
        private string Mt4Name;
        private string Path;

        public DoFileWatcher(string mt4Name,string path)
        {
            Mt4Name = mt4Name;
            Path = path;
            TempLogPath = System.IO.Path.Combine(StaticInfo.CreateInstance().GetLocalAppPath(),"MonitorLog",EncryptUtil.Md532(Mt4Name.ToLower()));
            if (!Directory.Exists(TempLogPath))
            {
                Directory.CreateDirectory(TempLogPath);
            }
            regex = new Regex("set_\\d{8}.txt$");
            // Fills the copy folder before any watcher exists. A missing path throws out of the
            // constructor, because BankLog lists the folder outside its try.
            BankLog(path);

        }

        /// <summary>
        /// Scans only the top level of basePath. A file with no copy yet is copied whole, and one
        /// with a copy goes through compareFile. Each file has its own try, so one failure is
        /// reported and the rest still run.
        /// </summary>
        private void BankLog(string basePath)
        {
            DirectoryInfo theFolder = new DirectoryInfo(basePath);
            FileInfo[] files = theFolder.GetFiles("*.txt");
            if(files.Length>0)
            {
                foreach (FileInfo nextFile in files)
                {
                    try
                    {
                        if (regex.IsMatch(nextFile.Name))
                        {
                            string path = System.IO.Path.Combine(TempLogPath,nextFile.Name);
                            if (!File.Exists(path))
                            {
                                File.Copy(nextFile.FullName, path, true);
                            }
                            else
                            {
                                compareFile(nextFile.FullName, path);
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        ShowError(ex, "复制日志出错");
                    }
                }
            }
        }

        public void DoWatcher()
        {
            try
            {
                watcher = new FileSysWatcher(Path, "*.txt", false);
                watcher.OnCreated += new FileSystemEventHandler(FileCreate_Event);
                // ReName_Event fits RenamedEventHandler because its FileSystemEventArgs parameter
                // is a base of RenamedEventArgs. e.Name is then the new name.
                watcher.OnRenamed += new RenamedEventHandler(ReName_Event);
                watcher.OnChanged += new FileSystemEventHandler(FileChange_Event);
                watcher.OnDeleted += new FileSystemEventHandler(FileDelete_Event);
                watcher.Start();
            }
            catch (Exception ex)
            {
                ShowError(ex, "创建日志监听出错");
            }

        }
        public void Dispose()
        {
            try
            {
                // watcher is null if DoWatcher never ran or failed before assignment; errors from
                // stopping are ignored.
                watcher?.Stop();
            }
            catch
            {
            }

        }
        public void FileCreate_Event(object sender, FileSystemEventArgs e)
        {
            try
            {
                // Today's name comes from the local clock when the event fires. A file dated any
                // other day is ignored, including yesterday's file touched just after midnight.
                if (e.Name == $"set_{DateTime.Now.ToString("yyyyMMdd")}.txt")
                {
                    // Overwriting replaces the copy with the full source and drops anything
                    // appended to it earlier.
                    File.Copy(e.FullPath, System.IO.Path.Combine(TempLogPath,e.Name), true);
                }
            }
            catch (Exception ex)
            {
                ShowError(ex, "监听日志创建事件出错");

            }
        }

        public void ReName_Event(object sender, FileSystemEventArgs e)
        {
            try
            {
                if (e.Name == $"set_{DateTime.Now.ToString("yyyyMMdd")}.txt" && regex.IsMatch(e.Name))
                {
                    string path = System.IO.Path.Combine(TempLogPath, e.Name);
                    if (!File.Exists(path))
                    {
                        // An empty copy lets compareFile open the target with FileMode.Open. With
                        // an empty target, the first source line sets isOverStep, so every source
                        // line is appended.
                        File.Create(path).Close();
                    }

                    compareFile(e.FullPath, path);
                }
            }
            catch (Exception ex)
            {
                ShowError(ex, "监听日志创建事件出错");
            }
        }
        /// <summary>
        /// Follows the same flow as ReName_Event without the regex check. A repeated change event
        /// with no new lines appends nothing, since compareFile writes only when the source has
        /// more lines than the copy.
        /// </summary>
        public void FileChange_Event(object sender, FileSystemEventArgs e)
        {
            try
            {
                if (e.Name == $"set_{DateTime.Now.ToString("yyyyMMdd")}.txt")
                {
                    string path = System.IO.Path.Combine(TempLogPath, e.Name);
                    if (!File.Exists(path))
                    {
                        File.Create(path).Close();
                    }
                    compareFile(e.FullPath, path);
                }
            }
            catch (Exception ex)
            {
                ShowError(ex, "监听日志修改事件出错");
            }

        }

        public void FileDelete_Event(object sender, FileSystemEventArgs e)
        {
            try
            {
                regex.IsMatch(e.Name);
            }
            catch (Exception)
            {
               
            }
        }

        /// <summary>
        /// Hashes each file with the default algorithm from HashAlgorithm.Create() and compares the
        /// hex strings, so it is true only when both digests match. Open errors are thrown to the
        /// caller.
        /// </summary>
        public bool isValidFileContent(string filePath1, string filePath2)
        {
            using (HashAlgorithm hashAlgorithm = HashAlgorithm.Create())
            {
                using (FileStream fileStream1 = new FileStream(filePath1, FileMode.Open), fileStream2 = new FileStream(filePath2, FileMode.Open))
                {
                    byte[] hashBytes1 = hashAlgorithm.ComputeHash(fileStream1);
                    byte[] hashBytes2 = hashAlgorithm.ComputeHash(fileStream2);

                    string hashstring1 = BitConverter.ToString(hashBytes1);
                    string hashstring2 = BitConverter.ToString(hashBytes2);

                    return hashstring1 == hashstring2;
                }
            }
        }


        /// <summary>
        /// Pairs source and copy lines by position until the copy runs out. A differing source line
        /// that is absent from the whole copy is queued, and one found elsewhere in the copy clears
        /// the queue. After the copy's end, each source line not in the copy is queued. Example:
        /// copy A,C,B and source A,C,B,D,E set isOverStep and queue D,E, which Writer appends.
        /// </summary>
        private void compareFile(string sourcePath, string targetPath)
        {
            try
            {
                List<string> contents = new List<string>();
                bool isOverStep=false;
                string str = "",str1="";
                // Both streams allow ReadWrite sharing, so the program writing the log keeps
                // access and isHasContent can reopen the target while this stream is open.
                using (FileStream sourceFStream = new FileStream(sourcePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite),
                    targetFStream = new FileStream(targetPath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    // Uses Encoding.Default, as Writer and isHasContent do, so the lines compare
                    // consistently.
                    using (StreamReader streamReader = new StreamReader(sourceFStream, System.Text.Encoding.Default), streamReader1 = new StreamReader(targetFStream, System.Text.Encoding.Default))
                    {
                        while (!streamReader.EndOfStream)
                        {
                            str = streamReader.ReadLine();
                            if (!isOverStep&&!streamReader1.EndOfStream)
                            {
                                str1 = streamReader1.ReadLine();
                                if (str != str1)
                                {
                                    // isHasContent reopens and scans the whole copy for each
                                    // differing line.
                                    if (!isHasContent(targetPath, str))
                                    {
                                        contents.Add(str);
                                    }
                                    else
                                    {
                                        // Example: with copy A,B,C and source A,C,B,D, the lines C
                                        // and B differ by position but exist in the copy, so each
                                        // clears the queue. D then falls past the copy's end and
                                        // is the only line appended.
                                        contents.Clear();
                                    }
                                }
                            }
                            else
                            {
                                // Once set, isOverStep stays true, so no more copy lines are read.
                                // Lines already in the copy are skipped here without clearing the
                                // queue.
                                isOverStep = true;
                                if(!isHasContent(targetPath, str))
                                {
                                    contents.Add(str);
                                }
                            }
                        }
                        streamReader1.Close();
                        streamReader1.Dispose();
                        streamReader.Close();
                        streamReader.Dispose();

                    }
                    sourceFStream.Close();
                    sourceFStream.Dispose();
                    targetFStream.Close();
                    targetFStream.Dispose();
                }
                // A source no longer than the copy never sets isOverStep, so lines queued during
                // pairing are dropped and nothing is written.
                if (isOverStep && contents.Count > 0)
                {
                    Writer(targetPath, contents);
                }
            }
            catch(Exception ex)
            {
                ShowError(ex, "比较日志内容出错");
            }
        }

        /// <summary>
        /// Opens the existing copy for writing and appends each queued line followed by the
        /// writer's newline. Errors are reported, not thrown.
        /// </summary>
        private void Writer(string path, List<string> contents)
        {
            try
            {
                using (FileStream targetFStream = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
                {
                    // Seeking to the end makes the lines append; FileMode.Open needs the copy
                    // to exist already. Seeking before the writer is made keeps it from writing
                    // a byte order mark in the middle of the copy.
                    targetFStream.Position = targetFStream.Length;
                    using (StreamWriter streamWrite = new StreamWriter(targetFStream, System.Text.Encoding.Default))
                    {
                        foreach (string str in contents)
                        {
                            streamWrite.WriteLine(str);
                        }
                        streamWrite.Flush();
                        streamWrite.Close();
                        streamWrite.Dispose();
                    }
                    targetFStream.Close();
                    targetFStream.Dispose();
                }
            }
            catch(Exception ex)
            {
                ShowError(ex, "写入日志内容出错");
            }

        }

        /// <summary>
        /// Returns true when any line of the copy equals content exactly. An empty copy gives
        /// false, and so does an open or read error, which is reported.
        /// </summary>
        private bool isHasContent(string targetPath, string content)
        {
            bool found = false;
            try
            {
                using (FileStream targetFStream = new FileStream(targetPath,
                FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (StreamReader streamRead = new StreamReader(targetFStream, System.Text.Encoding.Default))
                    {
                        while (!streamRead.EndOfStream)
                        {
                            string str = streamRead.ReadLine();
                            if (content == str)
                            {
                                found = true;
                                break;
                            }
                        }
                        streamRead.Close();
                        streamRead.Dispose();
                    }
                    targetFStream.Close();
                    targetFStream.Dispose();
                }
            }
            catch (Exception ex)
            {
                ShowError(ex, "读取日志内容是否存在出错出错");
            }
            return found;
        }



        /// <summary>
        /// Forwards each caught error and its short description to the OCSErrorApi instance.
        /// Nothing is rethrown.
        /// </summary>
        private void ShowError(Exception e,string des)
        {
            OCSErrorApi.CreateInstance().PostError(e, des);
        }

    }
}
