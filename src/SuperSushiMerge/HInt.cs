/*
 * An integer of unbounded size, stored as little-endian base-1000 groups in a short array, with a
 * sign flag and a count of groups in use (maxIndex). Arithmetic works group by group. SetDigit
 * adds into one group and pushes any overflow or borrow to the next group through SetCarry, which
 * grows the array when the carry passes the top group. Trim then drops leading zero groups.
 * Comparison and equality look at the group count before the groups, so they depend on values
 * being trimmed. Repr and ToString build text from the groups, and FromString parses digits back
 * three at a time from the right.
 */
using System;
using System.Text;
using UnityEngine;

namespace SuperSushiMerge
{
    /**
     * HInt is a data type similar to C#'s Long,
     * but which has no upper bound.
     * 
     * HInt was created primarily for idle game framework,
     * where the values can easily get into billions
     * when using, for instance, floats or doubles.
     * With HInt, we can almost sure that there will be no overflows.
     * 
     * HInt is a small value type, that is why its structure 
     * if better to be in a struct.
     * */
    [Serializable]
    public struct HInt : IEquatable<HInt>
    {
        //   Internally, HInt is represented as array of shorts (little endian),
        // each of them holds 1000 decimal values.
        //   For instance, int value "123456789" will be represented as
        // array of three integers:
        // { 789, 456, 123 }
        //   This is made so that arbitrary string representation could be
        // printed using a foreach loop and ints (compared to usage of longs, for example).
        private const int DigitBound = 1000;
        /// <summary>
        /// Number of decimal digits held by one group; ToString also uses it as the zero-padding
        /// width.
        /// </summary>
        private const int MaxDigits = 3;
        /// <summary>
        /// Group counts below this use the Suffix enum. From this count up to 26*26+6 = 682, a
        /// two-letter suffix is generated instead.
        /// </summary>
        private const int FirstGeneratedSuffix = 6;
        private const int LastGeneratedSuffix = AlphabetLength * AlphabetLength + FirstGeneratedSuffix;
        private const int AlphabetLength = 26;
        /// <summary>
        /// Character code of 'a', used as the base for generated suffix letters.
        /// </summary>
        private const int LetterACode = 97;
        private bool isPositive;
        private short[] values;
        /// <summary>
        /// Number of groups in use. After Trim it can be smaller than values.Length, and the spare
        /// slots are ignored.
        /// </summary>
        private int maxIndex;

        /// <summary>
        /// Splits the value into groups from the lowest up: 1234567 gets 3 groups from
        /// CalculateMaxIndex and is stored as {567, 234, 1}.
        /// </summary>
        public HInt(ulong value)
        {
            isPositive = (value >= 0);
            maxIndex = CalculateMaxIndex(value);
            values = new short[maxIndex];
            values[0] = (short)(value % DigitBound);
            int i = 1;
            while(value >= DigitBound)
            {
                value /= DigitBound;
                values[i] = (short)(value % DigitBound);
                i++;
            }
        }

        #region Implicit casts
        // The casts between different types
 
        public static implicit operator HInt(ulong value)
        {
            return new HInt(value);
        }
        /// <summary>
        /// Drops the sign, so -5 becomes 5.
        /// </summary>
        public static implicit operator HInt(int value)
        {
            value = Math.Abs(value);
            return new HInt((ulong)value);
        }
        public static implicit operator HInt(float value)
        {
            // Drops the sign, and the ulong cast then cuts off the fraction, so -3.7f becomes 3.
            value = Math.Abs(value);
            return new HInt((ulong)value);
        }
        #endregion Implicit casts


        #region Comparison
        // The comparison methods
        
        public override int GetHashCode()
        {
            // Lets the multiply-and-xor mixing wrap around instead of throwing when overflow
            // checking is on. The sign, every used group and the group count all feed in, so equal
            // values hash equally.
            unchecked
            {
                int hashCode = isPositive.GetHashCode();
                for (int i = 0; values != null && i < maxIndex; i++)
                {
                    hashCode = (hashCode * 397) ^ values[i];
                }
                hashCode = (hashCode * 397) ^ maxIndex;
                return hashCode;
            }
        }

