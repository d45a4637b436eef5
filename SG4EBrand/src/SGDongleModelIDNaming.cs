/*
 * Returns a fixed dongle name and forwards the family name from the shared base class.
 */
namespace SG4EBrand
{
    public static class SGDongleModelIDNaming
    {
		private const string name = "SG Dongle";
		
		public static string GetDeviceName()
		{
			return name;
		}

		public static string GetDeviceFamilyName()
		{
			return SG4EBaseNaming.getFamilyName();
		}
	}
}
