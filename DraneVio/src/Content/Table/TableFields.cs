/*
 * An ordered list of TableField columns that can be bound to one DataFeaturesTable. The inner list
 * is created on the first AddField, so an empty set holds null. Count, the lookups and enumeration
 * cope with that by returning 0, null, -1 or an empty enumerator. Once Table is set, adding or
 * removing fields throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DraneVio.Content.Table
{
    [Serializable]
    public class TableFields : IEnumerable
    {
        private DataFeaturesTable table;

        private List<TableField> fields;

        public DataFeaturesTable Table
        {
            get { return table; }
            internal set { table = value; }
        }

        public TableField this[int index]
        {
            get { return fields[index]; }
            set { fields[index] = value; }
        }

        public int Count
        {
            get
            {
                if (fields != null) return fields.Count;
                return 0;
            }
        }

        public void AddField(TableField field)
        {
            // Table has only an internal setter, and DataFeaturesTable sets it when the set is
            // assigned to its Fields.
            if (table != null)
                throw new DraneVioException("Operation is not allowed if associated with a DataFeaturesTable");

            if (fields == null) fields = new List<TableField>();
            fields.Add(field);
        }

        public bool RemoveField(TableField field)
        {
            if (table != null)
                throw new DraneVioException("Operation is not allowed if associated with a DataFeaturesTable");

            if (fields == null) return false;
            return fields.Remove(field);
        }

        public TableField FindFieldByName(string name)
        {
            if (fields == null) return null;

            foreach (TableField field in fields)
            {
                // Matching uses string equality, so with duplicate names the first matching field
                // is returned.
                if (field.Name == name) return field;
            }
            return null;
        }

        public TableField FindFieldByTitle(string title)
        {
            if (fields == null) return null;

            foreach (TableField field in fields)
            {
                if (field.Title == title) return field;
            }
            return null;
        }

        public int IndexOf(TableField field)
        {
            if (fields == null) return -1;

            for (int i = 0; i < fields.Count; i++)
            {
                // Identity, not name, decides a match, so a different TableField object with the
                // same name gives -1.
                if (object.ReferenceEquals(field, fields[i])) return i;
            }
            return -1;
        }

        public static bool IsNullOrEmpty(TableFields fields)
        {
            return fields == null || fields.Count == 0;
        }

        public IEnumerator GetEnumerator()
        {
            // A set with no list yet enumerates as empty.
            if (fields == null) return new TableField[0].GetEnumerator();
            return fields.GetEnumerator();
        }
    }
}
