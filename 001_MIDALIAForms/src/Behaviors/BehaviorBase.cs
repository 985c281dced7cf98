using Xamarin.Forms;

namespace MIDALIA.Forms.Behaviors
{
    /// <summary>
    /// A behavior that keeps the object it is attached to in AssociatedObject.
    /// </summary>
    public abstract class BehaviorBase<T> : Behavior<T> where T : BindableObject
    {
        public T AssociatedObject { get; private set; }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;
        }

        protected override void OnDetachingFrom(T bindable)
        {
            base.OnDetachingFrom(bindable);
            AssociatedObject = null;
        }
    }
}
