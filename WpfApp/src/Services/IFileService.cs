/*
 * Text reads in two encodings, writes of a native request buffer, folder creation, and the
 * app-stats path taken from the licence ini path.
 */
using System;

namespace WpfApp.Services
{
    public interface IFileService
    {
        string ReadTextFileUtf8WithoutBom(string path);
        string ReadTextFileASCII(string path);
        bool FileExists(string path);
        bool WriteFlexnetFile(string path, IntPtr requestPtr);
        void EnsureDirectoryExists(string path);
        string GetAppStatsPath(string licenseIniPath);
    }
}
