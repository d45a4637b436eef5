/*
 * Holds the one family name string returned by the shown device naming classes.
 */
namespace SG4EBrand
{
    public static class SG4EBaseNaming
    {
		private const string FAMILY_NAME = "SG4-E Series";
	
		public static string getFamilyName()
		{
			return FAMILY_NAME;
		}
    }
}
