/*
 * Result codes of the HTTP firmware-update client. Where a code means the same outcome as one of
 * HTTPCommunication's UPDATE_PJ_RETCODE_* values it carries the same number, because the upload
 * result of HTTPCommunication.SendHttpRequestULFile is compared with these codes and callers test
 * HttpPjRetCode against -5 (authentication error).
 */
namespace GaldaLix.Model.Communication.Projector.HTTP
{
    public enum HTTPResult : int
    {
        SUCCESS = HTTPCommunication.UPDATE_PJ_RETCODE_OK,                                           // 0
        FAILED = HTTPCommunication.UPDATE_PJ_RETCODE_NG_CREATE_THREAD,                              // -1
        INTERNAL_ERROR = HTTPCommunication.UPDATE_PJ_RETCODE_NG,                                    // -2
        INITIALIZE_ERROR = HTTPCommunication.UPDATE_PJ_RETCODE_NG_NETWORK,                          // -3
        PJ_FW_NOT_EXIST = HTTPCommunication.UPDATE_PJ_RETCODE_NG_FILE_READ,                         // -4
        UNAUTHORIZED = HTTPCommunication.UPDATE_PJ_RETCODE_NG_MONITOR_PW,                           // -5
        TIMEOUT = HTTPCommunication.UPDATE_PJ_RETCODE_NG_NORESPONS,                                 // -7
        SERVICE_UNAVAILABLE = HTTPCommunication.UPDATE_PJ_RETCODE_NG_HTTP_503,                      // -8
        CNACEL_FW_UPDATE = HTTPCommunication.UPDATE_PJ_RETCODE_NG_CANCEL,                           // -10
        PJ_FW_FINISHED_ABNORMALY = HTTPCommunication.UPDATE_PJ_RETCODE_NG_PJ_INTERNAL,              // -11
        PJ_FW_DESTROY = HTTPCommunication.UPDATE_PJ_RETCODE_NG_WRITE,                               // -12
        PJ_NOT_MATCH_MACADDRESS = HTTPCommunication.UPDATE_PJ_RETCODE_NG_MAC,                       // -15
        FW_UPGRADE_ERROR_FILE_INVALID = HTTPCommunication.UPDATE_PJ_RETCODE_NG_SMF_FILE,            // -16 (HTTP 400)
        FW_UPGRADE_ERROR_ALREADY_IN_PROGRESS = HTTPCommunication.UPDATE_PJ_RETCODE_NG_SMF_RUNNING,  // -17 (HTTP 409)
        FW_UPGRADE_ERROR_NOT_ENOUGH_MEMORY = HTTPCommunication.UPDATE_PJ_RETCODE_NG_SMF_RECV,       // -18 (HTTP 500)
        PARSE_ERROR = -19,
        PJ_FIRM_RESET_FAIL = -20,
        TIMEOUT_TO_REBOOT = -21,
    }
}
