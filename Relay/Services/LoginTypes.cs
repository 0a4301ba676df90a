/*
 * Lists the two login kinds; ClassicRelay is 0, so it is the default value.
 */
namespace Relay.Services
{
    public enum LoginTypes
    {
        ClassicRelay = 0,

        ObsaDexLogin = 1
    }
}
