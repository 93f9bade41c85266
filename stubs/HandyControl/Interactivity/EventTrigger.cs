// Stand-in for HandyControl (HandyControl.dll): the trigger that runs its actions when a named
// event of the element it is attached to is raised (CyveNo's XAML: Loaded, Closing, Deactivated).
using System;
using System.Reflection;
using System.Windows;

namespace HandyControl.Interactivity
{
    public class EventTrigger : TriggerBase
    {
        public static readonly DependencyProperty EventNameProperty = DependencyProperty.Register(
            "EventName", typeof(string), typeof(EventTrigger), new FrameworkPropertyMetadata("Loaded", OnEventNameChanged));

        private static readonly MethodInfo OnEventMethod = typeof(EventTrigger).GetMethod("OnEvent", BindingFlags.Instance | BindingFlags.NonPublic);

        private EventInfo _event;
        private Delegate _handler;

        public EventTrigger()
        {
        }

        public EventTrigger(string eventName)
        {
            EventName = eventName;
        }

        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            RegisterEvent(EventName);
        }

        protected override void OnDetaching()
        {
            UnregisterEvent();
            base.OnDetaching();
        }

        private static void OnEventNameChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var trigger = (EventTrigger)sender;
            if (trigger.AssociatedObject == null) return;
            trigger.UnregisterEvent();
            trigger.RegisterEvent((string)args.NewValue);
        }

        private void RegisterEvent(string eventName)
        {
            if (AssociatedObject == null || string.IsNullOrEmpty(eventName)) return;
            // Only the element the trigger is attached to is searched; the library's trigger can
            // also listen on a SourceObject or SourceName, which this stub lacks.
            var eventInfo = AssociatedObject.GetType().GetEvent(eventName);
            if (eventInfo == null)
                throw new ArgumentException("The event '" + eventName + "' is not found on " + AssociatedObject.GetType().Name + ".");
            _handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, OnEventMethod);
            eventInfo.AddEventHandler(AssociatedObject, _handler);
            _event = eventInfo;
        }

        private void UnregisterEvent()
        {
            if (_event != null && _handler != null && AssociatedObject != null)
                _event.RemoveEventHandler(AssociatedObject, _handler);
            _event = null;
            _handler = null;
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }
    }
}
