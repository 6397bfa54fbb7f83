using Newtonsoft.Json;

namespace Client.Entity
{
    /// <summary>
    /// The envelope of every API answer: its status, the error of a failed call, the result.
    /// </summary>
    public class ApiResponse<T>
    {
        [JsonProperty("status")]
        public ApiResponseStatus Status { get; set; }

        [JsonProperty("error")]
        public string Error { get; set; }

        [JsonProperty("result")]
        public T Result { get; set; }
    }
}
