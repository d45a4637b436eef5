/*
 * Returns two fixed series names, one per getter, with no input or shared state.
 */
namespace SG4EBrand
{
    public static class SG4EGroupResolutionNaming
    {
		private const string name_14 = "SG4 Extended 14 Series";
		private const string name_30 = "SG4 Extended 30 Series";
		
		public static string getResolution14Name()
		{
			return name_14;
		}
		
		public static string getResolution30Name()
		{
			return name_30;
		}	
   }
}
