/*
 * Teach-in result that wraps a list of taught zones and exposes it through the get-only Zones
 * property, which returns the same list it was given.
 */
using SafetySystemModel;
using System.Collections.Generic;

namespace SG4E.SG4ELightCurtainModel
{
    public class SG4ETeachInResultMutingBlanking : TeachInResult
    {
        protected List<SG4ETeachedZone> result;

        public SG4ETeachInResultMutingBlanking(List<SG4ETeachedZone> result)
        {
            this.result = result;
        }

        public List<SG4ETeachedZone> Zones
        {
            get { return result; }
        }
    }
}
