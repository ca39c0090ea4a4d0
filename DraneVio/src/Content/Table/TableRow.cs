using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace DraneVio.Content.Table
{
    /// <summary>
    /// Fixed-size list with exactly one cell per field. A cell's value must have its field's exact
    /// type. Methods that would change the cell count throw.
    /// </summary>
    [Serializable]
    public class TableRow : IList
    {
        private TableFields fields;
        private object[] cells;

        /// <summary>
        /// Initializes a new instance of the <see cref="TableRow"/> class.
        /// </summary>
        /// <param name="fields">The fields.</param>
        public TableRow(TableFields fields)
        {
            // The cell count is taken from fields.Count here and never changes afterwards.
            if (fields == null || fields.Count == 0)
            {
                throw new ArgumentException("Fields cannot be empty");
            }
            this.fields = fields;
            //Create the cells
            cells = new object[fields.Count];
        }

        /// <summary>
        /// Gets the fields.
        /// </summary>
        /// <value>The fields.</value>
        public TableFields Fields
        {
            get { return fields; }
        }

        #region IList Members

        /// <summary>
        /// Adds the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public int Add(object value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            // Empties every cell but keeps the length and the binding to the same fields.
            for (int i = 0; i < cells.Length; i++)
            {
                cells[i] = null;
            }
        }

        /// <summary>
        /// Determines whether the specified value contains value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// 	<c>true</c> if the specified value contains value; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(object value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Indexes the of.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public int IndexOf(object value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Inserts the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="value">The value.</param>
        public void Insert(int index, object value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets a value indicating whether this instance is fixed size.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is fixed size; otherwise, <c>false</c>.
        /// </value>
        public bool IsFixedSize
        {
            // Always true, because Count always equals the field count fixed in the constructor.
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadOnly
        {
            // Cells stay writable through the indexer even though the size is fixed.
            get { return false; }
        }

        /// <summary>
        /// Removes the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void Remove(object value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Removes at.
        /// </summary>
        /// <param name="index">The index.</param>
        public void RemoveAt(int index)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Gets or sets the <see cref="System.Object"/> at the specified index.
        /// </summary>
        /// <value></value>
        public object this[int index]
        {
            get
            {
                return cells[index];
            }
            set
            {
                // The match is exact, by GetType. A subclass or a convertible value is rejected,
                // so an int set into a double field throws. A null value cannot be stored through
                // this setter; Clear is the way to empty cells.
                if (value.GetType() != fields[index].Type)
                {
                    throw new InvalidCastException("Field type does not match value type");
                }
                cells[index] = value;
            }
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="index">The index.</param>
        public void CopyTo(Array array, int index)
        {
            // Writes Count cells in column order starting at index. The array needs room for them,
            // and SetValue throws if a cell does not fit the array's element type.
            int copyIndex = index;
            for (int i = 0; i < Count; i++)
            {
                array.SetValue(cells[i], copyIndex);
                copyIndex++;
            }
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get { return (cells.Length); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is synchronized.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is synchronized; otherwise, <c>false</c>.
        /// </value>
        public bool IsSynchronized
        {
            // Synchronization is delegated to the underlying cell array.
            get { return cells.IsSynchronized; }
        }

        /// <summary>
        /// Gets the sync root.
        /// </summary>
        /// <value>The sync root.</value>
        public object SyncRoot
        {
            get { return cells.SyncRoot; }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            return cells.GetEnumerator();
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with this instance.</param>
        /// <returns>
        /// 	<c>true</c> if the specified <see cref="System.Object"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Delegates to the == operator, so equality means the same fields instance and equal
            // cells.
            return obj is TableRow && ((TableRow)obj) == this;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Joins each cell's ToString with "&&" after it, writing nothing for a null cell. This
            // keeps column positions apart: cells {1, null, "a"} give "1&&&&a&&". Equal rows have
            // equal cells and so produce the same hash.
            StringBuilder builder = new StringBuilder();
            for (int column = 0; column < Fields.Count; column++)
            {
                if (this[column] != null)
                {
                    builder.Append(this[column].ToString());
                }
                builder.Append("&&");
            }
            return builder.ToString().GetHashCode();
        }

        /// <summary>
        /// operator
        /// </summary>
        /// <param name="row1">The row1.</param>
        /// <param name="row2">The row2.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==(TableRow row1, TableRow row2)
        {
            if (object.ReferenceEquals(row1, row2)) return true;
            if (object.ReferenceEquals(row1, null) || object.ReferenceEquals(row2, null))
                return false;
            // Rows built on different TableFields instances are never equal, even if the layout
            // and values match.
            if (!object.ReferenceEquals(row1.Fields, row2.Fields))
                return false;
            for (int columnIndex = 0; columnIndex < row1.Fields.Count; columnIndex++)
            {
                // object.Equals treats two null cells as equal and uses each value's own Equals.
                if (!object.Equals(row1[columnIndex], row2[columnIndex]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// operator
        /// </summary>
        /// <param name="row1">The row1.</param>
        /// <param name="row2">The row2.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=(TableRow row1, TableRow row2)
        {
            return !(row1 == row2);
        }

        #endregion
    }
}
