// Stands in for the EXAM executor: a TCP server on 127.0.0.1 speaking EXAMAdaptor's protocol, with aliases from a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ExamExecutor
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 4444;
            string path = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "aliases.txt");
            var values = new Dictionary<string, string>();
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();

            while (true)
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    string message;
                    while ((message = Receive(stream)) != null)
                    {
                        var parts = message.Split(' ');
                        switch (parts[0])
                        {
                            case "load":
                                var lines = File.ReadAllLines(path);
                                foreach (var kind in new[] { "object", "method", "variable" })
                                {
                                    foreach (var line in lines)
                                    {
                                        var alias = line.Split(new[] { ';' }, 2);
                                        if (alias[0] == kind)
                                        {
                                            Send(stream, alias[1]);
                                            Receive(stream);
                                        }
                                    }
                                    Send(stream, "end");
                                    Receive(stream);
                                }
                                break;
                            case "execute":
                                Send(stream, "1");
                                break;
                            case "read":
                                Send(stream, values.ContainsKey(parts[1]) ? values[parts[1]] : "0");
                                break;
                            case "write":
                                values[parts[1]] = parts[2];
                                Send(stream, "ok");
                                break;
                            case "stop":
                                values.Clear();
                                Send(stream, "ok");
                                break;
                            case "failure":
                                Send(stream, "ok");
                                break;
                        }
                    }
                }
            }
        }

        private static string Receive(NetworkStream stream)
        {
            var data = new byte[4096];
            int bytes = stream.Read(data, 0, data.Length);
            if (bytes == 0)
                return null;

            var message = Encoding.ASCII.GetString(data, 0, bytes);
            Console.WriteLine(message);
            Console.Out.Flush();
            return message;
        }

        private static void Send(NetworkStream stream, string message)
        {
            var data = Encoding.ASCII.GetBytes(message);
            stream.Write(data, 0, data.Length);
        }
    }
}
