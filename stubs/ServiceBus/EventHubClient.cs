// Stand-in for the WindowsAzure.ServiceBus client, which no package source here serves: sends each
// event to the event hub over AMQP 1.0 with SASL PLAIN, through AMQPNetLite.
using System;
using System.Collections.Generic;
using Amqp;
using Amqp.Framing;

namespace Microsoft.ServiceBus.Messaging
{
    public class EventData
    {
        internal byte[] Body;
        public EventData(byte[] array)
        {
            this.Body = array;
        }
    }

    public class EventHubClient
    {
        Address address;
        string path;
        Connection connection;
        SenderLink sender;

        /// <summary>
        /// Reads Endpoint, SharedAccessKeyName and SharedAccessKey; connects on the first Send.
        /// </summary>
        public static EventHubClient CreateFromConnectionString(string connectionString, string path)
        {
            var parts = new Dictionary<string, string>();
            foreach (string part in connectionString.Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                int i = part.IndexOf('=');
                parts[part.Substring(0, i)] = part.Substring(i + 1);
            }
            Uri endpoint = new Uri(parts["Endpoint"]);
            // An sb:// endpoint is the service itself, reached by AMQPS.
            bool service = endpoint.Scheme == "sb";
            return new EventHubClient
            {
                address = new Address(endpoint.Host, service ? 5671 : endpoint.Port, parts["SharedAccessKeyName"],
                    parts["SharedAccessKey"], "/", service ? "amqps" : endpoint.Scheme),
                path = path
            };
        }

        public void Send(EventData data)
        {
            if (this.sender == null || this.sender.IsClosed)
            {
                this.connection?.Close();
                this.connection = new Connection(this.address);
                this.sender = new SenderLink(new Session(this.connection), "sender", this.path);
            }
            this.sender.Send(new Message { BodySection = new Data { Binary = data.Body } });
        }
    }
}
