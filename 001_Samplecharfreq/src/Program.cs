/*
 * Loads domain lists from each file named on the command line, or from a built-in list of paths
 * when no arguments are given, and averages a per-character value over each file's domains. The
 * averages are printed as a MATLAB cell array named neworder, followed by a script that draws it
 * as a bar chart. The Setting flags are set once before the loop, so every file is loaded under
 * the same settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DGA_Feature_generator;

namespace Sample_char_freq
{
    class Program
    {
        static void Main(string[] args)
        {
           
                string[] ablName = { @"E:\NotCompleteCode\DGA\DatasetBM\TOPSites.txt",
                        @"E:\NotCompleteCode\DGA\GADGA\GADGA\bin\Debug\AGD.txt",
                        @"E:\NotCompleteCode\DGA\DatasetOnlyfamily\dircrypt.txt",
                        @"E:\NotCompleteCode\DGA\DatasetOnlyfamily\dnschanger.txt",
                        @"E:\NotCompleteCode\DGA\DatasetOnlyfamily\gozi.txt",
                        @"E:\NotCompleteCode\DGA\DatasetOnlyfamily\unnamed_javascript_dga.txt",
                        @"E:\NotCompleteCode\DGA\DatasetOnlyfamily\locky.txt",
                        @"E:\NotCompleteCode\DGA\DatasetOnlyfamily\necurs.txt",
                        @"E:\NotCompleteCode\DGA\DatasetOnlyfamily\proslikefan.txt",
                        @"E:\NotCompleteCode\DGA\DatasetOnlyfamily\qakbot.txt",
                        @"E:\NotCompleteCode\DGA\DatasetOnlyfamily\ramnit.txt",
                        @"E:\NotCompleteCode\DGA\DatasetOnlyfamily\ranbyus.txt"};
                // Any arguments replace the whole default list.
                if (args.Length > 0)
                    ablName = args;

                Setting.make_all_features_false();//We need all special alphabet feature disabled.
                Setting.statistic_info = true;
                for (int x = 0; x < ablName.Length; x++)
                {
                    List<Domain> D = LoadDomains(ablName[x]); //Load domains in the input file.                       
                    // Each file is averaged on its own, so every chart reflects one file only.
                    Dictionary<char, double> DD = Calculate_Avg(D);

                    
                    System.Console.Write("\nneworder = {");//Print the information, which can be copied in MATLab
                    // Pairs come out in the dictionary's enumeration order, not sorted by
                    // character.
                    for (int j = 0; j < DD.Count; j++)
                        System.Console.WriteLine("'" + DD.ElementAt(j).Key.ToString() +  "'\t[" + DD.ElementAt(j).Value + "]");
                    System.Console.Write("};"); 

                    System.Console.WriteLine("\n%" + ablName[x]);
                    // The bar labels come from neworder's first column, and the ticks are fixed at
                    // 1 through 38 whatever the number of characters.
                    System.Console.Write(" \nh = bar([neworder{:,2}],'k') \nset(gca, 'XtickLabel', neworder(:, 1)) \nxticks([1:38])\n ax = ancestor(h, 'axes');\nyrule = ax.YAxis;\nyrule.FontSize = 18;\nyrule = ax.XAxis;\nyrule.FontSize = 18;");
                    

                }                
                // Waits for Enter so the console output stays visible.
                System.Console.ReadLine();
                
        }

        /// <summary>
        /// Treats DiKey and DiValue as parallel lists and divides each value by the domain count. A
        /// character missing from a domain therefore adds zero to its mean. Example: with two
        /// domains whose 'a' values are 3 and 1, the result is 3/2 + 1/2 = 2. An empty list returns
        /// an empty dictionary without dividing.
        /// </summary>
        private static Dictionary<char, double> Calculate_Avg(List<Domain> D)
        {
            Dictionary<char, double> DD = new Dictionary<char, double>();
            for(int x=0;x<D.Count;x++)
                for (int y = 0; y < D[x].DiKey.Count; y++)                
                    if (DD.ContainsKey(D[x].DiKey[y]))
                        DD[D[x].DiKey[y]] += (double) D[x].DiValue[y] / D.Count;
                    else
                        DD.Add(D[x].DiKey[y], ((double)D[x].DiValue[y] / D.Count));
            

            return DD;
        }

        private static List<Domain> LoadDomains(string file)
        {
            int NotLoded = 0;
            List<Domain> D = new List<Domain>();
            System.IO.StreamReader st = new System.IO.StreamReader(file);
            string Familyname = "1";
            // The check keeps the family name from being added twice across files.
            if(!Setting.familiset.Contains(Familyname))
                Setting.familiset.Add(Familyname);
            while (!st.EndOfStream)
            {
                string oostr = st.ReadLine();
                // Every line read, including an empty one, becomes one Domain.
                var xD = new Domain(oostr, Familyname);
                if (xD != null)
                    D.Add(xD);
                else
                    NotLoded++;
            }
            st.Close();
            D.RemoveAll(x => x == null);
            // Distinct drops duplicates according to Domain's own equality.
            D = new List<Domain>(D.Distinct());
            return D;
        }
    }
}
