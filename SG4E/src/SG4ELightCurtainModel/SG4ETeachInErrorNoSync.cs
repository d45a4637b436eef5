/*
 * Subclass of TeachInError that adds no members of its own.
 */
using SafetySystemModel;

namespace SG4E.SG4ELightCurtainModel
{
    public class SG4ETeachInErrorNoSync : TeachInError 
    {
    }
}
