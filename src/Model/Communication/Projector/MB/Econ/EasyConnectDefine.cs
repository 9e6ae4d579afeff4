/*
 * Return codes of MBCommunicateEasyConnectCmd.AnalysisCmd under the names its callers use, and the
 * sizes of the projector unique-ID and keyword buffers (with their terminating byte, as
 * MBDataInfo and MBCommunicateEasyConnectCmd allocate them).
 */
namespace GaldaLix.Model.Communication.Projector.MB.Econ
{
    /// <summary>AnalysisCmdの戻り値 (UDP受信側の名前)</summary>
    internal enum e_easyconnect_cmd_rc
    {
        e_cmd_ok = 0,               // 解析OK
        e_cmd_nodata = 1,           // ヘッダー分のデータなし
        e_cmd_invalid = 2,          // マジックナンバー/バージョン不正
        e_cmd_datasize_small = 3,   // データサイズ不足
        e_cmd_datasize_chk = 4,     // データサイズ確認 (AnalysisCmdは返さない)
    }

    /// <summary>AnalysisCmdの戻り値 (TCP受信側の名前)</summary>
    internal static class EasyConnectCmdAnalysisRetID
    {
        public const int EASYCONNECT_CMD_ANALYSIS_RET_OK = (int)e_easyconnect_cmd_rc.e_cmd_ok;
        public const int EASYCONNECT_CMD_ANALYSIS_RET_UNSUITABLE = (int)e_easyconnect_cmd_rc.e_cmd_nodata;
        public const int EASYCONNECT_CMD_ANALYSIS_RET_INVALID = (int)e_easyconnect_cmd_rc.e_cmd_invalid;
        public const int EASYCONNECT_CMD_ANALYSIS_RET_NOT_APPLICABLE = (int)e_easyconnect_cmd_rc.e_cmd_datasize_small;
    }

    /// <summary>UniqueID/Keyword 格納領域サイズ (終端1Byte込み)</summary>
    internal enum e_easyconnect_control
    {
        e_uniqueid_size = Common.MBDefine.PrjUniqueIdSize + 1,
        e_keyword_size = Common.MBDefine.PrjKeywordMaxLen + 1,
    }
}
