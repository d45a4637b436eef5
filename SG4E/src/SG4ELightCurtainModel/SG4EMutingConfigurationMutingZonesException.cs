/*
 * Exception thrown by the muting configuration when its zone checker rejects an allocated muting
 * zone list.
 */
namespace SG4E.SG4ELightCurtainModel
{
    using System;

    public class SG4EMutingConfigurationMutingZonesException: Exception
    {
        public SG4EMutingConfigurationMutingZonesException() : base()
        {
        }
    }
}
