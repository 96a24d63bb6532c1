using System.IO;
using ICSharpCode.SharpZipLib.Checksum;

/// <summary>
/// Path and file helpers of the bundle library; paths use '/' whatever the system.
/// </summary>
public static class AssetBundleCommon
{
    public static string GetDirectoryName(string path)
    {
        path = path.Replace("\\", "/");
        int slash = path.LastIndexOf('/');
        return slash < 0 ? string.Empty : path.Substring(0, slash);
    }

    public static string GetFileName(string path)
    {
        path = path.Replace("\\", "/");
        return path.Substring(path.LastIndexOf('/') + 1);
    }

    /// <summary>
    /// "ui/a.b/c.prefab" gives "ui/a.b/c": only a dot in the last segment starts an extension.
    /// </summary>
    public static string GetFilePathWithoutExtension(string path)
    {
        path = path.Replace("\\", "/");
        int dot = path.LastIndexOf('.');
        return dot > path.LastIndexOf('/') ? path.Substring(0, dot) : path;
    }

    public static void FileCopy(string source, string destination)
    {
        string directory = GetDirectoryName(destination);
        if (directory.Length > 0)
            Directory.CreateDirectory(directory);
        File.Copy(source, destination, true);
    }

    /// <summary>
    /// Reads the file once; returns its size and gives its CRC-32.
    /// </summary>
    public static uint FileChecksums(string path, out uint crc)
    {
        Crc32 checksum = new Crc32();
        byte[] buffer = new byte[64 * 1024];
        long size = 0;
        using (FileStream stream = File.OpenRead(path))
        {
            int read;
            while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
            {
                checksum.Update(new System.ArraySegment<byte>(buffer, 0, read));
                size += read;
            }
        }
        crc = (uint)checksum.Value;
        return (uint)size;
    }

    public static uint crc32(byte[] data)
    {
        Crc32 checksum = new Crc32();
        checksum.Update(data);
        return (uint)checksum.Value;
    }
}
