/*
 * Represents an integer range that is either bounded on both sides or open above, and both bounds
 * at zero mean empty. TryParseRange builds one from text holding one or two comma-separated
 * integers. IsInRange tests a value using rules that differ between the open form and the bounded
 * form.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using MisaTro.Tools;
using MisaTro.Services;

namespace TaldeVex.Domain.Model
{
    [Serializable()]
    public class Range
    {
        private int low;
        private int high;

        public Range()
        {
        }

        public Range(int low, int high)
        {
            this.low = low;
            this.high = high;
        }

        /// <summary>
        /// Examples: "18" gives Low 18 and High 0. " 18, 25 " gives 18 and 25, because int.TryParse
        /// allows surrounding spaces. "18,25,30" and "x" return false with range set to null. "0"
        /// and "0,0" parse successfully but give an empty range that matches nothing.
        /// </summary>
        public static bool TryParseRange(string rangeText, out Range range)
        {
            string[] ageRangeParts = rangeText.Split(',');
            if (ageRangeParts.Length == 1)
            {
                int rangeValue;
                bool result = int.TryParse(ageRangeParts[0], out rangeValue);
                if (result)
                {
                    range = new Range(rangeValue, 0);
                    return true;
                }
            }
            else if (ageRangeParts.Length == 2)
            {
                int lowValue;
                int highValue;
                bool result = int.TryParse(ageRangeParts[0], out lowValue);
                if (result)
                {
                    result = int.TryParse(ageRangeParts[1], out highValue);
                    if (result)
                    {
                        range = new Range(lowValue, highValue);
                        return true;
                    }
                }

            }
            range = null;
            return false;
        }

        public int Low
        {
            get
            {
                return low;
            }
            set
            {
                low = value;
            }
        }

        public int High
        {
            get
            {
                return high;
            }
            set
            {
                high = value;
            }
        }

        public bool IsEmpty()
        {
            return (low == 0) && (high == 0);
        }

        public bool IsInRange(int val)
        {
            if (IsEmpty())
            {
                return false;
            }

            // High 0 marks the open form, where Low is inclusive: for Range(18,0), 18 and 100 pass
            // and 17 fails. In the bounded form Low is exclusive and High is inclusive: for
            // Range(18,25), 18 fails, 19 and 25 pass, and 26 fails.
            if (high == 0)
            {
                if (val >= low)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if ((val > low) && (val <= high))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public override string ToString()
        {
            return string.Format("[Range: Low={0}, High={1}]", Low, High);
        }
    }
}
