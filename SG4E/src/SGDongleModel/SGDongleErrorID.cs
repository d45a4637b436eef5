/*
 * Int-backed error codes: ERR_NONE is zero, and ERR_1 through ERR_10 follow as one to ten.
 */
namespace SG4E.SGDongleModel
{
    public enum SGDongleErrorID : int
    {
        ERR_NONE = 0,
        ERR_1,
        ERR_2,
        ERR_3,
        ERR_4,
        ERR_5,
        ERR_6,
        ERR_7,
        ERR_8,
        ERR_9,
        ERR_10
    }
}
