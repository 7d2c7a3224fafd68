using System;

namespace WebCore.Utils
{
    /// <summary>
    /// Base implementation of the Singleton pattern
    /// </summary>
    /// Implements the 'Singleton Pattern' in C#
    public abstract class LazySingleton<T> where T : class
    {
        /// <summary>
        /// Thread-safe lazy creation; one instance per closed type T.
        /// </summary>
        private static readonly Lazy<T> _instance =
            new Lazy<T>(CreateInstance, true);

        public static T Instance => _instance.Value;

        private static T CreateInstance()
        {
            // The true flag lets a non-public constructor be used, so T may keep its constructor
            // private.
            return Activator.CreateInstance(typeof(T), true) as T;
        }

        protected LazySingleton()
        {
        }
    }
}
