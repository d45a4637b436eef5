/*
 * Binary verdict where REJECT is zero, so a default value rejects.
 */
namespace SG4E.SG4ESafetyProtocol
{
    public enum AcceptReject
    {
        REJECT,
        ACCEPT
    }
}
