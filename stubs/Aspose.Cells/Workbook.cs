// Stands in for Aspose.Cells, which needs a paid licence. It holds only the members that
// EvveNex.ASRS.Business.Import.ImportDate.DataTableExport calls (new Workbook(), Worksheets[0],
// Worksheet.Cells, Cells[row, column].PutValue(string), Workbook.Save(path)) and hands the writing
// on to NPOI. As with Aspose.Cells, Save picks the file format from the path's extension: ".xls"
// gives the Excel 97-2003 format, anything else the .xlsx format.
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Aspose.Cells
{
    /// <summary>
    /// A workbook that starts with one empty sheet named "Sheet1".
    /// </summary>
    public class Workbook
    {
        private readonly WorksheetCollection worksheets = new WorksheetCollection();

        public Workbook()
        {
            worksheets.Add(new Worksheet("Sheet1"));
        }

        public WorksheetCollection Worksheets
        {
            get { return worksheets; }
        }

        /// <summary>
        /// Writes the workbook to fileName, replacing any file there.
        /// </summary>
        public void Save(string fileName)
        {
            IWorkbook book;
            if (string.Equals(Path.GetExtension(fileName), ".xls", StringComparison.OrdinalIgnoreCase))
            {
                book = new HSSFWorkbook();
            }
            else
            {
                book = new XSSFWorkbook();
            }

            for (int i = 0; i < worksheets.Count; i++)
            {
                Worksheet ws = worksheets[i];
                ISheet sheet = book.CreateSheet(ws.Name);
                foreach (KeyValuePair<int, SortedDictionary<int, string>> row in ws.Cells.Rows)
                {
                    IRow sheetRow = sheet.CreateRow(row.Key);
                    foreach (KeyValuePair<int, string> cell in row.Value)
                    {
                        sheetRow.CreateCell(cell.Key).SetCellValue(cell.Value);
                    }
                }
            }

            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                book.Write(stream);
            }
            book.Close();
        }
    }

    /// <summary>
    /// The sheets of a workbook, by 0-based index.
    /// </summary>
    public class WorksheetCollection
    {
        private readonly List<Worksheet> sheets = new List<Worksheet>();

        public Worksheet this[int index]
        {
            get { return sheets[index]; }
        }

        internal int Count
        {
            get { return sheets.Count; }
        }

        internal void Add(Worksheet sheet)
        {
            sheets.Add(sheet);
        }
    }

    public class Worksheet
    {
        private readonly Cells cells = new Cells();

        internal Worksheet(string name)
        {
            Name = name;
        }

        internal string Name { get; private set; }

        public Cells Cells
        {
            get { return cells; }
        }
    }

    /// <summary>
    /// The cells of one sheet, by 0-based row and column. The values are kept here until
    /// Workbook.Save writes them.
    /// </summary>
    public class Cells
    {
        internal readonly SortedDictionary<int, SortedDictionary<int, string>> Rows = new SortedDictionary<int, SortedDictionary<int, string>>();

        public Cell this[int row, int column]
        {
            get
            {
                if (row < 0 || column < 0)
                {
                    throw new ArgumentOutOfRangeException(row < 0 ? "row" : "column");
                }
                return new Cell(this, row, column);
            }
        }

        internal void SetValue(int row, int column, string value)
        {
            SortedDictionary<int, string> cellsOfRow;
            if (!Rows.TryGetValue(row, out cellsOfRow))
            {
                cellsOfRow = new SortedDictionary<int, string>();
                Rows.Add(row, cellsOfRow);
            }
            cellsOfRow[column] = value;
        }
    }

    public class Cell
    {
        private readonly Cells owner;
        private readonly int row;
        private readonly int column;

        internal Cell(Cells owner, int row, int column)
        {
            this.owner = owner;
            this.row = row;
            this.column = column;
        }

        /// <summary>
        /// Puts a text value into the cell.
        /// </summary>
        public void PutValue(string stringValue)
        {
            owner.SetValue(row, column, stringValue);
        }
    }
}
