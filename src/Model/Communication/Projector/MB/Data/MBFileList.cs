using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GaldaLix.Common;
using GaldaLix.Model.Data.info;

namespace GaldaLix.Model.Communication.Projector.MB.Data
{
    /// <summary>
    /// 配信画面のリスト。File:そのファイル1枚、Dir:フォルダ内の画像ファイル(名前順)、Text:文字列1画面。
    /// </summary>
    internal class MBFileList
    {
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif" };

        private List<MBSendDataInfo> m_FileList = new List<MBSendDataInfo>();

        /// <summary>画像情報から配信画面のリストを作る</summary>
        /// <returns>リストの件数</returns>
        public int SetFile(ref MBImageInfo mbImageInfo)
        {
            DeleteFileList();
            try
            {
                List<string> strings = new List<string>();
                if (mbImageInfo.Kind == MBKind.Text)
                {
                    if (!string.IsNullOrEmpty(mbImageInfo.String))
                    {
                        strings.Add(mbImageInfo.String);
                    }
                }
                else if (mbImageInfo.Kind == MBKind.Dir)
                {
                    if (Directory.Exists(mbImageInfo.String))
                    {
                        strings.AddRange(Directory.GetFiles(mbImageInfo.String)
                                                  .Where(f => ImageExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                                                  .OrderBy(f => f, StringComparer.OrdinalIgnoreCase));
                    }
                }
                else if (File.Exists(mbImageInfo.String))
                {
                    strings.Add(mbImageInfo.String);
                }

                foreach (string str in strings)
                {
                    MBSendDataInfo info = new MBSendDataInfo();
                    info.Kind = mbImageInfo.Kind;
                    info.String = str;
                    if (mbImageInfo.textInfo != null)
                    {
                        info.textInfo.Copy(ref mbImageInfo.textInfo);
                    }
                    m_FileList.Add(info);
                }
            }
            catch (Exception e)
            {
                Tools.DebugLog(LOG_TYPE.LOG_TYPE_COMMU_MB, LOG_LEVEL.LOG_LEVEL_ERROR, string.Format("Exception Error!!({0}).", e.ToString()));
            }
            return m_FileList.Count;
        }

        /// <summary>nIndex番目の画面を取得する</summary>
        /// <returns>0:取得 -1:範囲外</returns>
        public int GetFile(int nIndex, ref MBSendDataInfo info)
        {
            if (nIndex < 0 || nIndex >= m_FileList.Count)
            {
                return -1;
            }
            info = new MBSendDataInfo();
            info.Copy(m_FileList[nIndex]);
            return 0;
        }

        public int GetFileListSize()
        {
            return m_FileList.Count;
        }

        public void Copy(ref MBFileList mbFileList)
        {
            if (mbFileList == null || ReferenceEquals(mbFileList, this))
            {
                return;
            }
            m_FileList = new List<MBSendDataInfo>(mbFileList.m_FileList);
        }

        public void DeleteFileList()
        {
            m_FileList = new List<MBSendDataInfo>();
        }
    }
}
