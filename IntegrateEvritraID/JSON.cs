namespace Privilge.IntegrateEvritraID
{
    using Newtonsoft.Json;

    public static class JSON
    {
        public static T ConvertFromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
