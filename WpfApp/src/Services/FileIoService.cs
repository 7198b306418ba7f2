/*
 * Wraps file access for the services: text reads with fixed encodings, an existence check that
 * returns false instead of throwing, directory creation, and writing a native zero-terminated
 * UTF-8 buffer to disk as UTF-8 without a byte-order mark.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace WpfApp.Services
{
    public class FileIoService : IFileService
    {
        public string ReadTextFileUtf8WithoutBom(string path)
        {
            // Passing false means this encoding emits no BOM; when reading, File.ReadAllText still
            // detects and strips a leading BOM.
            UTF8Encoding encoding = new UTF8Encoding(false);
            return File.ReadAllText(path, encoding);
        }

        public string ReadTextFileASCII(string path)
        {
            // ASCII decoding turns every byte above 0x7F into a question mark.
            return File.ReadAllText(path, Encoding.ASCII);
        }

        public bool FileExists(string path)
        {
            try 
            {
                return File.Exists(path);
            }
            catch 
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true only when no exception occurs and the file exists afterwards; an empty
        /// path, an I/O error or an access error yields false, and a null pointer writes an empty
        /// file.
        /// </summary>
        public bool WriteFlexnetFile(string path, IntPtr requestPtr)
        {
            try
            {
                if (string.IsNullOrEmpty(path)) return false;

                // 获取目录并确保存在
                string? directory = System.IO.Path.GetDirectoryName(path);
                // GetDirectoryName yields an empty string for a bare file name, which
                // EnsureDirectoryExists skips, so such a file lands in the current directory.
                EnsureDirectoryExists(directory);

                string contents = PtrToStringUtf8(requestPtr);
                var encoding = new System.Text.UTF8Encoding(false);
                System.IO.File.WriteAllText(path, contents, encoding); // 默认用utf-8写盘
                
                return File.Exists(path);
            }
            catch
            {
                return false;
            }
        }

        public void EnsureDirectoryExists(string path)
        {
            if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        public string GetAppStatsPath(string licenseIniPath)
        {
            // Places setting.ini beside the license ini: C:\cfg\LicenseManager.ini gives
            // C:\cfg\setting.ini, and a path with no directory gives just setting.ini.
            string directory = System.IO.Path.GetDirectoryName(licenseIniPath) ?? "";
            return System.IO.Path.Combine(directory, "setting.ini");
        }

        private string PtrToStringUtf8(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero) return string.Empty;
            
            // The pointer must reference a zero-terminated buffer; the scan counts bytes up to the
            // terminator, so a buffer of two bytes followed by 0 gives len 2.
            int len = 0;
            while (Marshal.ReadByte(ptr, len) != 0) len++;  // 遍历找到 \0 的位置
            
            if (len == 0) return string.Empty;
            
            byte[] bytes = new byte[len];
            Marshal.Copy(ptr, bytes, 0, len);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
