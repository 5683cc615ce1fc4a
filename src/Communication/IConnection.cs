/*
 * Transport contract for the controller link: it writes and reads text or raw byte packets, then
 * disconnects.
 */
using System;
using System.IO.Ports;
using System.Net.Sockets;

namespace PelneRex.ReefStatus.Communication
{
    public interface IConnection : IDisposable
    {
        void Write(string text);        
        string Read();
        void Write(byte[] data);
        byte[] Read(int packetSize,out int bytesReceived);
        void Disconnect();
    }
}
