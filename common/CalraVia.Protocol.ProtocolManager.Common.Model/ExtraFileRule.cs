namespace CalraVia.Protocol.ProtocolManager.Common.Model
{
    /// <summary>What a download does with a file sent to a device folder.</summary>
    public enum TxActionVal
    {
        /// <summary>Stored in its device folder, replacing the file of the same name.</summary>
        DownloadOverwrite
    }

    /// <summary>What an upload does with the files of a device folder.</summary>
    public enum RxActionVal
    {
        /// <summary>Brought into the local folder after the files received before are deleted.</summary>
        DownloadDelete
    }

    /// <summary>
    /// How the files of one device folder (Dir) move: RxAction on upload, TxAction on download;
    /// ConfDependent marks a folder whose files belong with the configuration.
    /// </summary>
    public class ExtraFileRule
    {
        public ExtraFileRule(string dir, RxActionVal rxAction, TxActionVal txAction, bool confDependent)
        {
            Dir = dir;
            RxAction = rxAction;
            TxAction = txAction;
            ConfDependent = confDependent;
        }

        public string Dir { get; private set; }
        public RxActionVal RxAction { get; private set; }
        public TxActionVal TxAction { get; private set; }
        public bool ConfDependent { get; private set; }
    }
}
