using System.Collections.Generic;
using CalraVia.Core.FileManagement;

namespace CalraVia.Protocol.ProtocolManager.Common.Model
{
    /// <summary>
    /// One operation for one device: the files to send (FileListTx), the folder rules, the
    /// conversions of extra folders; after the run, the files received (FileListRx) and the
    /// outcome.
    /// </summary>
    public class ProtocolOperationInfo
    {
        private readonly Dictionary<string, ToolType> _extraDirTools = new Dictionary<string, ToolType>();
        private readonly Dictionary<string, List<string>> _extraDirConversions = new Dictionary<string, List<string>>();

        public ProtocolOperationInfo(OperationType opCode)
            : this(opCode, null)
        {
        }

        public ProtocolOperationInfo(OperationType opCode, List<BTFileInfo> fileListTx)
            : this(opCode, fileListTx, 0)
        {
        }

        /// <param name="timeout">How long the device may take to answer, in milliseconds.</param>
        public ProtocolOperationInfo(OperationType opCode, List<BTFileInfo> fileListTx, int timeout)
            : this(opCode, fileListTx, timeout, null)
        {
        }

        /// <param name="codeBaseForUploadedFiles">The folder the received files go to.</param>
        public ProtocolOperationInfo(OperationType opCode, List<BTFileInfo> fileListTx, int timeout, string codeBaseForUploadedFiles)
        {
            OpCode = opCode;
            FileListTx = fileListTx ?? new List<BTFileInfo>();
            FileListRx = new List<BTFileInfo>();
            Timeout = timeout;
            CodeBaseForUploadedFiles = codeBaseForUploadedFiles;
            XtrFilesRulesRx = new List<ExtraFileRule>();
            XtrFilesRulesTx = new List<ExtraFileRule>();
        }

        public OperationType OpCode { get; private set; }
        public int Timeout { get; private set; }
        public List<BTFileInfo> FileListTx { get; private set; }
        public List<BTFileInfo> FileListRx { get; private set; }
        public string CodeBaseForUploadedFiles { get; set; }
        public List<ExtraFileRule> XtrFilesRulesRx { get; private set; }
        public List<ExtraFileRule> XtrFilesRulesTx { get; set; }

        /// <summary>Set by the run: whether the operation completed, and what it reported.</summary>
        public bool CompletedWithSuccess { get; set; }
        public string Message { get; set; }

        public void AddRuleRx(string dir, RxActionVal rxAction)
        {
            XtrFilesRulesRx.Add(new ExtraFileRule(dir, rxAction, TxActionVal.DownloadOverwrite, false));
        }

        public void AddRuleTx(string dir, TxActionVal txAction, bool confDependent)
        {
            XtrFilesRulesTx.Add(new ExtraFileRule(dir, RxActionVal.DownloadDelete, txAction, confDependent));
        }

        /// <summary>The tool that converts the extra folder dir in the direction.</summary>
        public void SetExtraDirTools(string dir, ConversionDirection direction, ToolType tool)
        {
            _extraDirTools[direction + ":" + dir] = tool;
        }

        /// <summary>The rules files the tool applies to the extra folder dir in the direction.</summary>
        public void SetExtraDirConversions(string dir, List<string> conversions, ConversionDirection direction)
        {
            _extraDirConversions[direction + ":" + dir] = conversions;
        }
    }
}
