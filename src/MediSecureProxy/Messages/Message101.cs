/*
 * Sends a new electronic prescription and returns the service's reply. Helper turns the given
 * prescription records into one SDK prescription, which is sent as message type 101. The
 * prescriber organisation's HPIO and HICLocationID, the prescriber's HPII and the signed-in user's
 * name are sent with it. The base class then keeps the reply's result code and messages.
 */
using System.Collections.Generic;

using MediSecureSDK;

namespace MediSecureProxy.Messages
{
    /// <summary>
    ///  First creation of an electronic Prescription.
    /// </summary>
    public class Message101 : Message
    {
        
        // Data for sending message.
        MediSecureSDK.Message101RequestPayload _payload;

        /// <summary>
        /// Constructor.
        /// </summary>
        public Message101()
        {
            _payload = new Message101RequestPayload();
        }

        public MediSecureSDK.Message101ResponsePayload SendMessage(IList<ClinNet.DAL.Prescription> prescriptions)
        {
            Helper helper = new Helper();
            MediSecureSDK.Prescription prescription = helper.GetPrescription(prescriptions, Substitution);
            string userFullName = Abaki.Core.Dal.GlobalInfo.UserInfo.Name;
            // Nothing is sent when Helper yields no prescription or the user name is empty.
            if (prescription == null || userFullName == string.Empty) return null;
            _payload.Prescription = prescription;

            // Now sending the message.
            ResponseMessage message = Helper.SendMessage(101, _payload, _payload.Prescription.PrescriberOrganisation.HPIO, _payload.Prescription.Prescriber.HPII, userFullName, prescription.PrescriberOrganisation.HICLocationID);
            // On a null reply, ResultCode and the messages keep their earlier values.
            if (message == null) return null;

            ResultCode = message.Header.Result.Code.ToString();
            SetMessage(message.Header.Result.ResultMessages);
            // Returns null if the reply payload is not a 101 response.
            return (message.Payload as MediSecureSDK.Message101ResponsePayload);
        }
    }
}
