/*
 * The controller link over TCP: a TcpClient connected to host:port, with the timeout (in ms) used
 * for the connect and for every send and receive.
 */
namespace PelneRex.ReefStatus.Communication
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Net.Sockets;
    using System.Text;

    /// <summary>
    /// Each instance holds one live connection, opened in the constructor. Reads and writes go
    /// through the single stream taken after the connect succeeds.
    /// </summary>
    public class NetworkConnection : IConnection
    {
        private TcpClient client;
        private NetworkStream stream;

        public NetworkConnection(string host, int port, int timeout)
        {
            try
            {
                this.client = new TcpClient();
                // These timeouts bound every later send and receive. The connect wait below uses
                // the same value.
                this.client.SendTimeout = timeout;
                this.client.ReceiveTimeout = timeout;
                IAsyncResult result = this.client.BeginConnect(host, port, null, null);
                // The wait bounds the connect, which the socket's own timeouts do not cover. For
                // example, with a timeout of 5000 an unreachable host fails after about five
                // seconds.
                if (!result.AsyncWaitHandle.WaitOne(timeout))
                {
                    this.client.Close();
                    throw new NetworkException(string.Format(CultureInfo.CurrentCulture, Language.GetString("Unable to connect to {0}:{1}"), host, port));
                }

                // This rethrows a failed connect as a SocketException, which the catch below turns
                // into a NetworkException after closing the client.
                this.client.EndConnect(result);
                this.stream = this.client.GetStream();
            }
            catch (SocketException ex)
            {
                this.client.Close();
                throw new NetworkException(string.Format(CultureInfo.CurrentCulture, Language.GetString("Unable to connect to {0}:{1}\n{2}"), host, port, ex.Message), ex);
            }
        }

        public void Write(string text)
        {
            this.Write(Encoding.ASCII.GetBytes(text));
        }

        /// <summary>
        /// Returns the text that one receive brings.
        /// </summary>
        public string Read()
        {
            // One receive brings at most 256 bytes. It returns an empty string when the other end
            // has closed the connection.
            byte[] data = new byte[256];
            return Encoding.ASCII.GetString(data, 0, this.Receive(data, 0, data.Length));
        }

        public void Write(byte[] data)
        {
            try
            {
                this.stream.Write(data, 0, data.Length);
            }
            catch (IOException ex)
            {
                throw new NetworkException(Language.GetString("Unable to Send Data Packet\n") + ex.Message, ex);
            }
        }

        /// <summary>
        /// Reads until packetSize bytes have arrived or the other end has closed the connection.
        /// </summary>
        public byte[] Read(int packetSize, out int bytesReceived)
        {
            byte[] data = new byte[packetSize];
            bytesReceived = 0;
            // Starting at 1 lets the loop run at least once. A receive of 0 means the peer closed,
            // so bytesReceived can end below packetSize.
            int count = 1;
            while (bytesReceived < packetSize && count > 0)
            {
                count = this.Receive(data, bytesReceived, packetSize - bytesReceived);
                bytesReceived += count;
            }

            return data;
        }

        public void Disconnect()
        {
            this.client.Close();
        }

        public void Dispose()
        {
            this.Disconnect();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Receive timeouts and socket errors arrive as IOException here and leave as
        /// NetworkException.
        /// </summary>
        private int Receive(byte[] data, int offset, int count)
        {
            try
            {
                return this.stream.Read(data, offset, count);
            }
            catch (IOException ex)
            {
                throw new NetworkException(Language.GetString("Unable to Read Data Packet\n") + ex.Message, ex);
            }
        }
    }
}
