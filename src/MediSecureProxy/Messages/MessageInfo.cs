namespace MediSecureProxy.Messages
{
    /// <summary>
    /// Pairs a number with a text for one result message.
    /// </summary>
    public class MessageInfo
    {
        /// <summary>
        ///  Message number.
        /// </summary>
        public int Number { get; set; }

        /// <summary>
        ///  Message text.
        /// </summary>
        public string Message { get; set; }
    }
}
