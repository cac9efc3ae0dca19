/*
 * Calls each KSlRiaco operation the way a Delphi client would, against a KactusServer hosted on a
 * loopback port picked for each test instance. xUnit builds a new instance per test, so each test
 * opens its own host in the constructor and closes it in Dispose. Most tests log in through
 * Conectado first. The tests check how results come back: DBNull goes as an empty value, server
 * faults arrive as COMException with the fault's text, a dropped session is reopened with the last
 * login, and Dispose closes the channel.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusAppServer;
using Xunit;

namespace KSlRiacoBD.Tests
{
    /// <summary>
    /// Cada trabajo de ../shared/JOBS.md, llamado como un cliente Delphi llama a KSlRiaco,
    /// contra el servidor de aplicaciones de stubs/AppServer en un puerto local propio
    /// </summary>
    public class KSlRiacoTests : IDisposable
    {
        /// <summary>
        /// Client endpoint configuration name that Set_Appserver looks up; a name with no such
        /// endpoint throws InvalidOperationException already in Set_Appserver.
        /// </summary>
        const string Configuracion = "NetTcpBinding_IKSlRiacoWCF";
        readonly string direccion;
        /// <summary>
        /// Not readonly because the session-reopen test closes it and replaces it with a new host
        /// at the same address.
        /// </summary>
        ServiceHost host;

        public KSlRiacoTests()
        {
            // Port 0 makes the OS assign a free loopback port. The listener is stopped again so
            // that Hospedar can bind that port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            direccion = "net.tcp://localhost:" + ((IPEndPoint)libre.LocalEndpoint).Port + "/KSlRiacoWCF";
            libre.Stop();
            host = Program.Hospedar(direccion);
        }

        /// <summary>
        /// Close, no Abort: bajo Mono, Abort deja al listener net.tcp aceptando y el proceso cae
        /// </summary>
        public void Dispose()
        {
            host.Close();
        }

        /// <summary>
        /// The login result is not checked, so Conectado("") gives a client whose login was
        /// refused. The server then holds no login for that session.
        /// </summary>
        KSlRiaco Conectado(string password = "secret")
        {
            KSlRiaco riaco = new KSlRiaco();
            riaco.Set_Appserver(Configuracion, direccion);
            object salida;
            string error;
            // The array order is program, company, user, password. The server echoes the first
            // three as login data and refuses an empty password.
            riaco.ProgramLogin(new object[] { "PROG", "EMP", "USER", password }, out salida, out error);
            return riaco;
        }

        [Fact]
        public void Set_Appserver_conecta_y_ProgramLogin_entrega_los_datos_o_el_error_del_rechazo()
        {
            Assert.ThrowsAny<InvalidOperationException>(() => new KSlRiaco().Set_Appserver("NoExiste", direccion));
            KSlRiaco riaco = new KSlRiaco();
            riaco.Set_Appserver(Configuracion, direccion);
            object salida;
            string error;
            Assert.Equal(0, riaco.ProgramLogin(new object[] { "PROG", "EMP", "USER", "secret" }, out salida, out error));
            // On success, salida holds program, company and user without the password.
            Assert.Equal(new object[] { "PROG", "EMP", "USER" }, (object[])salida);
            Assert.Equal(1, riaco.ProgramLogin(new object[] { "PROG", "EMP", "USER", "" }, out salida, out error));
            Assert.Contains("Password vacío", error);
        }

        [Fact]
        public void Generic_carga_parametros_y_DBNull_va_como_un_item_vacio()
        {
            KSlRiaco riaco = Conectado();
            object salida;
            // Generic returns how many items were sent, and the server puts the session's company
            // in front. So { "a", 5 } gives 2 and { "EMP", "a", 5 }.
            Assert.Equal(2, riaco.Generic(new object[] { "a", 5 }, out salida));
            Assert.Equal(new object[] { "EMP", "a", 5 }, (object[])salida);
            // DBNull.Value travels as a single empty-string item, so the count is 1 and the output
            // is { "EMP", "" }.
            Assert.Equal(1, riaco.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "EMP", "" }, (object[])salida);
        }

        [Fact]
        public void BuscarFechaServidor_entrega_la_fecha_del_servidor()
        {
            // Client and server share one clock here, so a minute of margin either way is enough.
            Assert.InRange(Conectado().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_llega_al_servidor()
        {
            KSlRiaco riaco = Conectado();
            riaco.ActualizarSalidas("P1");
            // The server's FaultException reaches the caller as a COMException with the same text.
            Assert.Contains("Código de programa vacío", Assert.Throws<COMException>(() => riaco.ActualizarSalidas("")).Message);
        }

        [Fact]
        public void BuscarPathProgramaArreglo_entrega_nombre_path_y_parametros()
        {
            object salida;
            Conectado().BuscarPathProgramaArreglo(new object[] { "Nomina", "NOM" }, "p=1", "A", "USER", out salida);
            // The server builds the path as C:\Kactus\ plus the second item plus .exe.
            Assert.Equal(new object[] { "Nomina", @"C:\Kactus\NOM.exe", "p=1" }, (object[])salida);
        }

        [Fact]
        public void GenerarRMT_envia_los_valores()
        {
            Assert.Equal(3, Conectado().GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void AsignaEmpresa_cambia_la_empresa_de_la_sesion()
        {
            KSlRiaco riaco = Conectado();
            // AsignaEmpresa replaces the company in the session's login, so the next Generic puts
            // EMP2 first instead of EMP.
            riaco.AsignaEmpresa(new object[] { "EMP2" });
            object salida;
            riaco.Generic(new object[] { "a" }, out salida);
            Assert.Equal("EMP2", ((object[])salida)[0]);
        }

        [Fact]
        public void EjecutarSQL_entrega_la_respuesta_o_el_error()
        {
            KSlRiaco riaco = Conectado();
            object salida;
            string error;
            Assert.Equal(0, riaco.EjecutarSQL(new object[] { "select 1" }, out salida, out error));
            Assert.Equal(new object[] { "select 1" }, (object[])salida);
            Assert.Equal(1, riaco.EjecutarSQL(new object[] { "" }, out salida, out error));
            Assert.Equal("Sentencia SQL vacía", error);
        }

        [Fact]
        public void Llamadas_de_proveedor_MIDAS()
        {
            KSlRiaco riaco = Conectado();
            // The packet store on the server is static and shared by every session in the process,
            // so a fresh name keeps this provider's data apart.
            string proveedor = "dsp" + Guid.NewGuid().ToString("N");
            byte[] paquete = { 1, 2, 3 };
            object owner = "owner";
            int errores;
            // The server answers null, and the client hands it back as DBNull.Value.
            Assert.Equal(DBNull.Value, riaco.AS_ApplyUpdates(proveedor, paquete, -1, out errores, ref owner));
            Assert.Equal(0, errores);
            Assert.Contains(proveedor, ((string)riaco.AS_GetProviderNames()).Split(','));

            int registros;
            object parametros = "p1";
            // Count, Options and CommandText (null here) do not change the answer: the stored
            // bytes come back, with 1 record. The ref parameter "p1" returns as an empty string.
            Assert.Equal(paquete, riaco.AS_GetRecords(proveedor, -1, out registros, 0, null, ref parametros, ref owner));
            Assert.Equal(1, registros);
            Assert.Equal("", parametros);
            parametros = DBNull.Value;
            Assert.Equal(paquete, riaco.AS_GetRecords(proveedor, -1, out registros, 0, "", ref parametros, ref owner));

            // The server joins the items with commas; DBNull gives an empty string.
            Assert.Equal("a,b", riaco.AS_DataRequest(proveedor, new object[] { "a", "b" }));
            Assert.Equal("", riaco.AS_DataRequest(proveedor, DBNull.Value));
            Assert.Equal("owner", riaco.AS_GetParams(proveedor, ref owner));
            Assert.Equal("fila", riaco.AS_RowRequest(proveedor, "fila", 0, ref owner));
            parametros = null;
            // The server writes CommandText into Params, so null comes back as "exec".
            riaco.AS_Execute(proveedor, "exec", ref parametros, ref owner);
            Assert.Equal("exec", parametros);
        }

        [Fact]
        public void Una_falla_del_servidor_llega_como_COMException_con_su_razon()
        {
            // Without ProgramLogin, every call faults on the login check. That includes the
            // provider calls, where the check runs before the provider lookup, so the message
            // never names the missing provider.
            KSlRiaco riaco = new KSlRiaco();
            riaco.Set_Appserver(Configuracion, direccion);
            object o = null, salida;
            int n;
            string error;
            Action[] llamadas =
            {
                () => riaco.AS_ApplyUpdates("p", new byte[0], -1, out n, ref o),
                () => riaco.AS_GetRecords("p", -1, out n, 0, "", ref o, ref o),
                () => riaco.AS_DataRequest("p", new object[] { "a" }),
                () => riaco.AS_GetProviderNames(),
                () => riaco.AS_GetParams("p", ref o),
                () => riaco.AS_RowRequest("p", "fila", 0, ref o),
                () => riaco.AS_Execute("p", "exec", ref o, ref o),
                () => riaco.Generic(new object[] { "a" }, out salida),
                () => riaco.BuscarFechaServidor(),
                () => riaco.ActualizarSalidas("P1"),
                () => riaco.BuscarPathProgramaArreglo(new object[] { "N", "C" }, "", "", "", out salida),
                () => riaco.GenerarRMT(new object[] { "a" }),
                () => riaco.AsignaEmpresa(new object[] { "E" }),
                () => riaco.EjecutarSQL(new object[] { "select 1" }, out salida, out error),
            };
            foreach (Action llamada in llamadas)
                Assert.Equal("Debe ingresar con ProgramLogin", Assert.Throws<COMException>(llamada).Message);
        }

        [Fact]
        public void Una_sesion_caida_se_reabre_con_el_ultimo_login()
        {
            // The new host keeps no session state. riaco still gets 0, so its client logs in again
            // with its last ProgramLogin. The refused client repeats its empty-password login and
            // gets that refusal as a COMException.
            KSlRiaco riaco = Conectado();
            KSlRiaco rechazado = Conectado("");
            host.Close();
            host = Program.Hospedar(direccion);
            object salida;
            string error;
            Assert.Equal(0, riaco.EjecutarSQL(new object[] { "select 1" }, out salida, out error));
            Assert.Contains("Password vacío", Assert.Throws<COMException>(() => rechazado.EjecutarSQL(new object[] { "select 1" }, out salida, out error)).Message);
        }

        [Fact]
        public void ProgramLogin_sin_servidor_responde_0_con_el_error()
        {
            KSlRiaco riaco = Conectado();
            host.Close();
            object salida;
            string error;
            // With no server, ProgramLogin returns 0, not 1, and reports the failure only in
            // error.
            Assert.Equal(0, riaco.ProgramLogin(new object[] { "PROG", "EMP", "USER", "secret" }, out salida, out error));
            Assert.False(string.IsNullOrEmpty(error));
        }

        [Fact]
        public void Dispose_cierra_el_canal()
        {
            KSlRiaco riaco = Conectado();
            riaco.Dispose();
            // After Dispose, any further call fails with a COMException.
            Assert.Throws<COMException>(() => riaco.BuscarFechaServidor());
        }
    }
}
