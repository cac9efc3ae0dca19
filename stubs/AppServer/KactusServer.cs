// Stand-in for the Kactus application server: every answer is computed from what the call sent.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using KSlRiacoBD.ServiceReference;

namespace KactusAppServer
{
    /// <summary>
    /// Una instancia por sesión; los paquetes de datos de los proveedores son comunes a todas
    /// </summary>
    [ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.PerSession)]
    public class KactusServer : IKSlRiacoWCF
    {
        static readonly Dictionary<string, byte[]> paquetes = new Dictionary<string, byte[]>();

        private object[] login;

        void ValidaLogin()
        {
            if (login == null)
                throw new FaultException("Debe ingresar con ProgramLogin");
        }

        byte[] Paquete(string ProviderName)
        {
            ValidaLogin();
            lock (paquetes)
            {
                if (!paquetes.ContainsKey(ProviderName))
                    throw new FaultException("El proveedor " + ProviderName + " no tiene datos");
                return paquetes[ProviderName];
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            ValidaLogin();
            lock (paquetes)
                paquetes[ProviderName] = (byte[])Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = 1;
            return Paquete(ProviderName);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            ValidaLogin();
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            ValidaLogin();
            lock (paquetes)
                return string.Join(",", paquetes.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Paquete(ProviderName);
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Paquete(ProviderName);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Paquete(ProviderName);
            Params = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = new object[] { pDataIN[0], pDataIN[1], pDataIN[2] };
            if (string.IsNullOrEmpty((string)pDataIN[3]))
            {
                pStError = "Password vacío para el usuario " + pDataIN[2];
                return 1;
            }
            login = pDataOUT;
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            ValidaLogin();
            List<object> salida = new List<object> { login[1] };
            salida.AddRange(pDataIN);
            pDataOUT = salida.ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            ValidaLogin();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            ValidaLogin();
            if (string.IsNullOrEmpty(pStCodProg))
                throw new FaultException("Código de programa vacío");
            Console.WriteLine("Salidas actualizadas: " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            ValidaLogin();
            pDataOUT = new object[] { pArrPrograma[0], @"C:\Kactus\" + pArrPrograma[1] + ".exe", pStParams };
        }

        public int GenerarRMT(object[] pDataIN)
        {
            ValidaLogin();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            ValidaLogin();
            login[1] = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            ValidaLogin();
            pDataOUT = pDataIN;
            if (string.IsNullOrEmpty((string)pDataIN[0]))
            {
                pStError = "Sentencia SQL vacía";
                return 1;
            }
            pStError = "";
            return 0;
        }
    }
}
