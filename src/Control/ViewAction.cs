/*
 * Attached properties that let markup bind element events to view-model methods by name, using
 * reflection. Setting On parses its "Event:Method" pairs and adds one handler per event. Each
 * handler is a Call object that holds the element and the method name. The target and argument are
 * looked up each time the event fires, so later changes to Target, DataContext or Argument take
 * effect. The method is called with zero or one argument, and a returned Task is awaited.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace Client.Control
{
    /// <summary>
    /// Lets a view call a view-model method on an event: ViewAction.On="Click:JoinServer" (pairs
    /// separated by ';'). The method is looked up on Target, else on the element's DataContext. A
    /// method with one parameter gets Argument when it is set, else the element itself.
    /// </summary>
    public static class ViewAction
    {
        /// <summary>
        /// Attach runs whenever the value of On changes.
        /// </summary>
        public static readonly DependencyProperty OnProperty = DependencyProperty.RegisterAttached(
            "On", typeof(string), typeof(ViewAction), new PropertyMetadata(null, Attach));

        public static readonly DependencyProperty TargetProperty = DependencyProperty.RegisterAttached(
            "Target", typeof(object), typeof(ViewAction));

        public static readonly DependencyProperty ArgumentProperty = DependencyProperty.RegisterAttached(
            "Argument", typeof(object), typeof(ViewAction));

        public static string GetOn(DependencyObject element) => (string) element.GetValue(OnProperty);
        public static void SetOn(DependencyObject element, string value) => element.SetValue(OnProperty, value);
        public static object GetTarget(DependencyObject element) => element.GetValue(TargetProperty);
        public static void SetTarget(DependencyObject element, object value) => element.SetValue(TargetProperty, value);
        public static object GetArgument(DependencyObject element) => element.GetValue(ArgumentProperty);
        public static void SetArgument(DependencyObject element, object value) => element.SetValue(ArgumentProperty, value);

        private static void Attach(DependencyObject element, DependencyPropertyChangedEventArgs args)
        {
            // For example, "Click:Join; MouseDoubleClick:Open" adds two handlers. A name that is
            // not an event throws ArgumentException, and a pair without ':' fails when parts[1] is
            // read.
            foreach (var pair in ((string) args.NewValue).Split(';'))
            {
                var parts = pair.Split(':');
                var eventInfo = element.GetType().GetEvent(parts[0].Trim()) ??
                                throw new ArgumentException($"{element.GetType().Name} has no event {parts[0]}");
                var call = new Call(element, parts[1].Trim());
                // Binds Handle to this Call instance; parameter contravariance lets Handle's
                // (object, EventArgs) signature fit any handler type whose arguments derive from
                // EventArgs.
                eventInfo.AddEventHandler(element, Delegate.CreateDelegate(eventInfo.EventHandlerType, call, Call.HandleMethod));
            }
        }

        private class Call
        {
            /// <summary>
            /// Looked up once and reused for every handler that is created.
            /// </summary>
            public static readonly MethodInfo HandleMethod = typeof(Call).GetMethod(nameof(Handle));

            private readonly DependencyObject _element;
            private readonly string _method;

            public Call(DependencyObject element, string method)
            {
                _element = element;
                _method = method;
            }

            /// <summary>
            /// A failing call surfaces on the dispatcher, where the unhandled exception handler
            /// reports it.
            /// </summary>
            public async void Handle(object sender, EventArgs args)
            {
                // Resolved on every event, so Target takes precedence and the DataContext in
                // effect at that moment is used otherwise.
                var target = GetTarget(_element) ?? (_element as FrameworkElement)?.DataContext;
                var method = target?.GetType().GetMethod(_method);
                // If the target has no public method of that name, the event is ignored; an
                // overloaded name makes GetMethod throw an AmbiguousMatchException.
                if (method == null)
                    return;
                // Checks whether Argument was set at all, not whether it is null, so an explicitly
                // set null is passed as null rather than the element.
                var argumentSet = DependencyPropertyHelper.GetValueSource(_element, ArgumentProperty).BaseValueSource != BaseValueSource.Default;
                var argument = argumentSet ? GetArgument(_element) : _element;
                // The argument array is sized for one parameter, so a method with two or more
                // parameters fails inside Invoke.
                var result = method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
                // Awaiting the task makes its exception surface here too.
                if (result is Task task)
                    await task;
            }
        }
    }
}
