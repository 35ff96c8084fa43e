// Replacement of the prescription exchange's SDK (namespace MediSecureSDK): the request and
// response messages and the processor that sends them over TCP as XML. Written from the
// library's callers; see README.md.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Xml.Serialization;

namespace MediSecureSDK
{
    /// <summary>
    /// A message payload.
    /// </summary>
    public interface IPayload
    {
    }

    /// <summary>
    /// Header of a request.
    /// </summary>
    public class RequestHeader
    {
        public Guid RequestID { get; set; }
        public int MessageType { get; set; }
        public string MessageVersion { get; set; }
        public string ProductCode { get; set; }
        public string ProductVersion { get; set; }
        public string SiteID { get; set; }
        public string HPIO { get; set; }
        public string UserHPII { get; set; }
        public string UserID { get; set; }
    }

    /// <summary>
    /// A request: header and payload.
    /// </summary>
    public class RequestMessage
    {
        public RequestHeader Header { get; set; } = new RequestHeader();

        [XmlElement(typeof(Message101RequestPayload)), XmlElement(typeof(Message102RequestPayload))]
        public object Payload { get; set; }
    }

    /// <summary>
    /// Result of a request: its code and messages.
    /// </summary>
    public class ResultResponse
    {
        /// <summary>
        /// Result codes.
        /// </summary>
        public enum ResultCodeEnum
        {
            [XmlEnum("SUCCESS")] Success,
            [XmlEnum("ERROR")] Error
        }

        [XmlElement("CODE")]
        public ResultCodeEnum Code { get; set; }

        public ResponseResultMessages ResultMessages { get; set; } = new ResponseResultMessages();
    }

    /// <summary>
    /// The messages of a result.
    /// </summary>
    public class ResponseResultMessages
    {
        public List<ResponseResultMessage> ResponseMessages { get; set; } = new List<ResponseResultMessage>();
    }

    /// <summary>
    /// One result message.
    /// </summary>
    public class ResponseResultMessage
    {
        public int Number { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Header of a response.
    /// </summary>
    public class ResponseHeader
    {
        public int MessageType { get; set; }
        public ResultResponse Result { get; set; } = new ResultResponse();
    }

    /// <summary>
    /// A response: header and payload.
    /// </summary>
    public class ResponseMessage
    {
        public ResponseHeader Header { get; set; } = new ResponseHeader();

        [XmlElement(typeof(Message101ResponsePayload)), XmlElement(typeof(Message102ResponsePayload))]
        public object Payload { get; set; }
    }

    /// <summary>
    /// Sends a request to the exchange and reads its response.
    /// </summary>
    public class RequestProcessor
    {
        public RequestMessage MessageRequest { get; set; }

        /// <summary>
        /// The whole reply, as the exchange sent it.
        /// </summary>
        public string ResponseXML { get; private set; }

        /// <summary>
        /// Writes the request as XML, reads the whole reply and returns it; a reply with the ERROR
        /// code throws with the reply's first message.
        /// </summary>
        public ResponseMessage Send(string server, int port)
        {
            using (TcpClient client = new TcpClient(server, port))
            using (NetworkStream stream = client.GetStream())
            {
                new XmlSerializer(typeof(RequestMessage)).Serialize(stream, MessageRequest);
                client.Client.Shutdown(SocketShutdown.Send);
                ResponseXML = new StreamReader(stream).ReadToEnd();
            }

            ResponseMessage response = (ResponseMessage)new XmlSerializer(typeof(ResponseMessage)).Deserialize(new StringReader(ResponseXML));
            if (response.Header.Result.Code == ResultResponse.ResultCodeEnum.Error)
            {
                throw new InvalidOperationException(response.Header.Result.ResultMessages.ResponseMessages[0].Description);
            }

            return response;
        }
    }
}
