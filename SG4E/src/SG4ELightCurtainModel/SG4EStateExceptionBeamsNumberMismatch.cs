/*
 * Exception type with only a parameterless constructor and no data.
 */
using SafetySystemModel;
using System;

namespace SG4E.SG4ELightCurtainModel
{
    public class SG4EStateExceptionBeamsNumberMismatch : Exception
    {
        public SG4EStateExceptionBeamsNumberMismatch(){}
    }
}
