/*
 * Holds one device information entry as three strings (tag, name and value), which start empty and
 * are reset by Init and overwritten from another entry by Copy.
 */
namespace GaldaLix.Model.Data.info
{
    ///<summary>
    /// SMFデバイス情報のデータ保持
    /// </summary>
    public class SMFDeviceInfoData
    {
        public string TagObject { get; set; }
        public string NameObject { get; set; }
        public string ValueObject { get; set; }

        public SMFDeviceInfoData()
        {
            Init();
        }
        public void Init()
        {
            TagObject = string.Empty;
            NameObject = string.Empty;
            ValueObject = string.Empty;
            
        }


        /// <summary>
        /// Copies the three strings from the given entry; the argument is only read, never
        /// reassigned.
        /// </summary>
        public void Copy(ref SMFDeviceInfoData smfdeviceinfodata)
        {
            try
            {

                TagObject = smfdeviceinfodata.TagObject;
                NameObject = smfdeviceinfodata.NameObject;
                ValueObject = smfdeviceinfodata.ValueObject;

            }
            catch
            {
            }

        }
    }


}
