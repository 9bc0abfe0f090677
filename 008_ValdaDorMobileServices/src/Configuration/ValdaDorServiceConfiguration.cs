/*
 * Holds the three base domains handed to the mobile services, as given with no checks, and they
 * stay settable after construction; AirAvailabilityService reads only ValdaDorDomain when it sets
 * up its hub connection.
 */
using ValdaDor.Shared.ServiceClient.Configuration;

namespace ValdaDor.Mobile.Services.Configuration
{
    public class ValdaDorServiceConfiguration : IServiceConfiguration
    {
        public ValdaDorServiceConfiguration(string valdaDorDomain, string oldMobileServiceDomain,
            string googleMapsDomain)
        {
            ValdaDorDomain = valdaDorDomain;
            OldMobileServiceDomain = oldMobileServiceDomain;
            GoogleMapsDomain = googleMapsDomain;
        }

        public string ValdaDorDomain { get; set; }

        public string OldMobileServiceDomain { get; set; }

        public string GoogleMapsDomain { get; set; }
    }
}
