/*
 * Wraps System.IO file and directory calls, copies a directory tree depth first, and extracts 7z
 * archive bytes into a directory. ZIPExtract clears the target, writes the bytes to a temporary
 * archive inside it, and runs DelayedZIPExtract on the UI thread. It blocks until that finishes,
 * and success comes back through an out flag. The temporary archive is deleted afterwards. Two
 * helpers convert sizes to megabytes using 1024-based units.
 */
using System;
using System.IO;
using MisaTro.Services;

namespace MisaTro.Utilities
{
    public class FileUtils
    {
        public static byte[] ReadFile(string filePath)
        {
            return File.ReadAllBytes(filePath);
        }

        public static void DeleteFile(string filePath)
        {
            File.Delete(filePath);
        }

        public static bool ExistsFile(string filePath)
        {
            return File.Exists(filePath);
        }

        public static void DeleteDirectory(string directoryPath)
        {
            // Recursive: removes the directory along with everything in it.
            Directory.Delete(directoryPath, true);
        }

        public static bool ExistsDirectory(string directoryPath)
        {
            return Directory.Exists(directoryPath);
        }

        public static void CreateDirectory(string directoryPath)
        {
            Directory.CreateDirectory(directoryPath);
        }

        public static void MoveDirectory(string originalPath, string destinationPath)
        {
            Directory.Move(originalPath, destinationPath);
        }

        public static DateTime GetLastModificationDate(string filePath)
        {
            return File.GetLastWriteTime(filePath);
        }

        public static string[] GetFiles(string directoryPath)
        {
            return Directory.GetFiles(directoryPath);
        }

        public static string[] GetDirectories(string directoryPath)
        {
            return Directory.GetDirectories(directoryPath);
        }
		
		// Method performs depth first directory copy
		public static void CopyDirectoryTree(string sourceDirectory, string targetDirectory)
		{
			DirectoryInfo source = new DirectoryInfo(sourceDirectory);
			DirectoryInfo target = new DirectoryInfo(targetDirectory);
			
			// Reclusively call Copy Method in order to perform Depth first search (DFS)
			CopyAllDirectoryTree(source, target);
		}

		// Method recursively permforms a depth first copy of all nodes from source to target
		public static void CopyAllDirectoryTree(DirectoryInfo source, DirectoryInfo target)
		{
			// The target is created when missing, so a copy can start into a fresh path; existing
			// contents stay unless they are overwritten.
			if (Directory.Exists(target.FullName) == false)
			{
				Directory.CreateDirectory(target.FullName);
			}

			// Copy each file into it's new directory.
			foreach (System.IO.FileInfo fi in source.GetFiles())
			{
				Console.WriteLine(@"Copying {0}\{1}", target.FullName, fi.Name);
				// Overwrite is true, so a file already present under the same name is replaced.
				fi.CopyTo(Path.Combine(target.FullName, fi.Name), true);
			}

			// Copy each subdirectory using recursion.
			foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
			{
				// CreateSubdirectory also returns a folder that already exists. The recursion then
				// copies that level's files before its own subfolders.
				DirectoryInfo nextTargetSubDir =
					target.CreateSubdirectory(diSourceSubDir.Name);
				CopyAllDirectoryTree(diSourceSubDir, nextTargetSubDir);
			}
		}


        public static bool ZIPExtract(String path, byte[] zipData)
        {
            UnityEngine.Debug.Log("HTML: ZIPExtract: START");

            bool successExtract = false;

            // Previous contents of path are deleted first, so nothing from an earlier extraction
            // survives.
            if (ExistsDirectory(path))
            {
                DeleteDirectory(path);
            }

            CreateDirectory(path);

            string tempZIPpath = path + "/temp.7z";

            FileStream myStream = new FileStream(tempZIPpath, FileMode.Create);

            // If the write fails, the stream is released and the exception rethrown.
            try
            {
                myStream.Write(zipData, 0, zipData.Length);
            }
            catch
            {
                myStream.Dispose();
                throw;
            }

            bool largeFile = false;

            // The size is checked on the written stream: 31457280 bytes is exactly 30.0 MB and
            // does not count as large, while one byte more does.
            if (ConvertBytesToMegabytes(myStream.Length) > 30f)
                largeFile = true;

            // Closing before extraction flushes the archive and releases the handle, so the
            // decompressor can open it.
            myStream.Close();
            myStream.Dispose();
            

            // successExtract is written inside the lambda through the out argument, and the
            // blocking call ensures it is set before the return below.
            MisaTro.Services.ThreadMarshaller.Instance.CallMethodOnUIThreadAndBlockTillDone(new MisaTro.Services.MarshallableAction("extract zip", () => {
                DelayedZIPExtract(tempZIPpath, path, largeFile, out successExtract);
            }), false);

            UnityEngine.Debug.Log("HTML: ZIPExtract: FINISH: " + successExtract);            

            return successExtract;
        }

        static void DelayedZIPExtract(string tempZIPpath, string path, bool largeFile, out bool successExtract)
        {
            successExtract = true;

            int response = 0;

            // A response of 1 means success. Other codes are mapped to messages, and a code
            // outside the switch is logged with an empty description.
            response = lzma.doDecompress7zip(tempZIPpath, path, largeFile, true, null);

            if (response != 1)
            {
                string errorString = "";

                switch (response)
                {
                    case 2:
                        errorString = "7ZIP: Could not find requested file in archive";
                        break;

                    case -1:
                        errorString = "7ZIP: Could not open input(7z) file";
                        break;

                    case -2:
                        errorString = "7ZIP: Decoder doesn't support this archive";
                        break;

                    case -3:
                        errorString = "7ZIP: Can not allocate memory";
                        break;

                    case -4:
                        errorString = "7ZIP: CRC error of 7z file";
                        break;

                    case -5:
                        errorString = "7ZIP: Unknown error";
                        break;

                    case -6:
                        errorString = "7ZIP: Can not open output file (usually when the path to write to, is invalid)";
                        break;

                    case -7:
                        errorString = "7ZIP: Can not write output file";
                        break;

                    case -8:
                        errorString = "7ZIP: Can not close output file";
                        break;
                }

                MisaTro.Services.Debug.LogError("FileUtils: DelayedZIPExtract: Decompress error: " + errorString, MisaTro.Services.Debug.LogTag.Untagged);
                successExtract = false;
            }

            // The temporary archive is removed whether decompression succeeded or failed.
            DeleteFile(tempZIPpath);
        }



        public static float ConvertBytesToMegabytes(long bytes)
        {
            // Two divisions by 1024: 2097152 bytes gives 2.0.
            return (bytes / 1024f) / 1024f;
        }

        public static float ConvertKilobytesToMegabytes(long kilobytes)
        {
            // One division: 2048 kilobytes gives 2.0.
            return (kilobytes / 1024f);
        }
    }
}
