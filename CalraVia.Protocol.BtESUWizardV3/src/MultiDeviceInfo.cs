using System.Collections.Generic;
using System.Xml;
using CalraVia.Core.FileManagement;
using CalraVia.Protocol.BtESUWizardV3.Parameters.ExtraFileRule;

namespace CalraVia.Protocol.BtESUWizardV3
{
    /// <summary>
    /// One device of an operation: the files to send (tx), the receive rules (rx), the
    /// configuration-restore data, and, after an upload, the files received (FileListRx). The
    /// lists are kept as the request XML's &lt;multiDevice id=""&gt; element.
    /// </summary>
    public class MultiDeviceInfo
    {
        private readonly XmlElement _element = new XmlDocument().CreateElement("multiDevice");

        public MultiDeviceInfo(int index)
        {
            Id = index;
            _element.SetAttribute("id", index.ToString());
            FileListRx = new List<BTFileInfo>();
        }

        public int Id { get; private set; }

        /// <summary>The files received from the device by the last upload.</summary>
        public List<BTFileInfo> FileListRx { get; set; }

        internal XmlElement Element
        {
            get { return _element; }
        }

        public void ResetRxFileList()
        {
            Remove("rx");
            FileListRx = new List<BTFileInfo>();
        }

        /// <summary>Receives the configuration file.</summary>
        public void SetCfgFileRxConf()
        {
            Add("rx").SetAttribute("conf", "true");
        }

        /// <summary>Receives the extra files of the device folder dir whose descriptor has the type of fileInfo's.</summary>
        public void SetCfgFileRx(BTFileInfo fileInfo, RxActionVal action, string dir)
        {
            XmlElement rule = Add("rx");
            rule.SetAttribute("dir", dir);
            rule.SetAttribute("action", action.ToString());
            rule.SetAttribute("type", fileInfo.ExtraXmlInfo == null ? string.Empty : fileInfo.ExtraXmlInfo.Type);
        }

        /// <summary>
        /// Where the device's configuration files are kept for a restore (folder, and the extra
        /// and configuration archive passwords); clearTx also empties the list of files to send.
        /// </summary>
        public void SetCfgRestoreFiles(string folder, string extraPwd, string confPwd, bool clearTx)
        {
            if (clearTx)
            {
                Remove("tx");
            }
            Remove("restore");
            XmlElement restore = Add("restore");
            restore.SetAttribute("folder", folder);
            restore.SetAttribute("extraPwd", extraPwd);
            restore.SetAttribute("confPwd", confPwd);
        }

        /// <summary>Sends an extra file to the device folder dir; a confDependent one belongs to the configuration.</summary>
        public void SetCfgFileTx(BTFileInfo fileInfo, TxActionVal action, bool confDependent, string dir)
        {
            XmlElement tx = AddTx(fileInfo, action);
            tx.SetAttribute("dir", dir);
            tx.SetAttribute("confDependent", XmlConvert.ToString(confDependent));
        }

        /// <summary>Sends fileInfo; a file that is not an extra is the configuration.</summary>
        public void SetCfgFileTx(BTFileInfo fileInfo, TxActionVal action)
        {
            AddTx(fileInfo, action);
        }

        private XmlElement AddTx(BTFileInfo fileInfo, TxActionVal action)
        {
            XmlElement tx = Add("tx");
            tx.SetAttribute("folder", fileInfo.Folder);
            tx.SetAttribute("name", fileInfo.Name);
            tx.SetAttribute("pwd", fileInfo.Pwd);
            tx.SetAttribute("extra", XmlConvert.ToString(fileInfo.IsExtra));
            tx.SetAttribute("action", action.ToString());
            return tx;
        }

        private XmlElement Add(string name)
        {
            return (XmlElement)_element.AppendChild(_element.OwnerDocument.CreateElement(name));
        }

        private void Remove(string name)
        {
            foreach (XmlNode node in _element.SelectNodes(name))
            {
                _element.RemoveChild(node);
            }
        }
    }
}
