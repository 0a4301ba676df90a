/*
 * NotSet is declared first, so default(LicenseType) equals NotSet.
 */
namespace ObsaDex.CloudServices.Api.Apis.Activation
{
    public enum LicenseType
    {
        NotSet,
        SingleUser,
        MultiUser
    }
}
