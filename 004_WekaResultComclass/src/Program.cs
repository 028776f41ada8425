/*
 * Compares a file of true class labels, one per line, with a Weka ARFF prediction file and builds
 * a confusion matrix from the pair. The classified file's header is read up to "@data" to get the
 * class list from its "@attribute class {...}" line. Each actual line is then paired with the next
 * classified data line, whose second-to-last field is taken as the predicted class. Counts go into
 * res[actual][predicted], and the matrix, plus binary rates when there are two classes, is written
 * to the Setting output path and echoed to the console. With a Dinfo file enabled, misclassified
 * samples are looked up by their leading fields and printed with their Dinfo text.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace WekaResultCom_class
{
    class Program
    {
        static void Main(string[] args)
        {
            // Three or more arguments replace the default actual, classified and output paths in
            // Setting; a fourth also sets the Dinfo path and enables lookups only if that file
            // exists.
            if (args.Length > 2)
            {
                Setting.Actual_FilenamePath = args[0];
                Setting.Classified_FilenamePath = args[1];
                Setting.OutputAccuracy_filePah = args[2];
                if (args.Length > 3)
                    Setting.chechDinfoFile = File.Exists(Setting.DinfoFilepath = args[3]);
            }
            // Only the actual file is checked here; the classified path is opened inside
            // StartCompare without a check.
            if(File.Exists(Setting.Actual_FilenamePath))
            {
                StartCompare(Setting.Actual_FilenamePath, Setting.Classified_FilenamePath);
            }
            else
                Console.WriteLine("File actual with path\"" + Setting.Actual_FilenamePath + "\" is not exist.");
            Console.ReadKey();
        }
        /// <summary>
        /// Removes only space characters, so "a b" and "ab" become the same key or class name; tabs
        /// and other whitespace are kept.
        /// </summary>
        public static string normalize(string s)
        {
            return s.Replace(" ", "");
        }
        static void StartCompare(string actual_FilenamePath, string classified_FilenamePath)
        {
            // Maps a sample key to every Dinfo text found for it; repeated keys collect their
            // texts in file order.
            Dictionary<string, List<string>> dinfoSample = new Dictionary<string, List<string>>();
            if (Setting.chechDinfoFile)
            {
                var dinfoStream = new StreamReader(Setting.DinfoFilepath);
                while (!dinfoStream.EndOfStream)
                {
                    string dLine = dinfoStream.ReadLine();
                    // A line is used only if '$' appears after position 0; the text before it is
                    // the key and the text after it is the stored value.
                    int i0 = dLine.IndexOf('$');
                    if (i0 > 0)
                    {
                        string s = normalize(dLine.Substring(0, i0));
                        // The key is cut at its last ",," if there is one, otherwise at its last
                        // single comma; for example "a,b,c" becomes "a,b".
                        int is_ = s.LastIndexOf(",,");
                        if (is_ > 0)
                            s = s.Substring(0, is_);
                        else
                        {
                            is_ = s.LastIndexOf(',');
                            if (is_ > 0)
                                s = s.Substring(0, is_);
                        }
                        if (!dinfoSample.ContainsKey(s))
                        {
                            List<string> l = new List<string>();
                            l.Add(dLine.Substring(i0 + 1));
                            dinfoSample.Add(s, l);
                        }
                        else
                            dinfoSample[s].Add(dLine.Substring(i0 + 1));
                    }
                }
                dinfoStream.Close();
            }
            StreamReader actualFileStream = new StreamReader(actual_FilenamePath);
            StreamReader classifiedFileStream = new StreamReader(classified_FilenamePath);
            string line = "";
            string[] classes = null;

            // Reads the ARFF header and stops at "@data", so the next ReadLine on this reader
            // returns the first data row.
            while (!classifiedFileStream.EndOfStream)
            {
                line = classifiedFileStream.ReadLine();
                if (line.StartsWith("@attribute class"))
                {
                    int i0 = line.IndexOf('{');
                    int i1 = line.LastIndexOf('}');
                    // The class list is taken only from a "{...}" list; names are split on commas
                    // and stripped of spaces so they match normalized labels.
                    if (i0 > 0 && i1 > 0)
                    {
                        line = line.Substring(i0 + 1, i1 - i0 - 1);
                        classes = line.Split(',');
                        for (int i = 0; i < classes.Length; i++)
                            classes[i] = normalize(classes[i]);
                    }
                }
                if (line.CompareTo("@data") == 0)
                {
                    break;
                }
            }
            if (classes != null)
            {
                // res is square with one row per actual class and one column per predicted class,
                // all starting at zero.
                double[][] res = new double[classes.Length][];
                for (int i = 0; i < classes.Length; i++)
                    res[i] = new double[classes.Length];
                while (!actualFileStream.EndOfStream)
                {
                    string actual = actualFileStream.ReadLine();
                    actual = normalize(actual);
                    try
                    {
                        line = classifiedFileStream.ReadLine();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("error, the files do not match.");
                        break;
                    }
                    // Running out of classified rows before actual lines means the files are
                    // misaligned, so counting stops but the matrix so far is still reported.
                    if (line == null)
                    {
                        Console.WriteLine("error, the files do not match.");
                        break;
                    }

                    // The last field is dropped, the field before it is the predicted class, and
                    // the rest forms dinS; for example "x,y,yes,0.9" gives prediction "yes" and
                    // dinS "x,y".
                    int i0 = line.LastIndexOf(',');
                    if (i0 > 0)
                    {
                        line = line.Substring(0, i0);
                        i0 = line.LastIndexOf(',');
                        if (i0 > 0)
                        {
                            string dinS = normalize(line.Substring(0, i0));
                            line = normalize(line.Substring(i0 + 1));
                            i0 = findindex(line, classes);
                            int actualIndex = findindex(actual, classes);

                            // Rows whose actual or predicted label is not in the class list are
                            // skipped and not counted anywhere.
                            if (actualIndex >= 0 && i0 >= 0)
                            {
                                res[actualIndex][i0]++;
                                if (actualIndex != i0 && Setting.chechDinfoFile)
                                {
                                    // dinS is trimmed once more at its last comma before lookup,
                                    // so "x,y" is looked up as "x".
                                    if (dinS.LastIndexOf(',') > 0)
                                        dinS = dinS.Substring(0, dinS.LastIndexOf(','));
                                    if (dinfoSample.ContainsKey(dinS))
                                    {
                                        string s = actual + " as " + line + " for ";
                                        List<string> l = dinfoSample[dinS];
                                        for (int i = 0; i < l.Count; i++)
                                        {
                                            s += l[i] + ",\t";
                                        }
                                        Console.WriteLine(s);
                                    }
                                    else
                                        Console.WriteLine("The sample not found in Dinfo File.");
                                }
                            }
                        }
                    }
                }
                actualFileStream.Close();
                classifiedFileStream.Close();
                // Builds a tab-separated table: a header of class names, then one row per actual
                // class labelled by its first four characters, ending with that row's total.
                string stri = "\t";
                for (int i = 0; i < classes.Length; i++)
                    stri += classes[i] + "\t";
                stri += "<--- Classfied";
                double sum0 = 0;
                for (int i = 0; i < classes.Length; i++)
                {
                    if (i == 0)
                        stri += "\n" + (classes[i].Length > 4 ? classes[i].Substring(0, 4) : classes[i]) + "\t";
                    else
                    {
                        // sum0 still holds the previous row's total here, so it is appended before
                        // the newline and then reset for the next row.
                        stri += sum0 + "\n" + (classes[i].Length > 4 ? classes[i].Substring(0, 4) : classes[i]) + "\t";
                        sum0 = 0;
                    }
                    for (int j = 0; j < classes.Length; j++)
                    {
                        stri += res[i][j] + "\t";
                        sum0 += res[i][j];
                    }
                }
                stri += sum0 + "\n^\n|Actual\n\n\n";
                // Class index 0 is treated as positive: res[0][0] is TP, res[0][1] FN, res[1][0]
                // FP and res[1][1] TN; a zero denominator gives NaN or infinity in double
                // arithmetic rather than an exception.
                if(classes.Length == 2)
                {
                    stri += "MCC=\t" + ((res[0][0] * res[1][1] - res[1][0] * res[0][1]) / Math.Pow((res[0][0] + res[1][0]) * (res[0][0] + res[0][1]) * (res[1][1] + res[1][0]) * (res[1][1] + res[0][1]),0.5));
                    stri += "\n F1=\t" + (2 * res[0][0] / (2 * res[0][0] + res[1][0] + res[0][1]));
                    stri += "\nacc=\t" + ((res[1][1] + res[0][0]) / (res[1][1] + res[0][0] + res[1][0] + res[0][1]));
                    stri += "\nTPR=\t" + (res[0][0] / (res[0][0] + res[0][1]));
                    stri += "\nSPC=\t" + (res[1][1] / (res[1][0] + res[1][1]));
                    stri += "\nPPV=\t" + (res[0][0] / (res[0][0] + res[1][0]));
                    stri += "\nNPV=\t" + (res[1][1] / (res[1][1] + res[0][1]));
                    stri += "\nFPR=\t" + (res[1][0] / (res[1][0] + res[1][1]));
                    stri += "\nFDR=\t" + (res[1][0] / (res[1][0] + res[0][0]));
                    stri += "\nFNR=\t" + (res[0][1] / (res[0][1] + res[0][0]));
                }
                // The output file is overwritten with the same text that is then printed.
                StreamWriter outputStrm = new StreamWriter(Setting.OutputAccuracy_filePah);
                outputStrm.WriteLine(stri);
                outputStrm.Close();
                Console.WriteLine(stri);
            }
            else
            {
                actualFileStream.Close();
                classifiedFileStream.Close();
                Console.WriteLine("error, No Classes detected.");
            }
        }
        /// <summary>
        /// Returns the position of the first class name equal to cls, or -1 when none matches.
        /// </summary>
        static int findindex(string cls, string[] classes)
        {
            for (int i = 0; i < classes.Length; i++)
                if (cls.CompareTo(classes[i]) == 0)
                    return i;
            return -1;
        }
    }
}
