using System;
using System.Linq.Expressions;

namespace Calnevio.Decoder.StreamNormalized.ParameterSet
{
    /// <summary>
    /// Creates an instance of a type at run time if the Type has a constructor that matches the parameters of the factory.
    /// </summary>
    /// <typeparam name="T">Type to create.</typeparam>
    /// <typeparam name="A">First parameter.</typeparam>
    public static class TypeFactory<T, A>
    {
        /// <summary>
        /// A factory, which implements the <see langword="new"/> operator.
        /// </summary>
        /// <param name="a">First parameter of the constructor.</param>
        /// <returns></returns>
        public static T Create(A a)
        {
            return MethodDelegate.Invoke(a);
        }

        /// <summary>
        /// Build a lambda expression to implement the method string.
        /// </summary>
        /// <returns></returns>
        private static Func<A, T> InitializeMethodDelegate()
        {
            // Returns null when T has no constructor taking exactly one A. Expression.New then
            // throws, which surfaces as a TypeInitializationException.
            var constructorInfo = typeof(T).GetConstructor(new[] { typeof(A) });
            var arg = Expression.Parameter(typeof(A));

            var @new = Expression.New(constructorInfo, arg);

            return Expression.Lambda<Func<A, T>>(@new, arg).Compile();
        }

        /// <summary>
        /// Compiled once per closed T and A pair, on the type's first use, and reused after that.
        /// </summary>
        private static readonly Func<A, T> MethodDelegate = InitializeMethodDelegate();
    }
}
