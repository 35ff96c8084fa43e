using System.Collections.Generic;

namespace MediSecureProxy.Messages
{
    /// <summary>
    ///  Base of the messages sent to Medisecure: the result of the last response.
    /// </summary>
    public class Message
    {
        /// <summary>
        ///  Result code of the last response, such as "Success" or "Error".
        /// </summary>
        public string ResultCode { get; set; }

        /// <summary>
        ///  Whether the prescriber allows brand substitution.
        /// </summary>
        public bool Substitution { get; set; }

        /// <summary>
        ///  Result messages of the last response.
        /// </summary>
        public List<MessageInfo> ResultMessages { get; set; } = new List<MessageInfo>();

        /// <summary>
        /// Fills ResultMessages from the response's result messages.
        /// </summary>
        protected void SetMessage(MediSecureSDK.ResponseResultMessages messages)
        {
            ResultMessages = new List<MessageInfo>();
            foreach (MediSecureSDK.ResponseResultMessage message in messages.ResponseMessages)
            {
                ResultMessages.Add(new MessageInfo { Number = message.Number, Message = message.Description });
            }
        }
    }
}
