/*
 * Builds a model string from resolution and a computed size, and takes the family name from the
 * shared base class.
 */
namespace SG4EBrand
{
    public static class SG4EModelIDNaming
    {
		private const string namelcStart = "SG4";
		private const string namelcEnd = "-OO-P";
		
		public static string GetDeviceName(byte resolution, byte mmPerModule, int beamsNumber, byte beamsPerModule)
		{
			string size;
			// Integer division drops leftover beams. For example, 150 beams at 15 per module and
			// 100 mm give 100*10/10 = 100. A zero beamsPerModule throws.
			int sizeInMM = mmPerModule * ( beamsNumber / beamsPerModule ) / 10;
			size = sizeInMM.ToString().PadLeft(3, '0');
			// Resolution 14 and size 100 yield SG4-14-100-OO-P. Sizes under 100 gain leading
			// zeros, so 50 becomes 050.
			return namelcStart + '-' + resolution + '-' + size + namelcEnd;
		}

		public static string GetDeviceFamilyName()
		{
			return SG4EBaseNaming.getFamilyName();
		}
	}
}
