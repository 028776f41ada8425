/*
 * Holds process-wide configuration as static fields: dataset and output paths, feature toggles,
 * and shared collections. Because everything is static, every caller reads and changes the same
 * values, and they start from the defaults below when the type is initialised.
 * make_all_features_false resets a fixed group of toggles so that callers can then switch selected
 * features back on.
 */
using RedBlackCS;
using System;
using System.Collections.Generic;

namespace DGA_Feature_generator
{
    public class Setting
    {
        /// <summary>
        /// Most paths are absolute. CclassPath, FclassPath and TLD_LIST_Path are relative, so they
        /// resolve against the working directory.
        /// </summary>
        public static string DatasetPath = @"E:\NotCompleteCode\DGA\EXample";
        public static List<String> familiset = new List<string>();
        public static string CclassPath = "Cclass.txt";
        public static string FclassPath = "Fclass.txt";

        public static RedBlack AllPossiblegrams = new RedBlack();
        public static List<char> Characterset =  new List<char>();

        public static string dicPronounce =  @"C:\Users\analyst\Desktop\DGA\dictionary.txt";
        public static string TLD_LIST_Path =  @"tlds-alpha-by-domain.txt";
        public static RedBlack RedBlack_TLD_LIST = new RedBlack("RedBlack_TLD_LIST");



        /// <summary>
        /// These sets live for the whole process and are never cleared here, so their contents
        /// carry over between uses.
        /// </summary>
        public static HashSet<string> usedbigram = new HashSet<string>();
        public static HashSet<string> usedskipedGram = new HashSet<string>();

        public static bool useBigram = false;
        public static bool userhistogram = false;
        public static bool Z_test_ab_median = false;
        public static bool skipedGram = false;
        public static bool usePronounceability = true;
        /// <summary>
        /// Digits, '-' and '.' are grouped with the five vowel letters, so code that reads this
        /// array treats them alike.
        /// </summary>
        public static char[] vowels = new char[] { 'a', 'e', 'i', 'o', 'u', '0','1','2','3','4','5','6','7','8','9', '-', '.' };
        /// <summary>
        /// These are the 21 other lowercase letters. Together with vowels they cover a–z, the
        /// digits, '-' and '.'.
        /// </summary>
        public static char[]  nonvowels = new char[] { 'q', 'w', 'r', 't', 'y', 'p', 's', 'd', 'f', 'g', 'h', 'j', 'k', 'l', 'z', 'x', 'c', 'v', 'b', 'n', 'm' };
        public static bool skiped2gram = false;

        public static bool statistic_info = true; 
        public static HashSet<string> usedskiped2Gram = new HashSet<string>();
        public static double FS_P = 5;
        public static bool UseFS_P = true;
        public static bool excel_similarity_output = false;
        public static bool statical_excel_output = true;
        public static string statical_excel_output_fileOutput =@"C:\Users\analyst\Desktop\DGA\stataical.csv";



        public static bool extra_test = false;
        public static string extra_test_path = @"E:\NotCompleteCode\DGA\GADGA\GADGA\bin\Debug\AGD.txt";
        public static string extra_trained_file_path = @"C:\Users\analyst\Desktop\DGA\GADGAFeatureset.txt";
        public static string extra_weka_test_path = @"C:\Users\analyst\Desktop\DGA\GADGA.arff";


        internal static int trainset =  100;
        internal static int number_of_rep = 1;
        internal static string Weka_test_name =  @"C:\Users\analyst\Desktop\DGA\DGATest";
        internal static string Weka_test_name_Classes =  @"C:\Users\analyst\Desktop\DGA\DGATest";
        internal static string Weka_train_name =  @"C:\Users\analyst\Desktop\DGA\DGATrain";
        internal static string wekafilepath = @"C:\Users\analyst\Desktop\DGA\DGAdataset.arff";



        /// <summary>
        /// Clears only the seven feature toggles. UseFS_P, extra_test, Generate_Dateset_info and
        /// the output flags keep their values. A caller that wants a single feature sets it after
        /// calling this.
        /// </summary>
        public static void make_all_features_false()
        {
            userhistogram = false;
            useBigram = false;
            Z_test_ab_median = false;
            skipedGram = false;
            usePronounceability = false;
            skiped2gram = false;
            statistic_info = false;
        }

        public static bool Generate_Dateset_info = false;
        public static string Generate_Dateset_info_filename = @"C:\Users\analyst\Desktop\DGA\Dinfo.csv";


        internal static string wekaHeader = "";
        /// <summary>
        /// Both trees are named at construction, unlike AllPossiblegrams.
        /// </summary>
        public static RedBlack R2 = new RedBlack("freqcharperchar");
        public static RedBlack R1 = new RedBlack("freqcharperfirstcharof2char");
    }
}
