/*
 * Copies a file into an existing directory under its original name and returns the new path. It
 * throws when the directory is missing or a file of that name is already there.
 */
using System;
using System.IO;

namespace ElreVel.FileSystem
{
    public static class FileManager
    {
        public static string MoveFileToDirectory(string toPath, string oldPath)
        {
            if (!Directory.Exists(toPath))
                throw new DirectoryNotFoundException("Destination directory not found");

            var fileName = Path.GetFileName(oldPath);
            // The directory and file name are joined with a backslash, which gives a Windows-style
            // path.
            var fullNewPath = toPath + $"\\{fileName}";

            if (File.Exists(fullNewPath))
                throw new Exception("File found at new location");

            File.Copy(oldPath, fullNewPath);
            return fullNewPath;
        }
    }
}
