/*
 * Keeps one MonitorScheduleRunQueueData per key in an OrderedDictionary and hands the entries out
 * in turn. SetData adds a new key at the tail, or adds the update to the stacked updates of the
 * entry already held for that key. GetData only reads the head entry and does not remove it.
 * NextData is called once that entry's turn is over: it either clears the entry or loads its
 * oldest stacked update, then moves the entry to the tail. Every public method returns a failure
 * value instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;

namespace GaldaLix.Model
{
    class MonitorScheduleRunQueue
    {
        // 機能   : キュー情報を保持しているコレクションクラスを取得する

        protected OrderedDictionary     dataQueue       = null;                 // モニタスケジュール描画データ
        /// <summary>
        /// Created once by Initialize and reused after that; SetData, GetData, NextData and
        /// GetDataCount hold it for every access to dataQueue.
        /// </summary>
        protected object                lockObject      = null;                 // 排他用ロックオブジェクト


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MonitorScheduleRunQueue()
        {
            // 初期化を行う
            Initialize();
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~MonitorScheduleRunQueue()
        {
        }

        // 処理機能    ：本クラスの機能を初期化する
        // 対象引数　　：無
        // 戻り値　　　：成功true、失敗false
        // 前提条件　　：なし
        // 完了条件    ：本クラスの機能が初期化されること。
        public bool Initialize()
        {
            // 本クラスの機能を初期化する
            try
            {
                // 既にデータ保持コレクションが確保されていた場合は、保持データをクリアする。
                UnInitialize();

                // ロックオブジェクトの確保を行う。
                if (lockObject == null)
                    lockObject = new object();

                // 排他を行ってデータ保持コレクションを確保する
                lock (lockObject)
                {
                    // A second call to Initialize keeps the same dictionary, which UnInitialize
                    // has already emptied.
                    if (dataQueue == null)
                        dataQueue = new OrderedDictionary();
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        //-----------------------------------
        //■本クラスの機能を非初期化状態にする
        //       本クラスで保持している機能を非初期化状態にします。
        //  【入  力】無し
        //　【　出　力　】
        //　　true：成功
        //　　false：失敗　
        //【処理概要】
        //　１．本クラスで保持している機能を非初期化状態にします。
        //-----------------------------------
        protected bool UnInitialize()
        {
            try
            {
                if (dataQueue != null)
                {
                    lock (lockObject)
                    {
                        dataQueue.Clear();
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        // 処理機能    ：キューに情報をセットする
        // 対象引数　　：key         - キーとする値
        //               queueData   - キーに対応するモニタ描画データ
        // 戻り値　　　：成功true、失敗false
        // 前提条件　　：なし
        // 完了条件    ：キーに対応するデータがセットされること。
        public bool SetData(object key, MonitorScheduleRunQueueData queueData)
        {
            try
            {
                // 排他を行って設定する
                lock (lockObject)
                {
                    // キーに対応するデータがキューに設定済みか
                    if (dataQueue.Contains(key) == true)
                    {
                        // The entry keeps its place in the rotation, and the passed queueData
                        // object is not stored; only its stackDatas are appended, in order. For
                        // example, an entry holding 1 stacked update that receives 2 more now
                        // holds 3, and each later NextData uses one.
                        MonitorScheduleRunQueueData monitorScheduleRunQueueData = (MonitorScheduleRunQueueData)dataQueue[key];
                        // If the stored value is null, the update is dropped and the method still
                        // returns true.
                        if (monitorScheduleRunQueueData != null)
                        {
                            // キューから先取りしているが、未受理状態でキューの情報が更新されていた場合は、更新情報を蓄積する。
                            foreach (MonitorScheduleRunQueueDataStackData stackData in queueData.stackDatas)
                            {
                                monitorScheduleRunQueueData.stackDatas.Add(stackData);
                            }
                        }
                    }
                    else
                    {
                        // 末尾にデータを追加する
                        dataQueue.Add(key, queueData);
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        // 処理機能    ：先頭のキューを取得する
        // 対象引数　　：(out) key          - 取得キューのキー
        //               (out) queueData    - 受け取るキューデータ格納先
        // 戻り値　　　：成功true、失敗false
        // 前提条件　　：なし
        // 完了条件    ：キューデータが取得されること。
        public bool GetData(out int key, out MonitorScheduleRunQueueData queueData)
        {
            // 戻り値を初期化
            bool result = false;
            // int.MinValue and null are what the caller gets back when the queue is empty or an
            // error occurs.
            key = int.MinValue;
            queueData = null;

            try
            {

                // 排他を行ってキューデータを取得する
                lock (lockObject)
                {
                    // キューデータの登録状態か
                    object _key = null;
                    object _data = null;
                    // OrderedDictionary enumerates in insertion order, so leaving after the first
                    // item reads the head without removing it.
                    foreach (DictionaryEntry item in dataQueue)
                    {
                        _key = item.Key;
                        _data = item.Value;
                        break;
                    }
                    // キューデータが取れているか
                    if (_key != null)
                    {
                        // Keys must convert to int; any other key throws here, and the method then
                        // returns false.
                        key = Convert.ToInt32(_key);
                        queueData = (MonitorScheduleRunQueueData)_data;
                        result = true;
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        // 処理機能    ：次処理データに切り替える
        // 対象引数　　：無し
        // 戻り値　　　：成功true、失敗false
        // 前提条件　　：なし
        // 完了条件    ：キューデータが次処理データに切り替わられること。
        /// GetDataにて子スレッドに処理を委譲した際は、本メソッドにて先頭のキューデータのスタックを減らさないこと。
        /// 親スレッドが参照し、子スレッドが更新する可能性があり、複数の参照が存在できないクラスの為。
        public bool NextData()
        {
            // 戻り値を初期化
            bool result = false;
            MonitorScheduleRunQueueData queueData = null;

            try
            {
                // 排他を行ってキューデータを取得する
                lock (lockObject)
                {
                    // キューデータの登録状態か
                    object _key = null;
                    object _data = null;
                    // The head is found the same way as in GetData.
                    foreach (DictionaryEntry item in dataQueue)
                    {
                        _key = item.Key;
                        _data = item.Value;
                        break;
                    }
                    // キューデータが取れているか
                    if (_key == null)
                    {
                        // An empty queue returns false and nothing changes.
                        return false;
                    }
                    int key = Convert.ToInt32(_key);
                    queueData = (MonitorScheduleRunQueueData)_data;
                    if (queueData == null)
                    {
                        return false;
                    }
                    // 処理完了データか初期状態データ
                    if (queueData.processPhase == MonitorScheduleRunQueueData.ProcessPhase.NoScheduleData ||
                        queueData.processPhase == MonitorScheduleRunQueueData.ProcessPhase.EndProcess)
                    {
                        // キューへの情報更新待ちがない場合は初期状態にし、
                        if (queueData.stackDatas.Count <= 0)
                        {
                            // Without stacked updates the entry is cleared, yet it stays in the
                            // queue under its key.
                            queueData.init(MonitorScheduleRunQueueData.InitFuncParam.ProcessDataClear);
                        }
                        // キューへの情報更新待がある場合は、先に情報更新待を処理する
                        else
                        {
                            // 情報更新待を取り出して実行データをクリアした後、情報更新待の情報をセットしなおす。
                            MonitorScheduleRunQueueDataStackData stackData = queueData.stackDatas[0];
                            // Stacked updates are used oldest first.
                            queueData.stackDatas.RemoveAt(0);
                            queueData.init(MonitorScheduleRunQueueData.InitFuncParam.ProcessDataClear);
                            queueData.dataKind = stackData.dataKind;
                            queueData.processScheduleID = stackData.scheduleID;
                            // 状態を前処理の状態にしなおし、次の処理を行わせる
                            queueData.processPhase = MonitorScheduleRunQueueData.ProcessPhase.PreProcess;
                        }
                    }
                    // 次処理データへ切り替える
                    if (1 < dataQueue.Count)
                    {
                        // The head is moved to the tail under the same key, so [1,2,3] becomes
                        // [2,3,1]. With a single entry the order does not change, and that entry
                        // stays at the head.
                        dataQueue.RemoveAt(0);
                        dataQueue.Add(_key, queueData);
                    }
                }

                // 処理データへ切り替わった事を返す
                result = true;
            }
            catch
            {
                // Any exception inside the lock, such as a key that does not convert or a bad
                // cast, ends up here as false.
                result = false;
            }

            return result;
        }

        // 処理機能    ：キューのデータ件数を取得する
        // 対象引数　　：無し
        // 戻り値　　　：データ件数 失敗-1
        // 前提条件　　：なし
        // 完了条件    ：なし
        public int GetDataCount()
        {
            // -1 means failure, which the caller can tell apart from an empty queue (0).
            int result = -1;
            try
            {
                lock (lockObject)
                {
                    result = dataQueue.Count;
                }
            }
            catch
            {
                return -1;
            }
            return result;
        }
    }
}
