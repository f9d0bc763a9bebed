/*
 * Names the Windows service and its certificate publisher as compile-time constants.
 */
namespace Brand
{
    public class ServiceConfig
    {
        public const string SERVICE_NAME = "SecurityService";
        public const string SERVICE_DISPLAY_NAME = "PC Security Management Service";
        public const string CERTIFICATE_PUBLISHER = "Northwind Software Ltd";
    }
}
