/*
 * Loads two JSON score tables into static state shared by every caller, and has small helpers for
 * scoring words. DataJ flattens nested objects into one dictionary that maps a prefixed key to a
 * double. Each new PronounceabilityScore reloads both files and replaces the tables.
 */
using System;
using System.Collections.Generic;

namespace DGA_Feature_generator
{
    public class PronounceabilityScore
    {
        public  PronounceabilityScore()
        {
            // The paths are absolute. A missing file makes the constructor throw, and nothing is
            // assigned from that file or any file after it.
            System.IO.StreamReader file = new System.IO.StreamReader(@"C:\Users\analyst\Desktop\DGA\tuples.json");
            PronounceabilityScoreSetting.Tuples = new DataJ(file.ReadToEnd());
            file.Close();

            file = new System.IO.StreamReader(@"C:\Users\analyst\Desktop\DGA\triples.json");
            PronounceabilityScoreSetting.Triples = new DataJ(file.ReadToEnd());
            file.Close();
        }

        private string clean(string word)
        {
            return word.ToLower();
        }

        /// <summary>
        /// Gives score as a percentage of count: 3 of 4 gives 75. A zero count gives infinity or
        /// NaN in double arithmetic rather than throwing.
        /// </summary>
        private double percent(double score, double count)
        {
            return score / count * 100;
        }

    }
    class PronounceabilityScoreSetting
    {
        public static DataJ Tuples;
        public static DataJ Triples;

        public static double threshold = .001;
    }

    class DataJ
    {
        /// <summary>
        /// Add throws on a duplicate flattened key.
        /// </summary>
        Dictionary<string, double> obj = new Dictionary<string, double>();
        public DataJ(string Jtext)
        {
            Parser(Jtext);
        }

        void Parser(string jtext)
        {

            string[] jlines = jtext.Split(new char[]{'{'});

            char[] ch = new char[] { ':', ',' };
            string prefix = " ";
            int prefix_length = 0;

            for (int i = 0; i < jlines.Length; i++)
            {
                // Line breaks, quotes and all spaces are removed, so a key that contains spaces is
                // joined up.
                jlines[i] = jlines[i].Replace('\r', ' ').Replace('\n', ' ').Replace('"', ' ').Replace(" ", "");
                string[] dt = jlines[i].Split('}');
                // Each '}' closes one level. Pairs later in this chunk still use the old prefix,
                // because only its length shrinks.
                if(dt.Length > 1)
                    prefix_length -= dt.Length - 1;

                for (int j = 0; j < dt.Length; j++)
                {
                    if (dt[j] == "")
                        continue;
                    string[] ddt = dt[j].Split(ch, StringSplitOptions.RemoveEmptyEntries);
                    if (ddt.Length == 1)
                    {
                        ddt[0] = ddt[0].Replace(",", "");
                        // For {"a":{"b":0.1},"c":{...}}, "a" sets the prefix to "a" and the pair
                        // is stored as "ab". Then ",c" resets the prefix to "c". Only a nested
                        // key's first character is kept.
                        prefix = prefix.Substring(0, prefix_length) + ddt[0][0];
                        prefix_length += 1;
                        continue;
                    }
                    for (int k = 0; k < ddt.Length; k += 2)
                    {
                        var key = prefix + ddt[k];
                        // The invariant culture reads "0.5" the same way in every locale.
                        var value = Convert.ToDouble(ddt[k + 1], System.Globalization.CultureInfo.InvariantCulture);
                        obj.Add(key, value);
                    }
                }
            }
        }

    }
}
