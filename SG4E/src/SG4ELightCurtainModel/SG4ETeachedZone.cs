/*
 * Data holder for one taught zone, with ushort size and position.
 */
using System.Dynamic;

namespace SG4E.SG4ELightCurtainModel
{
    public class SG4ETeachedZone
    {
        public ushort Size { get; set; }
        public ushort Position { get; set; }

        public SG4ETeachedZone() { }
    }
}
