using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;

namespace Client
{
    /// <summary>
    /// One instance per user: the first holds a named mutex and listens on a named pipe; a later
    /// start sends its link over the pipe to the first and exits.
    /// </summary>
    public class SingleInstance : ISingleInstance
    {
        private readonly string _name;
        private readonly string _link;
        private readonly Action _exit;
        private Mutex _mutex;

        public SingleInstance(string name, string link, Action exit)
        {
            _name = $"{name}-{Environment.UserName}";
            _link = link;
            _exit = exit;
        }

        public event SingleInstanceEventHandler OnOtherInstanceStarted;

        public void Attach()
        {
            _mutex = new Mutex(true, _name, out var first);
            if (first)
            {
                Task.Run(Listen);
                return;
            }

            using (var pipe = new NamedPipeClientStream(".", _name, PipeDirection.Out))
            {
                pipe.Connect(5000);
                using (var writer = new StreamWriter(pipe))
                    writer.Write(_link ?? "");
            }

            _exit();
        }

        private void Listen()
        {
            while (true)
            {
                using (var pipe = new NamedPipeServerStream(_name, PipeDirection.In))
                {
                    pipe.WaitForConnection();
                    using (var reader = new StreamReader(pipe))
                        OnOtherInstanceStarted?.Invoke(reader.ReadToEnd());
                }
            }
        }
    }
}
