/*
 * Stands in for the aquarium controller (a device) that Reef Status talks to over TCP. It listens
 * on 127.0.0.1 and answers the packets of src/ProfiLux/BasicProtocol.cs (the layout is written at
 * the top of that file) as the controller would, for any number of connections one after another
 * or at once, and prints each request it receives (code and value) to the console.
 *
 *   mono Controller.exe PORT TABLEFILE
 *
 * TABLEFILE (controller.txt) describes the controller: its pin, the value of each code and the
 * stored data records; its top says how. A get answers the code's number or text from the table,
 * and a code the table does not hold gets the error reply. A set stores the value under the code;
 * SENDKEY, THUNDERSTORM_MANUSTART (a duration in minutes) and MEASUREMENT_INCREADDATAPOINTER are
 * taken even when the table lacks them, and setting LEVEL_ACTSTATE1 and 2 to 0 ends the alarm.
 * Some codes are worked out rather than looked up:
 *   GETDISPLAYLINE1/2            the last key pressed; whether a storm runs and for how long
 *   PROFILUXVIEW                 the next of four lines, each led by its number as (char)0 to (char)3:
 *                                key, storm, level alarms, time of day
 *   MEASUREMENT_GETDATARECORD    the record at the data pointer, one short per source bit; the
 *                                pointer runs through the RECORD lines and starts again after the last
 */
