/*
 * Runs one client session from the command line. It connects KSlRiaco to the server address in
 * args[0] and logs in with the program, company, user and password in args[1] to args[4]. It then
 * prints the login data and the server date, runs the statement in args[5], and prints its code,
 * output and error.
 */
using System;
using KSlRiacoBD;

namespace KSlRiacoEjemplo
{
    class Program
    {
        /// <summary>
        /// Hace la parte de un cliente Delphi: direccion programa empresa usuario password sentencia
        /// </summary>
        static int Main(string[] args)
        {
            KSlRiaco riaco = new KSlRiaco();
            riaco.Set_Appserver("NetTcpBinding_IKSlRiacoWCF", args[0]);
            object salida;
            string error;
            // The login is refused only when ProgramLogin returns 1. Any other value goes on, and
            // salida is then read as an object[].
            if (riaco.ProgramLogin(new object[] { args[1], args[2], args[3], args[4] }, out salida, out error) == 1)
            {
                Console.WriteLine("Login rechazado: " + error);
                return 1;
            }
            Console.WriteLine("Login: " + string.Join(", ", (object[])salida));
            Console.WriteLine("Fecha del servidor: " + riaco.BuscarFechaServidor());
            int rc = riaco.EjecutarSQL(new object[] { args[5] }, out salida, out error);
            Console.WriteLine("EjecutarSQL: " + rc + " " + string.Join(", ", (object[])salida) + " " + error);
            riaco.Dispose();
            return 0;
        }
    }
}
