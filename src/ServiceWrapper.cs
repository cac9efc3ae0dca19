using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Abre un canal WCF de T con la configuración de cliente del programa que carga la librería
    /// </summary>
    /// <typeparam name="T">Contrato del servicio</typeparam>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// Crea el canal
        /// </summary>
        /// <param name="bindingConfigurationName">Nombre del endpoint de cliente en el archivo de configuración</param>
        /// <param name="endpointAddress">Dirección del servidor de aplicaciones</param>
        public ServiceWrapper(string bindingConfigurationName, string endpointAddress)
        {
            // The binding comes from the named client endpoint in the host program's configuration
            // file. An unknown name throws InvalidOperationException here, before any call is
            // made.
            ChannelFactory<T> factory = new ChannelFactory<T>(bindingConfigurationName, new EndpointAddress(endpointAddress));
            // Creating the channel does not connect; WCF opens it on the first call.
            Channel = factory.CreateChannel();
        }

        /// <summary>
        /// Canal abierto hacia el servidor
        /// </summary>
        public T Channel { get; private set; }
    }
}
