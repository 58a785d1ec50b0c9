// Stand-in for the Azure Event Hub service: an AMQP 1.0 listener that admits only the key name and
// key in its address, and prints each event sent to the hub as one line of text.
using System;
using System.Text;
using System.Threading;
using Amqp;
using Amqp.Listener;

namespace EventHub
{
    class Program : IMessageProcessor
    {
        public int Credit => 10;

        public void Process(MessageContext messageContext)
        {
            Console.WriteLine(Encoding.UTF8.GetString((byte[])messageContext.Message.Body));
            messageContext.Complete();
        }

        // Arguments: the address with its credentials, e.g. amqp://SendRule:secret@localhost:5672, and
        // the event hub's name.
        static void Main(string[] args)
        {
            ContainerHost host = new ContainerHost(new Address(args[0]));
            host.RegisterMessageProcessor(args[1], new Program());
            host.Open();
            Console.WriteLine("Event hub {0} listening", args[1]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
