/*
 * Turns a device's JSON status reply into two states: firmware update progress and log creation
 * progress. Each parse method resets state, reads one numeric member and maps it: 1 means running,
 * 0 means succeeded, and any other number means failed. It returns true only when that member was
 * found and read. Both methods call Init, which resets Status, so parsing the log state also
 * clears an earlier update state.
 */
using System;

using Codeplex.Data;
using GaldaLix.Common.DynamicJsonLIB;

namespace GaldaLix.Model.Data.info
{
    public class HTTPSMFDeviceStatus
    {
        /// <summary>
        /// The parse methods only ever set Updating, NormalEnd or AbnormalEnd from a reply; Unknwon
        /// marks a reset or an unread reply.
        /// </summary>
        public enum eSmfUpdateState
        {
            eSmfUpdateState_Unknwon = -999,
            eSmfUpdateState_NetworkError = -998,
            eSmfUpdateState_AbnormalEnd = -1,
            eSmfUpdateState_NormalEnd = 0,
            eSmfUpdateState_Updating=1,
        }

        public enum eSmfCreateAndroidLogState
        {
            eSmfUpdateState_Unknwon = -999,
            eSmfUpdateState_NetworkError = -998,
            eSmfCreateAndroidLogState_Fail = -1,
            eSmfCreateAndroidLogState_Success = 0,
            eSmfCreateAndroidLogState_Generating=1,
        }



        public eSmfUpdateState Status{set;get;}

        public eSmfCreateAndroidLogState AndroidLogState { set; get; }

        public HTTPSMFDeviceStatus() { Init(); }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init() {
            Status = eSmfUpdateState.eSmfUpdateState_Unknwon;
        }

        /// <summary>
        /// JSONからデータ解析
        /// </summary>
        public bool ParseJsonData(string responseData)
        {
            bool retVal = false;
            this.Status = eSmfUpdateState.eSmfUpdateState_Unknwon;
            this.Init();

            // A null or empty reply returns false and leaves Status as Unknwon.
            if (string.IsNullOrEmpty(responseData))
            {
                return retVal;
            }

            try
            {
                dynamic json = DynamicJson.Parse(responseData);
                if (json == null) return retVal;

                if (!json.IsDefined("updateState"))
                {
                    return retVal;
                }

                // DynamicJson reads JSON numbers as double, so the value is cast to a nullable
                // double and compared with 1 and 0 as doubles.
                double? state = (double?)DynamicJsonHelper.GetMember(json, "updateState");
                if (!state.HasValue)
                {
                    return retVal;
                }

                // Anything other than exactly 1 or 0 counts as failed; for example, 2, -1 and 0.5
                // all give AbnormalEnd.
                if (1 == state)
                {
                    this.Status = eSmfUpdateState.eSmfUpdateState_Updating;
                }
                else if (0 == state)
                {
                    this.Status = eSmfUpdateState.eSmfUpdateState_NormalEnd;
                }
                else
                {
                    this.Status = eSmfUpdateState.eSmfUpdateState_AbnormalEnd;
                }

                retVal = true;
            }
            catch (Exception )
            {
                retVal = false;
            }

            return retVal;
        }
        
        /// <summary>
        /// JSONからデータ解析
        /// </summary>
        public bool ParseJsonDataForAndroidLogState(string responseData)
        {
            bool retVal = false;
            // Init below resets Status, not this property, so this line is what clears the log
            // state before parsing.
            this.AndroidLogState = eSmfCreateAndroidLogState.eSmfUpdateState_Unknwon;
            this.Init();

            if (string.IsNullOrEmpty(responseData))
            {
                return retVal;
            }

            try
            {
                dynamic json = DynamicJson.Parse(responseData);
                if (json == null) return retVal;

                if (!json.IsDefined("logCreateState"))
                {
                    return retVal;
                }

                double? state = (double?)DynamicJsonHelper.GetMember(json, "logCreateState");
                if (!state.HasValue)
                {
                    return retVal;
                }

                // The same mapping as the update state: 1 gives Generating, 0 gives Success, and
                // any other number (2, -1, 0.5) gives Fail.
                if (1 == state)
                {
                    this.AndroidLogState = eSmfCreateAndroidLogState.eSmfCreateAndroidLogState_Generating;
                }
                else if (0 == state)
                {
                    this.AndroidLogState = eSmfCreateAndroidLogState.eSmfCreateAndroidLogState_Success;
                }
                else
                {
                    this.AndroidLogState = eSmfCreateAndroidLogState.eSmfCreateAndroidLogState_Fail;
                }

                retVal = true;
            }
            catch (Exception)
            {
                retVal = false;
            }

            return retVal;
        }

    }
}
