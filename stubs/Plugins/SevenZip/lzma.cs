// Stands in for the 7-zip (lzma) native plug-in: extracts a .7z archive with SharpCompress and answers the plug-in's result
// codes (1 ok, 2 entry not in archive, -1 cannot open input, -2 unsupported archive, -5 unknown, -7 cannot write output).
#pragma warning disable CS8981
using System;
using System.IO;
using System.Linq;
using SharpCompress.Archives;
using SharpCompress.Archives.SevenZip;
using SharpCompress.Common;

public static class lzma
{
    public static int doDecompress7zip(string archivePath, string outDir, bool largeFiles, bool fullPaths, string entry = null)
    {
        if (!File.Exists(archivePath)) return -1;
        if (!SevenZipArchive.IsSevenZipFile(archivePath)) return -2;
        try
        {
            using (var archive = SevenZipArchive.Open(archivePath, null))
            {
                var entries = archive.Entries.Where(e => !e.IsDirectory && (entry == null || e.Key == entry)).ToList();
                if (entry != null && entries.Count == 0) return 2;
                Directory.CreateDirectory(outDir);
                foreach (var e in entries)
                    e.WriteToDirectory(outDir, new ExtractionOptions { ExtractFullPath = fullPaths, Overwrite = true });
                return 1;
            }
        }
        catch (InvalidFormatException) { return -2; }
        catch (IOException) { return -7; }
        catch (UnauthorizedAccessException) { return -7; }
        catch (Exception) { return -5; }
    }
}
