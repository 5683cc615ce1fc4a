/*
 * The packet exchange with the controller, one request and one reply per call over an IConnection.
 *
 * Every packet, in both directions:
 *   [length] [address] [type] [code low] [code high] [payload ...]
 * length counts the bytes after itself (4 + payload), address is the controller address, and code
 * is a Code value (0 for the login). Numbers in a payload are little-endian.
 * Request types:
 *   'P' login, payload the pin as a 4-byte int; sent once by Connect
 *   'G' get the value of code, no payload
 *   'S' set code to the 4-byte int payload
 * Reply types:
 *   'D' data for code: a 4-byte int, text (one byte per character) or a list of 2-byte shorts
 *   'A' ACK for code: the login was accepted or the value was stored
 *   'E' error, payload one byte: 1 unknown code, 2 pin refused, 3 not logged in
 */
namespace PelneRex.ReefStatus.ProfiLux
{
    using System;
    using System.Globalization;
    using PelneRex.ReefStatus.Communication;

    public class BasicProtocol : IDisposable
    {
        private const byte Login = (byte)'P';
        private const byte Get = (byte)'G';
        private const byte Set = (byte)'S';
        private const byte Data = (byte)'D';
        private const byte Ack = (byte)'A';
        private const byte Error = (byte)'E';

        private IConnection connection;
        private int address;

        public BasicProtocol()
        {
        }

        public BasicProtocol(IConnection connection, int address, int pin, ILogger logger)
        {
            this.Connect(connection, address, pin, logger);
        }

        public bool IsConnected
        {
            get { return this.connection != null; }
        }

        /// <summary>
        /// Sends the pin; any reply but an ACK closes the connection again.
        /// </summary>
        public void Connect(IConnection connection, int controllerAddress, int pin, ILogger logger)
        {
            this.connection = connection;
            this.address = controllerAddress;
            byte[] reply;
            try
            {
                reply = this.Exchange(Login, 0, BitConverter.GetBytes(pin));
            }
            catch (ReefStatusException)
            {
                this.Disconnect();
                throw;
            }

            if (reply[1] != Ack)
            {
                this.Disconnect();
                throw new ProtocolException(Language.GetString("Unable to connect: incorrect pin!"));
            }
        }

        public void Disconnect()
        {
            if (this.connection != null)
            {
                this.connection.Disconnect();
                this.connection.Dispose();
                this.connection = null;
            }
        }

        public void Dispose()
        {
            this.Disconnect();
            GC.SuppressFinalize(this);
        }

        public int GetData(Code code, ILogger logger)
        {
            return BitConverter.ToInt32(this.GetPayload(code), 0);
        }

        public string GetDataText(Code code, ILogger logger)
        {
            string text = string.Empty;
            foreach (byte b in this.GetPayload(code))
            {
                text += (char)b;
            }

            return text;
        }

        public short[] GetDataShortArray(Code code, ILogger logger)
        {
            byte[] payload = this.GetPayload(code);
            short[] values = new short[payload.Length / 2];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = BitConverter.ToInt16(payload, i * 2);
            }

            return values;
        }

        public void SendData(Code code, int value, ILogger logger)
        {
            if (!this.IsConnected)
            {
                throw new ProtocolException(Language.GetString("Unable to Send Data Not Connected!"));
            }

            byte[] reply = this.Exchange(Set, (int)code, BitConverter.GetBytes(value));
            switch (reply[1])
            {
                case Ack:
                    return;
                case Data:
                    throw new ProtocolException(string.Format(CultureInfo.CurrentCulture, Language.GetString("Unexpected Message: Code {0}"), (Code)(reply[2] | (reply[3] << 8))));
                case Error:
                    throw new ProtocolException(Language.GetString("Error with code 0x") + ErrorCode(reply));
                default:
                    throw new ProtocolException(Language.GetString("Unknown message type"));
            }
        }

        private static string ErrorCode(byte[] reply)
        {
            return reply.Length > 4 ? reply[4].ToString("X2", CultureInfo.InvariantCulture) : string.Empty;
        }

        /// <summary>
        /// Sends a get request and returns the payload of the data reply for that code.
        /// </summary>
        private byte[] GetPayload(Code code)
        {
            if (!this.IsConnected)
            {
                throw new ProtocolException(Language.GetString("Unable to Get Data Not Connected!"));
            }

            byte[] reply = this.Exchange(Get, (int)code, new byte[0]);
            switch (reply[1])
            {
                case Data:
                    Code got = (Code)(reply[2] | (reply[3] << 8));
                    if (got != code)
                    {
                        throw new ProtocolException(string.Format(CultureInfo.CurrentCulture, Language.GetString("Unexpected Message: Wrong Code Expecting {0} Got {1}"), code, got));
                    }

                    byte[] payload = new byte[reply.Length - 4];
                    Array.Copy(reply, 4, payload, 0, payload.Length);
                    return payload;
                case Error:
                    throw new ProtocolException(Language.GetString("Error with code 0x") + ErrorCode(reply));
                case Ack:
                    throw new ProtocolException(Language.GetString("Unexpected Message: ACK"));
                default:
                    throw new ProtocolException(Language.GetString("Unknown message type"));
            }
        }

        /// <summary>
        /// Writes one packet and reads the reply; returns the reply without its length byte.
        /// </summary>
        private byte[] Exchange(byte type, int code, byte[] payload)
        {
            byte[] packet = new byte[5 + payload.Length];
            packet[0] = (byte)(4 + payload.Length);
            packet[1] = (byte)this.address;
            packet[2] = type;
            packet[3] = (byte)code;
            packet[4] = (byte)(code >> 8);
            payload.CopyTo(packet, 5);
            this.connection.Write(packet);

            int received;
            byte[] length = this.connection.Read(1, out received);
            if (received == 0)
            {
                throw new ProtocolException(Language.GetString("Unexpected Message: Empty Reply"));
            }

            byte[] reply = this.connection.Read(length[0], out received);
            if (length[0] < 4 || received < length[0])
            {
                throw new ProtocolException(Language.GetString("Expecting Packet size of at least 4"));
            }

            return reply;
        }
    }
}
