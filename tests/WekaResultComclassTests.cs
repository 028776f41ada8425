using System.IO;
using System.Linq;
using WekaResultCom_class;
using Xunit;

namespace Tests
{
    public class WekaResultComclassTests : TestBase
    {
        // Rows of a classified ARFF file: the values, the test row's unknown class, the predicted
        // class and one more field.
        private string Classified(params string[] predicted)
        {
            return Write("classified.arff", new[] { "@relation dga", "@attribute class {legit, dga}", "@data" }
                .Concat(predicted.Select((p, i) => i + ", 2, ?, " + p + ", 1")).ToArray());
        }

        [Fact]
        public void ConfusionMatrixAndRates()
        {
            Setting.chechDinfoFile = false;
            Setting.OutputAccuracy_filePah = Path.Combine(Dir, "accuracy.txt");
            string actual = Write("actual.csv", "legit", "legit", "legit", "legit", "dga", "dga", "dga", "dga", "dga", "dga");
            string classified = Classified("legit", "legit", "legit", "dga", "legit", "legit", "dga", "dga", "dga", "dga");
            CaptureOutput();
            Call(typeof(Program), "StartCompare", actual, classified);

            string[] report = File.ReadAllLines(Setting.OutputAccuracy_filePah);
            Assert.Equal(new[] { "\tlegit\tdga\t<--- Classfied", "legi\t3\t1\t4", "dga\t2\t4\t6", "^", "|Actual" }, report.Take(5));
            // MCC = (3 * 4 - 2 * 1) / sqrt(5 * 4 * 6 * 5), F1 = 6 / 9, acc = 7 / 10.
            Assert.Contains("MCC=\t" + 10 / System.Math.Sqrt(600), report);
            Assert.Contains(" F1=\t" + 6 / 9d, report);
            Assert.Contains("acc=\t0.7", report);
        }

        [Fact]
        public void MisclassifiedSamplesAreNamedFromDinfo()
        {
            Setting.chechDinfoFile = true;
            Setting.DinfoFilepath = Write("Dinfo.csv", "0, 2, legit$google.com", "1, 2, dga$evil.com", "1, 2, dga$evil.net");
            Setting.OutputAccuracy_filePah = Path.Combine(Dir, "accuracy.txt");
            var output = CaptureOutput();
            Call(typeof(Program), "StartCompare", Write("actual.csv", "legit", "dga"), Classified("legit", "legit"));

            Assert.Contains("dga as legit for evil.com,\tevil.net,\t", output.ToString());
            Assert.DoesNotContain("google.com", output.ToString());
        }
    }
}
