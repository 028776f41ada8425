using System.Collections.Generic;
using DGA_Feature_generator;
using Xunit;

namespace Tests
{
    public class SamplecharfreqTests : TestBase
    {
        [Fact]
        public void MeanCharacterCountsOfTwoLists()
        {
            Setting.make_all_features_false();
            Setting.statistic_info = true;
            var program = typeof(Sample_char_freq.Program);
            var first = (Dictionary<char, double>)Call(program, "Calculate_Avg", Call(program, "LoadDomains", Write("A.txt", "google.com", "gmail.com")));
            var second = (Dictionary<char, double>)Call(program, "Calculate_Avg", Call(program, "LoadDomains", Write("B.txt", "a1-b.org")));

            Assert.Equal(38, first.Count);
            Assert.Equal(1.5, first['g']);
            Assert.Equal(1, first['o']);
            Assert.Equal(0.5, first['m']);
            Assert.Equal(0, first['.']);
            Assert.Equal(1, second['1']);
            Assert.Equal(1, second['-']);
            Assert.Equal(0, second['g']);
        }
    }
}
