/*
 * KSlRiaco is a COM-creatable class that forwards each COM call to a WCF service contract through
 * the single channel held in com, converting COM variant values into the object[] arrays the
 * contract expects. Set_Appserver must run first to build the channel, and ProgramLogin stores its
 * input so the session can be rebuilt later. On communication errors or timeouts, some methods
 * call InicializaServer, which recreates the channel and logs in again, and then repeat the call
 * once. The other methods report those errors as a COMException carrying the inactivity message.
 * Service faults and other exceptions are rethrown as COMException, so COM callers receive a
 * failure HRESULT.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Midas;
using KactusDiscovery;
namespace KSlRiacoBD
{
    /// <summary>
    /// ComVisible, the fixed Guid, the AutoDual class interface and the ProgId let COM clients
    /// create this class by the name "KSlRiacoBD.KSlRiaco" and call its members through both early
    /// and late binding.
    /// </summary>
    [ComVisible(true)]
    [Guid("6AE33431-EB66-47C8-B7B2-438245F5AB25")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KSlRiacoBD.KSlRiaco")]
    public class KSlRiaco : IAppServer, IKSlRiaco, IDisposable
    {
        /// <summary>
        /// Channel proxy that every member calls. It stays null until Set_Appserver runs, so a call
        /// made earlier raises a NullReferenceException inside the try, which the general catch
        /// turns into a COMException. InicializaServer replaces it with a new channel.
        /// </summary>
        private ServiceReference.IKSlRiacoWCF com;

        /// <summary>
        /// Input of the last ProgramLogin call, kept so InicializaServer can repeat the login on a
        /// new channel. It is saved even when that login fails.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receives the output of a repeated login. Nothing shown reads it afterwards.
        /// </summary>
        private object g_data_out;
        /// <summary>
        /// Error text from a repeated login, thrown by InicializaServer when that login returns 1.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Kept with g_endpointAddress so a rebuilt channel uses the same client endpoint
        /// configuration and address as the first one.
        /// </summary>
        private string g_bindingConfigurationName;
        private string g_endpointAddress;
        /// <summary>
        /// The message says the inactivity time has been exceeded and asks the user to sign in
        /// again. Methods that do not reconnect append it to the exception type name on
        /// communication or timeout errors.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        #region IAppServer Members

        /// <summary>
        /// Apply updates
        /// </summary>
        /// <param name="ProviderName">The name of the provider to apply the changes to</param>
        /// <param name="Delta">A list of record sets from the client, some of which have been updated</param>
        public object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
        {
            object rc;
            try
            {
                // A null result from the service is replaced with DBNull.Value, so the COM caller
                // receives a null variant instead of an empty one.
                rc = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (rc == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return rc;
                }

            }
            catch (FaultException e)
            {
                // FaultException derives from CommunicationException, so this clause must stay
                // ahead of that one. Otherwise, errors reported by the server would trigger a
                // reconnect and a repeated call.
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Rebuilds the channel and logs in again, then repeats the call once. The repeated
                // call is outside the try, so a second failure reaches the caller as the original
                // exception type.
                InicializaServer();
                rc = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (rc == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return rc;
                }
            }
            catch (TimeoutException)
            {
                // A timeout follows the same reconnect-and-repeat path as a communication error.
                InicializaServer();
                rc = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (rc == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return rc;
                }
            }
            catch (Exception e)
            {
                // The exception's full type name is joined to its message with no separator.
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }


        /// <summary>
        /// Get record sets from the appser
        /// </summary>
        /// <param name="ProviderName">The name of the provider to get the data from</param>   
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null CommandText is sent as an empty string, and a DBNull Params becomes "" so
            // that the code below wraps it in a one-element array.
            if (CommandText == null) CommandText = "";
            if (Params is DBNull) Params = "";

            object[] lcArr;
            // A COM variant array arrives as object[] and is sent unchanged. Any other value is
            // wrapped, so Params = 5 is sent as {5} and a DBNull is sent as {""}.
            if ((Params is object[]) && (!(Params is DBNull)))
                lcArr = (object[])Params;
            else
            {
                lcArr = new object[1];
                lcArr[0] = Params;
            }

            object retorno;
            try
            {
                // After the call, Params is reset to "". The caller's ref argument therefore never
                // receives the array that went to the service or any changes the service made to
                // it.
                retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lcArr, ref OwnerData);
                Params = "";
                return retorno;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lcArr, ref OwnerData);
                Params = "";
                return retorno;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lcArr, ref OwnerData);
                Params = "";
                return retorno;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Calls the application server based on the provider name and passes the data provided
        /// </summary>
        /// <param name="ProviderName">The name of the provider to get the data from</param>       
        public object AS_DataRequest(string ProviderName, Object Data)
        {

            // Data must be DBNull or an object[]. The cast runs before the try, so any other value
            // raises an InvalidCastException that none of the catch clauses here handle.
            object[] lcArr;
            if (!(Data is DBNull))
                lcArr = (object[])Data;
            else
            {
                // A DBNull Data is sent as the one-element array {""}.
                lcArr = new object[1];
                lcArr[0] = "";
            }
            try
            {
               return com.AS_DataRequest(ProviderName, lcArr);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // After a reconnect and new login, the request is sent once more, outside the try.
                return com.AS_DataRequest(ProviderName, lcArr);
            }
            catch (TimeoutException e)
            {
                // Timeouts are not retried here. They are reported as the exception type name
                // followed by the inactivity message.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Gets a list of the available Provider names
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                // Same error handling as AS_DataRequest: reconnect and repeat on communication
                // errors, and report the inactivity message on timeouts.
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Gets the parameters for a call
        /// </summary>
        public object AS_GetParams(string ProviderName, ref Object OwnerData)
        {
            try
            {
                // OwnerData is passed by ref, so the value the service returns replaces the
                // caller's variant.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Performs a request on behalf of the particular row
        /// of the provider
        /// </summary>
        public object AS_RowRequest(string ProviderName, Object Row, int RequestType, ref Object OwnerData)
        {
            try
            {
                // Row and RequestType go to the service unchanged. A communication error leads to
                // one reconnect and one repeated call.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Executes a command against a provider
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref System.Object Params, ref System.Object OwnerData)
        {
            try
            {
                // The service may update Params and OwnerData through their ref arguments. This
                // method never reconnects: a communication error becomes a COMException with the
                // WCF message.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        #endregion

        #region IKSlRiaco Members

        public void Set_Appserver(string bindingConfigurationName, string endpointAddress)
        {
            // The binding name and address are stored before the channel is built, so
            // InicializaServer can later rebuild it from the same values.
            g_bindingConfigurationName = bindingConfigurationName;
            g_endpointAddress = endpointAddress;

            // The contract requires a session, so each new channel opens a new server session. Any
            // state set up by an earlier login belongs to the old session.
            com = new ServiceWrapper<ServiceReference.IKSlRiacoWCF>(bindingConfigurationName, endpointAddress).Channel;
        }


        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the call, so a later reconnect repeats this exact input even if
                // this login failed.
                g_data_in = p_data_in;
                // p_data_in must be an object[]. Otherwise the InvalidCastException is caught by
                // the general clause and rethrown as a COMException.
                object[] lcArr = (object[])p_data_in;
                object[] lcArrOut;
                int rc = com.ProgramLogin(lcArr, out lcArrOut, out p_txtError);
                p_data_out = lcArrOut;
                return rc;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Communication errors and timeouts do not throw here. They return 0 with
                // p_data_out set to 0 and the WCF message in p_txtError. InicializaServer throws
                // only on a result of 1, so a result of 0 lets it go on to the repeated call.
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] lcArr;
            // A DBNull input is sent as {""}. Any other value must be an object[], and this cast
            // sits outside the try.
            if (pDataIN is System.DBNull)
            {
                lcArr = new object[1];
                lcArr[0] = "";
            }
            else
                lcArr = (object[])pDataIN;

            try
            {
                object[] lcArrOut;
                int rc = com.Generic(lcArr, out lcArrOut);
                pDataOUT = lcArrOut;
                return rc;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Generic never reconnects. Communication errors and timeouts both report the
                // inactivity message.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public System.DateTime BuscarFechaServidor()
        {
            try
            {
                // Returns the server's date and time. Errors are reported with two spaces between
                // the exception type name and the text.
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// Reconsulta la salida de la consulta
        /// </summary>
        /// <param name="pStCodProg"></param>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // pStCodProg goes to the service unchanged. Nothing comes back, and every failure
                // becomes a COMException.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Devuelve "Nombre_programa","Path" "Params"
        /// </summary>
        /// <param name="pArrPrograma">Arreglo de 2 Nombre_programa - Codigo programa </param>
        /// <param name="pStParams">No usado</param>
        /// <param name="pStTipUsua">Tipo de usuario</param>
        /// <param name="pStCodUsua">Código de usuario</param>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // pArrPrograma must be an object[]. pStParams is forwarded to the service even
                // though the interface documents it as unused.
                object[] lcArr = (object[])pArrPrograma;
                object[] lcArrOut;
                com.BuscarPathProgramaArreglo(lcArr, pStParams, pStTipUsua, pStCodUsua, out lcArrOut);
                pDataOUT = lcArrOut;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // Because the cast is inside the try, a wrong input type is reported as a
                // COMException that names InvalidCastException.
                object[] lcArr = (object[])pDataIN;
                return com.GenerarRMT(lcArr);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }

        }
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Same conversion and error handling as GenerarRMT, but the service returns
                // nothing.
                object[] lcArr = (object[])pDataIN;
                com.AsignaEmpresa(lcArr);
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] lcArr = (object[])pDataIN;
                object[] lcArrOut;
                // pStError comes only from the service. On any exception path that throws, neither
                // out argument is assigned for the caller.
                int rc = com.EjecutarSQL(lcArr, out lcArrOut, out pStError);
                pDataOUT = lcArrOut;
                return rc;
            }
            catch (FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The input is cast again because lcArr from the try block is not in scope here. A
                // failure of the repeated call is not wrapped in a COMException.
                object[] lcArr = (object[])pDataIN;
                object[] lcArrOut;
                int rc = com.EjecutarSQL(lcArr, out lcArrOut, out pStError);
                pDataOUT = lcArrOut;
                return rc;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] lcArr = (object[])pDataIN;
                object[] lcArrOut;
                int rc = com.EjecutarSQL(lcArr, out lcArrOut, out pStError);
                pDataOUT = lcArrOut;
                return rc;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }



        #endregion
        #region errores

        void InicializaServer()
        {
            // The channel must be rebuilt before the login, so that the login runs on the new
            // session. Both depend on values saved by an earlier Set_Appserver and ProgramLogin.
            Set_Appserver(g_bindingConfigurationName, g_endpointAddress);
            // A login result of 1 is treated as failure, and the server's error text becomes the
            // COMException message. Any other result, including the 0 returned on communication
            // errors, lets the caller go on to repeat its call.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }
        #endregion

        void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Release the unmanaged resource if dispose is called
        /// </summary>
        public void Dispose()
        {
            // com is null if Set_Appserver was never called, so there is nothing to release.
            if (com != null)
            {
                // Close on a faulted WCF channel throws, so a faulted channel is aborted instead.
                // Any other state gets an orderly Close.
                if (((IClientChannel)(com)).State == CommunicationState.Faulted)
                    ((IClientChannel)(com)).Abort();
                else
                    ((IClientChannel)(com)).Close();
            }
        }

    }
}
