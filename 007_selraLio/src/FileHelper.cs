/*
 * Checks whether a file is held open elsewhere and reads a file's whole content into a string,
 * both by opening it with no sharing allowed. A lock is detected by comparing the low 16 bits of
 * the exception's HRESULT, which for I/O errors carry the Win32 error code, with the sharing and
 * lock violation codes. ReadFileText retries only on those two codes.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using _elmeVik;

namespace _selraLio
{
    public class FileHelper
    {
        // Constants for error codes
        const int ERROR_SHARING_VIOLATION = 32;
        const int ERROR_LOCK_VIOLATION = 33;

        // Function to determine if the exception is due to a locked file
        static bool IsFileLocked(Exception exception)
        {
            // Example: a sharing violation surfaces as HRESULT 0x80070020, and masking with 0xFFFF
            // leaves 0x20, which is 32.
            int errorCode = Marshal.GetHRForException(exception) & ((1 << 16) - 1);
            return errorCode == ERROR_SHARING_VIOLATION || errorCode == ERROR_LOCK_VIOLATION;
        }

        public static bool CanReadFile(string filePath)
        {
            try
            {
                // Opens exclusively with read access, so a file that any other process
                // holds open counts as locked.
                using (var stream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    stream?.Close();
                }
            }
            catch (IOException ex)
            {
                // An IOException that is not a lock falls through and still returns true, and
                // other exception types are not caught here.
                if (IsFileLocked(ex))
                {
                    return false;
                }
            }
            return true;
        }

        public static string ReadFileText(string filePath)
        {
            string readText = string.Empty;
            byte[] bytes;
            bool stillWaiting = true;
            // The loop retries at once, with no delay, while the open fails with a lock error; any
            // other failure ends it and the empty string is returned.
            while (stillWaiting)
            {
                stillWaiting = false;
                try
                {
                    using (FileStream fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.None))
                    {
                        int length = (int)fileStream.Length;
                        bytes = new byte[length];
                        int n;
                        int numBytesRead = 0;
                        // Read may return fewer bytes than asked for, so it is called until it
                        // reports 0.
                        while ((n = fileStream.Read(bytes, numBytesRead, length - numBytesRead)) > 0)
                        {
                            numBytesRead += n;
                        }

                        fileStream.Close();
                        // The bytes are copied as raw UTF-16 code units in machine byte order,
                        // with no decoding; for example, 5 bytes give 3 chars, and the last one
                        // keeps a zero high byte.
                        char[] charArray = new char[(bytes.Length + 1) / 2];

                        System.Buffer.BlockCopy(bytes, 0, charArray, 0, bytes.Length);
                        readText = new string(charArray);
                    }
                }
                catch (IOException ex)
                {
                    if (IsFileLocked(ex))
                    {
                        stillWaiting = true;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, $"error in ReadFileText");
                }
            }
            return readText;
        }
    }
}
