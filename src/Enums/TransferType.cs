namespace CYVITIX.Service.Datastore.Postgres.Enums
{
    /// <summary>
    /// Transfer type
    /// </summary>
    public enum TransferType
    {
        /// <summary>
        /// No transfer.
        /// </summary>
        None,
        /// <summary>
        /// Blind Transfer.
        /// </summary>
        BlindTransfer,
        /// <summary>
        /// Warm Transfer.
        /// </summary>
        WarmTransfer,
        /// <summary>
        /// Queue Transfer.
        /// </summary>
        QueueTransfer,
        /// <summary>
        /// Forward
        /// </summary>
        Forward,
        /// <summary>
        /// Divert
        /// </summary>
        Divert,
        /// <summary>
        /// Escalation
        /// </summary>
        Escalation,
        /// <summary>
        /// Callback
        /// </summary>
        Callback
    }
}
