using System;
using System.IO;
using Xunit;

namespace Tests
{
    public class SamplecharfreqTests : TestBase
    {
        [Fact]
        public void MeanCharacterCountsOfEachList()
        {
            string a = Write("A.txt", "google.com", "gmail.com");
            string b = Write("B.txt", "a1-b.org");
            var output = CaptureOutput();
            Console.SetIn(new StringReader(""));
            Call(typeof(Sample_char_freq.Program), "Main", (object)new[] { a, b });

            string[] blocks = output.ToString().Split("neworder = {");
            Assert.Equal(3, blocks.Length);
            Assert.Contains("\n'g'\t[1.5]\n'h'\t[0]\n", blocks[1]);
            Assert.Contains("\n'm'\t[0.5]\n'n'\t[0]\n'o'\t[1]\n", blocks[1]);
            Assert.Contains("};\n%" + a + "\n", blocks[1]);
            Assert.StartsWith("'0'\t[0]\n'1'\t[1]\n", blocks[2]);
            Assert.Contains("\n'-'\t[1]\n'.'\t[0]\n};\n%" + b + "\n", blocks[2]);
        }
    }
}
