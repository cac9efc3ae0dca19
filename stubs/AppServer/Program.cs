// Stand-in for the Kactus application server: hosts KactusServer on net.tcp at the address given.
using System;
using System.ServiceModel;
using KSlRiacoBD.ServiceReference;

namespace KactusAppServer
{
    public class Program
    {
        /// <summary>
        /// Abre KactusServer en la dirección dada, sobre net.tcp sin seguridad
        /// </summary>
        public static ServiceHost Hospedar(string direccion)
        {
            ServiceHost host = new ServiceHost(typeof(KactusServer));
            host.AddServiceEndpoint(typeof(IKSlRiacoWCF), new NetTcpBinding(SecurityMode.None), direccion);
            host.Open();
            return host;
        }

        /// <summary>
        /// Sirve en la dirección de args[0] hasta que se presiona Enter
        /// </summary>
        static void Main(string[] args)
        {
            ServiceHost host = Hospedar(args[0]);
            Console.WriteLine("Servidor de aplicaciones escuchando en " + args[0] + "; Enter para terminar");
            Console.ReadLine();
            host.Close();
        }
    }
}
