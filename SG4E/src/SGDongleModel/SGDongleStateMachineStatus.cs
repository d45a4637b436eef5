/*
 * STATE_NO_WARNING is zero and the default, and STATE_WARNING_1 to STATE_WARNING_9 take one to
 * nine.
 */
namespace SG4E.SGDongleModel
{
    public enum SGDongleStateMachineStatus
    {
        STATE_NO_WARNING,
        STATE_WARNING_1,
        STATE_WARNING_2,
        STATE_WARNING_3,
        STATE_WARNING_4,
        STATE_WARNING_5,
        STATE_WARNING_6,
        STATE_WARNING_7,
        STATE_WARNING_8,
        STATE_WARNING_9
    }
}
