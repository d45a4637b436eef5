/*
 * Returns a fixed system name and forwards the family name from the shared base class.
 */
namespace SG4EBrand
{
    public static class SG4ESafetySystemNaming
    {
		private const string name = "SG4E System";
		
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
