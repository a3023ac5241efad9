using System.Collections.Generic;

namespace hwp_merge
{
    /// <summary>
    /// Orders names as people read them: runs of digits compare by numeric value, so "2" comes
    /// before "10", and the other text compares ordinally ignoring case. Names that still tie, such
    /// as "a01" and "a1" or "A" and "a", are ordered ordinally so the order is total.
    /// </summary>
    public sealed class StringAsNumericComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                int result;
                if (IsDigit(x[i]) && IsDigit(y[j]))
                {
                    int startX = i, startY = j;
                    while (i < x.Length && IsDigit(x[i])) i++;
                    while (j < y.Length && IsDigit(y[j])) j++;
                    // Without leading zeros the longer run is the larger number, and runs of equal
                    // length compare digit by digit, so numbers of any length work.
                    string numberX = x.Substring(startX, i - startX).TrimStart('0');
                    string numberY = y.Substring(startY, j - startY).TrimStart('0');
                    result = numberX.Length != numberY.Length
                        ? numberX.Length.CompareTo(numberY.Length)
                        : string.CompareOrdinal(numberX, numberY);
                }
                else
                {
                    result = char.ToUpperInvariant(x[i]).CompareTo(char.ToUpperInvariant(y[j]));
                    i++;
                    j++;
                }
                if (result != 0)
                    return result;
            }

            int rest = (x.Length - i).CompareTo(y.Length - j);
            return rest != 0 ? rest : string.CompareOrdinal(x, y);
        }

        private static bool IsDigit(char c)
        {
            return c >= '0' && c <= '9';
        }
    }
}
