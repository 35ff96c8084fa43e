using System;

using MediSecureSDK;
using Abaki.Core.Dal;

namespace MediSecureProxy.Messages
{
    /// <summary>
    ///  Cancel an active e-prescription, a repeat or a repeat authority.
    /// </summary>
    public class Message102 : Message
    {
        MediSecureSDK.Message102RequestPayload _payload;

        /// <summary>
        ///  Guid identifying the e-script to be cancelled
        /// </summary>
        public string SCRIPT_NO { get; set; }

        /// <summary>
        /// Get full patient information.
        /// </summary>
        public Patient PatientInfo { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Message102()
        {
            _payload = new Message102RequestPayload();
        }

        /// <summary>
        /// Builds the cancel payload from SCRIPT_NO and PatientInfo, sends message 102 and returns
        /// its response payload, or null when nothing comes back.
        /// </summary>
        public MediSecureSDK.Message102ResponsePayload SendMessage()
        {
            Helper helper = new Helper();
            string userFullName = Abaki.Core.Dal.GlobalInfo.UserInfo.Name;
            // Pack the message element.
            _payload.CancelPrescription.Barcode = Helper.GetBarCode(SCRIPT_NO);
            // The prescriber and organisation must be set before sending, because the HPIO, HPII
            // and HICLocationID arguments are read from them.
            _payload.CancelPrescription.Prescriber = helper.GetPrescriber();
            _payload.CancelPrescription.PrescriberOrganisation = helper.GetPrescriberOrganisation();
            _payload.CancelPrescription.SubjectOfCare = helper.GetSubjectOfCare(PatientInfo);

            // Now sending the message, cancel an e-Prescription.
            ResponseMessage message = Helper.SendMessage(102, _payload, _payload.CancelPrescription.PrescriberOrganisation.HPIO, _payload.CancelPrescription.Prescriber.HPII, userFullName, _payload.CancelPrescription.PrescriberOrganisation.HICLocationID);
            // With no response, ResultCode and the stored messages keep their earlier values.
            if (message == null) return null;
            
            // The result is recorded before the cast, so a payload of another type still leaves
            // ResultCode set while the method returns null.
            ResultCode = message.Header.Result.Code.ToString();
            SetMessage(message.Header.Result.ResultMessages);
            return (message.Payload as MediSecureSDK.Message102ResponsePayload);
        }
    }
}
