/*
 * Compares ARFF files pairwise by their data lines and writes the share of lines that are not
 * shared by each pair into a new, visible Excel worksheet. Main chooses the file list and passes
 * it to the array overload of Cal_intersection. That overload visits each unordered pair of files,
 * labels rows and columns with gettitle, and calls the two-file overload for the raw counts that
 * it turns into a percentage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Excel = Microsoft.Office.Interop.Excel;
using System.IO;

namespace WekaDataSetIntersection
{
    public class Program
    {
        static void Main(string[] args)
        {
            string[] files = new string[] { "C:\\Users\\user\\Desktop\\DGA\\Result\\Res2\\Dataset\\DGATrain0.arff",
                                            "C:\\Users\\user\\Desktop\\DGA\\Result\\Res2\\Dataset\\DGATrain1.arff",
                                            "C:\\Users\\user\\Desktop\\DGA\\Result\\Res2\\Dataset\\DGATrain2.arff",
                                            "C:\\Users\\user\\Desktop\\DGA\\Result\\Res2\\Dataset\\DGATrain3.arff",
                                            "C:\\Users\\user\\Desktop\\DGA\\Result\\Res2\\Dataset\\DGATrain4.arff",
                                            "C:\\Users\\user\\Desktop\\DGA\\Result\\Res2\\Dataset\\DGATrain5.arff",
                                            "C:\\Users\\user\\Desktop\\DGA\\Result\\Res2\\Dataset\\DGATrain6.arff" };
            // Any command-line arguments replace the default list entirely rather than adding to
            // it.
            if (args.Length > 0)
                files = args;
            Cal_intersection(files);
        }

        public static void Cal_intersection(string[] files)
        {
            Microsoft.Office.Interop.Excel.Application excelApp;
            excelApp = new Microsoft.Office.Interop.Excel.Application();

            if (excelApp == null)
            {
                Console.WriteLine("EXCEL could not be started. Check that your office installation and project references are correct.");
                return;
            }
            excelApp.Visible = true;
            Microsoft.Office.Interop.Excel.Workbook wb;
            wb = excelApp.Workbooks.Add(Microsoft.Office.Interop.Excel.XlWBATemplate.xlWBATWorksheet);
            Microsoft.Office.Interop.Excel.Worksheet ws = (Microsoft.Office.Interop.Excel.Worksheet)wb.Worksheets[1];

            if (ws == null)
            {
                Console.WriteLine("Worksheet could not be created. Check that your office installation and project references are correct.");
            }

            // Only the upper triangle is filled: row i+2 is file i and column j+1 is file j with j
            // > i, so seven files use rows 2 to 7 and columns 2 to 7.
            for (int i = 0; i < files.Length - 1; ++i)
            {
                ws.Cells[i + 2, 1] = gettitle(files[i]);
                for (int j = i + 1; j < files.Length; ++j)
                {
                    // Each column header is written once, on the row where that column first
                    // appears (i = j - 1).
                    if (j == i + 1)
                        ws.Cells[1, j + 1] = gettitle(files[j]);
                    int[] res = Cal_intersection(files[i], files[j]);
                    // Computes (n1 - c + n2 - c) * 100 / (n1 + n2). For example, 100 and 80 lines
                    // with 60 shared give 60 * 100 / 180 = 33.33%. If both files have no data
                    // lines, the double division gives NaN rather than throwing.
                    ws.Cells[i + 2, j + 1] = ((res[0] - res[2] + res[1] - res[2]) * 100.0 / (res[1] + res[0])).ToString("N2") + "%";
                }
            }
        }

        private static object gettitle(string v)
        {
            // Cuts at the first dot, then keeps the text after the last directory separator, for
            // example "...\DGATrain0.arff" becomes "DGATrain0".
            int k = v.IndexOf('.');
            if (k > 0)
                v = v.Substring(0, k);
            k = v.LastIndexOf(Path.DirectorySeparatorChar);
            if (k > 0)
                v = v.Substring(k + 1);
            return v;
        }

        public static int[] Cal_intersection(string file1, string file2)
        {
            // Slot 0 counts data lines of file1, slot 1 counts data lines of file2, and slot 2
            // counts file2 lines that also occur in file1.
            int[] result = new int[3];
            HashSet<string> set = new HashSet<string>();
            StreamReader sr = new StreamReader(file1);
            string line = "";
            // Lowercasing is only for this match, so "@DATA" also counts, but the marker must be
            // the whole line. Without a marker the stream is used up and no lines are counted.
            while (!sr.EndOfStream)
            {
                line = sr.ReadLine().ToLower();
                if (line.Equals("@data"))
                {
                    break;
                }
            }
            while (!sr.EndOfStream)
            {
                line = sr.ReadLine();
                // Repeated lines raise the count but are stored once in the set.
                set.Add(line);
                result[0]++;
            }
            sr.Close();

            sr = new StreamReader(file2);
            while (!sr.EndOfStream)
            {
                line = sr.ReadLine().ToLower();
                if (line.Equals("@data"))
                {
                    break;
                }
            }
            while (!sr.EndOfStream)
            {
                line = sr.ReadLine();
                // Data lines match exactly and case-sensitively, and every repeated matching line
                // in file2 is counted again.
                if (set.Contains(line))
                    result[2]++;
                result[1]++;
            }
            sr.Close();
            return result;
        }
    }
}
