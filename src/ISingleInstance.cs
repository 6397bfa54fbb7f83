/*
 * Attaches single-instance handling and raises an event carrying a URL when another instance
 * starts.
 */
using System.IO.Pipes;
using System.Security.Principal;
using System.Security.AccessControl;

namespace Client {
    public interface ISingleInstance {
        void Attach();
        event SingleInstanceEventHandler OnOtherInstanceStarted;
    }
}
