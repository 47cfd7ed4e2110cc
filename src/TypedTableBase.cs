using System.Collections.Generic;
using System.Query;
using System.Runtime.Serialization;

namespace System.Data
{
    /// <summary>
    /// Defines the base class for a table with strongly typed rows.
    /// </summary>
    /// <typeparam name="T">The type of row in the table.</typeparam>
    public abstract class TypedTableBase<T> : DataTable, IEnumerable<T> 
        where T : DataRow
    {
        /// <summary>
        /// Initializes a new instance of the System.Data.TypedTableBase&lt;T&gt; class.
        /// </summary>
        public TypedTableBase()
            : base()
        { }

        /// <summary>
        /// Implements the System.Data.TypedTableBase&lt;T&gt; class with the specified System.Runtime.Serialization.SerializationInfo
        /// and System.Runtime.Serialization.StreamingContext.
        /// </summary>
        /// <param name="info">The data necessary to serialize or deserialize an object.</param>
        /// <param name="context">Description of the source and destination of a given serialized stream.</param>
        public TypedTableBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        /// <summary>
        /// Returns System.Collections.IEnumerator that iterates through System.Data.TypedTableBase&lt;T&gt;.
        /// </summary>
        /// <returns>System.Collections.IEnumerator that iterates through System.Data.TypedTableBase&lt;T&gt;.</returns>
        public IEnumerator<T> GetEnumerator()
        {
            // Cast<T> throws InvalidCastException on reaching a row that is not a T. The rows are
            // read from the live Rows collection.
            return Rows.Cast<T>().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic interface forwards to the typed enumerator, so both walk the same
            // sequence.
            return GetEnumerator();
        }
    }
}
