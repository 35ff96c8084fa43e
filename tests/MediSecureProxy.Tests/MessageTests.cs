/*
 * Sends each message type to a MediSecureExchange process, which the Exchange fixture starts once
 * for the whole class. Each test's constructor passes that process's port to Host.Set. The tests
 * check success replies for the test, create (Message101) and cancel (Message102) messages. They
 * also check a request-data error for cancelling an unknown script and a connection error on a
 * closed port. The shared exchange holds created prescriptions by barcode, so each test uses its
 * own script number.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

using Abaki.Core.Dal;
using ClinNet.DAL;
using MediSecureProxy.Messages;
using Xunit;

namespace MediSecureProxy.Tests
{
    public class MessageTests : IClassFixture<Exchange>
    {
        public MessageTests(Exchange exchange)
        {
            Host.Set(exchange.Port);
        }

        /// <summary>
        /// Both rows share one script number, so they form a single prescription with two drugs.
        /// </summary>
        static List<Prescription> Script(string scriptNo)
        {
            return new List<Prescription>
            {
                new Prescription { SCRIPT_NO = scriptNo, DRUG_NAME = "Amoxicillin 500mg" },
                new Prescription { SCRIPT_NO = scriptNo, DRUG_NAME = "Paracetamol 500mg" }
            };
        }

        [Fact]
        public void TestMessageSucceeds()
        {
            MessageTest message = new MessageTest();
            Assert.NotNull(message.SendMessage("HPIO", "HPII", "user", "LOC"));
            Assert.Equal("Success", message.ResultCode);
            Assert.Equal("Test message received.", message.ResultMessages[0].Message);
        }

        [Fact]
        public void CreatePrescriptionIsHeldByItsBarcode()
        {
            Message101 message = new Message101 { Substitution = true };
            // The barcode is "ABC12" followed by "00001001", the script number padded to eight
            // digits.
            Assert.Equal("ABC1200001001", message.SendMessage(Script("1001")).Barcode);
            Assert.Equal("Success", message.ResultCode);
            Assert.Equal("Prescription ABC1200001001 created.", message.ResultMessages[0].Message);
        }

        [Fact]
        public void CancelPrescriptionCancelsWhatWasCreated()
        {
            // Creating first means the cancel finds the prescription held.
            new Message101().SendMessage(Script("2002"));
            Message102 message = new Message102 { SCRIPT_NO = "2002", PatientInfo = GlobalInfo.CurrentPatient };
            Assert.Equal("ABC1200002002", message.SendMessage().Barcode);
            Assert.Equal("Success", message.ResultCode);
            Assert.Equal("Prescription ABC1200002002 cancelled.", message.ResultMessages[0].Message);
        }

        [Fact]
        public void CancelOfAScriptNeverSentIsARequestDataError()
        {
            Message102 message = new Message102 { SCRIPT_NO = "3003", PatientInfo = GlobalInfo.CurrentPatient };
            // On an error reply SendMessage gives null, while ResultCode and ResultMessages still
            // carry the exchange's error.
            Assert.Null(message.SendMessage());
            Assert.Equal("Error", message.ResultCode);
            Assert.Equal("Request data exception : Prescription ABC1200003003 is not held.", message.ResultMessages[0].Message);
        }

        [Fact]
        public void NoServerListeningIsAConnectionError()
        {
            // Binding to port 0 takes a free port; stopping at once leaves nothing listening there
            // for the send.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Host.Set(port);

            MessageTest message = new MessageTest();
            Assert.Null(message.SendMessage("HPIO", "HPII", "user", "LOC"));
            Assert.Equal("Error", message.ResultCode);
            Assert.StartsWith("Connection exception : ", message.ResultMessages[0].Message);
        }

        [Fact]
        public void NothingIsSentForNoScriptOrAnIncompletePatientAddress()
        {
            Message101 message = new Message101();
            // An empty script list gives null before anything is sent.
            Assert.Null(message.SendMessage(new List<Prescription>()));

            // A blank postcode makes the address check open its warning, so nothing goes out.
            // ResultCode stays null, unlike the "Error" a failed send leaves.
            GlobalInfo.CurrentPatient.ResidentAddress.Postcode = "";
            Assert.NotNull(Host.Warning(() => message.SendMessage(Script("4004")) != null, out bool sent));
            Assert.False(sent);
            Assert.Null(message.ResultCode);
        }
    }
}
