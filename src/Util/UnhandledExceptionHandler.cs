using System;
using System.Windows;
using Client.Log.Interface;
using Client.Util.Interface;
using NLog;

namespace Client.Util
{
    /// <summary>
    /// Logs what nothing else caught and tells the user. The dispatcher's exceptions are handled,
    /// so the program goes on.
    /// </summary>
    public class UnhandledExceptionHandler : IUnhandledExceptionHandler
    {
        private readonly ILogger _logger;

        public UnhandledExceptionHandler(ILogProvider logProvider)
        {
            _logger = logProvider.GetLogger(nameof(UnhandledExceptionHandler));
        }

        public void Attach()
        {
            AppDomain.CurrentDomain.UnhandledException += (sender, args) => Report(args.ExceptionObject as Exception);
            Application.Current.DispatcherUnhandledException += (sender, args) =>
            {
                args.Handled = true;
                Report(args.Exception);
            };
        }

        private void Report(Exception exception)
        {
            _logger.Error(exception, "unhandled exception");
            MessageBox.Show(exception?.GetBaseException().Message ?? "Unknown error", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
