// Stand-in for NativeGallery: "saves to the gallery" by writing the bytes under Application.persistentDataPath.
using System.IO;
using UnityEngine;

public static class NativeGallery
{
    public enum Permission { Denied = 0, Granted = 1, ShouldAsk = 2 }

    /// <summary>Writes the bytes to persistentDataPath/Gallery/album/filename; the gallery permission is always granted.</summary>
    public static Permission SaveToGallery(byte[] mediaBytes, string album, string filename, bool isImage)
    {
        string folder = Path.Combine(Application.persistentDataPath, "Gallery", album ?? string.Empty);
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(Path.Combine(folder, filename), mediaBytes ?? new byte[0]);
        return Permission.Granted;
    }
}
