/*
 * Console driver that repeatedly exercises a NetWiCoUDPClient against one server. It takes the
 * server address, port and expiry from the command line or defaults, then runs rounds of echo,
 * history, stand-still and value-reading requests and prints each result. Each round waits for a
 * key press before the next starts.
 */
namespace NetWiCoUDPTest
{
    using System;
    using System.Net;
    using NetWiCoLib;
    using System.Threading;
    public class NetWiCoUDPTest
    {
        /// <summary>
        /// Entry point
        /// </summary>
        /// <param name="args">Command line parameters, first can be the IP Address and secons can be the UDP port. Default IP Address: 172.31.27.11</param>
        public static void Main(string[] args)
        {
            NetWiCoUDPClient cli = new NetWiCoUDPClient();
            // Set once before the loop, so every request in every round uses the same setting.
            cli.SecondsBeforeExpiration = 10;
            IPAddress ip;
            // A missing or unparsable first argument falls back to the fixed default address
            // instead of failing.
            if(args.Length > 0 &&
                IPAddress.TryParse(args[0],out ip))
                cli.ServerIpAddress = ip;
            else
                cli.ServerIpAddress = IPAddress.Parse("172.31.27.11");

            int port;
            // Without a valid second argument ServerUdpPort is never assigned, so the client keeps
            // its own default port.
            if(args.Length > 1 &&
                int.TryParse(args[1],out port))
                cli.ServerUdpPort = port;
            for(int j = 0; j < 500000; j++) {
            Console.WriteLine("**********************************");
            Console.WriteLine("TEST No. {0}",j);
            Console.WriteLine("**********************************");

            Console.WriteLine("Echo test - 5x");
            Console.WriteLine("----------------");
            for(int i=0; i<5; i++)
            {
                Console.WriteLine("Echo {0}",i);
                Console.WriteLine(cli.SendEcho());
            }
            
            Console.WriteLine("History test - 1x");
            Console.WriteLine("-------------------");
            Console.WriteLine("History {0}",1);
            Console.WriteLine(cli.SendHistory("1"));
            Console.WriteLine("History {0}",2);
            Console.WriteLine(cli.SendHistory("2"));
            
            Console.WriteLine("Stand still test - 1x");
            Console.WriteLine("----------------------");
            int ss;
            // ss is printed on failure too, because an out parameter is always assigned by the
            // call.
            if(cli.TryGetStandStillValue(0x01,out ss))
                Console.WriteLine("NetId=1, StdandStill={0}",ss);
            else
                Console.WriteLine("NetId=1, ERROR, value={0}",ss);
            if(cli.TryGetStandStillValue(0x02,out ss))
                Console.WriteLine("NetId=2, StdandStill={0}",ss);
            else
                Console.WriteLine("NetId=2, ERROR, value={0}",ss);
            
            Console.WriteLine("Read values test - 10x");
            Console.WriteLine("-----------------------");
            for(int i=0; i<20; i++)
            {
                Console.WriteLine("Test number {0}",i);
                NetWiCoUDPClient.WeightData[] data;
                // A successful call with an empty array is reported as no response, and a failed
                // call as a format error.
                if(cli.TryGetValues(out data))
                {
                    if(data.Length > 0)
                    foreach(var w in data)
                        Console.WriteLine("COMListener NetId:" + w.NetId + ": Display:{0} StandStill:{1} Err:{2}",w.DisplayValue, w.StandStillValue, w.Error);
                    else
                        Console.WriteLine("!!! No response !!!");
                }
                else
                {
                    Console.WriteLine("!!! Invalid format exception !!!");
                }
                // Spaces the reads 100 ms apart, so the 20 reads take at least two seconds.
                Thread.Sleep(100);
            }
            
            Console.WriteLine();
            Console.WriteLine("Done. Press any key to repeat tests...");
            // Blocks until a key is pressed, so each outer round needs user input.
            Console.ReadKey();
            }
        }
    }
}
