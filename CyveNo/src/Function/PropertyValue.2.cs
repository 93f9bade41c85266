/*
 * Reads public instance properties of a wrapped object by name. It uses getter delegates cached
 * per property name in one static dictionary, which all instances with the same T share.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace CyveNo.Function
{
   public  class PropertyValue<T>
    {
        public PropertyValue(T obj) { Target = obj; }

        public T Target { get; private set; }

        public object Get(string name)
        {
            return _memberGetDelegate.GetOrAdd(name, BuildDelegate).Invoke(Target);
        }

        private delegate object MemberGetDelegate(T obj);

        private static ConcurrentDictionary<string, MemberGetDelegate> _memberGetDelegate = new ConcurrentDictionary<string, MemberGetDelegate>();

        private MemberGetDelegate BuildDelegate(string name)
        {
            PropertyInfo prop = typeof(T).GetProperty(name);

            // The getter is bound as an open delegate; an unknown name leaves prop null and
            // throws, and a value-type property does not match the object return type, so
            // CreateDelegate throws.
            return (MemberGetDelegate)Delegate.CreateDelegate(typeof(MemberGetDelegate), prop.GetGetMethod());
        }
    }
}
