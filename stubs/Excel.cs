// Stand-in for Microsoft.Office.Interop.Excel. Excel is a host program and is not rebuilt here:
// these are only the members that 002 calls, and each value written into a cell is printed to
// standard output as one line "row,col: value", so the table can be read.
using System;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlWBATemplate
    {
        xlWBATWorksheet
    }

    public class Application
    {
        public bool Visible;
        public Workbooks Workbooks = new Workbooks();
    }

    public class Workbooks
    {
        public Workbook Add(XlWBATemplate template)
        {
            return new Workbook();
        }
    }

    public class Workbook
    {
        public Sheets Worksheets = new Sheets();
    }

    public class Sheets
    {
        private Worksheet sheet = new Worksheet();

        /// <summary>
        /// The workbook holds one sheet, at index 1.
        /// </summary>
        public object this[int index]
        {
            get { return index == 1 ? sheet : null; }
        }
    }

    public class Worksheet
    {
        public Cells Cells = new Cells();
    }

    public class Cells
    {
        public object this[int row, int col]
        {
            set { Console.WriteLine(row + "," + col + ": " + value); }
        }
    }
}
