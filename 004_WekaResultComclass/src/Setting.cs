/*
 * Holds the static default paths for the actual, classified, output and Dinfo files, built from
 * ResN and SamN; Main may overwrite them from arguments.
 */
using System.IO;

namespace WekaResultCom_class
{
    class Setting
    {
        /// <summary>
        /// ResN and SamN are read only while the path initializers below run, so changing them
        /// later does not change the paths.
        /// </summary>
        public static int ResN = 14;
        public static int SamN = 0;
        public static string Actual_FilenamePath = @"C:\Users\analyst\Desktop\DGA\Result\Res" + ResN + @"\Dataset\DGATest" + SamN + @".csv";
        public static string Classified_FilenamePath = @"C:\Users\analyst\Desktop\DGA\Result\Res" + ResN + @"\Result-train" + SamN + @"-test"+ SamN + @"-randomforest-2classes.arff";
        public static string OutputAccuracy_filePah = @"C:\Users\analyst\Desktop\DGA\Result\Res" + ResN + @"\Result-train" + SamN + @"-test" + SamN +@"-randomforest-2classes_accuracy.txt";
        public static string DinfoFilepath = @"C:\Users\analyst\Desktop\DGA\Result\Res" + ResN + @"\Dataset\Dinfo.csv";
        /// <summary>
        /// Set once when the type is initialized, from the default Dinfo path; Main replaces it
        /// when a fourth argument is given.
        /// </summary>
        public static bool chechDinfoFile = File.Exists(DinfoFilepath);
    }
}
