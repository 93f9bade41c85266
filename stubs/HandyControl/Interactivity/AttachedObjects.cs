// Stand-in for HandyControl (HandyControl.dll): the Blend-style behaviors and triggers it carries
// in HandyControl.Interactivity, worked out from how CyveNo's XAML and TimeBar use them. They are
// Freezables held in collections set as attached values, so bindings on them see the element's
// DataContext.
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Media.Animation;

namespace HandyControl.Interactivity
{
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject { get; }

        void Attach(DependencyObject dependencyObject);

        void Detach();
    }

    /// <summary>A collection whose items are attached to the element the collection is attached to.</summary>
    public abstract class AttachableCollection<T> : FreezableCollection<T>, IAttachedObject
        where T : DependencyObject, IAttachedObject
    {
        internal AttachableCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (Equals(dependencyObject, AssociatedObject)) return;
            if (AssociatedObject != null) throw new InvalidOperationException("The collection is already attached to another element.");
            AssociatedObject = dependencyObject;
            foreach (var item in this) item.Attach(dependencyObject);
        }

        public void Detach()
        {
            foreach (var item in this) item.Detach();
            AssociatedObject = null;
        }

        /// <summary>
        /// Unlike the Blend-style collection, this stub keeps no snapshot of its items: a Reset, as
        /// from Clear, comes with null OldItems, so the removed items stay attached, and an item
        /// added twice raises no error.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (AssociatedObject == null) return;
            if (e.OldItems != null)
                foreach (T item in e.OldItems) item.Detach();
            if (e.NewItems != null)
                foreach (T item in e.NewItems) item.Attach(AssociatedObject);
        }
    }

    public sealed class BehaviorCollection : AttachableCollection<Behavior>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection();
        }
    }

    public sealed class TriggerCollection : AttachableCollection<TriggerBase>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new TriggerCollection();
        }
    }

    public class TriggerActionCollection : AttachableCollection<TriggerAction>
    {
        protected override Freezable CreateInstanceCore()
        {
            return new TriggerActionCollection();
        }
    }

    /// <summary>Attached Triggers and Behaviors, made on first read and attached to the element.</summary>
    public static class Interaction
    {
        private static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached(
            "ShadowTriggers", typeof(TriggerCollection), typeof(Interaction), new FrameworkPropertyMetadata(null, OnCollectionChanged));

        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new FrameworkPropertyMetadata(null, OnCollectionChanged));

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            var triggers = (TriggerCollection)obj.GetValue(TriggersProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection();
                obj.SetValue(TriggersProperty, triggers);
            }
            return triggers;
        }

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }

        private static void OnCollectionChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var oldCollection = args.OldValue as IAttachedObject;
            var newCollection = args.NewValue as IAttachedObject;
            if (oldCollection != null && oldCollection.AssociatedObject != null) oldCollection.Detach();
            if (newCollection != null && newCollection.AssociatedObject == null) newCollection.Attach(obj);
        }
    }

    /// <summary>What behaviors, triggers and actions share: one element they are attached to.</summary>
    public abstract class AttachedObject : Animatable, IAttachedObject
    {
        private DependencyObject _associatedObject;

        internal AttachedObject()
        {
        }

        DependencyObject IAttachedObject.AssociatedObject
        {
            get { return _associatedObject; }
        }

        internal DependencyObject Associated
        {
            get { return _associatedObject; }
        }

        public void Attach(DependencyObject dependencyObject)
        {
            if (Equals(dependencyObject, _associatedObject)) return;
            if (_associatedObject != null) throw new InvalidOperationException(GetType().Name + " is already attached to another element.");
            CheckAssociatedType(dependencyObject);
            WritePreamble();
            _associatedObject = dependencyObject;
            WritePostscript();
            OnAttachedCore();
        }

        public void Detach()
        {
            OnDetachingCore();
            WritePreamble();
            _associatedObject = null;
            WritePostscript();
        }

        internal virtual void CheckAssociatedType(DependencyObject dependencyObject)
        {
        }

        internal abstract void OnAttachedCore();

        internal abstract void OnDetachingCore();

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public abstract class Behavior : AttachedObject
    {
        private readonly Type _associatedType;

        internal Behavior(Type associatedType)
        {
            _associatedType = associatedType;
        }

        protected DependencyObject AssociatedObject
        {
            get { return Associated; }
        }

        internal override void CheckAssociatedType(DependencyObject dependencyObject)
        {
            if (dependencyObject != null && !_associatedType.IsInstanceOfType(dependencyObject))
                throw new InvalidOperationException(GetType().Name + " can only be attached to " + _associatedType.Name + ".");
        }

        internal override void OnAttachedCore()
        {
            OnAttached();
        }

        internal override void OnDetachingCore()
        {
            OnDetaching();
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior() : base(typeof(T))
        {
        }

        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }

    [System.Windows.Markup.ContentProperty("Actions")]
    public abstract class TriggerBase : AttachedObject
    {
        private static readonly DependencyPropertyKey ActionsPropertyKey = DependencyProperty.RegisterReadOnly(
            "Actions", typeof(TriggerActionCollection), typeof(TriggerBase), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ActionsProperty = ActionsPropertyKey.DependencyProperty;

        internal TriggerBase()
        {
            SetValue(ActionsPropertyKey, new TriggerActionCollection());
        }

        public DependencyObject AssociatedObject
        {
            get { return Associated; }
        }

        public TriggerActionCollection Actions
        {
            get { return (TriggerActionCollection)GetValue(ActionsProperty); }
        }

        internal override void OnAttachedCore()
        {
            Actions.Attach(AssociatedObject);
            OnAttached();
        }

        internal override void OnDetachingCore()
        {
            OnDetaching();
            Actions.Detach();
        }

        /// <summary>
        /// This stub runs the actions straight away, whereas Blend-style triggers first raise
        /// PreviewInvoke, whose handlers can cancel the run.
        /// </summary>
        protected void InvokeActions(object parameter)
        {
            foreach (var action in Actions) action.CallInvoke(parameter);
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }

    public abstract class TriggerAction : AttachedObject
    {
        public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.Register(
            "IsEnabled", typeof(bool), typeof(TriggerAction), new FrameworkPropertyMetadata(true));

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public DependencyObject AssociatedObject
        {
            get { return Associated; }
        }

        internal override void OnAttachedCore()
        {
        }

        internal override void OnDetachingCore()
        {
        }

        internal void CallInvoke(object parameter)
        {
            if (IsEnabled) Invoke(parameter);
        }

        protected abstract void Invoke(object parameter);
    }
}
