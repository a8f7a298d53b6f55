// Plain stand-in for the remote application server, which can't be had here. It hosts the
// project's own IKNmConanWCF contract on localhost over net.tcp until it is stopped.
using System;
using System.ServiceModel;
using System.Threading;
using KNmConanBD.ServiceReference;

namespace KNmConanServer
{
    public static class Program
    {
        /// <summary>
        /// Argument: the port (8523 when none is given).
        /// </summary>
        public static void Main(string[] args)
        {
            int puerto = args.Length > 0 ? int.Parse(args[0]) : 8523;
            Abrir(puerto);
            Console.WriteLine("KNmConanWCF en net.tcp://localhost:" + puerto + "/KNmConanWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Opens the service at net.tcp://localhost:{puerto}/KNmConanWCF.
        /// </summary>
        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(ServidorKNmConan));
            host.AddServiceEndpoint(typeof(IKNmConanWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + puerto + "/KNmConanWCF");
            host.Open();
            return host;
        }
    }
}
