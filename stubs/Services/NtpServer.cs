// Stand-in for a public NTP time server: answers each 48-byte request on UDP with the machine
// clock as the transmit timestamp (bytes 40..47: seconds since 1900, then the fraction).
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Ntp
{
    public static class NtpServer
    {
        private static UdpClient server;

        /// <summary>Starts answering on the address and port; false when they are taken.</summary>
        public static bool Start(string address, int port)
        {
            if (server != null)
            {
                return true;
            }
            try
            {
                server = new UdpClient(new IPEndPoint(IPAddress.Parse(address), port));
            }
            catch (SocketException)
            {
                return false;
            }
            new Thread(Serve) { IsBackground = true }.Start();
            return true;
        }

        private static void Serve()
        {
            var client = new IPEndPoint(IPAddress.Any, 0);
            while (true)
            {
                byte[] request = server.Receive(ref client);
                if (request.Length == 48)
                {
                    server.Send(Answer(DateTime.UtcNow), 48, client);
                }
            }
        }

        internal static byte[] Answer(DateTime utc)
        {
            var reply = new byte[48];
            // Leap indicator 0, version 3, mode 4 (server); stratum 1.
            reply[0] = 0x1C;
            reply[1] = 1;
            TimeSpan since1900 = utc - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            ulong seconds = (ulong)since1900.TotalSeconds;
            ulong fraction = (ulong)((since1900.TotalSeconds - seconds) * 0x100000000L);
            for (int i = 0; i < 4; i++)
            {
                reply[40 + i] = (byte)(seconds >> (24 - 8 * i));
                reply[44 + i] = (byte)(fraction >> (24 - 8 * i));
            }
            return reply;
        }
    }
}
