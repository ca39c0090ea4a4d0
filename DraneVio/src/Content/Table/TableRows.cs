using System;
using System.Collections;
using System.Collections.Generic;

namespace DraneVio.Content.Table
{
    /// <summary>
    /// Rows are bound to a single DataFeaturesTable. Add, Insert, the indexer setter and AddRange
    /// all require a row built on that table's own Fields instance.
    /// </summary>
    [Serializable]
    public class TableRows : IList<TableRow>
    {
        private DataFeaturesTable table;
        private List<TableRow> rows = new List<TableRow>();

        /// <summary>
        /// Initializes a new instance of the <see cref="TableRows"/> class.
        /// </summary>
        /// <param name="table">The table.</param>
        public TableRows(DataFeaturesTable table)
        {
            if (table == null)
            {
                throw new ArgumentException("Fields cannot be empty");
            }
            this.table = table;
        }

        private void ValidateRow(TableRow row)
        {
            // The check is by reference identity. A row made from a separate TableFields with the
            // same layout is rejected.
            if (TableFields.IsNullOrEmpty(row.Fields) || (!object.ReferenceEquals(row.Fields, table.Fields)))
                throw new ArgumentException("Row was not created by this table.");
        }

        /// <summary>
        /// Adds the range.
        /// </summary>
        /// <param name="rows">The rows.</param>
        public void AddRange(IEnumerable<TableRow> rows)
        {
            // Rows are added one by one. If one fails validation, the rows before it remain added.
            foreach (TableRow row in rows)
            {
                Add(row);
            }
        }

        #region IList<TableRow> Members

        /// <summary>
        /// Indexes the of.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns></returns>
        public int IndexOf(TableRow row)
        {
            // Matches by reference only. Contains and Remove go through List, which uses
            // TableRow.Equals. So a value-equal copy can make Contains return true while IndexOf
            // returns -1, and Remove may take out a different but equal row.
            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                if (object.ReferenceEquals(row, rows[rowIndex]))
                    return rowIndex;
            }
            return -1;
        }

        /// <summary>
        /// Inserts the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="row">The row.</param>
        public void Insert(int index, TableRow row)
        {
            ValidateRow(row);
            rows.Insert(index, row);
        }

        /// <summary>
        /// Removes at.
        /// </summary>
        /// <param name="index">The index.</param>
        public void RemoveAt(int index)
        {
            // No validation is needed, since removing a row cannot break the binding of the
            // remaining rows.
            rows.RemoveAt(index);
        }

        /// <summary>
        /// Gets or sets the <see cref="TableRow"/> at the specified index.
        /// </summary>
        /// <value></value>
        public TableRow this[int index]
        {
            get
            {
                return rows[index];
            }
            set
            {
                ValidateRow(value);
                rows[index] = value;
            }
        }

        #endregion

        #region ICollection<TableRow> Members

        /// <summary>
        /// Adds the specified row.
        /// </summary>
        /// <param name="row">The row.</param>
        public void Add(TableRow row)
        {
            ValidateRow(row);
            rows.Add(row);

        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            rows.Clear();
        }

        /// <summary>
        /// Determines whether this instance contains the specified row.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns>
        /// 	<c>true</c> if this instance contains the specified row; otherwise, <c>false</c>.
        /// </returns>
        public bool Contains(TableRow row)
        {
            return rows.Contains(row);
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="arrayIndex">The array index.</param>
        public void CopyTo(TableRow[] array, int arrayIndex)
        {
            // Writes Count rows in order from arrayIndex, so the array must have room for all of
            // them.
            int copyIndex = arrayIndex;
            for (int i = 0; i < Count; i++)
            {
                array.SetValue(rows[i], copyIndex);
                copyIndex++;
            }
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get { return rows.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Removes the specified row.
        /// </summary>
        /// <param name="row">The row.</param>
        public bool Remove(TableRow row)
        {
            return rows.Remove(row);
        }

        #endregion

        #region IEnumerable<TableRow> Members

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<TableRow> GetEnumerator()
        {
            return ((IEnumerable<TableRow>)rows).GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)rows).GetEnumerator();
        }

        #endregion
    }
}