        /// <summary>
        /// Two values are equal only if the sign, the group count and every used group all match,
        /// so both sides need to be trimmed the same way.
        /// </summary>
        public bool Equals(HInt other)
        {
            if (isPositive != other.isPositive || maxIndex != other.maxIndex)
            {
                return false;
            }
            for(int i = 0; i < maxIndex; i ++)
            {
                if (values[i] != other.values[i])
                {
                    return false;
                }
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            return obj is HInt && Equals((HInt)obj);
        }

        public static bool operator ==(HInt first, HInt second)
        {
            return first.Equals(second);
        }

        public static bool operator !=(HInt first, HInt second)
        {
            return !(first == second);
        }

        public static bool operator >(HInt left, HInt right)
        {
            // For two positives, more groups means a larger value. With equal counts, the groups
            // are compared from the top down, so 2,000 ({0, 2}) beats 999 ({999}) on count alone.
            if (left.isPositive)
            {
                if (!right.isPositive)
                {
                    return true;
                }
                if (left.maxIndex > right.maxIndex)
                {
                    return true;
                }
                if (left.maxIndex < right.maxIndex)
                {
                    return false;
                }
                for (int i = left.maxIndex - 1; i >= 0; i--)
                {
                    if (left.values[i] > right.values[i])
                    {
                        return true;
                    }
                    else if (left.values[i] < right.values[i])
                    {
                        return false;
                    }
                }
                return false;
            }
            // For two negatives the order is reversed: more groups, or a larger top group, means a
            // smaller value.
            if (right.isPositive)
            {
                return false;
            }
            if (left.maxIndex < right.maxIndex)
            {
                return true;
            }
            if (left.maxIndex > right.maxIndex)
            {
                return false;
            }
            for (int i = left.maxIndex - 1; i >= 0; i--)
            {
                if (left.values[i] > right.values[i])
                {
                    return false;
                }
                else if (left.values[i] < right.values[i])
                {
                    return true;
                }
            }
            return false;
        }

        public static bool operator >=(HInt left, HInt right)
        {
            // The other three comparisons are built only from == and >.
            return left == right || left > right;
        }
        public static bool operator <=(HInt left, HInt right)
        {
            return !(left > right);
        }
        public static bool operator <(HInt left, HInt right)
        {
            return !(left == right || left > right);
        }

        #endregion Comparison


        #region Arithmetic
        // The arithmetic operators
        public static HInt operator + (HInt first, HInt second)
        {
            // The result is sized to the longer operand; carries may still add a group. Equal
            // signs add magnitudes. Opposite signs subtract the smaller magnitude from the larger
            // and take the sign of the larger, judged first by group count.
            HInt result = new HInt(0);
            result.maxIndex = first.maxIndex >= second.maxIndex ? first.maxIndex : second.maxIndex;
            result.values = new short[result.maxIndex];
            if (first.isPositive == second.isPositive)
            {
                result.isPositive = first.isPositive;
                AddValues(first, second, ref result);
            }
            else if (first.maxIndex > second.maxIndex)
            {
                result.isPositive = first.isPositive;
                SubstractValues(first, second, ref result);
            }
            else if (first.maxIndex < second.maxIndex)
            {
                result.isPositive = second.isPositive;
                SubstractValues(second, first, ref result);
            }
            else
            {
                // Same group count with opposite signs: the top differing group decides which
                // operand is bigger. If all groups match, no branch runs and the result is a zero,
                // trimmed to one group below.
                for (int i = result.maxIndex - 1; i >= 0; i--)
                {
                    if (first.values[i] > second.values[i])
                    {
                        result.isPositive = first.isPositive;
                        SubstractValues(first, second, ref result);
                        break;
                    }
                    else if (first.values[i] < second.values[i])
                    {
                        result.isPositive = second.isPositive;
                        SubstractValues(second, first, ref result);
                        break;
                    }
                }
                result.Trim();
            }
            return result;
        }

        public static HInt operator - (HInt first, HInt second)
        {
            // second is a struct copy, so flipping its sign here leaves the caller's value
            // unchanged before the addition.
            second.isPositive = !second.isPositive;
            return first + second;
        }

        public static HInt operator * (HInt first, double second)
        {
            HInt result = new HInt(0);
            // Factors this close to zero give zero straight away.
            if(Math.Abs(second) < 4.94e-321)
            {
                return result;
            }
            // A negative factor flips the sign of the result.
            result.isPositive = (second > 0) ? first.isPositive : !first.isPositive;
            second = Math.Abs(second);
            result.maxIndex = first.maxIndex;
            result.values = new short[result.maxIndex];
            // Each group times the factor gives a double. Its whole part is added to group i, with
            // overflow carried upward. The next three decimal places go one group lower, the three
            // after that go two groups lower, and anything finer is dropped. Example: {0, 5}
            // (5,000) times 1.5: group 1 gets 7 from 7.5, then 0.5*1000 = 500 goes into group 0,
            // giving 7,500.
            for(int i = 0; i < first.maxIndex; i ++)
            {
                double value = first.GetValueAt(i) * second;
                result.SetDigit(i, value);
                value = GetNext3DecimalPlaces(value);
                result.SetDigitWithCheck(i - 1, value);
                value = GetNext3DecimalPlaces(value);
                result.SetDigitWithCheck(i - 2, value);
            }
            result.Trim();
            // A zero product has no sign.
            if (result.maxIndex == 1 && result.values[0] == 0)
            {
                result.isPositive = true;
            }

            return result;
        }

        public static HInt operator / (HInt first, double second)
        {
            // Divisors smaller than 1e-5 in magnitude throw. Any other divisor is turned into its
            // reciprocal and multiplied, so the result carries the rounding of the double and of
            // the multiplication above.
            if(Math.Abs(second) < 1e-5)
            {
                throw new DivideByZeroException();
            }
            second = 1 / second;
            return first * second;
        }
        #endregion Arithmetic

        #region Utils
        // some utils implementations
        
        /**
         * Create string reproduction of HInt value,
         * which will look like this:
         * 54.87 m
         * where suffix stands for number of rank, 
         * e.g. 1k stands for "thousands", 1m for "millions" and so on
         */ 
        public string Repr()
        {
            // Shows the top group, up to two decimals taken from the next group, and a rank
            // suffix. Example: 54,870,000 is {0, 870, 54}, giving "54", then ".8" (870/100), then
            // " m" for 3 groups: "54.8 m".
            FixMaxIndex();
            StringBuilder result = new StringBuilder();
            result.Append(values[maxIndex - 1]);
            if (maxIndex > 1)
            {
                AppendDecimalPlaces(result);
                AppendSuffix(result);
            }
            AddSign(result);
            return result.ToString();
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            AddSign(result);
            // The top group is written unpadded and every lower group is padded to three digits,
            // so {7, 5, 1} prints as "1005007".
            result.Append(values[maxIndex - 1]);
            for(int i = maxIndex - 2; i >= 0; i --)
            {
                result.AppendFormat("{0:D" + MaxDigits + "}", values[i]);
            }
            return result.ToString();
        }

        public void FromString(string value)
        {
            isPositive = true;
            // Rounds the group count up: 7 characters give ceil(7/3) = 3 groups, and 6 characters
            // give 2.
            maxIndex = (int)(Math.Ceiling(value.Length / (double)MaxDigits) + 0.5);
            values = new short[maxIndex];
            int maxIndexCounter = 0;
            // Cuts three-character chunks from the right end: "1234567" gives "567", "234", "1". A
            // chunk that fails to parse is logged and stays 0. The loop stops once maxIndex groups
            // are filled, and the result is always positive.
            for (int position = value.Length; position >= 0; position -= MaxDigits)
            {

                int beginning = Math.Max(position - MaxDigits, 0);
                int end = position;
                string s = value.Substring(beginning, end - beginning);
                try
                {
                    values[maxIndexCounter] = short.Parse(s);
                }
                catch (FormatException)
                {
                    Debug.Log("FormatException for string " + s);
                }
                maxIndexCounter++;
                if(maxIndexCounter >= maxIndex)
                {
                    break;
                }
            }
        }
        #endregion Utils

        /// <summary>
        /// Drops at most one leading zero group before Repr reads the top group.
        /// </summary>
        private void FixMaxIndex()
        {
            if (maxIndex > 1 && values[maxIndex - 1] == 0)
            {
                maxIndex--;
            }
        }
        /**
         * This methods just calculates how many indeces
         * we should use to represent given value
         */
        private static int CalculateMaxIndex(ulong value)
        {
            // Counts base-1000 groups: 999 gives 1 and 1000 gives 2.
            int result = 1;
            while (value >= DigitBound)
            {
                result++;
                value /= DigitBound;
            }
            return result;
        }

        /**
         * Add each value in values array
         * */
        private static void AddValues(HInt first, HInt second, ref HInt result)
        {
            // Adds the operands group by group. GetValueAt supplies 0 past the shorter operand,
            // and each group sum (at most 1998) fits in a short before SetDigit carries it upward.
            for (int i = 0; i < result.maxIndex; i++)
            {
                result.SetDigit(i, (short)(first.GetValueAt(i) + second.GetValueAt(i)));
            }
        }

        /**
         * Substract each value from others
         * */
        private static void SubstractValues(HInt bigger, HInt smaller, ref HInt result)
        {
            // Borrows go into a copy of the groups, so the caller's value is not changed.
            bigger.values = (short[])bigger.values.Clone();
            // The caller passes the operand with the larger magnitude as bigger. A negative group
            // difference borrows 1000 from bigger's next group. Example: 1,000 minus 1: group 0 is
            // 0 - 1 = -1, which becomes 999, and bigger's group 1 drops to 0; after Trim the
            // result is {999}.
            for (int i = 0; i < result.maxIndex; i++)
            {
                short value = (short)(bigger.GetValueAt(i) - smaller.GetValueAt(i));
                while (value < 0)
                {
                    value += DigitBound;
                    bigger.SetCarry(-1, i + 1);
                }
                result.SetDigit(i, value);
            }
            result.Trim();
        }

        /**
         * MaxIndex can be bigger than it's
         * actually should be with zeros after the last
         * index, that's why we should get rid of them
         */
        private void Trim()
        {
            // Removes leading zero groups but always keeps at least one, so zero is {0}.
            int i = maxIndex - 1;
            while (maxIndex > 1)
            {
                if (values[i] == 0)
                {
                    maxIndex--;
                }
                else
                {
                    break;
                }
                i--;
            }
        }

       
        private void SetDigit (int i, double value)
        {
            // Adds into the existing group. Anything past 999 is carried as value/1000, truncated
            // when the next group stores it: 2500 leaves 500 and carries 2.5, which becomes +2. A
            // negative group then borrows 1000 from above until it is non-negative.
            value += values[i];

            if (value >= DigitBound)
            {
                double remainder = value % DigitBound;
                double integer = value / DigitBound;
                values[i] = (short)remainder;
                SetCarry(integer, i + 1);
            }
            else
            {
                values[i] = (short)value;
            }
            while (values[i] < 0)
            {
                values[i] += DigitBound;
                SetCarry(-1, i + 1);
            }
        }

        private void SetDigit (int i, short value)
        {
            // The short version of the same step: 800 + 300 = 1100 leaves 100 and carries 1
            // upward.
            values[i] += value;

            if (values[i] >= DigitBound)
            {
                int remainder = values[i] % DigitBound;
                int integer = values[i] / DigitBound;
                values[i] = (short)remainder;
                SetCarry(integer, i + 1);
            }
            while (values[i] < 0)
            {
                values[i] += DigitBound;
                SetCarry(-1, i + 1);
            }
        }

        private void SetDigitWithCheck(int i, double value)
        {
            // Fractional places that would land below group 0 or above maxIndex are discarded.
            if (i >= 0 && i < maxIndex)
            {
                SetDigit(i, (short)value);
            }
        }

        private static double GetNext3DecimalPlaces(double value)
        {
            // Shifts the next three decimal places up into whole numbers: 7.25 gives 250.
            return (value - (int)value) * DigitBound;
        }

        /**
         * Carry should be added to the next order,
         * which isn't guaranteed to exist, thus requiring
         * to add a new one.
         * */
        private void SetCarry(int carry, int index)
        {
            // When the carry lands one past the top group, the array is copied into one that is a
            // group larger before the carry is added.
            if (index >= maxIndex)
            {
                maxIndex++;
                short[] copy = new short[maxIndex];
                values.CopyTo(copy, 0);
                values = copy;
            }
            SetDigit(index, (short)carry);
        }

        private void SetCarry(double carry, int index)
        {
            // Same growth rule as the int overload, with the carry added through the double
            // SetDigit.
            if(index < maxIndex)
            {
                SetDigit(index, carry);
            }
            else
            {
                maxIndex++;
                short[] copy = new short[maxIndex];
                values.CopyTo(copy, 0);
                values = copy;
                SetDigit(index, carry);
            }
        }
        private short GetValueAt(int i)
        {
            // Reads groups past maxIndex as 0, so operands with different group counts line up in
            // the loops.
            return maxIndex > i ? values[i] : (short)0;
        }


        /**
         * Representation-related stuff
         * 
         * */
        private void AddSign(StringBuilder result)
        {
            if (!isPositive)
            {
                // Inserting at index 0 puts the minus sign in front whether it is added before the
                // digits (ToString) or after them (Repr).
                result.Insert(0, "-");
            }
        }

        private void AppendSuffix(StringBuilder result)
        {
            result.Append(" ");
            // Group counts 2 to 5 map directly to k, m, b and t through the enum values.
            if(maxIndex < FirstGeneratedSuffix)
            {
                result.Append((Suffix)maxIndex);
            }
            else if(maxIndex < LastGeneratedSuffix)
            {
                // Builds two letters from the offset: 6 groups gives "aa", 7 gives "ab", and 32
                // (offset 26) gives "ba". Counts of 682 and above throw.
                int index = maxIndex - FirstGeneratedSuffix;
                StringBuilder alphabetSuffix = new StringBuilder();
                alphabetSuffix.Append((char)(LetterACode + index % AlphabetLength));
                index /= AlphabetLength;
                alphabetSuffix.Insert(0, (char)(LetterACode + index % AlphabetLength));
                result.Append(alphabetSuffix);
            }
            else
            {
                throw new System.ArithmeticException("Number is too big to get represantation");
            }
        }

        private void AppendDecimalPlaces(StringBuilder result)
        {
            // Fills the top group's text out to three characters: a one-digit top group gets two
            // decimals and a two-digit one gets one. Example: 1,050 gives "1", then 50/10 = 5
            // formatted as ".05", then " k". All-zero decimals are left out.
            int gap = MaxDigits - result.Length;
            if (gap == 1)
            {
                string temp = string.Format(".{0:0}", values[maxIndex - 2] / 100);
                if (temp != ".0")
                {
                    result.Append(temp);
                }
            }
            else if (gap == 2)
            {
                string temp = string.Format(".{0:00}", values[maxIndex - 2] / 10);
                if (temp != ".00")
                {
                    result.Append(temp);
                }
            }
        }

        public static HInt Min(HInt a, HInt b)
        {
            return a <= b ? a : b;
        }

        /// <summary>
        /// Enum values equal group counts, so k = 2 groups (thousands).
        /// </summary>
        private enum Suffix { k = 2, m, b, t, Last };
    }

}
