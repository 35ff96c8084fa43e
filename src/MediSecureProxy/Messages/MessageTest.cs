/*
 * Sends message number 1000 with an empty prescription, using caller-supplied identifiers. The
 * reply's result code and messages are recorded, and its payload is returned.
 */
using MediSecureSDK;

namespace MediSecureProxy.Messages
{
    /// <summary>
    ///  Test message without a prescription.
    /// </summary>
    public class MessageTest : Message
    {
        
        // Data for sending message.
        MediSecureSDK.Message101RequestPayload _payload;

        /// <summary>
        /// Constructor.
        /// </summary>
        public MessageTest()
        {
            _payload = new Message101RequestPayload();
        }

        public MediSecureSDK.Message101ResponsePayload SendMessage(string HPIO, string HPII, string userID, string HICLocationID)
        {
            // The payload field is reused by every call, so the prescription is cleared before
            // each send.
            _payload.Prescription = null;

            // Now sending the message.
            ResponseMessage message = Helper.SendMessage(1000, _payload, HPIO, HPII, userID, HICLocationID);
            if (message == null) return null;

            ResultCode = message.Header.Result.Code.ToString();
            SetMessage(message.Header.Result.ResultMessages);
            // Returns null if the reply payload is not a 101 response.
            return (message.Payload as MediSecureSDK.Message101ResponsePayload);
        }
    }
}
