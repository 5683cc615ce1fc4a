/*
 * The controller link over RS232: the serial port "COM" + number at the given baud rate, with the
 * timeout (in ms) used for every read and write.
 */
namespace PelneRex.ReefStatus.Communication
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.IO.Ports;
    using System.Text;

    public class PortConnection : IConnection
    {
        private SerialPort port;

        public PortConnection(int comPort, int baudRate, int timeout)
        {
            this.port = new SerialPort("COM" + comPort, baudRate);
            this.port.ReadTimeout = timeout;
            this.port.WriteTimeout = timeout;
            try
            {
                this.port.Open();
            }
            catch (IOException ex)
            {
                throw new ConnectionException(string.Format(CultureInfo.CurrentCulture, Language.GetString("Unable to connect to COM{0}\n"), comPort) + ex.Message, ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new ConnectionException(string.Format(CultureInfo.CurrentCulture, Language.GetString("Unable to connect to COM{0}\n"), comPort) + ex.Message, ex);
            }
        }

        public void Write(string text)
        {
            this.Write(Encoding.ASCII.GetBytes(text));
        }

        /// <summary>
        /// Returns the text waiting in the receive buffer.
        /// </summary>
        public string Read()
        {
            return this.port.ReadExisting();
        }

        public void Write(byte[] data)
        {
            try
            {
                this.port.Write(data, 0, data.Length);
            }
            catch (TimeoutException ex)
            {
                throw new ConnectionException(Language.GetString("Write Timed out\n") + ex.Message, ex);
            }
        }

        /// <summary>
        /// Reads until packetSize bytes have arrived; a gap longer than the timeout throws.
        /// </summary>
        public byte[] Read(int packetSize, out int bytesReceived)
        {
            byte[] data = new byte[packetSize];
            bytesReceived = 0;
            try
            {
                while (bytesReceived < packetSize)
                {
                    bytesReceived += this.port.Read(data, bytesReceived, packetSize - bytesReceived);
                }
            }
            catch (TimeoutException ex)
            {
                throw new ConnectionException(Language.GetString("Read Timed out\n") + ex.Message, ex);
            }

            return data;
        }

        public void Disconnect()
        {
            this.port.Close();
        }

        public void Dispose()
        {
            this.port.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
