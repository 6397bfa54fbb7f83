/*
 * The two outcomes of an API response: Ok or Error.
 */
namespace Client.Entity {
    public enum ApiResponseStatus {
        Ok,
        Error,
    }
}
