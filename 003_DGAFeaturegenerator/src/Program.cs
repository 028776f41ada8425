/*
 * Turns domain lists into feature tables, reading one text file per family, where the file name is
 * the label and each line is a domain. Arguments of the form Name=value set static Setting fields,
 * and the first argument picks a mode. "weka" writes ARFF train/test splits whose gram features
 * are chosen by an information score. "pronounce" builds character frequency tables and scores
 * word lists. "limitedgram" and "multigram" write per-domain count matrices and a one-hot family
 * matrix, and no mode builds the tables and writes them to files. Modes share data only through
 * Setting statics (R1, R2, used gram lists, familiset, wekaHeader) and the two static lists, so
 * steps must run in the order each mode uses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using RedBlackCS;
using WekaDataSetIntersection;

namespace DGA_Feature_generator
{
    /// <summary>
    /// Every member is static, so state set by one step stays visible to every later step in the
    /// same run.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Domains loaded by the limitedgram and multigram modes. makeClasses takes no parameter
        /// and reads this list, so it must be set before makeClasses runs or its thread starts.
        /// </summary>
        public static List<Domain> LD = null;
        /// <summary>
        /// Set by the list overload of Save_as_arff_train_and_test and read by the int overload;
        /// while it is null, the int overload writes nothing.
        /// </summary>
        public static List<Domain> D_Save_as_arff_train_and_test = null;
        /// <summary>
        /// Every argument, args[0] included, is scanned for options, but the mode is args[0] alone.
        /// When args[0] is an option, no mode matches and the default branch builds and writes the
        /// frequency tables.
        /// </summary>
        static void Main(string[] args)
        {
            // Each argument Name=value sets the Setting field of that name.
            foreach (string arg in args)
            {
                // eq > 0 needs at least one character before '=', so mode words, the limitedgram
                // number and arguments starting with '=' are skipped. The name must match a static
                // Setting field exactly, since GetField is case-sensitive here. The value is
                // converted to that field's type with invariant culture, so decimals use a dot.
                int eq = arg.IndexOf('=');
                if (eq > 0)
                {
                    FieldInfo field = typeof(Setting).GetField(arg.Substring(0, eq), BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                    field.SetValue(null, Convert.ChangeType(arg.Substring(eq + 1), field.FieldType, CultureInfo.InvariantCulture));
                }
            }
            // limitedgram also reads args[1], parsed as the maximum gram length.
            string mode = args.Length > 0 ? args[0] : "";
            if (mode == "weka")
                Weka_generate_Dateset();
            else if (mode == "pronounce")
                MethodePronouncablility_score();
            else if (mode == "limitedgram")
                MethodLimitedGram(int.Parse(args[1]));
            else if (mode == "multigram")
                MethodMultigram();
            else
                loaddic(Setting.dicPronounce, true);
        }

        /// <summary>
        /// With Setting.extra_test, only labels new domains against the header of an already
        /// trained ARFF file; otherwise it builds the full datasets.
        /// </summary>
        private static void Weka_generate_Dateset()
        {
            if (Setting.extra_test)
            {
                Generate_TestSamples(Setting.extra_trained_file_path, Setting.extra_weka_test_path, Setting.extra_test_path, Setting.dicPronounce);
            }
            else
            {
                Weka_Feature_Generation();
                // Holds the console open until a key is pressed.
                System.Console.ReadKey();
            }
        }

        /// <summary>
        /// Order matters here. Class priors are computed before gram selection because
        /// CalCulate_features reads them. Selection appends to the Setting.used* lists, and
        /// Setting.wekaHeader is set before saving because both ARFF writers start each file with
        /// it.
        /// </summary>
        private static void Weka_Feature_Generation()
        {
            DateTime T0 = DateTime.Now;
            if (Setting.usePronounceability)
                loaddic(Setting.dicPronounce);
            // Measured even when the dictionary load is skipped, in which case it is close to
            // zero.
            TimeSpan DicloadTS = DateTime.Now.Subtract(T0);
            Console.WriteLine("Domains are loading.");
            List<Domain> D = LoadDomains();
            DOMAINSINFO(D);
            Console.WriteLine("Domains are loaded.");
            TimeSpan G1n = new TimeSpan();
            TimeSpan G2n = new TimeSpan();
            TimeSpan G2ns = new TimeSpan();
            TimeSpan Ptimestamp = new TimeSpan();
            TimeSpan G1n_cal = new TimeSpan();
            TimeSpan G2n_cal = new TimeSpan();
            TimeSpan G2ns_cal = new TimeSpan();

            DateTime sT;
            string[] Yname = null;
            double[] Y = null;
            double[] Y_count = null;
            // Held as a double so the divisions below give fractions, not integer quotients.
            double TransSamples = D.Count;
            // Priors are computed only when some gram selection will run, because
            // CalCulate_features is their only reader; otherwise Y, Yname and Y_count stay null.
            if ((Setting.useBigram || Setting.skipedGram) || Setting.skiped2gram)
            {
                Dictionary<string, int> DomainFams = new Dictionary<string, int>();
                for (int i = 0; i < D.Count; i++)
                {
                    if (DomainFams.ContainsKey(D[i].Domain_family))
                        DomainFams[D[i].Domain_family] += 1;
                    else DomainFams.Add(D[i].Domain_family, 1);
                }
                Y = new double[DomainFams.Count];
                Yname = new string[DomainFams.Count];
                Y_count = new double[DomainFams.Count];
                for (int i = 0; i < Y.Length; i++)
                {
                    // The three arrays share one index per family. For example, 30 domains of a
                    // family out of 120 gives Y = 0.25 and Y_count = 30. Each ElementAt(i)
                    // enumerates the dictionary from its start, so all three read the same order.
                    Y[i] = DomainFams.ElementAt(i).Value / TransSamples;
                    Y_count[i] = DomainFams.ElementAt(i).Value;
                    Yname[i] = DomainFams.ElementAt(i).Key;
                }
                DomainFams.Clear();
            }
            if (Setting.useBigram)
            {
                sT = DateTime.Now;
                // Each run scores one kind of per-domain gram dictionary and appends the chosen
                // grams to the matching Setting list; the timer covers only the selection.
                CalCulate_features(D, TransSamples, Yname, Y, Y_count, 0);
                G1n_cal = DateTime.Now.Subtract(sT);
            }
            if (Setting.skipedGram)
            {
                sT = DateTime.Now;
                CalCulate_features(D, TransSamples, Yname, Y, Y_count, 1);
                G2n_cal = DateTime.Now.Subtract(sT);
            }
            if (Setting.skiped2gram)
            {
                sT = DateTime.Now;
                CalCulate_features(D, TransSamples, Yname, Y, Y_count, 2);
                G2ns_cal = DateTime.Now.Subtract(sT);
            }
            // arff_ is called on every domain, and its string is discarded, before the per-domain
            // timestamps below are summed.
            for (int i = 0; i < D.Count; i++)
                D[i].arff_();
            if (Setting.useBigram)
            {
                for (int i = 0; i < D.Count; i++)
                    G1n = G1n.Add(D[i].Bigramtimestamp);
            }
            // The names cross: G2ns sums skip-gram times and G2n sums skip2-gram times. The report
            // pairs G2n_cal with G2ns and G2ns_cal with G2n, so each total stays within one gram
            // kind.
            if (Setting.skipedGram)
            {
                for (int i = 0; i < D.Count; i++)
                    G2ns = G2ns.Add(D[i].skipGramtimestamp);
            }
            if (Setting.skiped2gram)
            {
                for (int i = 0; i < D.Count; i++)
                    G2n = G2n.Add(D[i].skip2Gramtimestamp);
            }
            if (Setting.usePronounceability)
            {
                for (int i = 0; i < D.Count; i++)
                    Ptimestamp = Ptimestamp.Add(D[i].ProScoST);
            }
            // Set before saving because Save_as_arff_train_and_test writes Setting.wekaHeader at
            // the top of every train and test file.
            Setting.wekaHeader = Domain.getHeaderWeka();
            Save_as_arff_train_and_test(D);
            Console.WriteLine("ARFF file is generated.");
            TimeSpan TS = DateTime.Now.Subtract(T0);
            // The PronDic size is the entry count of both trees together.
            Console.Write("Size reports:\n\t" + "# of domains:\t" + D.Count + "\n\t" +
                (Setting.usePronounceability ? "PronDic:\t" + (Setting.R1.getCount() + Setting.R2.getCount()) : "") + "\n\t" +
                (Setting.skipedGram ? "Skiped gram:\t" + Setting.usedskipedGram.Count : "") + "\n\t" +
                (Setting.useBigram ? "Bigram gram:\t" + Setting.usedbigram.Count : "") + "\n\t" +
                (Setting.skiped2gram ? "Skiped2 gram:\t" + Setting.usedskiped2Gram.Count : "") + "\n");
            Console.Write("Timestamps reports:\n\t"
                + "Total:" + TS.ToString() + "\n\t"
                + "DIC:\t" + DicloadTS.ToString() + "\n\t"
                + (Setting.usePronounceability ? "PronDic:\t" + Ptimestamp.ToString() : "") + "\n\t"
                + (Setting.skipedGram ? "Skip gram:\t" + G2n_cal.Add(G2ns).ToString() : "") + "\n\t"
                + (Setting.useBigram ? "Bigram gram:\t" + G1n_cal.Add(G1n).ToString() : "") + "\n\t"
                + (Setting.skiped2gram ? "Skiped2 gram:\t" + G2ns_cal.Add(G2n).ToString() : "") + "\n");
            if (Setting.excel_similarity_output)
            {
                // These names match the train files written by Save_as_arff_train_and_test(int),
                // one per repetition index from 0 to number_of_rep - 1.
                string[] ER = new string[Setting.number_of_rep];
                for (int k = 0; k < ER.Length; k++)
                    ER[k] = Setting.Weka_train_name + k + ".arff";
                WekaDataSetIntersection.Program.Cal_intersection(ER);
            }

            if (Setting.statical_excel_output)
            {
                Catculate_statistical_info_(Setting.statical_excel_output_fileOutput, D);
                System.Console.WriteLine("Statical info is generterated");
            }
        }
        /// <summary>
        /// Rebuilds the feature configuration from a trained ARFF header, then writes an unlabeled
        /// test ARFF that starts with that same header. Each recognised attribute name switches a
        /// feature on in Setting or adds a gram to a used list before any test domain is built.
        /// </summary>
        private static void Generate_TestSamples(string extra_trained_file_path, string extra_weka_test_path,
            string extra_test_path,
            string dicPronounce)
        {
            //trained datasdet
            StreamReader SR = new StreamReader(extra_trained_file_path);
            // SW stays open across both loops: first the copied header, then the test rows.
            StreamWriter SW = new StreamWriter(extra_weka_test_path);
            string st;
            while (!SR.EndOfStream)
            {
                // Lowercasing makes the @data test and the name matches case-insensitive; the
                // copied header is lowercased too.
                st = SR.ReadLine().ToLower();
                SW.WriteLine(st);
                // @data is written before the break, so the output header ends with it and the
                // rows can follow.
                if (st.CompareTo("@data") == 0)
                {
                    break;
                }
                // temp[1] is the attribute name. In "@attribute f_ab numeric" it has length 4 and
                // prefix f_, which enables bigrams and adds "ab" to Setting.usedbigram. "fs_ab"
                // and "fs2_ab" do the same for the two skip-gram lists. One-token lines and other
                // names, such as class, change nothing.
                string[] temp = st.Split(' ');
                if (temp.Length > 1)
                {
                    if (temp[1].CompareTo("prosco") == 0)
                    {
                        // prosco also loads the pronunciation dictionary at that point, before any
                        // test domain is built.
                        Setting.usePronounceability = true;
                        loaddic(dicPronounce);
                    }
                    else
                        if (temp[1].CompareTo("f_0") == 0)
                        Setting.userhistogram = true;
                    else if (temp[1].Length == 4 && temp[1].StartsWith("f_"))
                    {
                        Setting.useBigram = true;
                        Setting.usedbigram.Add(temp[1].Substring(2, 2));
                    }
                    else if (temp[1].Length == 5 && temp[1].StartsWith("fs_"))
                    {
                        Setting.skipedGram = true;
                        Setting.usedskipedGram.Add(temp[1].Substring(3, 2));
                    }
                    else if (temp[1].Length == 6 && temp[1].StartsWith("fs2_"))
                    {
                        Setting.skiped2gram = true;
                        Setting.usedskiped2Gram.Add(temp[1].Substring(4, 2));
                    }
                    else
                        if (temp[1].CompareTo("avg") == 0)
                        Setting.statistic_info = true;
                    else if (temp[1].CompareTo("zabmed") == 0)
                        Setting.Z_test_ab_median = true;
                }
            }
            SR.Close();
            //extra dataset
            SR = new StreamReader(extra_test_path);
            while (!SR.EndOfStream)
            {
                st = SR.ReadLine();
                Domain D = new Domain(st);
                st = D.arff_();
                // The last field, the class, is replaced by ?, so the rows fit the trained header
                // but carry no label.
                int lI = st.LastIndexOf(",");
                SW.WriteLine(st.Substring(0, lI) + ", ?");
            }
            SW.Close();
            SR.Close();
        }

        /// <summary>
        /// Writes two per-family tables into one CSV. The first holds summed per-character counts
        /// divided by family size. The second holds the firstTags counts, to which each later
        /// domain adds 1 per character it contains, also divided by family size.
        /// </summary>
        private static void Catculate_statistical_info_(string statical_excel_output_fileOutput, List<Domain> d)
        {
            Dictionary<string, Dictionary<char, int>> tags = new Dictionary<string, Dictionary<char, int>>();
            Dictionary<string, Dictionary<char, int>> firstTags = new Dictionary<string, Dictionary<char, int>>();
            Dictionary<string, double> familysize = new Dictionary<string, double>();
            for (int i = 0; i < d.Count; i++)
            {
                if (!tags.ContainsKey(d[i].Domain_family))
                {
                    // A family's first domain seeds both tables from its getHiChar and
                    // getHistogram dictionaries, and later domains add into them by key.
                    firstTags.Add(d[i].Domain_family, d[i].getHiChar());
                    tags.Add(d[i].Domain_family, d[i].getHistogram());
                    familysize.Add(d[i].Domain_family, 1);
                }
                else
                {
                    familysize[d[i].Domain_family]++;
                    Dictionary<char, int> Dic = tags[d[i].Domain_family];
                    // DiKey and DiValue are read as parallel lists. Each key must already exist in
                    // the family's dictionaries, because += on a missing key throws
                    // KeyNotFoundException.
                    for (int j = 0; j < d[i].DiValue.Count; j++)
                    {
                        Dic[d[i].DiKey[j]] += d[i].DiValue[j];
                        firstTags[d[i].Domain_family][d[i].DiKey[j]] += (d[i].DiValue[j] > 0 ? 1 : 0);
                    }
                }
            }
            StreamWriter SW = new StreamWriter(statical_excel_output_fileOutput);
            for (int i = 0; i < tags.Count; i++)
            {
                // Row i lines up with familysize.ElementAt(i) because every family key was added
                // to tags, firstTags and familysize together.
                Dictionary<char, int> Dic = tags.ElementAt(i).Value;
                // The header row is written once, from the first family's character keys.
                if (i == 0)
                {
                    string head = " ";
                    for (int j = 0; j < Dic.Count; j++)
                        head += ", " + tags.ElementAt(i).Value.ElementAt(j).Key;
                    SW.WriteLine(head);
                }
                string line = tags.ElementAt(i).Key;
                for (int j = 0; j < Dic.Count; j++)
                    line += ", " + (Dic.ElementAt(j).Value / familysize.ElementAt(i).Value);
                SW.WriteLine(line);
            }
            // Two blank lines separate the first table from the second.
            SW.WriteLine();
            SW.WriteLine();
            for (int i = 0; i < firstTags.Count; i++)
            {
                Dictionary<char, int> Dic = firstTags.ElementAt(i).Value;
                if (i == 0)
                {
                    string head = " ";
                    for (int j = 0; j < Dic.Count; j++)
                        head += ", " + Dic.ElementAt(j).Key;
                    SW.WriteLine(head);
                }
                string line = firstTags.ElementAt(i).Key;
                for (int j = 0; j < Dic.Count; j++)
                    line += ", " + (Dic.ElementAt(j).Value / familysize.ElementAt(i).Value);
                SW.WriteLine(line);
            }
            SW.Close();
        }

        /// <summary>
        /// Groups domains by _2Layer, then builds two key lists: keys held by more than one domain,
        /// and keys whose domains span more than one family.
        /// </summary>
        private static void DOMAINSINFO(List<Domain> D)
        {
            Dictionary<string, List<Domain>> DoL = new Dictionary<string, List<Domain>>();
            for (int i = 0; i < D.Count; i++)
                if (DoL.ContainsKey(D[i]._2Layer))
                {
                    DoL[D[i]._2Layer].Add(D[i]);
                }
                else
                {
                    // This local LD shadows the static Program.LD; only the grouping dictionary is
                    // filled here.
                    List<Domain> LD = new List<Domain>();
                    LD.Add(D[i]);
                    DoL.Add(D[i]._2Layer, LD);
                }
            // ادمین های نمایه مشترک
            List<string> Doain_stserver = new List<string>(from Dom in DoL where Dom.Value.Count > 1 select Dom.Key);
            // نمایه مشترک با خانواده متفاوت
            List<string> server_multi_family = new List<string>(from Dom in DoL
                                                                where Dom.Value.Count > 1 && new HashSet<string>(from Doma in Dom.Value select Doma.Domain_family).Count > 1
                                                                select Dom.Key);
        }

        /// <summary>
        /// in Term of Growing
        /// </summary>
        /// <param name="D"> Input domain list</param>
        /// <param name="OP">G2 -> 2 , G2n ->1 , G1n -> 0</param>
        private static void CalCulate_features(List<Domain> D, double T, string[] Yname, double[] Y, double[] Y_count, int OP)
        {
            // Collects every gram key found in the chosen dictionary of any domain. Values start
            // at 0 and are later replaced by each gram's score, and a domain whose chosen
            // dictionary is null adds nothing.
            Dictionary<string, double> MusedskipedGram = new Dictionary<string, double>();
            Dictionary<string, int> Gram = null;
            for (int j = 0; j < D.Count; j++)
            {
                Gram = OP == 1 ? D[j].SkipedGramDic : OP == 2 ? D[j].Skiped2GramDic : OP == 0 ? D[j].BigramDic : null;
                if (Gram != null)
                    for (int k = 0; k < Gram.Count; k++)
                        if (!MusedskipedGram.ContainsKey(Gram.ElementAt(k).Key))
                            MusedskipedGram.Add(Gram.ElementAt(k).Key, 0);
            }
            // N_X[i] is the share of all domains containing gram i: found in 20 of 100 domains
            // gives 0.2. Each parallel iteration writes only its own slot, and the dictionary is
            // only read while these loops run.
            double[] N_X = new double[MusedskipedGram.Count];
            //Parallel
            Parallel.For(0, MusedskipedGram.Count, i =>
            {
                for (int j = 0; j < D.Count; j++)
                {
                    Dictionary<string, int> Dic = OP == 1 ? D[j].SkipedGramDic : OP == 2 ? D[j].Skiped2GramDic : OP == 0 ? D[j].BigramDic : null;
                    if (Dic != null && Dic.ContainsKey(MusedskipedGram.ElementAt(i).Key))
                        N_X[i]++;
                }
                N_X[i] = N_X[i] / T;
            });
            //Parallel
            double[] I = new double[MusedskipedGram.Count];
            // I[i] sums, over families, P(x|w) * log10(P(x|w) / (P(x) * P(w))), where P(x|w) is
            // the share of family w's domains that hold the gram. With P(x) = 0.2, a family of 10
            // out of 100 (Y = 0.1) and the gram in 5 of them, the term is 0.5 * log10(25), about
            // 0.70. Families without the gram add 0, which also keeps log10 off zero.
            Parallel.For(0, MusedskipedGram.Count, i =>
            {
                for (int j = 0; j < Yname.Length; j++)
                {
                    double CC_C = 0;
                    // Each family scan walks the whole domain list, so the work grows with grams
                    // times families times domains.
                    for (int k = 0; k < D.Count; k++)
                    {
                        if (D[k].Domain_family.CompareTo(Yname[j]) == 0)
                        {
                            Dictionary<string, int> Dic = OP == 1 ? D[k].SkipedGramDic : OP == 2 ? D[k].Skiped2GramDic : OP == 0 ? D[k].BigramDic : null;
                            if (Dic != null && Dic.ContainsKey(MusedskipedGram.ElementAt(i).Key))
                                CC_C++;
                        }
                    }
                    double Prob_XW = CC_C / Y_count[j];
                    I[i] += Prob_XW != 0 ? Prob_XW * Math.Log10((Prob_XW / (N_X[i] * Y[j]))) : 0;
                }
            });
            // Scores are copied in only after both parallel loops finish, so the dictionary is
            // never written while it is being read.
            for (int CC = 0; CC < MusedskipedGram.Count; CC++)
                MusedskipedGram[MusedskipedGram.ElementAt(CC).Key] = I[CC];
            I = null;
            List<KeyValuePair<string, double>> sorted = null;
            int LimitPosition = 0;
            // With UseFS_P, the top FS_P percent by score is kept, with truncation: 250 grams at
            // FS_P = 10 keep 25, and 15 grams keep 1. Otherwise every gram scoring at least the
            // mean is kept.
            if (Setting.UseFS_P)
            {
                sorted = new List<KeyValuePair<string, double>>(from pair in MusedskipedGram orderby pair.Value descending select pair);
                LimitPosition = (int)(sorted.Count * Setting.FS_P / 100d);
            }
            else
            {
                double avg = 0;
                for (int i = 0; i < MusedskipedGram.Count; i++)
                    avg += MusedskipedGram.ElementAt(i).Value;
                avg = avg / MusedskipedGram.Count;
                sorted = new List<KeyValuePair<string, double>>(from pair in MusedskipedGram where pair.Value >= avg orderby pair.Value descending select pair);
                LimitPosition = sorted.Count;
            }
            // Chosen grams are appended to this OP's Setting list in descending score order; the
            // list is not cleared first.
            if (sorted != null)
                for (int i = 0; i < LimitPosition; i++)
                {
                    switch (OP)
                    {
                        case 0:
                            Setting.usedbigram.Add(sorted[i].Key);
                            break;
                        case 1:
                            Setting.usedskipedGram.Add(sorted[i].Key);
                            break;
                        case 2:
                            Setting.usedskiped2Gram.Add(sorted[i].Key);
                            break;
                    }
                }
        }

        /// <summary>
        /// Stores the list in the static field the int overload reads, then writes one train/test
        /// set per repetition. Each call makes its own random split.
        /// </summary>
        public static void Save_as_arff_train_and_test(List<Domain> d)
        {
            D_Save_as_arff_train_and_test = d;
            for (int i = 0; i < Setting.number_of_rep; i++)
            {
                Save_as_arff_train_and_test(i);
            }
            if (Setting.Generate_Dateset_info)
            {
                // Writes every domain's ARFF row followed by $ and its domain name, in list order.
                StreamWriter SW = new StreamWriter(Setting.Generate_Dateset_info_filename);
                for (int i = 0; i < d.Count; i++)
                {
                    SW.WriteLine(d[i].arff_() + "$" + d[i].Domain_name);
                }
                SW.Close();
            }
        }
        /// <summary>
        /// For repetition ii, writes a train ARFF, a test ARFF with ? labels, and a CSV holding the
        /// test rows' true classes, line for line in the same order.
        /// </summary>
        public static void Save_as_arff_train_and_test(int ii)
        {
            if (D_Save_as_arff_train_and_test != null)
            {
                Random Ran = new Random();
                StreamWriter wtrain = new StreamWriter(Setting.Weka_train_name + ii + ".arff");
                StreamWriter wtest = new StreamWriter(Setting.Weka_test_name + ii + ".arff");
                StreamWriter wtest_Classes = new StreamWriter(Setting.Weka_test_name_Classes + ii + ".csv");
                wtrain.Write(Setting.wekaHeader);
                wtest.Write(Setting.wekaHeader);
                HashSet<string> hs = new HashSet<string>(from p in D_Save_as_arff_train_and_test select p.Domain_family);
                // The class attribute lists every family present in the list, joined by getHset.
                string CS = "\n@ATTRIBUTE class {" + getHset(hs) + "}";
                wtrain.WriteLine(CS);
                wtrain.WriteLine("\n@DATA");
                wtest.WriteLine(CS);
                wtest.WriteLine("\n@DATA");
                int traincounter = 0, testcounter = 0;
                // Domains are split in consecutive blocks of 1000. Each block gets a train quota
                // of trainset percent, and the rest go to test: trainset = 70 gives 700 train and
                // 300 test. Both counters reset at each block start.
                if (Setting.trainset != 100)
                {
                    int temp = 1000, cTR = temp * Setting.trainset / 100, cTT = temp - cTR;
                    for (int i = 0; i < D_Save_as_arff_train_and_test.Count; i++)
                    {
                        if (i % temp == 0)
                        {
                            testcounter = traincounter = 0;
                            // lr is the count of domains from this block start to the end. Only a
                            // final block shorter than 1000 recomputes its quotas: 250 left at
                            // trainset 70 gives 175 train and 75 test.
                            int lr = D_Save_as_arff_train_and_test.Count - ((i / temp) * temp);
                            if (lr > 0 && lr < temp)
                            {
                                cTR = lr * Setting.trainset / 100;
                                cTT = lr - cTR;
                            }
                        }
                        // Each side draws a random number scaled by its remaining quota, and the
                        // domain goes to test when cb <= ca. Once the train quota is used, cb is 0
                        // and the rest of the block goes to test. Once the test quota is used, ca
                        // is 0 and a domain goes to test only if cb is also 0.
                        int ca = (cTT - testcounter) * Ran.Next(0, temp), cb = (cTR - traincounter) * Ran.Next(0, temp);
                        if (cb <= ca)
                        {
                            string line = D_Save_as_arff_train_and_test[i].arff_();
                            // This assumes arff_ puts the class last, after ", ". The test row
                            // keeps every value before it and writes ", ?" for the class, and lI +
                            // 2 skips the comma and space so only the class name goes to the csv.
                            int lI = line.LastIndexOf(",");
                            wtest.WriteLine(line.Substring(0, lI) + ", ?");
                            wtest_Classes.WriteLine(line.Substring(lI + 2));
                            testcounter++;
                        }
                        else
                        {
                            wtrain.WriteLine(D_Save_as_arff_train_and_test[i].arff_());
                            traincounter++;
                        }
                    }
                }
                else
                    for (int i = 0; i < D_Save_as_arff_train_and_test.Count; i++)
                    {
                        wtrain.WriteLine(D_Save_as_arff_train_and_test[i].arff_());
                        traincounter++;
                    }
                // With trainset = 100, every domain went to train, so the test ARFF holds only the
                // header and the class CSV stays empty.
                wtrain.Close();
                wtest.Close();
                wtest_Classes.Close();
            }
        }
        /// <summary>
        /// Writes every domain into one ARFF at Setting.wekafilepath with the shared header and
        /// class list, with no train/test split.
        /// </summary>
        private static void Save_as_arff(List<Domain> d)
        {
            StreamWriter SW = new StreamWriter(Setting.wekafilepath);
            SW.Write(Setting.wekaHeader);
            HashSet<string> hs = new HashSet<string>(from p in d select p.Domain_family);
            SW.WriteLine("\n@ATTRIBUTE class {" + getHset(hs) + "}");
            SW.WriteLine("\n@DATA");
            for (int i = 0; i < d.Count; i++)
            {
                SW.WriteLine(d[i].arff_());
            }
            SW.Close();
        }

        /// <summary>
        /// Joins the set in enumeration order with ", " and ends with one space: {a, b} gives "a, b
        /// ". An empty set gives an empty string.
        /// </summary>
        private static string getHset(HashSet<string> hs)
        {
            string s = "";
            for (int i = 0; i < hs.Count; i++)
                s += hs.ElementAt(i) + ((hs.Count - 1) != i ? ", " : " ");
            return s;
        }
        /// <summary>
        /// The dictionary must be loaded first because Callculate_Prob reads R1 and R2. Both list
        /// files are read from and written to the working directory.
        /// </summary>
        private static void MethodePronouncablility_score()
        {
            loaddic(Setting.dicPronounce);
            testc("testlist.txt", "testlistresult.txt");
            testc("testlistM.txt", "testlistMresult.txt");
            System.Console.ReadKey();
        }
        /// <summary>
        /// Scores each line lowercased, writes it with its score, then prints max, min and mean.
        /// The split drops empty lines, so they are not counted.
        /// </summary>
        private static void testc(string readpath, string writepath)
        {
            StreamWriter sw = new StreamWriter(writepath);
            StreamReader sr = new StreamReader(readpath);
            bool first = false;
            string[] LineBreak = sr.ReadToEnd().Split(new char[2] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            double AVG = 0;
            double Min = double.MaxValue;
            double Max = -1;
            for (int i = 0; i < LineBreak.Length; i++)
            {
                double score = Callculate_Prob(LineBreak[i].ToLower());
                AVG += score;
                if (score > Max) Max = score;
                if (score < Min) Min = score;
                sw.WriteLine(LineBreak[i] + " score is: " + score);
                // After the first line, the cursor moves up one row so the progress line
                // overwrites itself. The percent uses i before the line counts as done, so 4 lines
                // show 0, 25, 50 and 75.
                if (first)
                {
                    System.Console.SetCursorPosition(0, System.Console.CursorTop - 1);
                }
                else first = true;
                System.Console.WriteLine("testing " + readpath + " file... " + (((double)(i * 100) / LineBreak.Length).ToString("n2")) + "%");
            }
            // An empty file leaves Max at -1, Min at double.MaxValue and a mean of 0/0, which is
            // NaN.
            System.Console.WriteLine("MAX: " + Max + ", MIN: " + Min + ", AVG: " + (AVG / LineBreak.Length));
            sr.Close();
            sw.Close();
        }
        /// <summary>
        /// Cuts the word after every vowel, digit, hyphen or comma, since the commas in the
        /// character class match a literal comma, then sums the scores of the pieces. "google"
        /// gives "go", "o" and "gle", and any empty piece scores nothing.
        /// </summary>
        public static double Callculate_Prob(string word)
        {
            string[] sA = Regex.Split(word, "(?<=[a,e,i,o,u,1,0,2,3,4,5,6,7,8,9,-])");
            double R = 0;
            for (int i = 0; i < sA.Length; i++)
            {
                double Prob = 1;
                if (sA[i] == null || sA[i] == "")
                { }
                else
                {
                    // A piece scores R2 of its first character times R1 of each adjacent pair, so
                    // "go" scores R2[g] * R1[go]. An unknown first character leaves the factor at
                    // 1, while an unknown pair makes the whole piece 0.
                    if (sA[i].Length == 1)
                    {
                        object S = Setting.R2.GetData(sA[i][0] + "");
                        if (S != null) Prob *= (double)S;
                        else Prob *= 1;
                    }
                    else
                    {
                        object S = Setting.R2.GetData(sA[i][0] + "");
                        if (S != null) Prob *= (double)S;
                        else Prob *= 1;
                        for (int j = 0; j < sA[i].Length - 1; j++)
                        {
                            S = Setting.R1.GetData(sA[i].Substring(j, 2));
                            if (S != null) Prob *= (double)S;
                            else Prob *= 0;
                        }
                    }
                    R += Prob;
                }
            }
            return R;
        }

        /// <summary>
        /// Loads the default dictionary without writing the tables to files.
        /// </summary>
        public static void loaddic()
        {
            loaddic(Setting.dicPronounce, false);
        }
        /// <summary>
        /// Counts each character of the lowercased lines into R2 and each adjacent pair within a
        /// line into R1, adding to whatever the trees already hold. Lines "ab" and "b" give R2 a=1,
        /// b=2, R1 ab=1, NL = 2 and NC = 3. R1 is then passed NL and R2 is passed NC with the Mult
        /// operator.
        /// </summary>
        public static void loaddic(string path, bool outputtofile = false)
        {
            StreamReader sr = new StreamReader(path);
            int NL = 0, NC = 0;
            string[] LineBreak = sr.ReadToEnd().Split(new char[2] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            sr.Close();
            bool first = false;
            for (int i = 0; i < LineBreak.Length; i++)
            {
                string s = LineBreak[i].ToLower();
                if (s.Length > 0)
                {
                    NL++;
                    for (int j = 0; j < s.Length; j++)
                    {
                        NC++;
                        object S = Setting.R2.GetData(System.Convert.ToString(s[j]));
                        if (S == null) Setting.R2.Add(System.Convert.ToString(s[j]), 1d);
                        else Setting.R2.ReplaceValue(System.Convert.ToString(s[j]), (double)S + 1);
                        // Pairs stop at the second-last character, so an n-character line gives n
                        // - 1 pairs and a one-character line gives none.
                        if (j < s.Length - 1)
                        {
                            string w = s.Substring(j, 2);
                            S = Setting.R1.GetData(w);
                            if (S == null) Setting.R1.Add(w, 1d);
                            else Setting.R1.ReplaceValue(w, (double)S + 1);
                        }
                    }
                }
                if (first)
                {
                    System.Console.SetCursorPosition(0, System.Console.CursorTop - 1);
                }
                else first = true;
                System.Console.WriteLine("Loading ..." + (((double)(i * 100) / LineBreak.Length).ToString("n2")) + "%");
            }
            Setting.R1.ApplytoAllData(NL, ApplytoAllDataOperator.Mult);
            Setting.R2.ApplytoAllData(NC, ApplytoAllDataOperator.Mult);
            // Writes both tables to fixed file names in the working directory; Main's default
            // branch requests this.
            if (outputtofile)
            {
                Setting.R1.writeTOFile("freq2charperword.txt");
                Setting.R2.writeTOFile("freqcharperchar.txt");
            }
        }

        /// <summary>
        /// Indexes every gram in a red-black tree by its list position and has each domain count
        /// the grams in parallel. All rows go on one line of FclassPath, each followed by "; ", and
        /// makeClasses then writes the family matrix.
        /// </summary>
        private static void MethodLimitedGram(int v)
        {
            Setting.Characterset = Definecharacterset();
            // Distinct is needed because GenerateAllPossibleGrams repeats grams; each gram's tree
            // value is its index in the distinct list.
            Setting.AllPossiblegrams = LoadTree(new List<string>(GenerateAllPossibleGrams(v, Setting.Characterset).Distinct()));
            LD = LoadDomains();
            int[][] Table = new int[LD.Count][];
            // Each iteration writes only Table[i], so rows keep LD order without a lock.
            Parallel.For(0, LD.Count, (int i) => { Table[i] = LD[i].Counteach(Setting.AllPossiblegrams); });
            StreamWriter sw = new StreamWriter(Setting.FclassPath);
            for (int i = 0; i < Table.Length; i++)
            {
                sw.Write(ArrayPrint(Table[i]) + "; ");
            }
            sw.Close();
            makeClasses();
        }
        private static RedBlack LoadTree(List<string> list)
        {
            RedBlack T = new RedBlack();
            for (int i = 0; i < list.Count; i++)
                T.Add(list[i], i);
            return T;
        }

        /// <summary>
        /// [3, 0, 1] gives "3, 0, 1", with no trailing separator.
        /// </summary>
        private static string ArrayPrint(int[] v)
        {
            string s = "";
            int L = v.Length - 1;
            for (int i = 0; i < L; i++)
                s += v[i] + ", ";
            s += v[L];
            return s;
        }

        /// <summary>
        /// 36 characters: the digits first, then the lowercase letters.
        /// </summary>
        private static List<char> Definecharacterset()
        {

            List<char> characterset = new List<char>();
            for (char a = '0'; a <= '9'; a++)
            {
                characterset.Add(a);
            }
            for (char a = 'a'; a <= 'z'; a++)
            {
                characterset.Add(a);
            }
            return characterset;
        }
        /// <summary>
        /// Returns every string of 1 to maxgram characters with no repeated character, with
        /// duplicates. Nsets is the same list as Cset, so RemoveAt hides h from the recursive call
        /// and Insert restores it at j, leaving Cset as it came in. With {a, b} and maxgram 2, the
        /// result is b, ab, a, ba.
        /// </summary>
        private static List<string> GenerateAllPossibleGrams(int maxgram, List<char> Cset)
        {
            List<string> All = new List<string>();
            if (Cset.Count > 0 && maxgram > 0)
            {
                int L = Cset.Count;
                for (int j = 0; j < L; j++)
                {
                    char h = Cset[j];
                    List<char> Nsets = Cset;
                    Nsets.RemoveAt(j);
                    if (maxgram - 1 > 0)
                    {
                        List<string> L2 = GenerateAllPossibleGrams(maxgram - 1, Cset);
                        // L2 is empty only when no characters remain, so h is added on its own.
                        if (L2.Count == 0) All.Add(h + "");
                        else
                        {
                            // Shorter grams from the smaller set are kept as well, which is how
                            // lengths below maxgram get in and why the same gram is added once per
                            // h.
                            All.AddRange(L2);
                            for (int i = 0; i < L2.Count; i++)
                            {
                                All.Add(h + L2[i]);
                            }
                        }
                    }
                    else All.Add(h + "");
                    Nsets.Insert(j, h);
                }
            }
            return All;
        }

        /// <summary>
        /// makeClasses runs on its own thread while MakeFeatures runs here; both only read LD,
        /// which is set before the thread starts. That thread is a foreground thread, so the
        /// process waits for it after Main returns.
        /// </summary>
        public static void MethodMultigram()
        {
            LoadTLDLIST();
            LD = LoadDomains();
            Thread MC = new Thread(new ThreadStart(makeClasses));
            MC.Start();
            MakeFeatures(LD);
        }

        private static void MakeFeatures(List<Domain> LD)
        {
            // Pre-sized with one null slot per domain so parallel iterations can assign by index.
            List<Dictionary<string, int>> DomainssetSuffix_Freq = new List<Dictionary<string, int>>(new Dictionary<string, int>[LD.Count]);
            List<string> suffixset = new List<string>();
            Parallel.For(0, LD.Count, (int i) =>
            {
                List<string> Suffixset = LD[i].generateallSuffix();
                Dictionary<string, int> Domain_suffixFreq = new Dictionary<string, int>();
                for (int j = 0; j < Suffixset.Count; j++)
                {
                    if (Domain_suffixFreq.ContainsKey(Suffixset[j]))
                        //اگر وجود داشت یکی اضافه کن
                        Domain_suffixFreq[Suffixset[j]]++;
                    else
                        Domain_suffixFreq.Add(Suffixset[j], 1);
                }
                // Each domain's counts go to its own position, so the rows keep LD order.
                lock (DomainssetSuffix_Freq)
                    DomainssetSuffix_Freq[i] = Domain_suffixFreq;
            });
            // The columns are the union of all suffix keys in first-seen order; Distinct is
            // reapplied after each domain.
            for (int i = 0; i < DomainssetSuffix_Freq.Count; i++)
            {
                suffixset.AddRange(DomainssetSuffix_Freq[i].Keys);
                suffixset = new List<string>(suffixset.Distinct());
            }
            StreamWriter SW = new StreamWriter(Setting.FclassPath);
            // Writes a dense matrix with one line per domain and one column per suffix, with 0
            // where the domain lacks that suffix. Counts {x:1, y:2} and {z:1} under columns x, y,
            // z give "1, 2, 0" and "0, 0, 1".
            for (int i = 0; i < DomainssetSuffix_Freq.Count; i++)
            {
                for (int j = 0; j < suffixset.Count; j++)
                {
                    if (DomainssetSuffix_Freq[i].ContainsKey(suffixset[j]))
                        if (j == suffixset.Count - 1)
                            SW.Write(DomainssetSuffix_Freq[i][suffixset[j]] + "\n");
                        else
                            SW.Write(DomainssetSuffix_Freq[i][suffixset[j]] + ", ");
                    else
                        if (j == suffixset.Count - 1)
                        SW.Write("0\n");
                    else SW.Write("0, ");
                }
            }
            SW.Close();
        }

        /// <summary>
        /// One row per domain, one column per family in Setting.familiset order, with 1 for the
        /// domain's family: families [a, b, c] and family b give "0, 1, 0". With an empty family
        /// set, nothing is written.
        /// </summary>
        private static void makeClasses()
        {
            StreamWriter SW = new StreamWriter(Setting.CclassPath);
            for (int i = 0; i < LD.Count; i++)
            {

                for (int j = 0; j < Setting.familiset.Count; j++)
                    if (Setting.familiset[j].CompareTo(LD[i].Domain_family) == 0)
                        if (Setting.familiset.Count - 1 == j)
                            SW.Write("1\n");
                        else
                            SW.Write("1, ");
                    else
                        if (Setting.familiset.Count - 1 == j)
                        SW.Write("0\n");
                    else SW.Write("0, ");
            }
            SW.Close();
        }

        /// <summary>
        /// Fills Setting.RedBlack_TLD_LIST with four suffixes; MethodMultigram calls this before
        /// LoadDomains builds any Domain.
        /// </summary>
        private static void LoadTLDLIST()
        {
            Setting.RedBlack_TLD_LIST.Add(".net", 1);
            Setting.RedBlack_TLD_LIST.Add(".com", 1);
            Setting.RedBlack_TLD_LIST.Add(".co.uk", 1);
            Setting.RedBlack_TLD_LIST.Add(".ir", 1);
        }

        /// <summary>
        /// Reads every *.txt under Setting.DatasetPath recursively, where each file is one family
        /// and each line one domain. Only the first min(classnumber, file count) files returned by
        /// GetFiles are read. Files load in parallel, so the order of domains and of
        /// Setting.familiset can differ between runs.
        /// </summary>
        private static List<Domain> LoadDomains(int classnumber = 200, int maxDomlimits = int.MaxValue)
        {
            int Nnull = 0;
            List<Domain> D = new List<Domain>();
            string[] allfiles = Directory.GetFiles(Setting.DatasetPath, "*.txt", SearchOption.AllDirectories);
            Parallel.For(0, Math.Min(classnumber, allfiles.Length), (int i) =>
            {
                int noo = maxDomlimits;
                StreamReader sr = new StreamReader(allfiles[i]);
                int fl = allfiles[i].LastIndexOf(Path.DirectorySeparatorChar);
                // Drops the directory and the last four characters. "d/fam1.txt" has length 10 and
                // separator index 1, so Substring(2, 4) gives "fam1".
                string DNs = allfiles[i].Substring(fl + 1, allfiles[i].Length - fl - 5);
                // familiset is shared by all file tasks and also serves as its own lock.
                lock (Setting.familiset)
                {
                    if (!Setting.familiset.Contains(DNs))
                        Setting.familiset.Add(DNs);
                }
                while (!sr.EndOfStream)
                {
                    string DN = sr.ReadLine();
                    Domain Dm = new Domain(DN, DNs);
                    if (Dm != null)
                    {
                        // D is shared by all file tasks, so each add is locked.
                        lock (D)
                            D.Add(Dm);
                        // noo counts down after each add and reading stops once it drops below
                        // zero. With maxDomlimits = 2, the third domain is added and then the file
                        // stops.
                        if (--noo < 0)
                        {
                            break;
                        }
                    }
                    else Nnull++;
                }
                sr.Close();
            });
            D.RemoveAll(x => x == null);
            Setting.familiset.RemoveAll(x => x == null);
            // Distinct keeps the first of the domains that Domain's own equality treats as equal.
            D = new List<Domain>(D.Distinct());
            return D;
        }
    }
}
