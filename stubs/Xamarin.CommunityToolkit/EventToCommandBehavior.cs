// Stand-in for Xamarin.CommunityToolkit's EventToCommandBehavior (Xamarin.CommunityToolkit.Behaviors): runs Command, with the event's arguments, each time the view raises the event named EventName.
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Behaviors
{
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), default(string));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior), default(ICommand));

        static readonly MethodInfo OnEventMethod = typeof(EventToCommandBehavior).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic);

        EventInfo eventInfo;
        Delegate handler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// Takes the view's BindingContext, so Command can be bound to the view's view model.
        /// </summary>
        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;
            // In this stub EventName is read only here, so setting it after the behavior is
            // attached hooks no new event; the toolkit's behavior registers again when EventName
            // changes.
            eventInfo = bindable.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"{bindable.GetType().Name} has no event {EventName}");
            handler = OnEventMethod.CreateDelegate(eventInfo.EventHandlerType, this);
            eventInfo.AddEventHandler(bindable, handler);
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            eventInfo.RemoveEventHandler(bindable, handler);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            BindingContext = null;
            base.OnDetachingFrom(bindable);
        }

        void OnBindingContextChanged(object sender, EventArgs e) => BindingContext = ((BindableObject)sender).BindingContext;

        void OnEvent(object sender, EventArgs e)
        {
            if (Command?.CanExecute(e) == true)
                Command.Execute(e);
        }
    }
}
