/*
 * Turns one domain name into a feature record for a Weka ARFF file. The constructor normalizes the
 * name, cuts off its last dot-separated label, and then builds, as the Setting switches choose, a
 * character histogram over a fixed 38-character alphabet, statistics on the sequence of alphabet
 * positions, and counts of character pairs 1, 2 or 3 apart, timing each n-gram step. getHeaderWeka
 * writes the attribute list and arff_ writes one data row in the same order, so the same Setting
 * values must hold when both are called. Equals and GetHashCode treat two domains as the same when
 * their cut names and families match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DGA_Feature_generator
{
    public class Domain : IEquatable<Domain>
    {


        public string Domain_name;
        /// <summary>
        /// The normalized name without its last dot-separated label: "mail.example.com" becomes
        /// "mail.example". Every feature is computed from this value.
        /// </summary>
        public string _2Layer;
        /// <summary>
        /// The alphabet from getLetters: digits, then a to z, then '-' and '.', 38 entries. A
        /// character's position here is its column in DiValue and the value stored in DiLag.
        /// </summary>
        public List<char> DiKey = new List<char>();
        public List<int> DiValue = new List<int>();
        /// <summary>
        /// Alphabet index of each character of the name in text order, skipping characters outside
        /// the alphabet. "abc" gives 10, 11, 12.
        /// </summary>
        public List<int> DiLag = new List<int>();
        public string Domain_family;
        /// <summary>
        /// Each maps a two-character key to how many times it occurs, pairing characters 1, 2 or 3
        /// apart for BigramDic, SkipedGramDic and Skiped2GramDic. Each stays null unless its
        /// Setting switch is on.
        /// </summary>
        public Dictionary<string, int> BigramDic;
        public Dictionary<string, int> SkipedGramDic;
        public Dictionary<string, int> Skiped2GramDic;


        public double avg = 0;
        public double median;
        public double variance;
        /// <summary>
        /// Stays -1 when the runs test is off or cannot be computed.
        /// </summary>
        public double Z_Above_Below_Median = -1;
        public double Chi_Squared_t;
        public List<double> Dautocorrelation = new List<double>();
        public List<double> Chi_Squared_Test = new List<double>();
        public double P_even = 0;
        public int min;
        public int max;
        /// <summary>
        /// number_of_duplication counts each occurrence of a character after its first; NNOC is the
        /// alphabet size less the number of distinct characters in the name. "google" gives 2 and
        /// 38 − 4 = 34.
        /// </summary>
        public int number_of_duplication = 0, NNOC = 0;
        public int Number_of_numbers = 0, numberofdash = 0, numberofdots = 0;
        /// <summary>
        /// Number of pairs i &lt; j in DiLag where the earlier value is larger.
        /// </summary>
        public int Reverse_arangement_test = 0;
        public double ProSco = 0;
      
        public int syllables_Count = 0;
        /// <summary>
        /// Wall-clock time of each n-gram or pronounceability step; arff_ adds its own n-gram time
        /// onto the first, second and fourth of these.
        /// </summary>
        public TimeSpan Bigramtimestamp, skipGramtimestamp, ProScoST,skip2Gramtimestamp;
        private double E_num = 0;
        private string arff_stringval = "";

        public Domain(string Domain_)
        {
            this.Domain_name = Noralize_Domain(Domain_);
            this._2Layer = get_2Layer(this.Domain_name);
            if (this._2Layer.Contains('\t')) this._2Layer.Replace(" ", "");
            // Has to run before Sta and cal_Chi_Squared_t, which read the DiKey and DiLag it
            // fills.
            Cal_Histogram(this._2Layer);
            if (Setting.statistic_info)
            {
                Sta();
                this.Chi_Squared_t = cal_Chi_Squared_t(4, this._2Layer);
            }

            if (Setting.useBigram)
            {
                DateTime sss = DateTime.Now;
                this.BigramDic = Cal_Bigram(this._2Layer);
                Bigramtimestamp = DateTime.Now.Subtract(sss);
            }

            if (Setting.skipedGram)
            {
                DateTime sss = DateTime.Now;
                this.SkipedGramDic = Cal_SkipedGram(this._2Layer);
                skipGramtimestamp = DateTime.Now.Subtract(sss);
            }

            if (Setting.usePronounceability)
            {
                DateTime sss = DateTime.Now;
                this.ProSco = Program.Callculate_Prob(this._2Layer);
                this.syllables_Count = getSyllables_count(this._2Layer);
                ProScoST = DateTime.Now.Subtract(sss);
           }

  

            if (Setting.skiped2gram)
            {
                DateTime sss = DateTime.Now;
                this.Skiped2GramDic = Cal_Skiped2Gram(this._2Layer);
                skip2Gramtimestamp = DateTime.Now.Subtract(sss);

            }





        }

        /// <summary>
        /// Keys join the characters at i and i + 3, so a name shorter than 4 gives an empty
        /// dictionary. A key is counted only at its first position, by scanning later positions for
        /// the same pair, so its value is its total count: in "aaaaa" the key "aa" gets 2.
        /// </summary>
        private Dictionary<string, int> Cal_Skiped2Gram(string _2Layer)
        {
            Dictionary<string, int> Skiped2Gram = new Dictionary<string, int>();

            for (int i = 0; i < _2Layer.Length - 3; i++)
            {
                string Skiped2Gramsubstring = (_2Layer[i] + "" + _2Layer[i + 3]);
                if (Skiped2Gramsubstring.Contains(" ")) Skiped2Gramsubstring.Replace(" ", "");
                if (!Skiped2Gram.ContainsKey(Skiped2Gramsubstring))
                {
                    int value = 1;
                    for (int k = i + 1; k < _2Layer.Length - 3; k++)
                    {
                        if (Skiped2Gramsubstring[0] == _2Layer[k] && Skiped2Gramsubstring[1] == _2Layer[k + 3])
                        {
                            value++;
                        }
                    }
                    Skiped2Gram.Add(Skiped2Gramsubstring, value);
                }


            }



            return Skiped2Gram;
        }

        /// <summary>
        /// Same scheme as Cal_Skiped2Gram with a gap of one: keys join the characters at i and i +
        /// 2, so "abab" gives "aa" 1 and "bb" 1.
        /// </summary>
        private Dictionary<string, int> Cal_SkipedGram(string _2Layer)
        {
            Dictionary<string, int> SkipedGram = new Dictionary<string, int>();
            for (int i = 0; i < _2Layer.Length - 2; i++)
            {
                string skipedgramsubstring = (_2Layer[i] + "" + _2Layer[i + 2]);
                if (skipedgramsubstring.Contains(" ")) skipedgramsubstring.Replace(" ", "");
                if (!SkipedGram.ContainsKey(skipedgramsubstring))
                {
                    int value = 1;
                    for (int k = i + 1; k < _2Layer.Length - 2; k++)
                    {
                        if (skipedgramsubstring[0] == _2Layer[k] && skipedgramsubstring[1] == _2Layer[k + 2])
                        {
                            value++;
                        }
                    }
                    SkipedGram.Add(skipedgramsubstring, value);
                }


            }



            return SkipedGram;
        }

        /// <summary>
        /// Splits the name at each entry of Setting.vowels, dropping empty pieces, and returns the
        /// piece count less one but never below 1: three pieces give 2, while none, one or two give
        /// 1.
        /// </summary>
        private int getSyllables_count(string _2Layer)
        {
            string[] syllables = _2Layer.Split(Setting.vowels, StringSplitOptions.RemoveEmptyEntries);
            return syllables.Length > 1 ? syllables.Length - 1 : 1;
        }

        /// <summary>
        /// Counts adjacent pairs, overlaps included: the first time a pair is seen, the later
        /// positions are scanned for it, so "abab" gives "ab" 2 and "ba" 1, and "aaa" gives "aa" 2.
        /// The nested scan grows with the square of the name length.
        /// </summary>
        private static Dictionary<string, int> Cal_Bigram(string _2Layer)
        {
            Dictionary<string, int> Bigram = new Dictionary<string, int>();

            for (int i = 0; i < _2Layer.Length - 1; i++)
            {
                string bigramsubstring = _2Layer.Substring(i, 2);
                if (!Bigram.ContainsKey(bigramsubstring))
                {
                    int value = 1;
                    for (int k = i + 1; k < _2Layer.Length - 1; k++)
                    {
                        if (bigramsubstring[0] == _2Layer[k] && bigramsubstring[1] == _2Layer[k + 1])
                        {
                            value++;
                        }
                    }
                    Bigram.Add(bigramsubstring, value);
                }


            }



            return Bigram;
        }

        /// <summary>
        /// Drops the last dot and what follows it. A name without a dot, or whose only dot is its
        /// first character, comes back unchanged; "a.b.com" gives "a.b".
        /// </summary>
        private string get_2Layer(string domain_name)
        {
            int x = domain_name.LastIndexOf('.');
            if (x > 0)
                domain_name = domain_name.Substring(0, x);



            return domain_name;
        }

        private string Noralize_Domain(string domain_)
        {
            string x = domain_.ToLower();
            if (x.StartsWith("http://"))
                x = x.Substring(7);
            else if (x.StartsWith("https://"))
                x = x.Substring(8);
            if (x.StartsWith("www."))
                x = x.Substring(4);
            if (x.EndsWith("/"))
                x = x.Substring(0, x.Length - 1);
            return x;
        }

        /// <summary>
        /// Chi-squared statistic of the name's characters against an even spread over v groups of
        /// the alphabet. With v = 4 the group width is 38 / 4 + 1 = 10: digits fall in group 0, a
        /// to j in group 1, k to t in group 2, the rest in group 3. For "abc" all three land in
        /// group 1, the expected count is 0.75, and the result is (3 · 0.5625 + 5.0625) / 0.75 = 9.
        /// </summary>
        private double cal_Chi_Squared_t(int v, string D)
        {
            double Chi_Squared_t = 0;
            List<int> counter = new List<int>();
            for (int i = 0; i < v; i++)
                counter.Add(0);

            int seg = (DiKey.Count / v) + 1;
            for (int i = 0; i < D.Length; i++)
            {
                int x = DiKey.FindIndex(a => a == D[i]);
                x = x / seg;
                counter[x]++;
            }
            // calculate Expected value
            double ExpectedValue = D.Length / (double)v;
            for (int i = 0; i < counter.Count; i++)
            {
                double value1 = (counter[i] - ExpectedValue);
                Chi_Squared_t += value1 * value1;

            }
            return Chi_Squared_t / ExpectedValue;
        }

        /// <summary>
        /// Domain_family is set only by this overload; Equals and arff_ read it.
        /// </summary>
        public Domain(string Domain_, string family) : this(Domain_)
        {
            this.Domain_family = family.ToLower();
        }

        /// <summary>
        /// Fills the statistics from DiLag. The sum of squared deviations stays in variance while
        /// the autocorrelations are divided by it, and only then becomes the sample variance,
        /// divided by the count less one. For "abc" (10, 11, 12) the mean and median are 11, the
        /// variance is 2 / 2 = 1 and no pair is reversed.
        /// </summary>
        private void Sta()
        {
            // Start values lie outside 0..37 so the first entry replaces both; with an empty DiLag
            // they stay -1 and 39, and avg becomes 0 / 0, which is NaN.
            this.max = -1;
            this.min = DiKey.Count + 1;
            for (int i = 0; i < DiLag.Count; i++)
            {
                avg += DiLag[i];
                if (DiLag[i] > this.max) this.max = DiLag[i];
                if (DiLag[i] < this.min) this.min = DiLag[i];
            }
            this.avg /= DiLag.Count;

            if (DiLag.Count > 1)
            {
                // Sorts a copy, so DiLag keeps text order for the runs count and the
                // autocorrelation below.
                List<int> DiLag2 = new List<int>(DiLag);
                DiLag2.Sort();
                // An odd count takes the middle entry, an even count the mean of the two middle ones.
                this.median = DiLag2.Count % 2 == 1 ? DiLag2[DiLag2.Count / 2] : (DiLag2[DiLag2.Count / 2 - 1] + DiLag2[DiLag2.Count / 2]) / 2.0;
            }
            else if (DiLag.Count == 1)
                this.median = DiLag[0];
            else
                this.median = 0;
            // side starts at 0, so the first entry off the median opens run 1; entries equal to
            // the median neither count nor end a run.
            int count1 = 0, count2 = 0, runs = 0, side = 0;
            for (int i = 0; i < DiLag.Count; i++)
            {

                double value = DiLag[i] - avg;
                this.variance += value * value;
                // A new run starts where the entries cross from above the median to below it or back.
                if (DiLag[i] > median) { count1++; if (side != 1) runs++; side = 1; }
                else if (DiLag[i] < median) { count2++; if (side != -1) runs++; side = -1; }

            }

            if (Setting.Z_test_ab_median)
            {

                if (count2 > 0 || count1 > 0)
                {
                    // Runs test on entries above and below the median; entries equal to the median
                    // are in neither count. runs is the observed number of runs in text order and
                    // xval the expected one, 2·n1·n2/(n1+n2) + 1. With 3 above and 2 below it is
                    // 12/5 + 1 = 3.4.
                    int T1 = 2 * count2 * count1, T2 = count2 + count1;
                    double xval = ((double)T1 / T2) + 1;
                    if (T2 > 1)
                    {
                        // Continuing the 3-above, 2-below case, sx = √(12 · 7 / (25 · 4)) ≈ 0.92.
                        // With one entry on each side T1 = T2 = 2, sx is 0 and the score stays -1.
                        double sx = Math.Sqrt((double)(T1 * (T1 - T2)) / ((T2 * T2) * (T2 - 1)));
                        if (sx > 0)
                            Z_Above_Below_Median = (runs + (runs > xval ? 0.5 : -0.5) - xval) / sx;
                    }

                }
            }



            for (int i = 0; i < DiLag.Count; i++)
            {
                // The sum for lag i starts with its j = i term, so lag 0 gives 1.
                double rk = (DiLag[i] - avg) * (DiLag[0] - avg);
                for (int j = i + 1; j < DiLag.Count; j++)
                {
                    rk += (DiLag[j] - avg) * (DiLag[j - i] - avg);
                    // The reversed-pair count shares this loop, which visits every pair i < j
                    // once.
                    if (DiLag[i] > DiLag[j])
                        this.Reverse_arangement_test++;
                }

                // Divides by the raw sum of squares, which is why the division into a variance
                // comes after this loop.
                Dautocorrelation.Add(rk / this.variance);
            }
            this.variance = this.variance / (DiLag.Count - 1);




        }

        /// <summary>
        /// Lists every substring of length 1 to 4 of the cut name, by length and then by start,
        /// repeats kept: "abc" gives a, b, c, ab, bc, abc.
        /// </summary>
        internal List<string> generateallSuffix()
        {
            List<string> x = new List<string>();

            for (int i = 1; i <= Math.Min(4, _2Layer.Length); i++)
            {
                for (int j = 0; j + i <= _2Layer.Length; j++)
                {
                    x.Add(_2Layer.Substring(j, i));
                }
            }



            return x;
        }

        public bool Equals(Domain other)
        {
            if (other == null) return false;

            if (Object.ReferenceEquals(this, other))
                return true;

            return (this._2Layer.Equals(other._2Layer) && this.Domain_family.Equals(other.Domain_family));


        }

        /// <summary>
        /// Hashes the same two parts that Equals compares, so Distinct finds equal domains.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCode.Combine(this._2Layer, this.Domain_family);
        }
        /// <summary>
        /// One pass over the name fills DiValue, DiLag and the counts of digits, dashes, dots,
        /// repeats and even characters. P_even counts characters whose code is even, then becomes a
        /// fraction of the length: in "abc" only 'b' (98) is even, giving 1/3. Characters outside
        /// the alphabet still count toward P_even and toward the distinct set behind NNOC.
        /// </summary>
        private void Cal_Histogram(string D)
        {
            DiKey = getLetters();

            for (int i = 0; i < DiKey.Count; i++)
                DiValue.Add(0);

            HashSet<char> counter = new HashSet<char>();

            for (int i = 0; i < D.Length; i++)
            {
                counter.Add(D[i]);
                if (D[i] % 2 == 0)
                {
                    this.P_even++;
                }

                int x = DiKey.FindIndex(a => a == D[i]);
                if (x >= 0 && x <= DiKey.Count)
                {
                    this.E_num++;
                    DiValue[x]++;
                    if (DiValue[x] > 1) this.number_of_duplication++;
                    DiLag.Add(x);
                }

                if (D[i] >= '0' && D[i] <= '9') this.Number_of_numbers++;
                else if (D[i] == '-') this.numberofdash++;
                else if (D[i] == '.') this.numberofdots++;

            }
            this.NNOC = DiKey.Count - counter.Count;
            this.P_even = this.P_even / D.Length;
        }

        /// <summary>
        /// Pairs each alphabet character with its count in alphabet order; getHiChar gives 1 for
        /// present and 0 for absent instead.
        /// </summary>
        public Dictionary<char, int> getHistogram()
        {
            Dictionary<char, int> D = new Dictionary<char, int>();
            for (int i = 0; i < DiKey.Count; i++)
            {
                D.Add(DiKey[i], DiValue[i]);
            }
            return D;
        }

        public Dictionary<char, int> getHiChar()
        {
            Dictionary<char, int> D = new Dictionary<char, int>();
            for (int i = 0; i < DiKey.Count; i++)
            {
                D.Add(DiKey[i], DiValue[i] > 0 ? 1 : 0);
            }
            return D;
        }

        /// <summary>
        /// The order built here fixes the histogram columns in both the header and each data row.
        /// </summary>
        private static List<char> getLetters()
        {
            List<char> DiKey = new List<char>();

            for (char ch = '0'; ch <= '9'; ch++)
            {
                DiKey.Add(ch);
            }
            for (char ch = 'a'; ch <= 'z'; ch++)
            {
                DiKey.Add(ch);
            }
            DiKey.Add('-');
            DiKey.Add('.');


            return DiKey;
        }


        /// <summary>
        /// Adds attributes in exactly the order arff_ writes values, each gated by the same Setting
        /// switch; changing one side alone shifts every later column. The n-gram attributes follow
        /// the iteration order of the Setting sets, which calculate_seq also follows.
        /// </summary>
        internal static string getHeaderWeka()
        {

            string headerofwakafile = "% 1. Title: DGA Data \n" + "@RELATION DGA"
                + (Setting.usePronounceability ? "\n@ATTRIBUTE ProSco  NUMERIC" : "");
            if (Setting.userhistogram)
            {
                List<char> DiKey = getLetters();
                for (int i = 0; i < DiKey.Count; i++)
                {
                    headerofwakafile += "\n@ATTRIBUTE F_" + DiKey[i] + " NUMERIC";
                }
            }

            if (Setting.useBigram)            
                for (int i = 0; i < Setting.usedbigram.Count; i++)
                {
                    headerofwakafile += "\n@ATTRIBUTE F_" + Setting.usedbigram.ElementAt(i) + " NUMERIC";
                }
            
            if (Setting.skipedGram)            
                for (int i = 0; i < Setting.usedskipedGram.Count; i++)
                {
                    headerofwakafile += "\n@ATTRIBUTE FS_" + Setting.usedskipedGram.ElementAt(i) + " NUMERIC";
                }
            
            if (Setting.skiped2gram)            
                for (int i = 0; i < Setting.usedskiped2Gram.Count; i++)
                {
                    headerofwakafile += "\n@ATTRIBUTE FS2_" + Setting.usedskiped2Gram.ElementAt(i) + " NUMERIC";
                }
            


            if (Setting.statistic_info)
                headerofwakafile += "\n@ATTRIBUTE avg  NUMERIC"
                     + "\n@ATTRIBUTE variance  NUMERIC"
                     + "\n@ATTRIBUTE median  NUMERIC"
                     + "\n@ATTRIBUTE min  NUMERIC"
                     + "\n@ATTRIBUTE max  NUMERIC"
                     + "\n@ATTRIBUTE NOD  NUMERIC"
                     + "\n@ATTRIBUTE NNOC  NUMERIC"
                     + "\n@ATTRIBUTE P_even  NUMERIC"
                     + "\n@ATTRIBUTE NONumber  NUMERIC"
                     + "\n@ATTRIBUTE NOdash  NUMERIC"
                       + "\n@ATTRIBUTE Chi_Squared_t  NUMERIC"
                       + "\n@ATTRIBUTE NOdot  NUMERIC";
            headerofwakafile += (Setting.Z_test_ab_median ? "\n@ATTRIBUTE ZABMed  NUMERIC" : "");
            headerofwakafile += (Setting.statistic_info ? "\n@ATTRIBUTE RATest  NUMERIC" : "");

            headerofwakafile += (Setting.usePronounceability ? "\n@ATTRIBUTE NSyllables  NUMERIC" : "");
            return headerofwakafile;

        }

        /// <summary>
        /// Counts every occurrence of each gram of the tree in the name, overlaps included, in the
        /// column that the tree holds for that gram: "aa" in "aaa" counts 2.
        /// </summary>
        internal int[] Counteach(RedBlackCS.RedBlack allPossiblegrams)
        {

            int size = allPossiblegrams.getCount();
            int[] counter = new int[size];
            // j is the exclusive end, so every substring of every length is looked up, n(n + 1) /
            // 2 lookups for a name of length n, and a hit's data is used as the column index.
            for (int i = 0; i < _2Layer.Length; i++)
                for (int j = i + 1; j <= _2Layer.Length; j++)
                {
                    object column = allPossiblegrams.GetData(_2Layer.Substring(i, j - i));
                    if (column != null)
                        counter[(int)column]++;
                }

            return counter;

        }
        /// <summary>
        /// Counts, for each gram in list order, the start positions where it matches in full;
        /// overlaps count, and a match cut short by the end of the name does not. "aa" in "aaa"
        /// gives 2, "ab" in "ca" gives 0.
        /// </summary>
        internal int[] Counteach(List<string> allPossiblegrams)
        {

            int[] counter = new int[allPossiblegrams.Count];

            for (int i = 0; i < allPossiblegrams.Count; i++)
            {
                counter[i] = 0;
                    for (int j = 0; j < _2Layer.Length; j++)
                    {

                        if (allPossiblegrams[i][0] == _2Layer[j])
                        {
                            bool res = true;
                            int index = 1;
                            while (index < allPossiblegrams[i].Length && j + index < _2Layer.Length && res)
                            {
                                if (allPossiblegrams[i][index] != _2Layer[j + index]) res = false;
                                index++;

                            }
                            // index reaches the gram length only when every character matched
                            // before the name ran out.
                            if (res && index == allPossiblegrams[i].Length)
                                counter[i]++;



                        }
                    }
            }
            return counter;

        }

        /// <summary>
        /// Built once and cached. Each value is followed by ", " and the family comes last, so the
        /// result is not empty and the cache check holds after the first call. The n-gram time
        /// spent here is added onto the time spent in the constructor.
        /// </summary>
        internal string arff_()
        {
            if (this.arff_stringval == "")
            {
                string str = "";
                str += Setting.usePronounceability ? this.ProSco + ", " : ""; 
                if (Setting.userhistogram)
                {
                    for (int i = 0; i < this.DiValue.Count; i++)
                    {
                        str += this.DiValue[i] + ", ";
                    }
                }

                if (Setting.useBigram)
                {
                    DateTime sss = DateTime.Now;

                    str += this.calculate_seq(Setting.usedbigram, this.BigramDic);
                    Bigramtimestamp = Bigramtimestamp.Add(DateTime.Now.Subtract(sss));
                }

                if (Setting.skipedGram)
                {
                    DateTime sss = DateTime.Now;
                    str += this.calculate_seq(Setting.usedskipedGram, this.SkipedGramDic);
                    skipGramtimestamp = skipGramtimestamp.Add(DateTime.Now.Subtract(sss));
                }

                if (Setting.skiped2gram)
                {
                    DateTime sss = DateTime.Now;
                    str += this.calculate_seq(Setting.usedskiped2Gram, this.Skiped2GramDic);
                    skip2Gramtimestamp = skip2Gramtimestamp.Add(DateTime.Now.Subtract(sss));
                }


                // The statistics follow the header's statistic attributes in order, then the runs
                // score, the reversed-pair count and the syllable count, each only under its
                // switch, with the family always last.
                this.arff_stringval = str + (Setting.statistic_info ? string.Format("{0:N2}", this.avg) + ", "
                    + string.Format("{0:N2}", this.variance) + ", "
                    + string.Format("{0:N2}", this.median) + ", "
                    + this.min + ", "
                    + this.max + ", "
                    + this.number_of_duplication + ", "
                    + this.NNOC + ", "
                    + string.Format("{0:N4}", this.P_even) + ", "
                    + this.Number_of_numbers + ", "
                    + this.numberofdash + ", "
                    + string.Format("{0:N2}", this.Chi_Squared_t) + ", "
                    + this.numberofdots + ", "
                    : "")
                    + (Setting.Z_test_ab_median ? string.Format("{0:N2}", this.Z_Above_Below_Median) + ", " : "")
                    + (Setting.statistic_info ? this.Reverse_arangement_test + ", " : "")
                    + (Setting.usePronounceability ? this.syllables_Count + ", " : "")
                    + this.Domain_family;
                return this.arff_stringval;
            }
            else return this.arff_stringval;
        }

        /// <summary>
        /// Writes one count per gram of seq, 0 when the domain lacks it. The first half goes into
        /// str and the second half, plus an odd last gram, into str2, which is appended, so the
        /// output keeps the set's order: for g0..g4, Nseq is 2, str holds g0 g1 and str2 holds g2
        /// g3 g4. ElementAt walks the set from its start on each call.
        /// </summary>
        private string calculate_seq(HashSet<string> seq, Dictionary<string,int> Dic)
        {
            string str = "",str2="";


            int Nseq = seq.Count / 2;

            for (int i = 0; i < Nseq; i++)
            {
                string gram = seq.ElementAt(i);
                string gram1 = seq.ElementAt(Nseq + i);
                int val = 0;
                if (Dic.ContainsKey(gram))
                {
                    val = Dic[gram];
                }
				str += val + ", ";

                // The second gram starts at 0 too, so one that the domain lacks is written as 0.
                val = 0;
                if (Dic.ContainsKey(gram1))
                {
                    val = Dic[gram1];
                }
                str2 += val + ", ";
            }

            if (seq.Count % 2 == 1)
            {
                string gram = seq.ElementAt(2 * Nseq);
                int val = 0;
                if (Dic.ContainsKey(gram))
                {
                    val = Dic[gram];
                }
				str2 += val + ", ";
            }
            str += str2;
            return str;



        }



    }

}
