/*
 * Holds one projector's collected log entries as name/value pairs, plus its display and group
 * names, and answers lookups by exact entry name for LogCollection's JSON builders.
 */
using System.Collections.Generic;

namespace GaldaLix.Model.Communication.UpdateWebServer
{
    /// <summary>
    /// ログデータリスト
    /// </summary>
    public class ProjectorLogData
    {
        public string DisplayName { get; private set; }
        public string GroupName { get; private set; }

        /// <summary>
        /// Kept in insertion order with duplicates allowed; lookups return the first one added.
        /// </summary>
        private List<LogData> LogList = new List<LogData>();

        public ProjectorLogData()
        {
            Init();
        }

        /// <summary>
        /// Resets both names to empty strings and drops all entries, so the object can be reused.
        /// </summary>
        public void Init()
        {
            DisplayName = string.Empty;
            GroupName = string.Empty;

            LogList.Clear();
        }

        /// <summary>
        /// Either name may be null; LogCollection omits GroupName when it is null or empty.
        /// </summary>
        public void AddAgentInfo(string displayName, string groupName)
        {
            DisplayName = displayName;
            GroupName = groupName;
        }

        /// <summary>
        /// 指定したキーの値を取得する（見つからない場合は値を変更しない）
        /// </summary>
        /// <param name="findKey"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool FindLogValue(string findKey, ref string value)
        {
            bool isResult = false;

            try
            {
                // Matches Name exactly, case and trailing characters included.
                var result = LogList.Find(obj => obj.Name == findKey);
                if (result == null)
                {
                    return isResult;
                }

                // A null Value throws here; the catch then returns false and value keeps what the
                // caller passed in.
                value = result.Value.ToString();

                isResult = true;
            }
            catch
            {
                isResult = false;
            }


            return isResult;
        }

        /// <summary>
        /// ログを追加する
        /// </summary>
        /// <param name="item"></param>
        public void AddLogData(LogData item)
        {
            LogList.Add(item);
        }


        /// <summary>
        /// ログデータリストの項目
        /// </summary>
        public class LogData
        {
            public string Name;
            public object Value;

            public LogData(string name, object value)
            {
                Name = name;
                Value = value;
            }
        }
    }
}
