/*
 * Keeps pending database work in arrival order under integer keys, acting as a queue that can
 * refuse or replace duplicates. An OrderedDictionary holds the entries and one lock object guards
 * every access, so SetData and GetData may be called from different threads. The constructor runs
 * Initialize, and calling Initialize again empties the queue.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

namespace GaldaLix.Model.Data.DataBase
{
    internal class DataBaseDataQueue
    {
        //========================================================
        // Member
        //========================================================
        protected OrderedDictionary dataQueue;
        protected System.Object     lockObject;

        //========================================================
        // コンストラクタ
        //========================================================
        public DataBaseDataQueue()
        {
            Initialize();
        }

        ~DataBaseDataQueue()
        {
        }

        public bool Initialize()
        {
            try
            {
                // Reuses the existing dictionary but clears it, so a repeated Initialize discards
                // every pending entry.
                UnInitialize();

                if (lockObject == null)
                {
                    lockObject = new System.Object();
                }

                lock (lockObject)
                {
                    if (dataQueue == null)
                    {
                        dataQueue = new OrderedDictionary();
                    }
                }
            }
            catch
            {
                return (false);
            }
            return (true);
        }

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
                return (false);
            }
            return (true);
        }

        /// <summary>
        /// With overwrite false, an existing key is left untouched and the new object is dropped,
        /// yet true is still returned; false comes only from an exception.
        /// </summary>
        public bool SetData(int key, object obj, bool overwrite = false)
        {
            try
            {
                lock (lockObject)
                {
                    bool isExisted = dataQueue.Contains(key);

                    if( (overwrite == true) && (isExisted == true) )
                    {
                        // Removing before Add moves the replaced entry to the end, so it is taken
                        // last: with keys 1, 2, 3 queued, overwriting 1 gives the order 2, 3, 1.
                        dataQueue.Remove(key);
                    }

                    if( (overwrite == true) || ( (overwrite == false) && (isExisted == false) ) )
                    {
                        dataQueue.Add(key, obj);
                    }
                }
            }
            catch
            {
                return (false);
            }
            return (true);
        }

        public bool GetData(out int key, out object obj)
        {
            bool isOk = false;

            key = Int32.MinValue;
            obj = null;

            try
            {
                lock (lockObject)
                {
                    object _key = null;
                    object _obj = null;

                    // Only the first entry in insertion order is read, which is the oldest one
                    // still queued.
                    foreach (DictionaryEntry pair in dataQueue)
                    {
                        _key = pair.Key;
                        _obj = (Object)(pair.Value);
                        break;
                    }

                    // _key stays null only when the queue is empty, since dictionary keys cannot
                    // be null; then false is returned with key Int32.MinValue and obj null.
                    if (_key != null)
                    {
                        key = Convert.ToInt32(_key);
                        obj = _obj;
                        dataQueue.Remove(key);
                        isOk = true;
                    }
                }
            }
            catch
            {
                isOk = false;
            }
            return (isOk);
        }

        public int GetDataCount()
        {
            // -1 signals a failure, which keeps it apart from an empty queue, where the count is
            // 0.
            int queueCount = -1;
            try
            {
                lock (lockObject)
                {
                    queueCount = dataQueue.Count;
                }
            }
            catch
            {
                return (-1);
            }
            return (queueCount);
        }

    }

}
