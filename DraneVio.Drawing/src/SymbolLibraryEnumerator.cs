using System;
using System.Collections.Generic;
using System.Collections;

namespace DraneVio.Drawing
{
    /// <summary>
    /// Defines an enumerator of a symbol library. This class supports the simple iteration over the library collection.
    /// </summary>
    /// <remarks><para>This class implements <see cref="IEnumerator{T}"/> interface and <see cref="IEnumerator"/> or legacy code.</para>
    /// <para>Use <seealso cref="SymbolType"/> property to specify whether the enumerator must manage point, line or area symbols.</para>
    /// <para>The System.Collections.Generic.IEnumerator&lt;SymbolLibraryItem&gt; interface provide access to the following members:
    /// <see cref="System.Collections.Generic.IEnumerator&lt;T&gt;.Current"/>,
    /// <see cref="System.Collections.IEnumerator.MoveNext()"/> and <see cref="System.Collections.IEnumerator.Reset()"/>.</para>
    /// <para>The<see cref="System.Collections.IEnumerator.Current"/> member returns the same value as the System.Collections.Generic.IEnumerator.Current member.</para>
    /// </remarks>
    [Serializable]
    public class SymbolLibraryEnumerator :IEnumerator<SymbolLibraryItem>, IEnumerator, ISymbolsCountable
    {
        /// <summary>
        /// Holds -1 before the first MoveNext.
        /// </summary>
        int currentId;
        /// <summary>
        /// -1 marks the end of the enumeration. It is set by the library through the ref argument
        /// in MoveNext.
        /// </summary>
        int nextId;
        /// <summary>
        /// Left null by the parameterless constructor, in which case nextId starts at 0 until a
        /// type is set.
        /// </summary>
        Type symbolType;
        SymbolLibraryItem current;

        /// <summary>
        /// Inits a new instance of the <see cref="SymbolLibraryEnumerator"/> class.
        /// </summary>
        public SymbolLibraryEnumerator() 
        {
        }

        /// <summary>
        /// Inits a new instance of the <see cref="SymbolLibraryEnumerator"/> class with the specified symbol type.
        /// </summary>
        /// <param name="symbolType">The symbol type to enumerate.</param>
        public SymbolLibraryEnumerator(Type symbolType) 
        {
            this.SymbolType = symbolType;
        }

        /// <summary>
        /// Gets or sets the symbol type to enumerate. Must be <see cref="SymbolPoint"/>, <see cref="SymbolLine"/> or <see cref="SymbolArea"/>.
        /// </summary>
        /// <exception cref="DraneVioException">When set : unknown type.</exception>
        public virtual Type SymbolType 
        {
            get 
            {
                return this.symbolType;
            }
            set 
            {
                // Assigning the same type again does not reset the enumeration position.
                if (this.symbolType != value) 
                {
                    this.symbolType = value;
                    this.init();
                }
            }
        }

        private void init() 
        {
            // Resets the enumerator to before the first item; the first MoveNext then loads the
            // start id for the chosen type.
            this.currentId = -1;
            if (this.symbolType == typeof(SymbolPoint)) 
            {
                this.nextId = 0;
            }
            else if (this.symbolType == typeof(SymbolLine)) 
            {
                this.nextId = 10000;
            }
            else if (this.symbolType == typeof(SymbolArea)) 
            {
                this.nextId = 20000;
            }
            else 
            {
                // Any type other than the three base symbol types is rejected, including
                // subclasses such as SymbolAreaSimple.
                throw new DraneVioException("Symbol type not supported by this enumerator class");
            }
        }

        /// <summary>
        /// Sets the internal member current. This operation is provide to force selection behavior.
        /// </summary>
        protected virtual void SetCurrentSymbolLibraryItem(SymbolLibraryItem item) 
        {
            this.current = item;
        }

        #region IEnumerator<SymbolLibraryItem> Members

        /// <summary>
        /// Gets the current element in the collection. Implements the System.Collections.Generic.IEnumerator&lt;SymbolLibraryItem&gt; interface member.
        /// </summary>
        public virtual SymbolLibraryItem Current 
        {
            get 
            {
                return this.current;
            }
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Nothing special to do for this method. Implements the System.Collections.Generic.IEnumerator&lt;SymbolLibraryItem&gt; interface.
        /// </summary>
        public virtual void Dispose() 
        {
        }

        #endregion

        #region IEnumerator Members

        /// <summary>
        /// The non-generic Current returns the same item as the typed Current.
        /// </summary>
        object IEnumerator.Current 
        {
            get 
            {
                return this.Current;
            }
        }

        /// <summary>
        /// Advances the enumerator to the next element of the collection. Implements the System.Collections.IEnumerator interface member.
        /// </summary>
        /// <returns><b>true</b> if the enumerator was successfully advanced to the next element, otherwise, <b>false</b>.</returns>
        public virtual bool MoveNext() 
        {
            // Once the library has reported -1 as the next id, MoveNext keeps returning false
            // until Reset is called.
            if (this.nextId == -1) 
            {
                return false;
            }
            this.currentId = this.nextId;
            // GetSymbol returns the item for currentId and writes the following id, or -1, into
            // nextId.
            this.current = SymbolLibrary.GetSymbol(this.currentId, ref this.nextId);
            return true;
        }
        /// <summary>
        /// Sets the enumerator to its initial position. Implements the System.Collections.IEnumerator interface member.
        /// </summary>
        public virtual void Reset() 
        {
            this.init();
        }

        #endregion
        #region ISymbolsCountable Members

        /// <summary>
        /// Gets the total number of symbol. Implements the <see cref="ISymbolsCountable.Count"/> interface member.
        /// </summary>
        public virtual int Count 
        {
            get 
            {
                // The counts are fixed per symbol type and do not come from walking the library.
                if (this.symbolType == typeof(SymbolPoint)) 
                {
                    return SymbolLibrary.LIBRARY_POINT_SYMBOLS_COUNT;
                }
                else if (this.symbolType == typeof(SymbolLine)) 
                {
                    return SymbolLibrary.LIBRARY_LINES_SYMBOLS_COUNT;
                }
                else if (this.symbolType == typeof(SymbolArea)) 
                {
                    return SymbolLibrary.LIBRARY_POLYGONS_SYMBOLS_COUNT;
                }
                else 
                {
                    // -1 signals an unset or unsupported type, where the setter would throw
                    // instead.
                    return -1;
                }
            }
        }

        #endregion
    }
}
