/*
 * Gathers the current doctor, practice and patient from global state into the SDK's prescription
 * objects and sends requests to the prescription server, alongside setup helpers for database
 * connections, settings and a barcode font. GetPrescription is the main building path: it checks
 * the patient's address with ValidationAddress, then fills the prescription from GetPrescriber,
 * GetPrescriberOrganisation and GetSubjectOfCare, and takes its barcode from GetBarCode.
 * SendMessage wraps any payload in a request header and posts it to the server and port held in
 * the global recall settings, which IsConfiged checks and ConvertMedisecureDataConfig can fill
 * from the proxy's own settings. ConvertMedisecureDataConfig touches those settings only after
 * InitDatabaseConnection succeeds and has assigned the connection strings used by the data-layer
 * helpers. The validation methods warn the user in message boxes and return false rather than
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClinNet.DAL;
using System.Linq.Expressions;
using ClinNet.Content.DAL;
using System.Configuration;
using System.IO;
using System.Data.Objects;
using System.Data.EntityClient;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using Microsoft.Win32;
using System.Security.Principal;
using System.Management;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using Abaki.Common.Utility;

namespace MediSecureProxy
{
    public class Helper
    {
        /// <summary>
        /// Standard Win32 message that tells windows the set of installed fonts has changed;
        /// InstallFont broadcasts it after adding the barcode font.
        /// </summary>
        const int WM_FONTCHANGE = 0x001D;
        /// <summary>
        /// The Win32 broadcast handle, so SendMessage delivers the message to every top-level
        /// window instead of one.
        /// </summary>
        static IntPtr HWND_BROADCAST = new IntPtr(0xffff);

        /// <summary>
        /// Adds a font file to the current session's font table; the registry entry written in
        /// InstallFont is what keeps it across restarts.
        /// </summary>
        [DllImport("gdi32.dll")]
        static extern int AddFontResource(string lpszFilename);
        /// <summary>
        /// Synchronous Win32 SendMessage, kept private and overloaded by name with the public
        /// static SendMessage below, which takes different parameters.
        /// </summary>
        [DllImport("user32.dll")]
        static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        /// <summary>
        /// Get doctor group name by id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetDoctorGroupById(int id)
        {
            // If several groups share the id, the first in list order wins; when none matches, the
            // caller gets an empty string rather than null.
            Abaki.Core.Dal.DoctorGroup dg = Abaki.Core.Dal.DoctorGroup.DoctorGroupList
                .Where(g => g.Id == id).FirstOrDefault();
            if (dg != null)
            {
                return dg.Name;
            }

            return string.Empty;
        }

        private void SplitNumChars(string strSource, out string alphabet, out long longNumber)
        {
            // Both groups may match empty text, so the match always succeeds at position 0. For
            // "120mg" Numeric is "120" and Alpha is "mg"; for "mg5" Numeric is empty, Alpha is
            // "mg" and the digit is not captured.
            Regex r = new Regex("(?<Numeric>[0-9 ]*)(?<Alpha>[a-zA-Z,. ]*)");
            Match m = r.Match(strSource);
            alphabet = m.Groups["Alpha"].Value;
            string numeric = m.Groups["Numeric"].Value;
            // TryParse's result is ignored: on failure longNumber is left at 0, so empty or
            // unparsable digits (for example "1 2", which has an inner space) give 0. Trailing
            // spaces such as "12 " still parse as 12.
            long.TryParse(numeric, out longNumber);
        }

        /// <summary>
        /// Check whether the visit has measure(height, weight) today or latest
        /// </summary>
        private bool GetMeasure(Guid patientID, out double height, out double weight, out DateTime dateObservation)
        {
            height = 0;
            weight = 0;
            // Defaults returned on every false path unless the weight branch below has already
            // overwritten weight and the date.
            dateObservation = DateTime.Now;

            using (var context = new ClinicalModel())
            {
                // Soft-deleted rows (DeletedGUID set) are excluded, and TYPE is trimmed because
                // stored values may carry padding; only HEIGHT and WEIGHT are used from the four
                // types fetched.
                var q = context.MeasureSet.Where(m => m.PatientGUID == patientID
                        && m.DeletedGUID == null
                        &&
                        (m.TYPE.Trim() == "HEIGHT" || m.TYPE.Trim() == "WEIGHT" || m.TYPE.Trim() == "WAIST" || m.TYPE.Trim() == "HEAD CIRC"));

                // Newest first, so the FirstOrDefault calls below pick the most recent measure of
                // each type; the two may come from different dates, and the returned date is the
                // weight's.
                ObjectQuery<Measure> latestFirst = q.OrderByDescending(m => m.MEASUREMENT_DATETIME) as ObjectQuery<Measure>;
                // The rows are only read, so the context does not track them; the cast relies on
                // the query being an ObjectQuery.
                latestFirst.MergeOption = MergeOption.NoTracking;
                List<Measure> measures = latestFirst.ToList();
                if (measures != null && measures.Count > 0)
                {
                    //Check height
                    Measure heightMeasure = measures.Where(j => j.TYPE.Trim() == "HEIGHT").FirstOrDefault();
                    Measure weightMeasure = measures.Where(j => j.TYPE.Trim() == "WEIGHT").FirstOrDefault();

                    // Weight is checked first, so a missing height still returns false but leaves
                    // weight and its date filled in.
                    if (weightMeasure == null || string.IsNullOrEmpty(weightMeasure.MEASUREMENT))
                    {
                        return false;
                    }

                    weight = weightMeasure.ConvertToDouble();
                    dateObservation = weightMeasure.MEASUREMENT_DATETIME;

                    if (heightMeasure == null || string.IsNullOrEmpty(heightMeasure.MEASUREMENT))
                    {
                        return false;
                    }

                    height = heightMeasure.ConvertToDouble();

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check global setting of Medisecure server
        /// </summary>
        /// <returns></returns>
        public static bool IsConfiged()
        {
            Abaki.Core.Setting.RecallGlobalSetting gs = Abaki.Core.Setting.RecallGlobalSetting.Instance;
            // Both a server name and a port are needed; SendMessage parses the port as an integer,
            // which IsConfiged does not check.
            if (string.IsNullOrEmpty(gs.MediServerName) || string.IsNullOrEmpty(gs.MediPortName))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// validation address
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public static bool ValidationAddress(Abaki.Core.Dal.Address address)
        {
            // Each of the four fields must hold non-blank text; a null address fails immediately
            // without its fields being read.
            if (address == null || address.StreetAddress.IsNullOrEmptyWhitespace()
                || address.Postcode.IsNullOrEmptyWhitespace()
                || address.State.IsNullOrEmptyWhitespace()
                || address.Suburb.IsNullOrEmptyWhitespace())
            {
                // The warning is shown here, so callers such as GetPrescription only need to check
                // the result.
                MessageBox.Show("Can not send script to Medisecure. Please enter patient's address.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// validation practice
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public static bool ValidateOrganisation(Abaki.Core.Dal.Location location)
        {
            string error = string.Empty;
            if (location == null || location.BusinessAddress == null)
            {
                // A missing location or business address returns false without any message box,
                // unlike the field checks below.
                return false;
            }

            if (location.BusinessAddress.StreetAddress.IsNullOrEmptyWhitespace()) { error += "Street Address, "; }
            if (location.BusinessAddress.Suburb.IsNullOrEmptyWhitespace()) { error += "Suburb, "; }
            if (location.BusinessAddress.State.IsNullOrEmptyWhitespace()) { error += "State, "; }
            if (location.BusinessAddress.Postcode.IsNullOrEmptyWhitespace()) { error += "Postcode, "; }

            if (!string.IsNullOrEmpty(error))
            {
                // Strips the trailing separator: "Street Address, Suburb, " becomes "Street
                // Address, Suburb, EndMess" and then "Street Address, Suburb", which is placed in
                // the brackets of the message.
                error += "EndMess";
                error = error.Replace(", EndMess", "");
                MessageBox.Show(string.Format("Can not send script to Medisecure. Please ensure you have configured Business Address for doctor({0}).", error), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Send request message to Medisecure server
        /// </summary>
        /// <param name="messageTypeID"></param>
        /// <param name="payLoad"></param>
        /// <returns></returns>
        public static MediSecureSDK.ResponseMessage SendMessage(int messageTypeID, MediSecureSDK.IPayload payLoad, string HPIO, string userHPII, string userID, string siteID)
        {
            // Any exception in the try block is turned into a synthetic error response, so callers
            // read failures from resp.Header.Result rather than catching exceptions.
            MediSecureSDK.ResponseMessage resp = null;
            MediSecureSDK.RequestProcessor proc = null;
            try
            {
                Abaki.Core.Setting.RecallGlobalSetting gs = Abaki.Core.Setting.RecallGlobalSetting.Instance;

                // Each request gets a fresh RequestID; the message type comes from the caller and
                // the site id from the global settings, not from the siteID parameter.
                MediSecureSDK.RequestMessage req = new MediSecureSDK.RequestMessage();
                req.Header.RequestID = Guid.NewGuid();
                req.Header.MessageType = messageTypeID;
                req.Header.MessageVersion = "3.0.3";
                req.Header.ProductCode = "MediNet";
                req.Header.ProductVersion = "3.0.0";
                req.Header.SiteID = gs.MediActivatedSiteNumber;
                req.Payload = payLoad;

                //HPI-O, HPI-I,
                req.Header.HPIO = HPIO;
                req.Header.UserHPII = userHPII;
                req.Header.UserID = userID;

                proc = new MediSecureSDK.RequestProcessor();
                proc.MessageRequest = req;

                // int.Parse throws when MediPortName is empty or not numeric; that exception lands
                // in the catch below and is reported as a connection exception.
                resp = proc.Send(gs.MediServerName, int.Parse(gs.MediPortName));
            }
            catch (Exception ex)
            {
                resp = new MediSecureSDK.ResponseMessage();
                resp.Header.Result.Code = MediSecureSDK.ResultResponse.ResultCodeEnum.Error;
                resp.Header.MessageType = messageTypeID;
                MediSecureSDK.ResponseResultMessage result = new MediSecureSDK.ResponseResultMessage();
                // The description says "Request data exception" only if the server already sent
                // back XML containing an error code; any other failure, including one before
                // sending, is labelled a connection exception. The outer and inner exception
                // messages are joined with no separator.
                if (proc != null && !string.IsNullOrEmpty(proc.ResponseXML) && proc.ResponseXML.Contains("<CODE>ERROR</CODE>"))
                    result.Description = string.Format("Request data exception : {0}", ex.Message + (ex.InnerException != null ? ex.InnerException.Message : String.Empty));
                else result.Description = string.Format("Connection exception : {0}", ex.Message + (ex.InnerException != null ? ex.InnerException.Message : String.Empty));
                // Number 0 marks the locally built message as opposed to a result number sent by
                // the server.
                result.Number = 0;
                resp.Header.Result.ResultMessages.ResponseMessages.Add(result);
            }

            return resp;
        }

        /// <summary>
        /// Get the prescriber
        /// </summary>
        /// <returns></returns>
        public MediSecureSDK.Prescriber GetPrescriber()
        {
            // Reads the logged-in doctor from global state; doctor must be non-null or the
            // property reads below throw.
            Abaki.Core.Dal.Doctor doctor = Abaki.Core.Dal.GlobalInfo.CurrentDoctor;
            MediSecureSDK.Prescriber prescriber = new MediSecureSDK.Prescriber();

            if (doctor.HI != null)
            {
                prescriber.HPII = doctor.HI.IHINumber;
            }

            if (doctor.PrescriberNum == null)
            {
                // Writes the empty value back to the shared doctor object, so later reads of
                // PrescriberNum see "" instead of null.
                doctor.PrescriberNum = string.Empty;
            }

            // Left-pads with zeros to seven characters: "12345" becomes "0012345", a null number
            // becomes "0000000", and longer values pass through unchanged.
            prescriber.PrescriberNumber = doctor.PrescriberNum.Trim().PadLeft(7, '0');

            // The occupation code is the same in both branches; only the text differs, using the
            // doctor's specialist text when a group is set and "Unknown" otherwise.
            if (doctor.GroupId != null)
            {
                prescriber.Occupation.Code = "000000 Unknown";
                prescriber.Occupation.Text = doctor.Specialist;
            }
            else
            {
                prescriber.Occupation.Code = "000000 Unknown";
                prescriber.Occupation.Text = "Unknown";
            }

            prescriber.Name.FamilyName = doctor.SurName;
            prescriber.Name.GivenNames.Name.Add(doctor.FirstName);
            prescriber.Name.PersonTitle.Titles.Add(doctor.Title);
            prescriber.Name.Qualifications = doctor.Qualifications;
            // The same mobile and email values are used for both the work and home contact fields
            // below.
            prescriber.ContactDetails.WorkPhone = doctor.WorkPhone;
            prescriber.ContactDetails.WorkEmail = doctor.Email;
            prescriber.ContactDetails.WorkMobile = doctor.Mobile;

            prescriber.ContactDetails.HomePhone = doctor.HomePhone;
            prescriber.ContactDetails.HomeMobile = doctor.Mobile;
            prescriber.ContactDetails.HomeEmail = doctor.Email;
            return prescriber;
        }

        /// <summary>
        /// Get the prescriber organisation
        /// </summary>
        /// <returns></returns>
        public MediSecureSDK.PrescriberOrganisation GetPrescriberOrganisation()
        {
            Abaki.Core.Dal.Doctor doctor = Abaki.Core.Dal.GlobalInfo.CurrentDoctor;
            Abaki.Core.Dal.Provider provider = Abaki.Core.Dal.GlobalInfo.CurrentProvider;
            Abaki.Core.Setting.RecallGlobalSetting gs = Abaki.Core.Setting.RecallGlobalSetting.Instance;

            ClinNetSetting.ClinNetGlobalSetting cs = ClinNetSetting.ClinNetGlobalSetting.Instance;
            MediSecureSDK.PrescriberOrganisation organisation = new MediSecureSDK.PrescriberOrganisation();
            organisation.HICLocationID = cs.MedClaimsCustomerID;
            organisation.HPIO = gs.HIService_HPIO;
            // The clinic name from the ClinNet settings is the default; it is replaced by the HI
            // service organisation name only when the HI service is enabled, that name is
            // non-empty and the clinic uses NPDR.
            organisation.Name = cs.Hl7ClinicName;

            if (gs.HIService_Enable && !string.IsNullOrEmpty(gs.HIService_OrgName) && gs.ClinicUseNPDRMediSecure)
            {
                organisation.Name = gs.HIService_OrgName;
            }


            organisation.Role.Code = cs.ClinicRoleCode;
            organisation.Role.Text = cs.ClinicRoleDescription;

            // Uses the residential address when the doctor marked the mailing address as the same
            // and a residential address exists; otherwise falls back to the mailing address. If
            // neither applies, the business address keeps the SDK object's initial values.
            if (doctor.MASameAddress && doctor.ResidentAddress != null)
            {
                string state = doctor.ResidentAddress.State;
                if (!doctor.ResidentAddress.Postcode.IsNullOrEmptyWhitespace() && !doctor.ResidentAddress.Suburb.IsNullOrEmptyWhitespace())
                {
                    // The state is looked up from postcode and suburb when both are present, so a
                    // stored state that disagrees is replaced; otherwise the stored state is sent
                    // as is.
                    state = Abaki.Core.Dal.CoreCommon.Instance.GetState(doctor.ResidentAddress.Postcode, doctor.ResidentAddress.Suburb);
                }
                organisation.BusinessAddress.Line1 = doctor.ResidentAddress.Address1;
                organisation.BusinessAddress.PostCode = doctor.ResidentAddress.Postcode;
                organisation.BusinessAddress.State = state;
                organisation.BusinessAddress.Suburb = doctor.ResidentAddress.Suburb;
            }
            else if (doctor.MailingAddress != null)
            {
                string state = doctor.MailingAddress.State;
                if (!doctor.MailingAddress.Postcode.IsNullOrEmptyWhitespace() && !doctor.MailingAddress.Suburb.IsNullOrEmptyWhitespace())
                {
                    state = Abaki.Core.Dal.CoreCommon.Instance.GetState(doctor.MailingAddress.Postcode, doctor.MailingAddress.Suburb);
                }
                organisation.BusinessAddress.Line1 = doctor.MailingAddress.Address1;
                organisation.BusinessAddress.PostCode = doctor.MailingAddress.Postcode;
                organisation.BusinessAddress.State = state;
                organisation.BusinessAddress.Suburb = doctor.MailingAddress.Suburb;
            }

            // The postal address is always a copy of the business address chosen above.
            organisation.PostalAddress.Line1 = organisation.BusinessAddress.Line1;
            organisation.PostalAddress.PostCode = organisation.BusinessAddress.PostCode;
            organisation.PostalAddress.State = organisation.BusinessAddress.State;
            organisation.PostalAddress.Suburb = organisation.BusinessAddress.Suburb;
            return organisation;
        }

        /// <summary>
        /// Get the subject of care
        /// </summary>
        /// <returns></returns>
        public MediSecureSDK.SubjectOfCare GetSubjectOfCare(Abaki.Core.Dal.Patient patient)
        {
            MediSecureSDK.SubjectOfCare subjectOfCare = new MediSecureSDK.SubjectOfCare();

            // patient.HI, MedicareCard, PensionCard, VeteranCard, SafetyNetCard and
            // ResidentAddress are read without null checks, so each must be non-null.
            subjectOfCare.IHI = patient.HI.IHINumber;

            subjectOfCare.LocalSystemID = patient.ContactGUID.ToString();
            if (!string.IsNullOrEmpty(patient.MedicareCard.Code))
            {
                // The card position is appended to the card code; a missing Order counts as 1, so
                // code "2123456701" with no order gives "21234567011".
                int position = patient.MedicareCard.Order ?? 1;
                subjectOfCare.Entitlements.MedicareNumber = string.Format("{0}{1}", patient.MedicareCard.Code, position);

                // The expiry is sent only when it lies strictly between DateTime.MinValue and
                // MaxValue, in yyyy-MM-dd form; the concession expiries below use dd/MM/yyyy
                // instead.
                if (patient.MedicareCard.Expire != null && patient.MedicareCard.Expire.Value > DateTime.MinValue && patient.MedicareCard.Expire.Value < DateTime.MaxValue)
                {
                    subjectOfCare.Entitlements.MedicareNumberExpiry = patient.MedicareCard.Expire.Value.ToString("yyyy-MM-dd");
                }

            }

            // The colour string selects which entitlement field gets the card code; colours not
            // listed leave all these fields empty. DVAPC and CPC both fill the pensioner
            // concession fields.
            switch (patient.PensionCard.Colour)
            {
                case "DVAPC":
                    {
                        subjectOfCare.Entitlements.PensionerConcession = patient.PensionCard.Code;
                        if (patient.PensionCard.Expire != null)
                            subjectOfCare.Entitlements.PensionerConcessionExpiry = patient.PensionCard.Expire.Value.ToString("dd/MM/yyyy");
                        break;
                    }
                case "CPC":
                    {
                        subjectOfCare.Entitlements.PensionerConcession = patient.PensionCard.Code;
                        if (patient.PensionCard.Expire != null)
                            subjectOfCare.Entitlements.PensionerConcessionExpiry = patient.PensionCard.Expire.Value.ToString("dd/MM/yyyy");
                        break;
                    }
                case "CHC":
                    {
                        subjectOfCare.Entitlements.HealthcareConcession = patient.PensionCard.Code;
                        if (patient.PensionCard.Expire != null)
                            subjectOfCare.Entitlements.HealthcareConcessionExpiry = patient.PensionCard.Expire.Value.ToString("dd/MM/yyyy");
                        break;
                    }
                case "CCSH":
                    {
                        subjectOfCare.Entitlements.CommonwealthSeniors = patient.PensionCard.Code;
                        if (patient.PensionCard.Expire != null)
                            subjectOfCare.Entitlements.CommonwealthSeniorsExpiry = patient.PensionCard.Expire.Value.ToString("dd/MM/yyyy");
                        break;
                    }
            }

            switch (patient.VeteranCard.Colour)
            {
                case "GOLD":
                    {
                        subjectOfCare.Entitlements.DVAGold = patient.VeteranCard.Code;
                        break;
                    }
                case "ORANGE":
                    {
                        subjectOfCare.Entitlements.DVAOrange = patient.VeteranCard.Code;
                        break;
                    }
                case "WHITE":
                    {
                        subjectOfCare.Entitlements.DVAWhite = patient.VeteranCard.Code;
                        break;
                    }
            }
            switch (patient.SafetyNetCard.Colour)
            {
                case "MSAFENET":
                    {
                        subjectOfCare.Entitlements.SafetyNetEntitlement = patient.SafetyNetCard.Code;
                        break;
                    }
                case "PSAFENET":
                    {
                        subjectOfCare.Entitlements.SafetyNetConcession = patient.SafetyNetCard.Code;
                        break;
                    }
            }

            subjectOfCare.Name.PersonTitle.Titles.Add(patient.Title);
            subjectOfCare.Name.FamilyName = patient.SurName;
            subjectOfCare.Name.GivenNames.Name.Add(patient.FirstName);
            // Only "F" maps to female; any other value, including null or empty, is sent as code
            // 1, Male.
            if (patient.Gender == "F")
            {
                subjectOfCare.Gender.Code = "2";
                subjectOfCare.Gender.Text = "Female";
            }
            else
            {
                subjectOfCare.Gender.Code = "1";
                subjectOfCare.Gender.Text = "Male";
            }

            if (patient.Dob != null)
            {
                subjectOfCare.DateOfBirth = patient.Dob.Value;
            }

            subjectOfCare.ContactDetails.HomePhone = patient.HomePhone;
            subjectOfCare.ContactDetails.HomeEmail = patient.Email;
            subjectOfCare.ContactDetails.HomeMobile = patient.Mobile;

            // Same state lookup as in GetPrescriberOrganisation: a postcode and suburb pair
            // overrides the stored state.
            string state = patient.ResidentAddress.State;
            if (!patient.ResidentAddress.Postcode.IsNullOrEmptyWhitespace() && !patient.ResidentAddress.Suburb.IsNullOrEmptyWhitespace())
            {
                state = Abaki.Core.Dal.CoreCommon.Instance.GetState(patient.ResidentAddress.Postcode, patient.ResidentAddress.Suburb);
            }
            subjectOfCare.ResidentialAddress.Line1 = patient.ResidentAddress.Address1;
            subjectOfCare.ResidentialAddress.Suburb = patient.ResidentAddress.Suburb;
            subjectOfCare.ResidentialAddress.State = state;
            subjectOfCare.ResidentialAddress.PostCode = patient.ResidentAddress.Postcode;

            return subjectOfCare;
        }

        /// <summary>
        /// Build the e-prescription of the current patient
        /// </summary>
        /// <returns>null when there is no prescription or the patient's address is incomplete</returns>
        public MediSecureSDK.Prescription GetPrescription(IList<ClinNet.DAL.Prescription> prescriptions, bool substitution)
        {
            // The patient comes from global state, not from a parameter, and is also passed to
            // GetSubjectOfCare below.
            Abaki.Core.Dal.Patient patient = Abaki.Core.Dal.GlobalInfo.CurrentPatient;
            // The address check runs before any SDK object is built and shows its own warning; an
            // empty list returns null without a message.
            if (prescriptions.Count == 0 || !ValidationAddress(patient.ResidentAddress))
            {
                return null;
            }

            MediSecureSDK.Prescription prescription = new MediSecureSDK.Prescription();
            prescription.Prescriber = GetPrescriber();
            prescription.PrescriberOrganisation = GetPrescriberOrganisation();
            prescription.SubjectOfCare = GetSubjectOfCare(patient);
            // The barcode comes from the first item's script number only; all items share it.
            prescription.Barcode = GetBarCode(prescriptions[0].SCRIPT_NO);
            prescription.Substitution = substitution;
            foreach (ClinNet.DAL.Prescription item in prescriptions)
            {
                prescription.Items.Add(new MediSecureSDK.PrescribedItem { DrugName = item.DRUG_NAME });
            }
            return prescription;
        }

        public static string GetBarCode(string SCRIPT_NO)
        {
            string barCode = string.Empty;
            // Keeps the last eight characters or zero-pads to eight: "123456789012" gives
            // "56789012" and "1234" gives "00001234". A null SCRIPT_NO throws.
            if (SCRIPT_NO.Length > 8)
            {
                barCode = SCRIPT_NO.Substring(SCRIPT_NO.Length - 8);
            }
            else
            {
                barCode = SCRIPT_NO.PadLeft(8, '0');
            }
            // The customer id is prefixed unchanged, so the barcode's total length depends on that
            // setting.
            return ClinNetSetting.ClinNetGlobalSetting.Instance.MedClaimsCustomerID + barCode;
        }

        /// <summary>
        /// Copy an embedded resource to a file
        /// </summary>
        public static void CopyFileFromResource(string rcName, string fileName)
        {
            // Resources are matched by name suffix, so rcName can be a bare file name without the
            // assembly's namespace prefix; when nothing matches, nothing is written and no error
            // is raised.
            Assembly assembly = Assembly.GetExecutingAssembly();
            string[] names = assembly.GetManifestResourceNames();
            // The resource is written to a unique temp file first, then copied and the temp file
            // deleted. The copy does not overwrite, so it throws if the target file already exists.
            string tempFile = Path.GetTempPath() + "\\" + Guid.NewGuid();
            // Every matching resource is processed; a second match would try to copy onto the file
            // the first one created.
            foreach (string name in names)
            {
                if (name.EndsWith(rcName))
                {
                    FileInfo tempFileInfo = new FileInfo(tempFile);
                    using (FileStream file = tempFileInfo.OpenWrite())
                    using (Stream stream = assembly.GetManifestResourceStream(name))
                    {
                        // Copies in 4096-byte blocks until Read returns 0 at the end of the
                        // stream.
                        byte[] buffer = new byte[4096];
                        int read;
                        while ((read = stream.Read(buffer, 0, 4096)) > 0) file.Write(buffer, 0, read);
                        file.Close();
                        stream.Close();
                        // The temp file is closed just above so that File.Copy and File.Delete can
                        // open it while still inside the using block.
                        File.Copy(tempFile, fileName, false);
                        File.Delete(tempFile);
                    }
                }
            }
        }
        public static bool InstallFont()
        {
            string FONT_REGISTRY_PATH = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Fonts";
            string FONT_NAME = "IDAutomationHC39M.ttf";

            // The target is the Windows fonts folder; if the file is already there the method
            // returns straight away and neither reloads nor re-registers the font.
            string fPath = Environment.GetFolderPath(Environment.SpecialFolder.Fonts) + @"\" + FONT_NAME;

            if (File.Exists(fPath))
            {
                return true;
            }

            CopyFileFromResource(FONT_NAME, fPath);
            // Makes the font usable in the running session without a restart; its return value is
            // not checked.
            AddFontResource(fPath);

            RegistryKey localKey;
            // Picks the registry view that matches the operating system, so a 32-bit process still
            // writes to the 64-bit font key on 64-bit Windows. Writing under LocalMachine needs
            // administrator rights, and a failure throws rather than returning false.
            if (Environment.Is64BitOperatingSystem)
                localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            else
                localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);

            RegistryKey key = localKey.CreateSubKey(FONT_REGISTRY_PATH);
            // Registers the font file name under its display name so Windows loads it at every
            // start.
            key.SetValue("IDAutomationHC39M (TrueType)", FONT_NAME);
            key.Close();
            localKey.Close();

            // Tells running programs to refresh their font lists; SendMessage waits until every
            // window has handled it.
            SendMessage(HWND_BROADCAST, WM_FONTCHANGE, 0, 0);

            return true;
        }

        /// <summary>
        /// convert medisecure data config
        /// </summary>
        public static void ConvertMedisecureDataConfig()
        {
            try
            {
                // Settings are read and saved only when the database connection is up; otherwise
                // the method does nothing.
                if (Helper.InitDatabaseConnection())
                {
                    Abaki.Core.Setting.RecallGlobalSetting gs = Abaki.Core.Setting.RecallGlobalSetting.Instance;
                    MediSecureProxy.Setting.MediSecureProxySetting mgs = MediSecureProxy.Setting.MediSecureProxySetting.Instance;
                    // Copies the proxy settings only when the global server name is still empty
                    // and the proxy has one, so an existing global configuration is never
                    // overwritten.
                    if (string.IsNullOrEmpty(gs.MediServerName) && !string.IsNullOrEmpty(mgs.ServerName))
                    {
                        gs.MediServerName = mgs.ServerName;
                        gs.MediPortName = mgs.ServerPort.ToString();
                        gs.MediIsbackup = mgs.Isbackup;
                        gs.MediBackupPath = mgs.BackupPath;
                        gs.MediActivatedSiteNumber = mgs.ActivatedSiteNumber;
                    }

                    // Raises the barcode size to at least 7, leaving larger values as they are,
                    // while MediBarCodeX is reset to 830 on every call.
                    if (gs.MediBarCodeSize < 7)
                    {
                        gs.MediBarCodeSize = 7;
                    }

                    gs.MediBarCodeX = 830;

                    // Settings are saved on every successful connection, even when nothing was
                    // copied.
                    gs.Save();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// init database connection
        /// </summary>
        public static bool InitDatabaseConnection(bool loadDataInOtherThread = true)
        {
            Abaki.Core.Setting.DatabaseSetting setting = Abaki.Core.Setting.DatabaseSetting.Instance;

            bool isSuccess = false;
            // An empty demographic catalog name means no database settings are stored, so they are
            // read from P2K and the configuration routine runs instead of a connection check.
            if (setting.MNDemographicCatalog == "")
            {
                Abaki.Core.Setting.DatabaseSetting.ReadDBInfoFromP2K();

                isSuccess = Abaki.Core.Setting.DatabaseSetting.ConfigDatabase(true, true);
            }
            else
            {
                // Checks the demographic, medical and medical content catalogs in that order; the
                // first failure stops the chain and runs ConfigDatabase, whose result becomes the
                // outcome.
                isSuccess = Abaki.Core.Setting.DatabaseSetting.CheckConnection(setting.MNDataSource,
                setting.MNAuthenticateMode, setting.MNDemographicCatalog, setting.MNSqlUsername, setting.MNSqlPassword);
                if (!isSuccess)
                {
                    isSuccess = Abaki.Core.Setting.DatabaseSetting.ConfigDatabase(true, true);
                }
                else
                {
                    isSuccess = Abaki.Core.Setting.DatabaseSetting.CheckConnection(setting.MNDataSource,
                      setting.MNAuthenticateMode, setting.MNMedicalCatalog, setting.MNSqlUsername, setting.MNSqlPassword);
                    if (!isSuccess)
                    {
                        isSuccess = Abaki.Core.Setting.DatabaseSetting.ConfigDatabase(true, true);
                    }
                    else
                    {
                        isSuccess = Abaki.Core.Setting.DatabaseSetting.CheckConnection(setting.MNDataSource,
                             setting.MNAuthenticateMode, setting.MNMedicalContentCatalog, setting.MNSqlUsername, setting.MNSqlPassword);
                        if (!isSuccess)
                        {
                            isSuccess = Abaki.Core.Setting.DatabaseSetting.ConfigDatabase(true, true);
                        }
                    }
                }
            }

            // Connection strings are assigned only on success; on failure the data-layer helpers
            // keep whatever strings they already had.
            if (isSuccess)
            {
                Configuration c = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

                // The core, plain SQL and security helpers all use the demographic catalog, while
                // the clinical helper uses the medication catalog and the content helper the
                // medication content catalog.
                Abaki.Core.Dal.EFCoreConnectionHelper.Instance.ProviderConnectionString
                    = setting.ConnectionString(Abaki.Core.Setting.DatabaseSetting.eInitalCatalog.Demographic);

                SqlConnectionObject.ConnectionString = Abaki.Core.Dal.EFCoreConnectionHelper.Instance.ProviderConnectionString;

                Abaki.Security.Data.DAL.EFSecurityConnectionHelper.Instance.ProviderConnectionString
                  = setting.ConnectionString(Abaki.Core.Setting.DatabaseSetting.eInitalCatalog.Demographic);
                // Read only after the security provider string on the line above has been
                // assigned.
                Abaki.Security.Data.DAL.ContextManager.ConnectionString = Abaki.Security.Data.DAL.EFSecurityConnectionHelper.Instance.SecurityConnectionString;

                ClinNet.DAL.EFClincalConnectionHelper.Instance.ProviderConnectionString
                    = setting.ConnectionString(Abaki.Core.Setting.DatabaseSetting.eInitalCatalog.Medication);

                ClinNet.Content.DAL.EFContentConnectionHelper.Instance.ProviderConnectionString
                    = setting.ConnectionString(Abaki.Core.Setting.DatabaseSetting.eInitalCatalog.MedicationContent);
            }

            return isSuccess;
        }
    }
}
