// Stand-in for the NetWiCo device (hardware): answers its UDP requests from the readings given
namespace Stubs
{
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    public class NetWiCoServer
    {
        UdpClient udp;
        string[] readings;

        public NetWiCoServer(int port, string[] readings)
        {
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            this.readings = readings;
        }

        public void Run()
        {
            while(true)
            {
                IPEndPoint from = null;
                string text = Encoding.ASCII.GetString(udp.Receive(ref from));
                string[] history = readings.Where(r => r.Split(';')[0] == text.Split(' ')[^1]).ToArray();
                string answer = text.Split(' ')[0] switch
                {
                    "ECHO" => text,
                    "HISTORY" => string.Join("\n", history),
                    "STANDSTILL" => history.Length > 0 ? history[^1].Split(';')[2] : "",
                    "VALUES" => string.Join("\n", readings.GroupBy(r => r.Split(';')[0]).Select(g => g.Last())),
                    _ => ""
                };
                udp.Send(Encoding.ASCII.GetBytes(answer), answer.Length, from);
            }
        }

        public static void Main(string[] args)
        {
            new NetWiCoServer(int.Parse(args[0]), args[1..]).Run();
        }
    }
}
