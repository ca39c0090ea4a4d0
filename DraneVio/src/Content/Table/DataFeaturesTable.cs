/*
 * Models a named feature table whose TableFields describe the columns and whose TableRows hold the
 * records. Static TableAnalysis helpers locate geometry columns and pull values out of rows.
 * Assigning Fields binds that field set to this table, which blocks further adds and removes, and
 * starts a new empty TableRows. HasData looks only at the fields, so a table with columns but no
 * rows still counts as having data.
 */
using System;
using System.Collections.Generic;
using DraneVio.Geometries;

namespace DraneVio.Content.Table
{
    [Serializable]
    public class DataFeaturesTable : DataObject
    {
        private string name; //name of the table (to record in a table in DBMS or filename when in export)

        private TableFields fields; //have all fields of the table

        private TableRows rows;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public TableFields Fields
        {
            get { return fields; }
            set {
                // Assigning the same field set returns early, so the current rows are kept.
                if (object.ReferenceEquals(fields, value)) return;
                
                ClearData();
                fields = value;
                // Once Table is set, AddField and RemoveField throw, so the columns stay fixed
                // while rows are built on them.
                fields.Table = this;
                //re-init records
                fields = value;
                rows = new TableRows(this);
            }
        }



        public TableRows Rows
        {
            get { return rows; }
            set { rows = value; }
        }

        public override bool HasData()
        {
            return fields!=null && fields.Count > 0;
        }

        public override void ClearData()
        {
            if (rows != null)
            {
               rows.Clear();
               rows = null;
            }
        }
    }
    public static class TableAnalysis{
        public static int GetGeometryIndex(DataFeaturesTable table)
        {
            return GetGeometryIndex(table.Fields);
        }
        public static int GetGeometryIndex(TableRow row)
        {
            return GetGeometryIndex(row.Fields);
        }
        public static int GetGeometryIndex(TableRows rows)
        {
            if (rows.Count == 0) return -1;
            return GetGeometryIndex(rows[0].Fields);
        }

        
        /// <summary>
        /// A geometry column of any type other than Envelope is returned at once. An Envelope
        /// column is returned only when no other geometry column exists, and the last such column
        /// wins. Example: geometry flags on column 1 (Envelope) and column 3 (another type) return
        /// 3. With only column 1 flagged the result is 1, and with none it is -1.
        /// </summary>
        public static int GetGeometryIndex(TableFields fields)
        {
            if (TableFields.IsNullOrEmpty(fields)) return -1;


            int r = -1;
            for (int i = 0; i < fields.Count; i++)
            {
                if (fields[i].IsGeometry)
                {
                    if(fields[i].Type == typeof(Envelope)) r= i;//save record as bbox is later
                    else return i;//return first record not BBox
                }
            }

            return r;
        }

        public static IGeometryBase GetGeometry(TableRow row)
        {
            int id = GetGeometryIndex(row);
            if (id < 0) return null;

            return row[id] as IGeometryBase;
        }

        public static List<IGeometryBase> GetGeometries(TableRow row)
        {
            if (TableFields.IsNullOrEmpty(row.Fields)) return null;

            List<IGeometryBase> r = new List<IGeometryBase>();
            for (int i = 0; i < row.Fields.Count; i++)
            {
                if (row.Fields[i].IsGeometry)
                    r.Add(row[i] as IGeometryBase);
            }

            return r;
        }

        public static object[] GetColumn(TableRows rows, TableField field)
        {
            if (rows.Count == 0) return null;

            // The position is found by reference in the first row's fields and then reused for
            // every row.
            int index = rows[0].Fields.IndexOf(field);
            if (index < 0) return null;

            object[] col = new object[rows.Count];
            for (int i = 0; i < rows.Count; i++)
                col[i] = rows[i][index];

            return col;

        }
    }
}
