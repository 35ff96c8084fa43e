using System;
using System.Linq;

using Abaki.Core.Dal;
using Abaki.Core.Setting;
using MediSecureProxy.Messages;

namespace SendScript
{
    /// <summary>
    /// SendScript PORT DRUG...: does the host program's part, then sends a test message, creates an
    /// e-prescription of the drugs, cancels it, and cancels it again, printing each result.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            RecallGlobalSetting.Instance.MediServerName = "127.0.0.1";
            // args[0] is the port; running with no arguments throws IndexOutOfRangeException here,
            // before anything is sent.
            RecallGlobalSetting.Instance.MediPortName = args[0];
            RecallGlobalSetting.Instance.MediActivatedSiteNumber = "SITE01";
            ClinNetSetting.ClinNetGlobalSetting.Instance.MedClaimsCustomerID = "ABC12";
            GlobalInfo.UserInfo = new UserInfo { Name = "Reception" };
            GlobalInfo.CurrentDoctor = new Doctor { Title = "Dr", FirstName = "Anne", SurName = "Jones", PrescriberNum = "12345",
                MailingAddress = new Address { Address1 = "2 Main Rd", Suburb = "Fitzroy", Postcode = "3065" } };
            GlobalInfo.CurrentPatient = new Patient { ContactGUID = Guid.NewGuid(), FirstName = "John", SurName = "Smith", Dob = new DateTime(1970, 1, 1),
                ResidentAddress = new Address { Address1 = "1 High St", Suburb = "Carlton", State = "VIC", Postcode = "3053" } };
            // Time of day to hundredths, so 14:05:09.37 gives "14050937".
            string scriptNo = DateTime.Now.ToString("HHmmssff");

            MessageTest test = new MessageTest();
            test.SendMessage("8003620000000000", "8003610000000000", "Reception", "ABC12");
            Print("Test message", test);

            Message101 create = new Message101 { Substitution = true };
            // Every argument after the port becomes one drug line carrying the same script number;
            // with no such arguments the list is empty.
            create.SendMessage(args.Skip(1).Select(drug => new ClinNet.DAL.Prescription { SCRIPT_NO = scriptNo, DRUG_NAME = drug }).ToList());
            Print("Create", create);

            for (int i = 0; i < 2; i++)
            {
                Message102 cancel = new Message102 { SCRIPT_NO = scriptNo, PatientInfo = GlobalInfo.CurrentPatient };
                cancel.SendMessage();
                Print("Cancel", cancel);
            }
        }

        static void Print(string name, Message message)
        {
            Console.WriteLine("{0}: {1}", name, message.ResultCode);
            foreach (MessageInfo info in message.ResultMessages)
            {
                Console.WriteLine("    {0}", info.Message);
            }
        }
    }
}
