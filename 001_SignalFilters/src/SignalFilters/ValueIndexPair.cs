/*
 * Pairs a read-only value with an index and gives the pair value equality, so pairs with equal
 * parts compare and hash alike.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace SignalFilters
{
    /// <summary>
    /// Holds a value and an associated index number.
    /// </summary>
    internal sealed class ValueIndexPair<TValue, TIndex>
    {
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        private readonly TValue value;
        [DebuggerBrowsable( DebuggerBrowsableState.Never )]
        private readonly TIndex index;

        public TValue Value => value;
        public TIndex Index => index;

        [DebuggerHidden]
        public ValueIndexPair( TValue value, TIndex index )
        {
            this.value = value;
            this.index = index;
        }

        [DebuggerHidden]
        public override bool Equals( object obj )
        {
            // Both parts are compared with their default comparers, so a null part matches only a
            // null part, and a pair of other type arguments never matches.
            return (obj is ValueIndexPair<TValue, TIndex> other) &&
                EqualityComparer<TValue>.Default.Equals( value, other.value ) &&
                EqualityComparer<TIndex>.Default.Equals( index, other.index );
        }
        [DebuggerHidden]
        public override int GetHashCode()
        {
            // Hashing uses the same comparers as Equals, so equal pairs hash equally; unchecked
            // lets the constant product wrap instead of failing to compile.
            return (unchecked( 1140703263 * -1521134295 +
                EqualityComparer<TValue>.Default.GetHashCode( value ) ) * -1521134295 +
                EqualityComparer<TIndex>.Default.GetHashCode( index ) );
        }
        [DebuggerHidden]
        public override string ToString()
        {
            // Doubled braces print literal braces and null parts print as empty text; value 7 with
            // index 2 gives "{ Value = 7, Index = 2 }".
            return string.Format( null, "{{ Value = {0}, Index = {1} }}",
                value?.ToString(), index?.ToString() );
        }
    }
}
