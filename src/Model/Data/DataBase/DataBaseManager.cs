/*
 * Defines the unit of work handed to the database layer and the exception that layer raises. A
 * DataBaseMgrItem pairs a numeric id with a payload and says whether to register or remove it.
 * DataBaseAccessException carries a failure code alongside the usual message and inner exception,
 * and can format its details as a multi-line text report.
 */
using System;


namespace GaldaLix.Model.Data.DataBase
{
    internal class DataBaseMgrItem : ICloneable
    {
        public enum ItemProcess
        {
            Unknown = -1,
            Register = 0,
            Remove = 1,
        };

        public int id;
        public ItemProcess itemProcess;
        public object data;

        /// <summary>
        /// A new item has no pending action: id 0, Unknown process and no payload, so callers must
        /// set itemProcess before the item means anything.
        /// </summary>
        public DataBaseMgrItem()
        {
            id = 0;
            itemProcess = ItemProcess.Unknown;
            data = null;
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy: id and itemProcess are copied, but data still
        /// refers to the same payload object as the original.
        /// </summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }

    internal class DataBaseAccessException : ApplicationException
    {
        //========================================================
        // Member
        //========================================================
        public enum DBAccessMgrExceptionErrorCode
        {
            Undefined = -1,
            Success,
            OpenError,
            TableCreateError,
            TableExistError,
        };

        /// <summary>
        /// Stays at the enum's default value, Success (0), not Undefined, when a constructor
        /// without an error code is used.
        /// </summary>
        private DBAccessMgrExceptionErrorCode _errorCode;

        //========================================================
        // public accessor
        //========================================================
        public DBAccessMgrExceptionErrorCode ErrorCode { get { return (_errorCode); } private set { _errorCode = value; } }

        //========================================================
        // コンストラクタ
        //========================================================
        public DataBaseAccessException() : base()
        {
        }

        public DataBaseAccessException(string msg) : base(msg)
        {
        }

        public DataBaseAccessException(string msg, Exception inner) : base(msg, inner)
        {
        }

        public DataBaseAccessException(string msg, DBAccessMgrExceptionErrorCode errorCode) : base(msg)
        {
            ErrorCode = errorCode;
        }

        public DataBaseAccessException(string msg, DBAccessMgrExceptionErrorCode errorCode, Exception inner) : base(msg, inner)
        {
            ErrorCode = errorCode;
        }

        public string ErrorDispInfo()
        {
            // Builds a block framed by dashed lines with one field per line, each ending in CRLF;
            // ToString already includes the message and stack trace, so the message appears twice.
            string dispString = "";

            dispString = dispString + string.Format("--------------- DataBaseMgrException ---------------\r\n");
            dispString = dispString + string.Format("ToString = {0}\r\n", ToString());
            dispString = dispString + string.Format("Message = {0}\r\n", Message);
            dispString = dispString + string.Format("Source = {0}\r\n", Source);
            dispString = dispString + string.Format("GetType = {0}\r\n", GetType());
            dispString = dispString + string.Format("TargetSite = {0}\r\n", TargetSite);
            dispString = dispString + string.Format("----------------------------------------------------\r\n");
            return (dispString);
        }
    };
}
