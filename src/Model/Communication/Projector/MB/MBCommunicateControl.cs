/*
 * Runs the EasyConnect side of projector communication on a worker thread, and keeps a
 * lock-guarded table that maps each peer's IPv4 address (as a uint) to an info entry. Run attaches
 * a MBCommunicateControlObject to the thread, starts it, then starts UDP handling and then TCP
 * handling; MBComCtrlDestroy reverses this and empties the table. Between those calls, other code
 * reads and writes table entries by IP: the unique ID, a copied receive buffer, a start flag, a
 * timeout and two TCP objects. A separate counter, guarded by lock(this), tracks how many
 * communications are in progress against a ceiling of 64.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using GaldaLix.Common;
using GaldaLix.Model.Common;
using GaldaLix.Model.Communication.Projector.MB.Common;
using GaldaLix.Model.Communication.Projector.MB.Econ;
using GaldaLix.Model.Communication.Projector.MB.Queue;

namespace GaldaLix.Model.Communication.Projector.MB
{
    /// <summary>
    /// Thread-based controller that owns one UDP and one TCP EasyConnect object plus the IP table;
    /// its public methods may be called from several threads, so each table access takes the
    /// dictionary's lock.
    /// </summary>
    class MBCommunicateControl : BaseThread
    {
        #region 定数
        // SetMBEasyConnectInfoMapOneDataのMask用定数
        public const int SETMBEASYCONNECTINFOMAPONEDATA_MASK_MBSTART_PROCESS_FLG = 1 << 0;
        /// <summary>
        /// Bits for SetMBEasyConnectInfoMapOneData's nMask, values 1, 2, 4 and 8; OR them to copy
        /// several fields in one call, e.g. MBSTART_PROCESS_FLG | EASYCONNECT = 5.
        /// </summary>
        public const int SETMBEASYCONNECTINFOMAPONEDATA_MASK_TIMEOUT = 1 << 1;
        public const int SETMBEASYCONNECTINFOMAPONEDATA_MASK_EASYCONNECT = 1 << 2;
        public const int SETMBEASYCONNECTINFOMAPONEDATA_MASK_PICTURECTRL = 1 << 3;
        #endregion

        /// <summary>
        /// Public and not assigned in this class, so it stays null unless other code sets it.
        /// </summary>
        public MBCommunicateDataInfoQueue m_tmpMBCommunicateDataInfoQueue;      // Receive用Queue
        public MBCommunicateEasyConnectUDP m_cMBCommunicateEasyConnectUDP;      // Econ UDP 通信用変数
        public MBCommunicateEasyConnectTCP m_cMBCommunicateEasyConnectTCP;      // Econ TCP 通信用変数

        /// <summary>
        /// Count of communications in progress; read and written only inside lock(this), never
        /// under the dictionary lock.
        /// </summary>
        private int m_nSameTimeCommunicateNum = 0;
        // IP管理辞書
        private Dictionary<uint, MBEasyconnectCommunicateInfo> m_MBEasyConnectInfoMap = new Dictionary<uint, MBEasyconnectCommunicateInfo>();

        #region 初期化・終了処理
        #region コンストラクタ
        /// <summary>
        /// Passes null to the base thread constructor; the thread object is supplied later by Run,
        /// so Start must not be called before Run.
        /// </summary>
        public MBCommunicateControl()
            : base(null)
        {
            m_cMBCommunicateEasyConnectUDP = new MBCommunicateEasyConnectUDP();
            m_cMBCommunicateEasyConnectTCP = new MBCommunicateEasyConnectTCP();
        }
        #endregion

        #region デストラクタ
        /// <summary>
        /// Finalizer path: teardown can also run on the finalizer thread if MBComCtrlDestroy was
        /// not called explicitly.
        /// </summary>
        ~MBCommunicateControl()
        {
            MBComCtrlDestroy();
        }
        #endregion

        #region 実行処理
        /// <summary>
        /// Returns 0 on success or -1 if any step throws; the steps run in order, so an exception
        /// from UDP or TCP startup comes after the worker thread has already started.
        /// </summary>
        public int Run()
        {
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "Start.", "Run");

            try
            {
                // ThreadObject must be assigned before Start so the started thread has its worker
                // object.
                ThreadObject = new MBCommunicateControlObject(this);
                Start(ApartmentState.Unknown);

                //通信制御関連の初期化処理を行う
                m_cMBCommunicateEasyConnectUDP.Run();
                m_cMBCommunicateEasyConnectTCP.Run(true);

            }
            catch (Exception e)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0})", e.ToString()), "Run");
                return -1;
            }


            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "End.", "Run");
            return 0;
        }
        #endregion

        #region 終了処理
        // <summary>通信制御関連の終了処理</summary>
        public void MBComCtrlDestroy()
        {
            // Stops the thread first, then tears down UDP, then TCP, then empties the table; one
            // try block wraps every step, so an exception is logged and the remaining steps are
            // skipped.
            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "Start.", "MBComCtrlDestroy");
            try
            {
                // ----- Thread終了処理 -----
                Stop();

                m_cMBCommunicateEasyConnectUDP.EasyConnetUDPDestroy();

                m_cMBCommunicateEasyConnectTCP.EasyConnetTCPDestroy();

                DelAllMBEasyConnectInfoMap();
            }
            catch (Exception e)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0})", e.ToString()), "MBComCtrlDestroy");
            }

            Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_TRACE, "End.", "MBComCtrlDestroy");
        }
        #endregion
        #endregion

        #region IP管理辞書操作
        #region IP管理辞書への追加
        // <summary>IP管理辞書へ情報を追加</summary>
        // <returns>0固定</returns>
        public int AddMBEasyConnectInfoMap(int uniqueID, uint unIP)
        {
            // Builds the entry outside the lock with empty buffer, no TCP objects and an Unknown
            // start flag; stTimeOut is not set here.
            uint       ip = 0;
            MBEasyconnectCommunicateInfo addObj = new MBEasyconnectCommunicateInfo();

            ip = unIP;
            addObj.stInfo.uniqueID = uniqueID;
            addObj.stInfo.ulFromAddr = ip;
            addObj.stInfo.nBitRecvBuffSize = 0;
            addObj.stInfo.szBitRecvBuff = null;
            addObj.stInfo.easyConnectTCP = null;
            addObj.stInfo.nMBStartProcessFlg = MBStartProcessFlg.Unknown;
            addObj.stInfo.pictureCtrlTCP = null;

            lock (m_MBEasyConnectInfoMap)
            {
                // An existing entry for the same IP is replaced, not merged: its buffer and TCP
                // references are dropped without any Close or Stop call.
                if (m_MBEasyConnectInfoMap.ContainsKey(ip))
                {
                    m_MBEasyConnectInfoMap.Remove(ip);
                }
                m_MBEasyConnectInfoMap.Add(ip, addObj);
            }
            return 0;
        }
        #endregion

        #region IP管理辞書からの削除
        // <summary>IP管理辞書から情報を削除</summary>
        // <returns>0固定</returns>
        public int DelAllMBEasyConnectInfoMap()
        {
            // Clears each entry's buffer and TCP references, then empties the table; sockets are
            // not closed here, as DisconnectEasyConnect is the method that calls Close and Stop.
            lock (m_MBEasyConnectInfoMap)
            {
                foreach (KeyValuePair<uint, MBEasyconnectCommunicateInfo> kvp in m_MBEasyConnectInfoMap)
                {
                    MBEasyconnectCommunicateInfo info = kvp.Value;

                    info.stInfo.szBitRecvBuff = null;
                    if (null != info.stInfo.pictureCtrlTCP)
                    {
                        info.stInfo.pictureCtrlTCP = null;
                    }
                    if (null != info.stInfo.easyConnectTCP)
                    {
                        info.stInfo.easyConnectTCP = null;
                    }
                }
                m_MBEasyConnectInfoMap.Clear();
            }
            return 0;
        }
        #endregion

        #region IP管理辞書の検索
        // <summary>IP管理辞書の検索</summary>
        // <returns>ID情報</returns>
        public int FindItemIDfromMBEasyConnectInfoMap(uint ulIP)
        {
            // Returns 0 when the IP is not in the table, so a caller cannot tell a missing IP from
            // an entry whose uniqueID is 0.
            int ID = 0;

            lock (m_MBEasyConnectInfoMap)
            {
                if (m_MBEasyConnectInfoMap.ContainsKey(ulIP))
                {
                    ID = m_MBEasyConnectInfoMap[ulIP].stInfo.uniqueID;
                }
            }
            return ID;
        }
        #endregion

        #region IP管理辞書のRecvBuff更新
        // <summary>IP管理辞書のRecvBuff更新</summary>
        // <returns>更新したRecvBuffデータ数</returns>
        public int UpdateMBEasyConnectInfoMapBitRecvBuff(uint ulIP, byte[] szData, int nDataSize)
        {
            // Returns the stored byte count, or -1 when the IP has no entry.
            int nRet = -1;
            byte[] currentData = null;
            int nNewdatasize = 0;
            byte[] szNewData = null;

            lock (m_MBEasyConnectInfoMap)
            {
                if (m_MBEasyConnectInfoMap.ContainsKey(ulIP))
                {
                    MBEasyconnectCommunicateInfo increase = m_MBEasyConnectInfoMap[ulIP];

                    currentData = increase.stInfo.szBitRecvBuff;
                    if (currentData != null)
                    {
                        currentData = null;
                    }

                    // Replaces the previous buffer with a fresh copy of the first nDataSize bytes
                    // of szData, so later changes to szData do not reach the table.
                    nNewdatasize = nDataSize;
                    // The array is one byte longer than the data but the recorded size excludes
                    // it: nDataSize 10 gives an 11-byte array, nBitRecvBuffSize 10, return value
                    // 10.
                    szNewData = new byte[nNewdatasize + 1];
                    if (szNewData != null)
                    {
                        Tools.BlockCopy(szData, 0, szNewData, 0, nNewdatasize);
                        increase.stInfo.szBitRecvBuff = szNewData;
                        increase.stInfo.nBitRecvBuffSize = nNewdatasize;
                        nRet = nNewdatasize;
                    }
                    else
                    {
                        increase.stInfo.nBitRecvBuffSize = 0;
                        increase.stInfo.szBitRecvBuff = null;
                    }
                }
            }

            return nRet;
        }
        #endregion

        #region IP管理辞書のRecvBuff削除
        // <summary>IP管理辞書のRecvBuff削除</summary>
        // <returns>0</returns>
        public int DelMBEasyConnectInfoMapBitRecvBuff(uint ulIP)
        {
            // Drops the buffer and sets the size to 0 while keeping the entry itself; an unknown
            // IP is ignored and 0 is still returned.
            byte[] currentData = null;

            lock (m_MBEasyConnectInfoMap)
            {
                if (m_MBEasyConnectInfoMap.ContainsKey(ulIP))
                {
                    MBEasyconnectCommunicateInfo delete = m_MBEasyConnectInfoMap[ulIP];

                    currentData = delete.stInfo.szBitRecvBuff;
                    if (currentData != null)
                    {
                        currentData = null;
                    }

                    delete.stInfo.nBitRecvBuffSize = 0;
                    delete.stInfo.szBitRecvBuff = null;
                }
            }
            return 0;
        }
        #endregion

        #region IP管理辞書のRecvBuff取得
        // <summary>IP管理辞書のRecvBuff取得</summary>
        // <returns>0:成功 -1:該当なし -2:バッファ不足</returns>
        public int GetMBEasyConnectInfoMapBitRecvBuff(uint ulIP, byte[] bitRecvBuff, ref int nRetBitRecvBuffSize)
        {
            // Two-step use: pass bitRecvBuff null to learn the stored length in
            // nRetBitRecvBuffSize, then pass a buffer with its capacity in nRetBitRecvBuffSize.
            int nCurrentLen = 0;
            byte[] currentData = null;

            lock (m_MBEasyConnectInfoMap)
            {
                if (!m_MBEasyConnectInfoMap.ContainsKey(ulIP))
                {
                    // Returning inside the lock is fine because lock releases on exit.
                    return -1;
                }
                else
                {
                    MBEasyconnectCommunicateInfo increase = m_MBEasyConnectInfoMap[ulIP];

                    nCurrentLen = increase.stInfo.nBitRecvBuffSize;
                    currentData = increase.stInfo.szBitRecvBuff;
                }

                if (bitRecvBuff == null)
                {
                    nRetBitRecvBuffSize = nCurrentLen;
                    return 0;
                }

                // Capacity check: stored 10 bytes and capacity 8 sets nRetBitRecvBuffSize to 10
                // and returns -2 with nothing copied.
                if (nRetBitRecvBuffSize < nCurrentLen)
                {
                    nRetBitRecvBuffSize = nCurrentLen;
                    return -2;
                }
                else
                {
                    // On success nRetBitRecvBuffSize keeps the caller's capacity, e.g. capacity 16
                    // with 10 stored copies 10 bytes and leaves 16, so the real length is the one
                    // returned by the null-buffer call.
                    Tools.BlockCopy(currentData, 0, bitRecvBuff, 0, nCurrentLen);
                }
            }

            return 0;
        }
        #endregion

        #region IP管理辞書のOneData情報の取得
        // <summary>IP管理辞書のOneData情報の取得</summary>
        // <returns>0:成功 -2:該当なし</returns>
        public int GetMBEasyConnectInfoMapOneData(uint ulIP, ref MBEasyconnectCommunicateInfo mbEasyConnectCommunicateInfo)
        {
            // Returns -2 for a missing IP (unlike -1 in the buffer getter) and leaves the ref
            // argument unchanged in that case.
            lock (m_MBEasyConnectInfoMap)
            {
                if (!m_MBEasyConnectInfoMap.ContainsKey(ulIP))
                {
                    return -2;
                }
                else
                {
                    mbEasyConnectCommunicateInfo = m_MBEasyConnectInfoMap[ulIP];
                }
            }
            return 0;
        }
        #endregion

        #region IP管理辞書のOneData更新
        // <summary>IP管理辞書のOneData情報の更新</summary>
        // <returns>0:成功 -2:該当なし</returns>
        public int SetMBEasyConnectInfoMapOneData(uint ulIP, ref MBEasyconnectCommunicateInfo mbEasyConnectCommunicateInfo, int nMask)
        {
            // Copies only the fields whose mask bit is set from the argument into the stored
            // entry; uniqueID, address and receive buffer are never changed here. Returns -2 for
            // an unknown IP.
            lock (m_MBEasyConnectInfoMap)
            {
                if (!m_MBEasyConnectInfoMap.ContainsKey(ulIP))
                {
                    return -2;
                }
                else
                {
                    MBEasyconnectCommunicateInfo updateMBEasyConnectInfoMap = m_MBEasyConnectInfoMap[ulIP];
                    // Example: nMask 5 copies nMBStartProcessFlg and easyConnectTCP and leaves
                    // stTimeOut and pictureCtrlTCP as they were; nMask 0 changes nothing but still
                    // returns 0.
                    if ((nMask & SETMBEASYCONNECTINFOMAPONEDATA_MASK_MBSTART_PROCESS_FLG) == SETMBEASYCONNECTINFOMAPONEDATA_MASK_MBSTART_PROCESS_FLG)
                    {
                        updateMBEasyConnectInfoMap.stInfo.nMBStartProcessFlg = mbEasyConnectCommunicateInfo.stInfo.nMBStartProcessFlg;
                    }
                    if ((nMask & SETMBEASYCONNECTINFOMAPONEDATA_MASK_TIMEOUT) == SETMBEASYCONNECTINFOMAPONEDATA_MASK_TIMEOUT)
                    {
                        updateMBEasyConnectInfoMap.stInfo.stTimeOut = mbEasyConnectCommunicateInfo.stInfo.stTimeOut;
                    }
                    if ((nMask & SETMBEASYCONNECTINFOMAPONEDATA_MASK_EASYCONNECT) == SETMBEASYCONNECTINFOMAPONEDATA_MASK_EASYCONNECT)
                    {
                        updateMBEasyConnectInfoMap.stInfo.easyConnectTCP = mbEasyConnectCommunicateInfo.stInfo.easyConnectTCP;
                    }
                    if ((nMask & SETMBEASYCONNECTINFOMAPONEDATA_MASK_PICTURECTRL) == SETMBEASYCONNECTINFOMAPONEDATA_MASK_PICTURECTRL)
                    {
                        updateMBEasyConnectInfoMap.stInfo.pictureCtrlTCP = mbEasyConnectCommunicateInfo.stInfo.pictureCtrlTCP;
                    }
                }
            }
            return 0;
        }
        #endregion
        #endregion

        #region EasyConnect機能
        // <summary>EasyConnect機能</summary>
        // <returns>0固定</returns>
        public int DisconnectEasyConnect(int uniqueID)
        {
            // Looks entries up by uniqueID, not by IP, so every entry that shares the ID is
            // disconnected; returns 0 even when none matches.
            lock (m_MBEasyConnectInfoMap)
            {
                foreach (KeyValuePair<uint, MBEasyconnectCommunicateInfo> kvp in m_MBEasyConnectInfoMap)
                {
                    if (uniqueID == kvp.Value.stInfo.uniqueID)
                    {
                        MBEasyconnectCommunicateInfo pcInfo = kvp.Value;
                        if (null != pcInfo.stInfo.easyConnectTCP)
                        {
                            // Closes the client before stopping the listener and nulls each one,
                            // so a second call skips both; the entry stays in the table and keeps
                            // its easyConnectTCP object.
                            if (null != pcInfo.stInfo.easyConnectTCP.tcpClient)
                            {
                                pcInfo.stInfo.easyConnectTCP.tcpClient.Close();
                                pcInfo.stInfo.easyConnectTCP.tcpClient = null;
                            }
                            if (null != pcInfo.stInfo.easyConnectTCP.tcpListener)
                            {
                                pcInfo.stInfo.easyConnectTCP.tcpListener.Stop();
                                pcInfo.stInfo.easyConnectTCP.tcpListener = null;
                            }
                        }
                    }
                }
            }
            return 0;
        }
        #endregion

        #region 制御為の関数
        #region 同時通信数を増やす
        /// <summary>
        /// Increment and decrement do not check any bound; IsSameTimeCommunicateNumMax only reports
        /// the count and does not block callers.
        /// </summary>
        public int SameTimeCommunicateNumPlus()
        {
            lock (this)
            {
                m_nSameTimeCommunicateNum++;
            }
            return 0;
        }
        #endregion

        #region 同時通信数を減らす
        public int SameTimeCommunicateNumMinus()
        {
            lock (this)
            {
                m_nSameTimeCommunicateNum--;
            }
            return 0;
        }
        #endregion

        #region 同時通信Max値判断処理
        public bool IsSameTimeCommunicateNumMax()
        {
            bool bFlg = false;

            lock (this)
            {
                // Reports full at 64 or more: a count of 63 gives false and 64 gives true.
                if (m_nSameTimeCommunicateNum >= 64)
                {
                    bFlg = true;
                }
                else
                {
                    bFlg = false;
                }
            }
            return bFlg;
        }
        #endregion
        #endregion

    }
}
