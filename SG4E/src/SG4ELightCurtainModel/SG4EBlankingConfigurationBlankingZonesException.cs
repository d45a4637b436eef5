/*
 * Declares an exception type with no message or data beyond those of the base Exception.
 */
namespace SG4E.SG4ELightCurtainModel
{
    using System;

    public class SG4EBlankingConfigurationBlankingZonesException: Exception
    {
        public SG4EBlankingConfigurationBlankingZonesException() : base()
        {
        }
    }
}
