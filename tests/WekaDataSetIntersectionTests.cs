using WekaDataSetIntersection;
using Xunit;

namespace Tests
{
    public class WekaDataSetIntersectionTests : TestBase
    {
        [Fact]
        public void ShareOfRowsNotInBothFilesForEachPair()
        {
            string a = Write("A.arff", "@relation a", "@attribute x numeric", "@DATA", "1,a", "2,b", "3,c");
            string b = Write("B.arff", "@data", "1,a", "2,b", "4,d");
            string c = Write("C.arff", "@data", "4,d", "9,z");

            Assert.Equal(new[] { 3, 3, 2 }, Program.Cal_intersection(a, b));

            var output = CaptureOutput();
            Program.Cal_intersection(new[] { a, b, c });
            Assert.Equal(new[] { "2,1: A", "1,2: B", "2,2: 33.33%", "2,3: 100.00%", "3,1: B", "1,3: C", "3,3: 60.00%" },
                output.ToString().Trim().Split('\n'));
        }
    }
}
