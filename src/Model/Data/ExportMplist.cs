/*
 * Builds an in-memory XML address book of projectors and writes it to a file. The constructor
 * creates the declaration, the Root element, a header block and an empty top Folder, in that
 * order, so the header always comes before any folder. Callers pass topFolder, or a folder
 * returned by CreateFolder, as the parent for further folders and projector entries, which nests
 * them. Save can be called at any point and writes whatever has been added so far.
 */
using GaldaLix.Common;
using System;

namespace GaldaLix.Model.Data
{
    class ExportMplist
    {
        /// <summary>
        /// Every element is created from this document, because elements can only be appended to
        /// nodes of the document that made them.
        /// </summary>
        private System.Xml.XmlDocument Document;

        private System.Xml.XmlElement Root;

        /// <summary>
        /// The outer folder has no NodeName child; it is the starting parent for callers.
        /// </summary>
        public System.Xml.XmlElement topFolder;



        public ExportMplist()
        {
            this.Init();
        }

        ~ExportMplist()
        {
        }


        private void Init()
        {

            // 新規XMLファイルを作成
            this.Document = new System.Xml.XmlDocument();

            // XML宣言を作成
            System.Xml.XmlDeclaration xmlDec = this.Document.CreateXmlDeclaration("1.0", "UTF-8", null);

            // XMLファイルに挿入
            this.Document.AppendChild(xmlDec);

            // ルート要素を作成
            this.Root = this.Document.CreateElement("Root");

            // XMLファイルに挿入
            this.Document.AppendChild(this.Root);

            //アドレス帳情報追記
            CreateAddrBookInfo(this.Root);

            //トップフォルダ追記
            this.topFolder = this.Document.CreateElement("Folder");
            this.Root.AppendChild(this.topFolder);

        }

        /// <summary>
        /// アドレス帳情報作成
        /// </summary>
        /// <param name="parentXml"></param>
        private void CreateAddrBookInfo(System.Xml.XmlElement parentXml)
        {

            System.Xml.XmlElement ele = this.Document.CreateElement("AddrBookInfo");
            parentXml.AppendChild(ele);

            CreateXmlElement(ele, @"APPName", @"EasyMP Multi PC Projection");
            CreateXmlElement(ele, @"FileType", @"AddrBook");
            CreateXmlElement(ele, @"Version", @"1.00");
            CreateXmlElement(ele, @"OS", @"WIN");
            // T and Z are not format specifiers, so they are copied literally, giving an ISO 8601
            // style UTC timestamp taken when the object is built.
            CreateXmlElement(ele, @"Date", System.DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture));

        }

        private void CreateXmlElement(System.Xml.XmlElement parentXml, string elememtText, string innerText, bool spaceAttribute = false)
        {
            System.Xml.XmlElement ele = this.Document.CreateElement(elememtText);
            // A null or empty value still appends the element, just with no text, so every entry
            // keeps the same set of children.
            if (!(string.IsNullOrEmpty(innerText))) ele.InnerText = innerText;
            // Marks user-entered names and comments so XML readers keep their leading, trailing
            // and repeated spaces.
            if (spaceAttribute) ele.SetAttribute("xml:space", "preserve");
            parentXml.AppendChild(ele);
        }

        /// <summary>
        /// フォルダ作成
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="parentXml"></param>
        public System.Xml.XmlElement CreateFolder(System.Xml.XmlElement parentXml, string itemName)
        {
            System.Xml.XmlElement ele = Document.CreateElement("Folder");
            parentXml.AppendChild(ele);

            CreateXmlElement(ele, "NodeName", itemName, true);

            // The new folder is returned so it can be used as the parent for nested folders or
            // projectors.
            return ele;
        }

        /// <summary>
        /// プロジェクターファイル作成
        /// </summary>
        /// <param name="itemName"></param>
        /// <param name="itemPJName"></param>
        /// <param name="itemIPAddr"></param>
        /// <param name="itemMACAddr"></param>
        /// <param name="itemComment"></param>
        /// <param name="parentXml"></param>
        public void CreateProjFile(System.Xml.XmlElement parentXml, string itemName, string itemPJName, string itemIPAddr, string itemMACAddr, string itemComment)
        {

            // ":"なしMACを":"ありに変換してから、全て小文字にする
            string colon_mac = GaldaLix.Common.Tools.MacAddressToColonMacAddress(itemMACAddr).ToLower();

            System.Xml.XmlElement ele = Document.CreateElement("ProjFile");
            parentXml.AppendChild(ele);

            CreateXmlElement(ele, "NodeName", itemName, true);
            CreateXmlElement(ele, "ProjName", itemPJName, true);
            CreateXmlElement(ele, "IPAddr", itemIPAddr, false);
            // The MAC is written as UniqInfo, the field that identifies the projector.
            CreateXmlElement(ele, "UniqInfo", colon_mac, false);
            CreateXmlElement(ele, "Comment", itemComment, true);

        }

        public void Save(string filename)
        {
            this.Document.Save(filename);
        }

    }

}