namespace PelneRex.ReefStatus.Controller
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text.RegularExpressions;
    using System.Threading;
    using PelneRex.ReefStatus.ProfiLux;

    public static class Program
    {
        private const byte ErrorUnknownCode = 1;
        private const byte ErrorPinRefused = 2;
        private const byte ErrorNotLoggedIn = 3;
        private const byte ErrorUnknownRequest = 4;

        private static readonly object DeviceLock = new object();
        private static Dictionary<int, int> values = new Dictionary<int, int>();
        private static Dictionary<int, string> texts = new Dictionary<int, string>();
        private static List<short[]> records = new List<short[]>();
        private static int pin;
        private static int recordPointer;
        private static int viewLine;
        private static DateTime stormEnd;

        public static void Main(string[] args)
        {
            Load(args[1]);
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("Controller stand-in listening on 127.0.0.1:{0}", args[0]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread thread = new Thread(() => Serve(client));
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// Reads the table: "PIN n", "RECORD v ...", or "CODE[+OFFSET] value ..." where the values
        /// go to the code and the ones after it, each a number (decimal or 0x hex) or "text".
        /// </summary>
        private static void Load(string path)
        {
            foreach (string line in File.ReadAllLines(path))
            {
                string[] tokens = Regex.Matches(line, "\"[^\"]*\"|[^\\s\"]+").Cast<Match>().Select(m => m.Value).ToArray();
                if (tokens.Length == 0 || tokens[0].StartsWith("#"))
                {
                    continue;
                }

                if (tokens[0] == "PIN")
                {
                    pin = Number(tokens[1]);
                }
                else if (tokens[0] == "RECORD")
                {
                    records.Add(tokens.Skip(1).Select(t => (short)Number(t)).ToArray());
                }
                else
                {
                    string[] name = tokens[0].Split('+');
                    int code = (int)Enum.Parse(typeof(Code), name[0]) + (name.Length > 1 ? Number(name[1]) : 0);
                    foreach (string value in tokens.Skip(1))
                    {
                        if (value.StartsWith("\""))
                        {
                            texts[code] = value.Substring(1, value.Length - 2);
                        }
                        else
                        {
                            values[code] = Number(value);
                        }

                        code++;
                    }
                }
            }
        }

        private static int Number(string text)
        {
            return text.StartsWith("0x") ? Convert.ToInt32(text.Substring(2), 16) : int.Parse(text);
        }

        /// <summary>
        /// Answers one connection until the program closes it. Packets for another address are
        /// left unanswered, as a device on a shared bus would.
        /// </summary>
        private static void Serve(TcpClient client)
        {
            Console.WriteLine("connection from {0}", client.Client.RemoteEndPoint);
            bool loggedIn = false;
            try
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    byte[] length;
                    while ((length = ReadFully(stream, 1)) != null)
                    {
                        byte[] body = ReadFully(stream, length[0]);
                        if (body == null || body.Length < 4)
                        {
                            break;
                        }

                        int code = body[2] | (body[3] << 8);
                        int value = body.Length >= 8 ? BitConverter.ToInt32(body, 4) : 0;
                        byte[] reply;
                        lock (DeviceLock)
                        {
                            if (body[0] != values[(int)Code.ADDRESS])
                            {
                                Console.WriteLine("packet for address {0} ignored", body[0]);
                                continue;
                            }

                            reply = Answer((char)body[1], code, value, ref loggedIn);
                        }

                        stream.Write(reply, 0, reply.Length);
                    }
                }
            }
            catch (IOException ex)
            {
                Console.WriteLine("connection lost: {0}", ex.Message);
            }

            Console.WriteLine("connection closed");
        }

        private static byte[] ReadFully(NetworkStream stream, int count)
        {
            byte[] data = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = stream.Read(data, read, count - read);
                if (n == 0)
                {
                    return null;
                }

                read += n;
            }

            return data;
        }

        private static byte[] Answer(char type, int code, int value, ref bool loggedIn)
        {
            if (type == 'P')
            {
                loggedIn = value == pin;
                Console.WriteLine("login with pin {0}: {1}", value, loggedIn ? "accepted" : "refused");
                return loggedIn ? Packet('A', code, new byte[0]) : Error(code, ErrorPinRefused);
            }

            if (!loggedIn)
            {
                Console.WriteLine("request '{0}' for {1} before login", type, Name(code));
                return Error(code, ErrorNotLoggedIn);
            }

            if (type == 'G')
            {
                return Get(code);
            }

            if (type == 'S')
            {
                return Set(code, value);
            }

            Console.WriteLine("unknown request '{0}'", type);
            return Error(code, ErrorUnknownRequest);
        }

        private static byte[] Get(int code)
        {
            string text = null;
            byte[] data;
            if (code == (int)Code.GETDISPLAYLINE1 || code == (int)Code.GETDISPLAYLINE2)
            {
                text = Lines()[code - (int)Code.GETDISPLAYLINE1];
            }
            else if (code == (int)Code.PROFILUXVIEW)
            {
                text = (char)viewLine + Lines()[viewLine];
                viewLine = (viewLine + 1) % 4;
            }
            else if (texts.ContainsKey(code))
            {
                text = texts[code];
            }

            if (text != null)
            {
                data = text.Select(c => (byte)c).ToArray();
                Console.WriteLine("get {0} -> \"{1}\"", Name(code), new string(text.Select(c => c < ' ' ? '#' : c).ToArray()));
            }
            else if (code == (int)Code.MEASUREMENT_GETDATARECORD && records.Count > 0)
            {
                short[] record = records[recordPointer % records.Count];
                data = record.SelectMany(v => BitConverter.GetBytes(v)).ToArray();
                Console.WriteLine("get {0} -> record {1}: {2}", Name(code), recordPointer % records.Count, string.Join(" ", record));
            }
            else if (values.ContainsKey(code))
            {
                data = BitConverter.GetBytes(values[code]);
                Console.WriteLine("get {0} -> {1}", Name(code), values[code]);
            }
            else
            {
                Console.WriteLine("get {0} -> unknown code", Name(code));
                return Error(code, ErrorUnknownCode);
            }

            return Packet('D', code, data);
        }

        private static byte[] Set(int code, int value)
        {
            Console.WriteLine("set {0} {1}", Name(code), value);
            switch ((Code)code)
            {
                case Code.THUNDERSTORM_MANUSTART:
                    stormEnd = DateTime.Now.AddMinutes(value);
                    break;
                case Code.MEASUREMENT_INCREADDATAPOINTER:
                    recordPointer++;
                    break;
                case Code.SENDKEY:
                    break;
                default:
                    if (!values.ContainsKey(code))
                    {
                        Console.WriteLine("  unknown code");
                        return Error(code, ErrorUnknownCode);
                    }

                    break;
            }

            values[code] = value;
            if ((code == (int)Code.LEVEL_ACTSTATE1 || code == (int)Code.LEVEL_ACTSTATE2) && values[(int)Code.LEVEL_ACTSTATE1] == 0 && values[(int)Code.LEVEL_ACTSTATE2] == 0)
            {
                values[(int)Code.ISALARM] = 0;
            }

            return Packet('A', code, new byte[0]);
        }

        /// <summary>
        /// The controller's screen as it is now: last key, storm, level alarms, time of day.
        /// </summary>
        private static string[] Lines()
        {
            int key;
            TimeSpan storm = stormEnd - DateTime.Now;
            return new string[]
            {
                "Key " + (values.TryGetValue((int)Code.SENDKEY, out key) ? ((FaceplateKey)key).ToString() : "-"),
                storm > TimeSpan.Zero ? string.Format("Storm {0}:{1:00} left", (int)storm.TotalMinutes, storm.Seconds) : "No storm",
                string.Format("Level alarm {0} {1}", values[(int)Code.LEVEL_ACTSTATE1], values[(int)Code.LEVEL_ACTSTATE2]),
                DateTime.Now.ToString("HH:mm dd.MM.yyyy"),
            };
        }

        /// <summary>
        /// The code's name, or the nearest name below it with the offset, such as SENSORTYPE+20.
        /// </summary>
        private static string Name(int code)
        {
            string name = code.ToString();
            foreach (Code known in Enum.GetValues(typeof(Code)))
            {
                if ((int)known <= code)
                {
                    name = known + (code > (int)known ? "+" + (code - (int)known) : string.Empty);
                }
            }

            return name;
        }

        private static byte[] Error(int code, byte error)
        {
            return Packet('E', code, new byte[] { error });
        }

        private static byte[] Packet(char type, int code, byte[] payload)
        {
            byte[] packet = new byte[5 + payload.Length];
            packet[0] = (byte)(4 + payload.Length);
            packet[1] = (byte)values[(int)Code.ADDRESS];
            packet[2] = (byte)type;
            packet[3] = (byte)code;
            packet[4] = (byte)(code >> 8);
            payload.CopyTo(packet, 5);
            return packet;
        }
    }
}
