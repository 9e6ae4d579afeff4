/*
 * Holds monitoring records as plain mutable data: error log snapshots with status lists, error
 * result entries, lamp-hour readings and recorded lamp totals. Each constructor puts sentinel
 * values in the ID, hour and time fields (-1 for IDs and hour counts, DateTime.MinValue for
 * times), so unset data can be told apart. Each class copies itself through MemberwiseClone, a
 * shallow field-by-field copy.
 */
using System;
using System.Collections.Generic;
using GaldaLix.ViewModel;



namespace GaldaLix.Model.Data.DataBase
{
    /// <summary>
    /// 受信ログデータ格納用クラス
    /// </summary>
    public class DataBaseMgrErrorLogData : ICloneable
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DataBaseMgrErrorLogData()
        {
            monitorItemID = -1;
            datetime = DateTime.MinValue;

            // The three lists start empty rather than null, so callers can add entries at once
            // without a null check.
            statusAbnormals = new System.Collections.Generic.List<ErrorInfoSourceESCVPnet.StatusAbnormal>();
            statusWarnings = new System.Collections.Generic.List<ErrorInfoSourceESCVPnet.StatusWarning>();
            statusNotifys = new System.Collections.Generic.List<ErrorInfoSourceESCVPnet.StatusNotify>();
        }

        /// <summary>
        /// データ格納用フィールド
        /// </summary>
        public int monitorItemID;
        public DateTime datetime;

        public List<ErrorInfoSourceESCVPnet.StatusAbnormal> statusAbnormals;
        public List<ErrorInfoSourceESCVPnet.StatusWarning> statusWarnings;
        public List<ErrorInfoSourceESCVPnet.StatusNotify> statusNotifys;

        /// <summary>
        /// 受信ログデータのコピーを作成
        /// </summary>
        /// <returns>コピーされたデータ</returns>
        public virtual object Clone()
        {
            // MemberwiseClone copies references, so the clone and the original share the same
            // three List instances; adding or removing an entry through either object shows in
            // both.
            return MemberwiseClone();
        }
    }









    /// <summary>
    /// エラー情報格納クラス
    /// </summary>
    public class DataBaseMgrErrorLogResultData : ICloneable
    {
        public DataBaseMgrErrorLogResultData()
        {
            // Construction goes through init, so a new object and one reset by calling init hold
            // the same defaults.
            init();
        }

        /// <summary>
        /// データ格納用フィールド
        /// </summary>
        public long itemIndex; // inc.db格納用
        public int monitorItemID; // 監視項目ID
        public DateTime generationDateTime; // 発生日時
        public DateTime recoveryDateTime; // 復旧日時
        public int errorLevel; // エラーレベル
        public int errorInformation; // エラー情報

        public bool eventGenerateFlg; // イベント通知するか

        /// <summary>
        /// Being public, init can reset an existing object for reuse instead of allocating a new
        /// one.
        /// </summary>
        public void init()
        {
            itemIndex = -1;
            monitorItemID = -1;
            generationDateTime = DateTime.MinValue;
            recoveryDateTime = DateTime.MinValue;
            errorLevel = 4;
            errorInformation = 0; // =0でnoerror, ！＝０でなんらかのエラー
            eventGenerateFlg = false;
        }

        /// <summary>
        /// エラー情報データのコピー
        /// </summary>
        /// <returns></returns>
        public virtual object Clone()
        {
            // Every field here is a value type, so this shallow copy shares no state with the
            // original.
            return MemberwiseClone();
        }
    }




    /// <summary>
    /// ランプログデータ
    /// </summary>
    public class DataBaseMgrLampLogData : ICloneable
    {
        public DataBaseMgrLampLogData()
        {
            monitorItemID = -1;
            datetime = DateTime.MinValue;
            // -1 marks hour counts that have not been set, alongside MinValue for the reading
            // time.
            turnOnLightHour = -1;
            nonAllocateTimeHour = -1;
        }

        public int monitorItemID; // 監視項目ID
        public DateTime datetime; // ランプ時間取得日時
        public int turnOnLightHour; // 点灯時間
        public int nonAllocateTimeHour; // 未割当時間

        public virtual object Clone()
        {
            // All four fields are value types, so the copy is independent of the original.
            return MemberwiseClone();
        }
    }


    /// <summary>
    /// 記録したランプログを保管しておくためのもの
    /// </summary>
    public class DataBaseMgrLampLogResultData : ICloneable
    {
        public DataBaseMgrLampLogResultData()
        {
            init();
        }

        /// <summary>
        /// データ格納用フィールド
        /// </summary>
        public int monitorItemID; // 監視項目ID
        public DateTime lastUpdateDateTime; // 点灯時間の最終更新日時
        public int lampTurnOnHour; // ランプ点灯時間［ｈ］

        /// <summary>
        /// データ格納用フィールドの初期化
        /// </summary>
        public void init()
        {
            monitorItemID = -1;
            lastUpdateDateTime = DateTime.MinValue;
            // A -1 hour total with a MinValue update time marks a record that has not been filled
            // in.
            lampTurnOnHour = -1;
        }

        /// <summary>
        /// 記録したランプログのコピー
        /// </summary>
        /// <returns>記録したランプログ</returns>
        public virtual object Clone()
        {
            // The fields are value types only, so changing the copy leaves the stored record
            // untouched.
            return MemberwiseClone();
        }
    }
}
