using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace KSlRiacoBD
{
    /// <summary>
    /// COM clients bind to this interface through its GUID. Changing the GUID or the order of
    /// members breaks clients that are already registered.
    /// </summary>
    [ComVisible(true)]
    [Guid("7C51FEE2-52BB-4CBD-ACD8-0B1C24C6E500")]
    public interface IKSlRiaco
    {
        
        /// <summary>
        /// Enlace a COM
        /// </summary>
        /// <param name="bindingConfigurationName">Nombre del endpoint de cliente en el archivo de configuración</param>
        /// <param name="endpointAddress">Dirección del servidor de aplicaciones</param>
        void Set_Appserver(string bindingConfigurationName, string endpointAddress);

        /// <summary>
        /// Se conecta con el programa y valida su seguridad, 
        /// el plan de cuenta activo, su historia y otros datos del que conviene disponer .
        /// </summary>
        /// <param name="p_data_in"> Nombre del programa & Empresa & Usuario & Password</param>
        /// <param name="p_data_out">Parámetros , mensaje error  -- Entra Password Vacio</param>
        Int32 ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        /// <summary>
        /// Método para carga de parámetros
        /// </summary>
        Int32 Generic(object pDataIN, out object pDataOUT);

        /// <summary>
        /// Busca fecha actual del servidor
        /// </summary>
        System.DateTime BuscarFechaServidor();

        /// <summary>
        /// The program code is passed through to the service unchanged.
        /// </summary>
        void ActualizarSalidas(string pStCodProg);
        /// <summary>
        /// pArrPrograma must be an object array. pDataOUT receives the array the service returns.
        /// </summary>
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);

        /// <summary>
        /// Metodo incorpodado para obtener valores
        /// en la aplicación NAS Portafolios
        /// </summary>
        Int32 GenerarRMT(object pDataIN);

        /// <summary>
        /// Asigna el rut de la empresa para las aplicaciones web
        /// </summary>
        void AsignaEmpresa(object pDataIN);
        /// <summary>
        /// pDataIN must be an object array. The return code and pStError come straight from the
        /// service call.
        /// </summary>
        Int32 EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
