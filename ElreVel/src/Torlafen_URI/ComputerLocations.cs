/*
 * Builds a per-application folder path under the machine-wide common application data folder,
 * joined with backslashes.
 */
using System;

namespace ElreVel.Torlafen_URI
{
    public static class ComputerLocations
    {
        public static string TorlafenApplicationData(string ApplicationName)
        {
            return $"{Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)}\\LabelVendor\\{ApplicationName}";
        }
    }
}
