using Client.Util.Interface;
using Microsoft.Win32;

namespace Client.Util {
    /// <summary>
    /// A single call that ensures a user protocol is registered.
    /// </summary>
    public interface IUserProtocolHandler {
        void EnsureProtocolRegistered();
    }
}
