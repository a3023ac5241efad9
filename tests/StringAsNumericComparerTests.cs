using System;
using Xunit;

namespace hwp_merge.Tests
{
    public class StringAsNumericComparerTests
    {
        private static string[] Sorted(params string[] names)
        {
            Array.Sort(names, new StringAsNumericComparer());
            return names;
        }

        [Fact]
        public void SortsNumbersInsideNamesBySize()
        {
            Assert.Equal(new[] { "File1.hwp", "file2.hwp", "file10.hwp" }, Sorted("file10.hwp", "file2.hwp", "File1.hwp"));
        }

        [Fact]
        public void OrdersTheEdgesTheRuleRestsOn()
        {
            // Digits sort before letters, as they do in ordinal order.
            Assert.Equal(new[] { "a1", "ab" }, Sorted("ab", "a1"));
            // A name that is a prefix of a longer one comes first.
            Assert.Equal(new[] { "part", "part 2", "part2" }, Sorted("part2", "part 2", "part"));
            // Numbers longer than a long compare by value, leading zeros aside.
            Assert.Equal(new[] { "x99999999999999999999", "x0100000000000000000000", "x100000000000000000001" },
                Sorted("x100000000000000000001", "x99999999999999999999", "x0100000000000000000000"));
            // Names equal but for case or leading zeros still get one fixed order.
            Assert.Equal(new[] { "A01", "A1", "a1" }, Sorted("a1", "A1", "A01"));
        }
    }
}
