/*
 * Queries a weighing device over UDP with short text commands, one request datagram and one reply
 * per call. Send does the exchange, and the public methods build the command and parse the reply
 * text.
 */
namespace NetWiCoLib
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    public class NetWiCoUDPClient
    {
        public class WeightData
        {
            public int NetId;
            public string DisplayValue;
            public int StandStillValue;
            public int Error;
        }

        public IPAddress ServerIpAddress;
        public int ServerUdpPort = 47001;
        /// <summary>
        /// The reply wait in seconds; Send turns it into microseconds for Socket.Poll, and when it
        /// expires the reply is an empty string, not an exception.
        /// </summary>
        public int SecondsBeforeExpiration = 10;

        public string SendEcho()
        {
            return Send("ECHO");
        }

        public string SendHistory(string netId)
        {
            return Send("HISTORY " + netId);
        }

        public bool TryGetStandStillValue(int netId, out int value)
        {
            return int.TryParse(Send("STANDSTILL " + netId), out value);
        }

        public bool TryGetValues(out WeightData[] data)
        {
            // An empty reply after a timeout splits into zero lines, so the method returns true
            // with an empty array.
            string[] lines = Send("VALUES").Split('\n', StringSplitOptions.RemoveEmptyEntries);
            data = new WeightData[lines.Length];
            for(int i = 0; i < lines.Length; i++)
            {
                WeightData w = data[i] = new WeightData();
                string[] f = lines[i].Split(';');
                // On the first malformed line it returns false, and later array entries stay null.
                // For example, "2;0.75;3;2" gives NetId 2, DisplayValue "0.75", StandStillValue 3
                // and Error 2.
                if(f.Length != 4 || !int.TryParse(f[0], out w.NetId) ||
                    !int.TryParse(f[2], out w.StandStillValue) || !int.TryParse(f[3], out w.Error))
                    return false;
                w.DisplayValue = f[1];
            }
            return true;
        }

        string Send(string request)
        {
            using UdpClient udp = new UdpClient();
            udp.Send(Encoding.ASCII.GetBytes(request), request.Length, new IPEndPoint(ServerIpAddress, ServerUdpPort));
            IPEndPoint from = null;
            return udp.Client.Poll(SecondsBeforeExpiration * 1000000, SelectMode.SelectRead) ? Encoding.ASCII.GetString(udp.Receive(ref from)) : "";
        }
    }
}
