// Stands in for the ZipStorer library, which no package serves: it writes real ZIP files through
// the framework's System.IO.Compression. Only what the support request calls is here: Create,
// AddFile and Close; the comments that ZipStorer keeps are not written.
using System.IO;
using System.IO.Compression;

public class ZipStorer
{
    public enum Compression { Store, Deflate }

    private ZipArchive archive;

    /// <summary>
    /// Starts a new archive at the path; a file already there is replaced.
    /// </summary>
    public static ZipStorer Create(string path, string comment)
    {
        return new ZipStorer { archive = new ZipArchive(File.Create(path), ZipArchiveMode.Create) };
    }

    /// <summary>
    /// Adds the file under its name in the archive; backslashes become folder separators, and a
    /// drive or leading separator is left out.
    /// </summary>
    public void AddFile(Compression method, string path, string nameInZip, string comment)
    {
        string name = nameInZip.Replace('\\', '/');
        name = name.Substring(name.IndexOf(':') + 1).TrimStart('/');
        ZipArchiveEntry entry = archive.CreateEntry(name, method == Compression.Store ? CompressionLevel.NoCompression : CompressionLevel.Optimal);
        using (Stream target = entry.Open())
        using (FileStream source = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            source.CopyTo(target);
    }

    public void Close()
    {
        archive.Dispose();
    }
}
