/*
 * Reads a named property of a wrapped object through cached getter delegates rather than a
 * reflection call on each read.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace CyveNo.Function
{
    public class PropertyValue<T>
    {
        public PropertyValue(T obj)
        {
            Target = obj;
        }

        public T Target { get; private set; }

        /// <summary>
        /// The cache is static, so it is shared by every instance with the same T and keyed only by
        /// property name.
        /// </summary>
        static ConcurrentDictionary<string, MemberGetDelegate> _memberGetDelegate = new ConcurrentDictionary<string, MemberGetDelegate>();
        delegate object MemberGetDelegate(T obj);

        public object Get(string name)
        {
            // Under concurrent first use, BuildDelegate may run more than once for a name, but
            // only one delegate is kept.
            var func = _memberGetDelegate.GetOrAdd(name, BuildDelegate);
            return func(Target);
        }

        MemberGetDelegate BuildDelegate(string name)
        {

            var property = typeof(T).GetProperty(name);
            // The getter is bound as an open-instance delegate, so the object passed in becomes
            // the getter's target; the name must match a public instance property of T.
            return (MemberGetDelegate)Delegate.CreateDelegate(typeof(MemberGetDelegate), property.GetGetMethod());
        }
    }
}
