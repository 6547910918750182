using System.Collections;
using System.Collections.Generic;

namespace EDatevReplicatorSDDInterop
{
    /// <summary>
    /// ResettableIterator
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class ResettableIterator<T> : IEnumerable<T>
    {
        private IEnumerable<T> source;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="source"></param>
        public ResettableIterator(IEnumerable<T> source)
        {
            this.source = source;
        }// end ctor

        /// <summary>
        /// GetEnumerator
        /// </summary>
        /// <returns></returns>
        public IEnumerator<T> GetEnumerator()
        {
            // Each enumeration starts from a new enumerator of the source, so enumerating more
            // than once works if the source allows it.
            return new Enumerator(source);
        }// end method

        /// <summary>
        /// Enumerator
        /// </summary>
        class Enumerator : IEnumerator<T>
        {
            private IEnumerable<T> source;
            private IEnumerator<T> wrapped;

            /// <summary>
            /// ctor
            /// </summary>
            /// <param name="source"></param>
            public Enumerator(IEnumerable<T> source)
            {
                this.source = source;
                this.wrapped = source.GetEnumerator();
            }// end ctor

            /// <summary>
            /// Reset
            /// </summary>
            public void Reset()
            {
                // Reset gets a new enumerator from the source instead of calling Reset on the
                // wrapped one, which many iterators do not support.
                if (wrapped != null)
                    wrapped.Dispose();

                wrapped = source.GetEnumerator();
            }// end method

            /// <summary>
            /// MoveNext
            /// </summary>
            /// <returns></returns>
            public bool MoveNext()
            {
                // After Dispose, wrapped is null, so MoveNext and Current throw
                // NullReferenceException.
                return wrapped.MoveNext();
            }

            /// <summary>
            /// Current
            /// </summary>
            public T Current
            {
                get { return this.wrapped.Current; }
            }// end prop

            /// <summary>
            /// Current
            /// </summary>
            object IEnumerator.Current
            {
                get { return this.wrapped.Current; }
            }// end prop

            /// <summary>
            /// Dispose
            /// </summary>
            public void Dispose()
            {
                if (wrapped != null)
                {
                    wrapped.Dispose();
                    wrapped = null;
                }
            }// end method
        }// end class

        /// <summary>
        /// IEnumerable.GetEnumerator
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }// end method
    }// end class

    internal static class Extensions
    {
        public static IEnumerable<T> AsResettable<T>(this IEnumerable<T> source)
        {
            return new ResettableIterator<T>(source);
        }// end method
    }// end class
}// end namespace
