/*
 * Builds the text four digits at a time from the lowest group up. ConvertGroup speaks each group
 * with its thousands, hundreds and tens units, then the group gets its group unit, and 零 goes
 * wherever zeros sit between spoken digits. Example: 100005 splits into groups 5 and 10, giving
 * 一十万零五, and the lower-case form drops the leading 一 to read 十万零五.
 */
using System.Text;

namespace ObteLix.CheckHouseLib
{
    /// <summary>
    /// Writes a whole number in Chinese numerals, as the printed check lists number their items:
    /// "1" gives 一, "12" 十二, "105" 一百零五; upper gives the capital forms (壹, 拾, ...).
    /// </summary>
    public class DigitToChnText
    {
        private static readonly string[] LowerDigits = { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九" };
        private static readonly string[] UpperDigits = { "零", "壹", "贰", "叁", "肆", "伍", "陆", "柒", "捌", "玖" };
        private static readonly string[] LowerUnits = { "", "十", "百", "千" };
        private static readonly string[] UpperUnits = { "", "拾", "佰", "仟" };
        private static readonly string[] GroupUnits = { "", "万", "亿", "万亿" };

        /// <summary>The number in Chinese numerals; a text that is no whole number comes back as it is.</summary>
        public string Convert(string digit, bool upper)
        {
            // Null, blank, non-numeric and negative input all come back as given, so null returns
            // null.
            long number;
            if (!long.TryParse((digit ?? string.Empty).Trim(), out number) || number < 0)
            {
                return digit;
            }
            string[] digits = upper ? UpperDigits : LowerDigits;
            string[] units = upper ? UpperUnits : LowerUnits;
            if (number == 0)
            {
                return digits[0];
            }
            StringBuilder result = new StringBuilder();
            int group = 0;
            bool zeroPending = false;
            while (number > 0)
            {
                // Peels off the lowest four digits; group counts the groups already taken, so it
                // picks 万 for the second group and 亿 for the third.
                int part = (int)(number % 10000);
                number /= 10000;
                if (part > 0)
                {
                    string text = ConvertGroup(part, digits, units) + GroupUnits[group];
                    if (zeroPending)
                    {
                        text += digits[0];
                    }
                    result.Insert(0, text);
                    // A group under 1000 starts with a zero digit, so the next spoken group above
                    // it must end in 零: 10005 gives 五, then 一万零, read 一万零五.
                    zeroPending = part < 1000;
                }
                else if (result.Length > 0)
                {
                    // An all-zero group between spoken groups also needs one 零, so 100000005 reads
                    // 一亿零五 rather than 一亿五.
                    zeroPending = true;
                }
                group++;
            }
            string s = result.ToString();
            if (s.StartsWith(digits[0]))
            {
                s = s.Substring(1);
            }
            // 一十二 is read 十二.
            if (!upper && s.StartsWith(digits[1] + units[1]))
            {
                s = s.Substring(1);
            }
            return s;
        }

        private static string ConvertGroup(int part, string[] digits, string[] units)
        {
            StringBuilder sb = new StringBuilder();
            bool zero = false;
            for (int i = 3; i >= 0; i--)
            {
                int d = part / Pow10(i) % 10;
                if (d == 0)
                {
                    // A zero counts only once a higher digit has been spoken. Leading zeros
                    // therefore add nothing, a run of zeros adds one 零 (1005 gives 一千零五), and
                    // trailing zeros add none (10 gives 一十).
                    zero = sb.Length > 0;
                    continue;
                }
                if (zero)
                {
                    sb.Append(digits[0]);
                    zero = false;
                }
                sb.Append(digits[d]).Append(units[i]);
            }
            return sb.ToString();
        }

        private static int Pow10(int n)
        {
            int r = 1;
            for (int i = 0; i < n; i++)
            {
                r *= 10;
            }
            return r;
        }
    }
}
