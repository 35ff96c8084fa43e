// Stand-in of the prescription exchange service: listens on 127.0.0.1 and holds, while it runs,
// the e-prescriptions it is sent, by barcode. See README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml.Serialization;

using MediSecureSDK;

namespace MediSecureExchange
{
    class Program
    {
        /// <summary>
        /// MediSecureExchange PORT: answers one request a connection until it is stopped.
        /// </summary>
        static void Main(string[] args)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("Listening on " + listener.LocalEndpoint);

            // Barcode to whether it is cancelled.
            Dictionary<string, bool> held = new Dictionary<string, bool>();
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    MemoryStream request = new MemoryStream();
                    stream.CopyTo(request);
                    request.Position = 0;
                    RequestMessage message = (RequestMessage)new XmlSerializer(typeof(RequestMessage)).Deserialize(request);
                    new XmlSerializer(typeof(ResponseMessage)).Serialize(stream, Answer(message, held));
                }
            }
        }

        /// <summary>
        /// 101 holds a new barcode; 102 cancels a held one; the test message 1000 succeeds.
        /// </summary>
        static ResponseMessage Answer(RequestMessage message, Dictionary<string, bool> held)
        {
            ResponseMessage response = new ResponseMessage();
            response.Header.MessageType = message.Header.MessageType;
            string error = null;
            string done = null;
            if (message.Header.MessageType == 101)
            {
                string barcode = ((Message101RequestPayload)message.Payload).Prescription.Barcode;
                response.Payload = new Message101ResponsePayload { Barcode = barcode };
                if (string.IsNullOrEmpty(message.Header.SiteID) || string.IsNullOrEmpty(barcode)) error = "Site ID and barcode are required.";
                else if (held.ContainsKey(barcode)) error = string.Format("Prescription {0} is held already.", barcode);
                else
                {
                    held[barcode] = false;
                    done = string.Format("Prescription {0} created.", barcode);
                }
            }
            else if (message.Header.MessageType == 102)
            {
                string barcode = ((Message102RequestPayload)message.Payload).CancelPrescription.Barcode;
                response.Payload = new Message102ResponsePayload { Barcode = barcode };
                if (!held.ContainsKey(barcode)) error = string.Format("Prescription {0} is not held.", barcode);
                else if (held[barcode]) error = string.Format("Prescription {0} is cancelled already.", barcode);
                else
                {
                    held[barcode] = true;
                    done = string.Format("Prescription {0} cancelled.", barcode);
                }
            }
            else
            {
                done = "Test message received.";
                response.Payload = new Message101ResponsePayload();
            }

            response.Header.Result.Code = error == null ? ResultResponse.ResultCodeEnum.Success : ResultResponse.ResultCodeEnum.Error;
            response.Header.Result.ResultMessages.ResponseMessages.Add(new ResponseResultMessage { Number = error == null ? 0 : 1, Description = error ?? done });
            return response;
        }
    }
}
