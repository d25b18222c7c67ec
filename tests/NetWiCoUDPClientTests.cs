/*
 * Starts two device stubs on loopback in background threads from the static constructor, so they
 * are started once, and checks the client against them. Port 47002 holds well-formed readings, and
 * 47003 holds one reading whose stand-still field is not numeric.
 */
namespace Tests
{
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using NetWiCoLib;
    using Stubs;
    using Xunit;
    public class NetWiCoUDPClientTests
    {
        static NetWiCoUDPClientTests()
        {
            new Thread(new NetWiCoServer(47002, new[] { "1;12.40;0;0", "1;12.50;1;0", "2;0.75;3;2" }).Run).Start();
            new Thread(new NetWiCoServer(47003, new[] { "3;1.00;x;0" }).Run).Start();
        }

        /// <summary>
        /// xUnit builds a new instance for each fact, so a test that moves ServerUdpPort leaves the
        /// other tests on 47002.
        /// </summary>
        NetWiCoUDPClient cli = new NetWiCoUDPClient { ServerIpAddress = IPAddress.Loopback, ServerUdpPort = 47002, SecondsBeforeExpiration = 1 };

        [Fact]
        public void Echo()
        {
            Assert.Equal("ECHO", cli.SendEcho());
        }

        [Fact]
        public void History()
        {
            Assert.Equal("1;12.40;0;0\n1;12.50;1;0", cli.SendHistory("1"));
            Assert.Equal("", cli.SendHistory("9"));
        }

        [Fact]
        public void StandStill()
        {
            Assert.True(cli.TryGetStandStillValue(0x02, out int ss));
            Assert.Equal(3, ss);
            Assert.False(cli.TryGetStandStillValue(0x09, out ss));
            cli.ServerUdpPort = 47003;
            // The stub answers "x" for net 3, which fails the integer parse.
            Assert.False(cli.TryGetStandStillValue(0x03, out ss));
        }

        [Fact]
        public void Values()
        {
            Assert.True(cli.TryGetValues(out var data));
            var w = data[1];
            // Net 1 has two readings, and the stub keeps only the last one per net, so two lines
            // remain and data[0] carries 12.50.
            Assert.Equal((2, "12.50", 2, "0.75", 3, 2), (data.Length, data[0].DisplayValue, w.NetId, w.DisplayValue, w.StandStillValue, w.Error));
            cli.ServerUdpPort = 47003;
            Assert.False(cli.TryGetValues(out data));
        }

        [Fact]
        public void ExpiredRequest()
        {
            using UdpClient silent = new UdpClient(47004);
            cli.ServerUdpPort = 47004;
            Assert.True(cli.TryGetValues(out var data));
            Assert.Empty(data);
        }
    }
}
