/*
 * Static helpers shared across the program: logging that forwards to DevelopmentLog, marshalling
 * structs to and from byte buffers at a moving offset, IPv4 validation and conversion, hashing,
 * launching a process, zip archiving, and rewriting temperature readings and MAC addresses. The
 * struct, hashing, path, process, zip and text-rewriting methods catch exceptions and report
 * failure as false, a negative count or an empty string, while the plain conversion helpers let
 * exceptions through. CheckFormatIPAddressV4 is the shared gate for StringToIPAddress and
 * IPAddressToZeroFillIPAddress, and CreateAirTemperatureLogCSV builds on
 * ConvertTemperatureUnitChar.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace GaldaLix.Common
{
    class Tools
    {
        public static void DebugLog(string funcName, LOG_TYPE type, LOG_LEVEL kind, string format, params object[] args)
        {
            DevelopmentLog.DebugLog(funcName, type, kind, format, args);
        }

        /// <summary>
        /// CallerMemberName makes the compiler fill in member with the calling method's name, so
        /// callers pass only the type, level and message.
        /// </summary>
        public static void DebugLog(LOG_TYPE type, LOG_LEVEL kind, string message, [System.Runtime.CompilerServices.CallerMemberName] string member = "")
        {
            DevelopmentLog.DebugLog(member, type, kind, message);
        }

        public static void DebugLog_Exception(LOG_TYPE type, LOG_LEVEL kind, string title, Exception e)
        {
            DevelopmentLog.DebugLog_Exception(type, kind, title, e);
        }

        /// <summary>
        /// Returns the caller's name supplied at compile time; passing an explicit argument returns
        /// that argument instead.
        /// </summary>
        public static string GetThisMethodName([System.Runtime.CompilerServices.CallerMemberName] string member = "")
        {
            return member;
        }

        public static int GetStructSize(Type t)
        {
            // Reports the unmanaged, marshalled size, which can differ from the managed layout,
            // for example when MarshalAs fixes array lengths.
            return Marshal.SizeOf(t);
        }

        /// <summary>
        /// Returns the number of bytes written, -1 when the struct would not fit, or -2 on any
        /// exception. nStartPos is the write offset, and with bShift it moves past the struct so
        /// the next call writes right after it: a 4-byte struct written at offset 10 leaves
        /// nStartPos at 14.
        /// </summary>
        public static int StructToBytes<TStruct>(ref byte[] buff, ref ulong nStartPos, ref TStruct stData, bool bCheck = true, bool bShift = true) where TStruct : struct
        {
            int size = 0;

            try
            {
                size = Marshal.SizeOf(typeof(TStruct));

                // The bound is the whole array. A size of 4 at offset 10 in a 12-byte buffer gives
                // 14 > 12, so the method returns -1 before writing anything. With bCheck false, an
                // overrun makes Marshal.Copy throw, which ends as -2.
                if (bCheck && (size + (int)nStartPos) > buff.Count<byte>()) return -1;

                // The struct is marshalled into unmanaged scratch memory first and then copied
                // into the array; the finally frees that memory even when copying throws.
                var ptr = Marshal.AllocHGlobal(size);
                try
                {
                    Marshal.StructureToPtr(stData, ptr, false);

                    Marshal.Copy(ptr, buff, (int)nStartPos, size);
                }
                finally
                {
                    Marshal.FreeHGlobal(ptr);
                }

                if (bShift)
                {
                    nStartPos = nStartPos + (ulong)size;
                }
            }
            catch (Exception)
            {
                return -2;
            }

            return size;
        }

        /// <summary>
        /// Mirror of StructToBytes for reading. It is bounded by nBuffSize rather than the array
        /// length, so bytes past the valid count are refused even when the array is larger. stData
        /// stays unchanged on -1 and whenever the copy or the conversion throws.
        /// </summary>
        public static int BytesToStruct<TStruct>(ref TStruct stData, ref byte[] buff, ulong nBuffSize, ref ulong nStartPos, bool bCheck = true, bool bShift = true) where TStruct : struct
        {
            int size = 0;

            try
            {
                size = Marshal.SizeOf(typeof(TStruct));

                if (bCheck && (size + (int)nStartPos) > (int)nBuffSize) return -1;

                var ptr = Marshal.AllocHGlobal(size);
                try
                {
                    Marshal.Copy(buff, (int)nStartPos, ptr, size);

                    stData = (TStruct)Marshal.PtrToStructure(ptr, typeof(TStruct));
                }
                finally
                {
                    Marshal.FreeHGlobal(ptr);
                }

                if (bShift)
                {
                    nStartPos = nStartPos + (ulong)size;
                }
            }
            catch (Exception)
            {
                return -2;
            }

            return size;
        }

        public static void BlockCopy(byte[] src, int nSrcStartPos, byte[] dst, int nDstStartPos, int nSize)
        {
            Buffer.BlockCopy(src, nSrcStartPos, dst, nDstStartPos, nSize);
        }

        public static uint IPAddressToUInt32(IPAddress ipAddr, int nStartPos = 0)
        {
            if (ipAddr == null) return 0;
            return BitConverter.ToUInt32(ipAddr.GetAddressBytes(), nStartPos);
        }

        public static int IPAddressToInt32(IPAddress ip)
        {
            return BitConverter.ToInt32(ip.GetAddressBytes().Reverse().ToList().ToArray(), 0);
        }

        public static IPAddress Int32ToIPAddress(int ip)
        {
            return new IPAddress(BitConverter.GetBytes(ip).Reverse().ToList().ToArray());
        }

        public static string BytesToStringHex(byte[] data)
        {
            // Writes two lowercase hex digits per byte with no separator: {0x0A, 0xFF} gives
            // "0aff", and an empty array gives an empty string.
            return string.Concat(data.Select(x => string.Format("{0:x2}", x)));
        }

        public static uint BytesToUInt32(byte[] data, int nStartPos = 0)
        {
            return BitConverter.ToUInt32(data, nStartPos);
        }

        public static ushort BytesToUInt16(byte[] data, int nStartPos = 0)
        {
            return BitConverter.ToUInt16(data, nStartPos);
        }

        public static int StringToInt32(string str, int fromBase = 10)
        {
            // fromBase must be 2, 8, 10 or 16; bad text or an unsupported base throws, and nothing
            // here catches it.
            return Convert.ToInt32(str, fromBase);
        }

        public static bool StringToIPAddress(string str)
        {
            IPAddress address = null;
            return StringToIPAddress(str, out address);
        }

        public static bool StringToIPAddress(string str, out IPAddress resultAddress)
        {
            bool flg = false;
            resultAddress = new IPAddress(0);

            string outStr = string.Empty;
            if (!CheckFormatIPAddressV4(str, ref outStr))
            {
                return flg;
            }


            if (IPAddress.TryParse(outStr, out resultAddress))
            {
                flg = true;
            }

            return flg;
        }

        public static string IPAddressToZeroFillIPAddress(string ipAddress)
        {
            string resultString = string.Empty;
            if (!CheckFormatIPAddressV4(ipAddress, ref resultString))
            {
                return string.Empty;
            }

            string[] strArray = resultString.Split('.');

            return string.Format("{0:000}.{1:000}.{2:000}.{3:000}", Convert.ToInt32(strArray[0]), Convert.ToInt32(strArray[1]), Convert.ToInt32(strArray[2]), Convert.ToInt32(strArray[3]));
        }

        public static DateTime DateTimeToMonitorDateTime(DateTime datetime)
        {
            // Drops the seconds and everything smaller, so 12:34:56.789 becomes 12:34:00; the new
            // value has DateTimeKind.Unspecified whatever the input's kind.
            return new DateTime(datetime.Year, datetime.Month, datetime.Day, datetime.Hour, datetime.Minute, 0);
        }

        /// <summary>
        /// Round-trips the text through Encoding.Default: characters that encoding cannot represent
        /// come back as its fallback character.
        /// </summary>
        public static string ToDefaultEncoding(string unicodeStrings)
        {
            Encoding unicodeEncoding = Encoding.Unicode;
            byte[] unicodeBytes = unicodeEncoding.GetBytes(unicodeStrings);
            Encoding defaultEncoding = Encoding.Default;
            byte[] result = Encoding.Convert(unicodeEncoding, defaultEncoding, unicodeBytes);
            char[] defaultChar = new char[defaultEncoding.GetCharCount(result, 0, result.Length)];

            defaultEncoding.GetChars(result, 0, result.Length, defaultChar, 0);

            return new string(defaultChar);
        }

        public static bool CheckFormatIPAddressV4(string inAddress, ref string outAddress)
        {
            if (inAddress.Equals(string.Empty))
            {
                return false;
            }

            // Anything other than digits and dots fails here, so signs, spaces and hex letters
            // never reach the parsing below.
            if (Regex.IsMatch(inAddress, @"[^0-9.]"))
            {
                return false;
            }

            string[] strArray = inAddress.Split('.');
            if (strArray.Length != 4)
            {
                return false;
            }

            string strResult = string.Empty;
            for (int nSection = 0; nSection < 4; nSection++)
            {
                string strTempSection = strArray[nSection];

                // An empty part, as in "1..2.3", or a part longer than three digits is rejected.
                if ((strTempSection.Length < 1) || (strTempSection.Length > 3))
                {
                    return false;
                }

                int nIntSection = 0;
                if (!int.TryParse(strTempSection, out nIntSection))
                {
                    return false;
                }

                if ((nIntSection < 0) || (255 < nIntSection))
                {
                    return false;
                }

                // First octets of 224 and above, the multicast and reserved ranges, are refused.
                if (nSection == 0)
                {
                    if (224 <= nIntSection)
                    {
                        return false;
                    }

                    strResult = nIntSection.ToString();
                }
                else
                {
                    strResult = strResult + "." + nIntSection.ToString();
                }
            }

            if (strResult.Equals("0.0.0.0") || strResult.Equals("127.0.0.1"))
            {
                return false;
            }

            outAddress = strResult;

            return true;
        }

        public static bool IsFilePathStringEnable(string path)
        {
            try
            {
                if (String.IsNullOrEmpty(path) == true)
                {
                    return false;
                }

                // Only checks that the string can form a full path; the file does not need to
                // exist.
                Path.GetFullPath(path);
            }
            catch
            {
                return false;
            }

            return true;
        }

        public static bool HushMethodMD5(string value, out string result)
        {
            bool flg = false;
            try
            {
                MD5 md5 = MD5.Create();
                // ASCII encoding turns every non-ASCII character into '?', so such inputs hash as
                // if they had been written with question marks.
                byte[] enc = Encoding.ASCII.GetBytes(value);

                // Produces 32 lowercase hex characters. A null value throws and lands in the
                // catch, which gives an empty result.
                result = String.Concat(md5.ComputeHash(enc).Select(x => string.Format("{0:x2}", x)));

                flg = true;
            }
            catch (Exception)
            {
                flg = false;
                result = "";
            }

            return flg;
        }

        public static bool CreateHashSHA256(string path, out string result)
        {
            bool enable = false;

            try
            {
                // Reads the whole file into memory before hashing; a missing or unreadable file
                // ends in the catch with false and an empty string.
                using (var sr = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    var data = new byte[sr.Length];
                    sr.Read(data, 0, data.Length);

                    byte[] hashData = new byte[0];
                    HushMethodSHA256(data, out hashData);

                    result = BytesToStringHex(hashData);
                }

                enable = true;
            }
            catch
            {
                result = "";
                enable = false;
            }
            return enable;
        }

        public static bool HushMethodSHA256(byte[] data, out byte[] result)
        {
            bool flg = false;
            try
            {
                SHA256CryptoServiceProvider sha256 = new SHA256CryptoServiceProvider();

                result = sha256.ComputeHash(data);

                flg = true;
            }
            catch
            {
                result = new byte[0];
                flg = false;
            }
            return flg;
        }

        public static bool ProcessExecute(string processName)
        {
            try
            {
                var psi = new ProcessStartInfo();
                psi.FileName = processName;
                // Going through the shell means processName can also be a document or a URL,
                // opened by its associated program.
                psi.UseShellExecute = true;

                Process.Start(psi);
            }
            catch (Exception ex)
            {
                DebugLog(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0})", ex.ToString()));
                return false;
            }

            return true;
        }

        public static bool DoZip(string srcDirectory, string dstArchiveFile, CompressionLevel compLevel = CompressionLevel.Optimal, bool includeBaseDir = false, int encodeID = -1)
        {
            bool enable = true;
            try
            {
                // CreateFromDirectory throws if the archive already exists, so any old archive is
                // removed first.
                if (File.Exists(dstArchiveFile))
                {
                    File.Delete(dstArchiveFile);
                }

                // A negative encodeID keeps the default entry-name encoding; otherwise encodeID is
                // a code page number passed to Encoding.GetEncoding.
                if (encodeID < 0)
                {
                    ZipFile.CreateFromDirectory(srcDirectory, dstArchiveFile, compLevel, includeBaseDir);
                }
                else
                {
                    var encoding = System.Text.Encoding.GetEncoding(encodeID);
                    ZipFile.CreateFromDirectory(srcDirectory, dstArchiveFile, compLevel, includeBaseDir, encoding);
                }
            }
            catch (Exception ex)
            {
                DebugLog_Exception(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, "[ZipFile]", ex);
                enable = false;
            }

            return enable;
        }

        public static bool UnZip(string srcArchiveFile, string dstDirectory, int encodeID = -1)
        {
            bool enable = true;
            try
            {
                if (encodeID < 0)
                {
                    // Throws, so the method returns false, if a file being extracted already
                    // exists in dstDirectory.
                    ZipFile.ExtractToDirectory(srcArchiveFile, dstDirectory);
                }
                else
                {
                    var encoding = System.Text.Encoding.GetEncoding(encodeID);
                    ZipFile.ExtractToDirectory(srcArchiveFile, dstDirectory, encoding);
                }
            }
            catch (Exception ex)
            {
                DebugLog_Exception(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, "[ZipFile]", ex);
                enable = false;
            }

            return enable;
        }

        public static bool UnZipforTergetFile(string srcArchiveFile, string tergetFile, string dstDirectory)
        {
            bool enable = false;
            try
            {
                // FileShare.ReadWrite lets the archive be opened while another handle has it open
                // for writing.
                using (FileStream fileStream = new FileStream(srcArchiveFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var archive = new ZipArchive(fileStream, ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        // Matches the entry's full path inside the archive, ignoring case. Every
                        // matching entry is extracted, and true means at least one was.
                        if (entry.FullName.Equals(tergetFile, StringComparison.OrdinalIgnoreCase))
                        {
                            // Only the file name is kept, so the entry's folders are dropped. An
                            // existing file with that name makes ExtractToFile throw, and the
                            // method returns false.
                            entry.ExtractToFile(dstDirectory + @"\" + entry.Name);
                            enable = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog_Exception(LOG_TYPE.LOG_TYPE_APPLICATION, LOG_LEVEL.LOG_LEVEL_ERROR, "[ZipFile]", ex);
                enable = false;
            }
            return enable;
        }

        public static bool IsAlphaNumericSymbol(char c)
        {
            bool result = false;
            // The class runs from space (0x20) to 0x7F. Printable ASCII and DEL pass, while
            // control characters below space and anything non-ASCII fail: 'A' gives true and '\t'
            // gives false.
            if (Regex.IsMatch(c.ToString(), @"^[ -\u007F]+$"))
            {
                result = true;
            }
            return result;
        }

        public static string ConvertTemperatureUnitChar(string input)
        {
            string result = string.Empty;

            try
            {

                // Any C directly after a digit becomes ℃: "25C" gives "25℃", but "3Cool" also
                // gives "3℃ool", and a C after a non-digit stays. The F passes do the same with ℉.
                result = Regex.Replace(input, @"(?<celsius>\d)C", "${celsius}℃");
                result = Regex.Replace(result, @"(?<celsius>\d\d?)C", "${celsius}℃");
                result = Regex.Replace(result, @"(?<celsius>\d\d\d?)C", "${celsius}℃");
                result = Regex.Replace(result, @"(?<fahrenheit>\d)F", "${fahrenheit}℉");
                result = Regex.Replace(result, @"(?<fahrenheit>\d\d?)F", "${fahrenheit}℉");
                result = Regex.Replace(result, @"(?<fahrenheit>\d\d\d?)F", "${fahrenheit}℉");
            }
            catch (Exception ex)
            {
                // After an error, such as null input, the method returns the last completed step,
                // or an empty string if the first replace threw.
                DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Tenperature Unit Convert Error : {0}", ex.ToString()));
            }

            return result;

        }

        public static string CreateAirTemperatureLogCSV(string input)
        {
            string result = string.Empty;

            try
            {
                var convText = ConvertTemperatureUnitChar(input);

                // Traced: "12:30 25C / 77F" becomes "12:30 25℃ / 77℉", then ",12:30, 25℃ / 77℉",
                // then ",12:30, 25, / 77,", and removing slashes and spaces leaves
                // ",12:30,25,77,". The temperature patterns need two or three digits, so a
                // single-digit reading keeps its ℃ or ℉.
                result = Regex.Replace(convText, @"(?<time>\d\d:\d\d?)", ",${time},");
                result = Regex.Replace(result, @"(?<celsius>\d\d\d?)℃", "${celsius},");
                result = Regex.Replace(result, @"(?<fahrenheit>\d\d\d?)℉", "${fahrenheit},");

                result = Regex.Replace(result, @"[/ ]", "");

            }
            catch (Exception ex)
            {
                DebugLog(LOG_TYPE.LOG_TYPE_VIEW, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Tenperature Unit Convert Error : {0}", ex.ToString()));
            }

            return result;

        }

        // 「:」有りのmacアドレスに変換する
        public static string MacAddressToColonMacAddress(string input)
        {
            var result = string.Empty;
            try
            {
                // BitConverter.ToString writes uppercase hex pairs joined by '-', so
                // "001A2B3C4D5E" ends as "00:1A:2B:3C:4D:5E". Input that PhysicalAddress.Parse
                // rejects gives an empty string.
                result = BitConverter.ToString(PhysicalAddress.Parse(input).GetAddressBytes()).Replace("-", ":");
            }
            catch
            {
                result = string.Empty;
            }

            return result;
        }
    }
}
