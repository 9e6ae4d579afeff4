/*
 * Wraps a native common library so managed code can call it. Byte buffers are copied into
 * unmanaged memory, transformed in place by the native side, and copied back at the same length.
 * File analysis passes a path and a callback, and the callback gathers one record per native
 * invocation. Each public wrapper turns a native failure or an exception into a null or false
 * result and logs it. On failure it also resets its out objects to their defaults. The static
 * methods share no state apart from the library name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GaldaLix.Common;

namespace GaldaLix.Model
{
    internal class MonitorLibraryCommon
    {
        #region 定数
        /// <summary>
        /// Every import below binds to this library. If it cannot be loaded, the resulting
        /// exception is caught and logged by the public wrappers.
        /// </summary>
        public const string CommonDllFileName = "WelviTix_Common.dll";
        #endregion

        #region 構造体

        /// <summary>
        /// Declared as sequential classes so they are passed by reference. The field order must
        /// match the native structure.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class FWDataInfo
        {
            [MarshalAs(UnmanagedType.I4)]
            public int Type;
            [MarshalAs(UnmanagedType.I4)]
            public int Size;
            [MarshalAs(UnmanagedType.I4)]
            public int UpdateTime;
            /// <summary>
            /// LPStr marshals this field as a pointer to an ANSI string.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string Comment;
            /// <summary>
            /// I1 makes this bool one byte wide instead of the default four-byte form.
            /// </summary>
            [MarshalAs(UnmanagedType.I1)]
            public bool SubSystemFlg;

            /// <summary>
            /// The constructor calls Init, so a fresh instance and one reset after a failure hold
            /// the same defaults.
            /// </summary>
            public FWDataInfo()
            {
                Init();
            }
            public void Init()
            {
                Type = 0;
                Size = 0;
                UpdateTime = 0;
                Comment = string.Empty;
                SubSystemFlg = false;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public class FWFileInfo
        {
            [MarshalAs(UnmanagedType.I1)]
            public bool IsFileTypeOld;
            [MarshalAs(UnmanagedType.I1)]
            public bool IsFileTypeConfig;
            [MarshalAs(UnmanagedType.I1)]
            public bool IsFileTypeSubSystem;
            [MarshalAs(UnmanagedType.I1)]
            public bool IsFileTypeIML4;
            public FWFileInfo()
            {
                Init();
            }
            public void Init()
            {
                IsFileTypeOld = false;
                IsFileTypeConfig = false;
                IsFileTypeSubSystem = false;
                IsFileTypeIML4 = false;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public class FWUpdateInfo
        {
            /// <summary>
            /// ByValTStr with SizeConst 65 embeds a fixed 65-character buffer in the structure.
            /// That leaves room for 64 characters plus the terminator.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 65)]
            public string New_UserName;

            public FWUpdateInfo()
            {
                Init();
            }
            public void Init()
            {
                New_UserName = string.Empty;
            }
        }
        #endregion

        #region デリゲート
        /// <summary>
        /// The Cdecl convention must match how the native side invokes this callback for each data
        /// record.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void FWDataArrayCallback(FWDataInfo data);
        #endregion

        #region インポート

        /// <summary>
        /// Both routines take a pointer and a byte count, work in place on that buffer, and report
        /// success as a bool.
        /// </summary>
        [DllImport(CommonDllFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern bool AESDecrypt(IntPtr byteData, int size);
        [DllImport(CommonDllFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern bool AESEncrypt(IntPtr byteData, int size);
        /// <summary>
        /// [Out] copies the fields filled in natively back into the managed object after the call.
        /// </summary>
        [DllImport(CommonDllFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int FWFileAnalysis(IntPtr filePath, [Out] FWFileInfo fileInfo, FWDataArrayCallback callback);
        [DllImport(CommonDllFileName, CallingConvention = CallingConvention.Cdecl)]
        static extern int GetFWUpdateInfo([Out] FWUpdateInfo info);

        #endregion

        #region パブリックメソッド
        /// <summary>
        /// Returns a new array the same length as the input, so a 32-byte input yields 32 bytes. It
        /// returns null for null input, a false native result or any exception.
        /// </summary>
        public static byte[] Decrypt(byte[] byteEncryptData)
        {
            try {
                IntPtr wrapperPtr = IntPtr.Zero;
                if (byteEncryptData == null) { return null; }

                // SizeOf(byte) is 1, so the allocation equals the array length.
                wrapperPtr = Marshal.AllocCoTaskMem((Marshal.SizeOf(typeof(byte)) * byteEncryptData.Length));
                Marshal.Copy(byteEncryptData, 0, wrapperPtr, byteEncryptData.Length);

                if (!AESDecrypt(wrapperPtr, (Marshal.SizeOf(typeof(byte)) * byteEncryptData.Length))) {
                    // The block is freed before returning null, so the failure path does not hold
                    // the unmanaged memory.
                    Marshal.FreeCoTaskMem(wrapperPtr);
                    return null;
                }

                byte[] byteData = new byte[byteEncryptData.Length];
                Marshal.Copy(wrapperPtr, byteData, 0, byteData.Length);
                Marshal.FreeCoTaskMem(wrapperPtr);

                return byteData;
            }
            catch (Exception e) {
                // The exception is logged and swallowed, so callers only see null.
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error({0})!!", e.ToString()), "Decrypt");
                return null;
            }
        }
        /// <summary>
        /// Mirrors Decrypt: copy in, let the native code transform in place, then copy the same
        /// length back out.
        /// </summary>
        public static byte[] Encrypt(byte[] byteData)
        {
            try {
                IntPtr wrapperPtr = IntPtr.Zero;
                if (byteData == null) { return null; }

                wrapperPtr = Marshal.AllocCoTaskMem((Marshal.SizeOf(typeof(byte)) * byteData.Length));
                Marshal.Copy(byteData, 0, wrapperPtr, byteData.Length);

                if (!AESEncrypt(wrapperPtr, (Marshal.SizeOf(typeof(byte)) * byteData.Length))) {
                    Marshal.FreeCoTaskMem(wrapperPtr);
                    return null;
                }

                byte[] byteEncryptData = new byte[byteData.Length];
                Marshal.Copy(wrapperPtr, byteEncryptData, 0, byteEncryptData.Length);
                Marshal.FreeCoTaskMem(wrapperPtr);

                return byteEncryptData;
            }
            catch (Exception e) {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_IMPORT, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error({0})!!", e.ToString()), "Encrypt");
                return null;
            }
        }
        public static bool FwFileAnalysis(string filePath, out FWFileInfo outFWFileInfo, out List<FWDataInfo> outFWDataList)
        {
            bool bRet = true;
            int iRet = -1;
            outFWFileInfo = new FWFileInfo();
            outFWDataList = new List<FWDataInfo>();

            try {
                // Records collect in a local list and reach the out parameter only after success.
                // A failed analysis therefore leaves an empty list.
                List<FWDataInfo> callbackList = new List<FWDataInfo>();

                FWDataArrayCallback callback = (fwData) => {
                    callbackList.Add(fwData);
                };

                IntPtr pathPtr = Marshal.StringToBSTR(filePath);
                try {
                    iRet = FWFileAnalysis(pathPtr, outFWFileInfo, callback);
                }
                finally {
                    Marshal.FreeBSTR(pathPtr);
                }

                if (iRet != 0) {
                    // A nonzero native result is turned into an exception, so it goes through the
                    // same reset-and-log path as real exceptions.
                    throw new Exception();
                }

                outFWDataList = callbackList;
            }
            catch (Exception e) {
                bRet = false;
                // Resets the out values so the caller gets defaults rather than partly filled
                // data.
                outFWFileInfo.Init();
                outFWDataList.Clear();
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_COMMU_MODEL, LOG_LEVEL.LOG_LEVEL_ERROR, "FwFileAnalysis Error", e);
            }

            return bRet;
        }
        /// <summary>
        /// Fills an update-info object from the native side and returns false with defaults on a
        /// nonzero result or an exception.
        /// </summary>
        public static bool GetFwUpdateInfo(out FWUpdateInfo outFWUpdateInfo)
        {
            bool bRet = true;
            int iRet = -1;
            outFWUpdateInfo = new FWUpdateInfo();

            try {

                iRet = GetFWUpdateInfo(outFWUpdateInfo);

                if (iRet != 0) {
                    throw new Exception();
                }

            }
            catch (Exception e) {
                bRet = false;
                // Clears any partly copied name before the failure is logged.
                outFWUpdateInfo.Init();
                Tools.DebugLog_Exception(LOG_TYPE.LOG_TYPE_COMMU_MODEL, LOG_LEVEL.LOG_LEVEL_ERROR, "GetFWUpdateInfo Error", e);
            }


            return bRet;
        }
        #endregion

    }
}
