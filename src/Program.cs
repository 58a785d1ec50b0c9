/*
 * Simulates an embedded device that sends a random sensor reading to an Azure Event Hub every five
 * seconds until the process is stopped. Main takes an optional connection string, then
 * SendingMessages opens one client and loops: it builds a Component, serializes it to JSON, logs
 * it and sends it as UTF-8 bytes.
 */
using System;
using System.Text;
using System.Threading;
using Microsoft.ServiceBus.Messaging;

namespace GarneDex
{
    class Program
    {
        static string eventHubName = "eventhub-norrazo";

        static string connectionString =
            "Endpoint=sb://telemetry-ns.example/;" +
            "SharedAccessKeyName=SendRule;" +
            "SharedAccessKey=<shared-access-key>";


        static void Main(string[] args)
        {
            Console.WriteLine("NorraZo Embedded Device Simulator\n");
            // Only the first argument is used, and with none the built-in connection string stays.
            if (args.Length > 0) connectionString = args[0];
            SendingMessages();
        }

        static void SendingMessages()
        {
            // One client is created before the loop and reused for every send; an exception here
            // is outside the try block and ends the program.
            EventHubClient eventHubClient = EventHubClient.CreateFromConnectionString(connectionString, eventHubName);
            
            Random rand = new Random();
            
            int id = 0;
            int m_id = 0;
            Component component = null;

            while (true)
            {
                // Incremented before use, so the first message has Id 1.
                id++;
            
                // NextDouble is in [0, 1), so the value runs from 20 up to but not including 40;
                // for example, 0.5 gives 30.
                double temp = 20 + rand.NextDouble() * 20;
                // Next never returns a negative number, so this gives machine 1 or 2, just as the
                // switch below always picks case 1 or 2.
                m_id = rand.Next() % 2 + 1;

                string comname = null;
                string comtype = null;

                switch (rand.Next() % 2 + 1)
                {
                    case 1:
                        comname = "Bearing Temperature";
                        comtype = "LM-35 : Temperature";
                        break;
                    case 2:
                        comname = "Pipe Line Pressure";
                        comtype = "SW-420 : Pressure";
                        break;
                }                             

                // Errors from serializing or sending are shown in red, and the loop goes on with
                // the next reading.
                try
                {
                    component = new Component(id.ToString(), m_id.ToString(), comname, comtype, temp.ToString());

                    string dataString = Newtonsoft.Json.JsonConvert.SerializeObject(component);
                    Console.WriteLine("{0} > Sending message: {1}", DateTime.Now, dataString);
                    eventHubClient.Send(new EventData(Encoding.UTF8.GetBytes(dataString)));
                }
                catch (Exception exception)
                {
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.WriteLine("{0} > Exception: {1}", DateTime.Now, exception.Message);
                    Console.ResetColor();
                }

                // Waits five seconds between attempts, whether the send succeeded or failed.
                Thread.Sleep(5000);
            }
        }
    }
}
