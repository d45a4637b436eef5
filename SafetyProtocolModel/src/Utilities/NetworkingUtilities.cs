using System.Net;

namespace Utilities
{
    /// <summary>
    /// <see cref="NetworkingUtilities"/> class.
    /// </summary>
    public static class NetworkingUtilities
    {
        /// <summary>
        /// Tells whether two IPv4 addresses lie on the same subnet of the given mask
        /// </summary>
        public static bool SameNetwork(IPAddress first, IPAddress second, IPAddress mask)
        {
            byte[] a = first.GetAddressBytes();
            byte[] b = second.GetAddressBytes();
            byte[] m = mask.GetAddressBytes();
            if (a.Length != b.Length || a.Length != m.Length)
            {
                return false;
            }
            for (int i = 0; i < a.Length; i++)
            {
                if ((a[i] & m[i]) != (b[i] & m[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
