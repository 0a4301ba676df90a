using Newtonsoft.Json;

namespace ObsaDex.CloudServices.Api.Apis.Profile
{
    public class ProfileItem
    {
        public ProfileItemType Type { get; set; }

        public string RawValue { get; set; }

        public ProfileItem(string value, ProfileItemType type)
        {
            RawValue = value;
            Type = type;
        }

        // Some servers, like Users, report everything as a string. So if no type
        // is specified try to just use the stored value.
        public ProfileItem(string value)
        {
            RawValue = value;
            Type = ProfileItemType.String;
        }

        public T AsType<T>() where T : class
        {
            return typeof (T) == typeof (string) ? RawValue as T : JsonConvert.DeserializeObject<T>(RawValue);
        }
	}
}
