// Stands in for the commercial ComponentOne C1.C1Excel library (C1XLBook, XLSheet, XLCell and their collections):
// only what ExcelReader/frmExcelPreview (ELROTIA.Plugins.Input.Excel) call to read a workbook, handing on to ExcelDataReader (.xlsx and .xls).
using System;
using System.Collections.Generic;
using System.IO;
using ExcelDataReader;

namespace C1.C1Excel
{
    public class C1XLBook
    {
        public XLSheetCollection Sheets { get; } = new XLSheetCollection();

        /// <summary>Reads every sheet of the workbook into memory; an unreadable file throws.</summary>
        public void Load(string fileName)
        {
            Sheets.list.Clear();
            using (FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    XLSheet sheet = new XLSheet(reader.Name);
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++)
                            row[i] = reader.GetValue(i);
                        sheet.cells.Add(row);
                        sheet.Columns.Count = Math.Max(sheet.Columns.Count, row.Length);
                    }
                    sheet.Rows.Count = sheet.cells.Count;
                    Sheets.list.Add(sheet);
                } while (reader.NextResult());
            }
        }
    }

    public class XLSheetCollection
    {
        internal readonly List<XLSheet> list = new List<XLSheet>();

        public int Count { get { return list.Count; } }
        public XLSheet this[int index] { get { return list[index]; } }
        public XLSheet this[string name] { get { return list.Find(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)); } }
        public bool Contains(string name) { return this[name] != null; }
    }

    public class XLSheet
    {
        internal readonly List<object[]> cells = new List<object[]>();

        internal XLSheet(string name) { Name = name; }

        public string Name { get; }
        public XLRowCollection Rows { get; } = new XLRowCollection();
        public XLColumnCollection Columns { get; } = new XLColumnCollection();

        /// <summary>A cell outside the sheet's used area is empty (Value null).</summary>
        public XLCell this[int row, int col]
        {
            get
            {
                object[] r = row >= 0 && row < cells.Count ? cells[row] : null;
                return new XLCell(r != null && col >= 0 && col < r.Length ? r[col] : null);
            }
        }
    }

    public class XLCell
    {
        internal XLCell(object value) { Value = value; }
        public object Value { get; }
    }

    public class XLRowCollection { public int Count { get; internal set; } }

    public class XLColumnCollection { public int Count { get; internal set; } }
}
