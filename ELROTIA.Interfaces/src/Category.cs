/*
 * Pairs a text label with a float value, which is NaN until set, and implements IConvertible so
 * Convert and similar callers can turn it into primitives. Numeric targets are computed from the
 * value, while char, DateTime, string and ToType are computed from the label, which is also what
 * ToString returns.
 */
using System;


namespace ELROTIA.Interfaces
{
    [Serializable]
    public class Category : IConvertible
    {
        private string label = String.Empty;
        /// <summary>
        /// With the NaN default, integer conversions such as ToInt32 throw OverflowException and
        /// ToBoolean returns true, because NaN is not zero.
        /// </summary>
        private float value = float.NaN;

        /// <summary>
        /// The label at a specific element in the annotation data
        /// </summary>
        public string Label
        {
            get { return label; }
            set { label = value; }
        }

        /// <summary>
        /// The value at a specific element in the annotation data
        /// </summary>
        public float Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public override string ToString()
        {
            return Label as string;
        }



        #region IConvertible Members

        public System.TypeCode GetTypeCode()
        {
            return System.TypeCode.Object;
        }

        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            return Convert.ToBoolean(value, provider);
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            return Convert.ToByte(value, provider);
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            // Convert.ToChar on a string needs exactly one character, so a longer or empty label
            // throws.
            return Convert.ToChar(label, provider);
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            return Convert.ToDateTime(label, provider);
        }

        Decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            // The provider is not passed on here, nor in ToInt32 and ToInt64.
            return Convert.ToDecimal(value);
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            return value;
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            return Convert.ToInt16(value, provider);
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            // Rounds to the nearest integer with ties to even: a value of 2.5 gives 2 and 3.5
            // gives 4.
            return Convert.ToInt32(value);
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            return Convert.ToInt64(value);
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            return Convert.ToSByte(value, provider);
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            return Convert.ToSingle(value, provider);
        }

        string IConvertible.ToString(IFormatProvider provider)
        {
            return label;
        }

        /// <summary>
        /// Returns the label string whatever conversionType is asked for.
        /// </summary>
        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            return label;
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            // Unsigned targets throw OverflowException for negative values.
            return Convert.ToUInt16(value, provider);
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32(value, provider);
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            return Convert.ToUInt64(value, provider);
        }

        #endregion
    }
}
