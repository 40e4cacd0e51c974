/*
 * Reads and writes one INI file through the Win32 private-profile functions in kernel32, with the
 * file path fixed at construction. Values are read into a 255-character buffer, integers are
 * parsed from the returned text with a fallback default, and GetKeys reads a whole section as one
 * null-separated block and keeps the part of each entry before its first equals sign.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Runtime.InteropServices;
using System.IO;

namespace PELBEZA.ProgramFrame.DN4
{
    /// <summary>
    /// Stores or loads data in an INI file
    /// </summary>
    public class IniFile   
    {
        private String path;

        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern long WritePrivateProfileString(String section, String key, String value, String filePath);
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(String section, String key, String defaultValue, StringBuilder retVal, int size, String filePath);
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileSection")]
        private static extern int GetPrivateProfileSection(string lpAppName, byte[] lpReturnedString, int nSize, string lpFileName);

        public IniFile(String INIPath)
        {
            path = INIPath;
        }
        /// <summary>
        /// Write Data to the INI File
        /// </summary>
        public void Write(String section, String key, String value)
        {
            WritePrivateProfileString(section, key, value, path);
        }

        public void Write(String section, String key, int value)
        {
            WritePrivateProfileString(section, key, value.ToString(), path);
        }

        /// <summary>
        /// Read Data Value From the Ini File
        /// </summary>
        public String Read(String section, String key, String defaultValue)
        {
            // Values come back only up to the 255-character buffer size passed to
            // GetPrivateProfileString.
            StringBuilder retVal = new StringBuilder(255);
            GetPrivateProfileString(section, key, defaultValue, retVal, 255, path);
            return retVal.ToString();
        }

        public String Read(String section, String key)
        {
            return Read(section, key, String.Empty);
        }

        public int ReadInt32(String section, String key, int defaultValue)
        {
            StringBuilder retVal = new StringBuilder(255);
            int result = defaultValue;
            try
            {
                // The default is passed as text as well, so a missing key parses back to
                // defaultValue; text that int.Parse rejects, such as "12a" or an empty value, is
                // caught and also yields defaultValue.
                GetPrivateProfileString(section, key, defaultValue.ToString(), retVal, 255, path);
                result = int.Parse(retVal.ToString());
            }
            catch (Exception)
            {
               
            }

            return result;
        }

        public String[] GetKeys(String section, int MaxLength)
        {
            // A negative MaxLength is clamped to a zero-length buffer.
            byte[] buffer = new byte[Math.Max(MaxLength, 0)];
            GetPrivateProfileSection(section, buffer, buffer.Length, path);
            String erg = Encoding.ASCII.GetString(buffer);
            // For a section holding a=1 and b=2 the buffer contains a=1, a zero byte, b=2, a zero
            // byte, then zero padding; trimming the zeros and splitting on them gives the entries
            // a=1 and b=2.
            String[] entries =erg.Trim(new char[] { '\0' }).Split(new char[] { Convert.ToChar(0) });
            List<String> lReturn = new List<string>();
            foreach (String r in entries)
            {
                int pos = r.IndexOf("=");
                // Entries without an equals sign are skipped; the key is the text before the first
                // '='.
                if (pos >= 0)
                    lReturn.Add(r.Substring(0, pos));
            }
            return lReturn.ToArray();
        }

        public String[] GetKeys(String section)
        {
            // The default 4096-byte buffer limits how much of a section is read.
            return this.GetKeys(section, 4096);
        }
    }
}
