/*
 * Packs the annotated properties of a bit-field struct into one 64-bit value and unpacks them
 * again. It finds each field's offset and width through reflection over BitFieldInfoAttribute.
 * ToUInt64 and CreateBitField are inverses for fields whose values fit their declared width.
 * ToBinaryString packs the struct with ToUInt64, then prints it at the width that the type's
 * BitFieldNumberOfBitsAttribute declares.
 */
using System;
using System.Reflection;
using System.Text;

namespace Honeywell.EVVOTRO.Tools.PlutoCommunicator.CommStructs
{
    /// <summary>
    /// Only ToBinaryString reads this attribute, and it sets how many digits that string has.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct,
        AllowMultiple = false)]
    public sealed class BitFieldNumberOfBitsAttribute : Attribute
    {
        public BitFieldNumberOfBitsAttribute(byte bitCount)
        {
            // The packed value is a ulong, so only widths from 1 to 64 can be shown.
            if (bitCount < 1 || bitCount > 64)
            {
                throw new ArgumentOutOfRangeException(nameof(bitCount), bitCount, "The number of bits must be between 1 and 64.");
            }

            BitCount = bitCount;
        }

        public byte BitCount { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property,
        AllowMultiple = false)]
    public sealed class BitFieldInfoAttribute : Attribute
    {
        /// <summary>
        /// Offset is the position of the field's lowest bit and Length is its width; neither value
        /// is range-checked here.
        /// </summary>
        public BitFieldInfoAttribute(byte offset, byte length)
        {
            Offset = offset;
            Length = length;
        }

        public byte Offset { get; private set; }
        public byte Length { get; private set; }
    }

    public static class BitFieldExtensions
    {
        public static ulong ToUInt64(this IBitField obj)
        {
            var result = 0ul;

            // The order of the properties from reflection is not fixed, but OR-ing gives the same
            // result in any order; fields that overlap are OR-ed together.
            foreach (var property in obj.GetType().GetProperties())
            {
                var bitField = property.GetCustomAttribute(typeof(BitFieldInfoAttribute)) as BitFieldInfoAttribute;

                if (bitField != null)
                {
                    var mask = 0ul;

                    // Builds a mask of the Length low bits, e.g. Length 3 gives 0b111.
                    for (byte i = 0; i < bitField.Length; i++)
                    {
                        mask |= 1ul << i;
                    }

                    // Convert.ToUInt64 throws OverflowException for a negative signed value.
                    var value = Convert.ToUInt64(property.GetValue(obj));

                    // Bits above Length are dropped before the shift: value 5 (0b101), Length 2
                    // and Offset 3 give 1 << 3 = 8.
                    result |= (value & mask) << bitField.Offset;
                }
            }

            return result;
        }

        public static T CreateBitField<T>(ulong value) where T : struct
        {
            // The new struct is boxed once so that every SetValue call changes this one boxed
            // copy; passing an unboxed struct would change a throwaway copy instead.
            object result = new T();

            foreach (var property in result.GetType().GetProperties())
            {
                var bitField = property.GetCustomAttribute(typeof(BitFieldInfoAttribute)) as BitFieldInfoAttribute;

                if (bitField != null)
                {
                    // Example: value 40 (0b101000), Offset 3, Length 2 gives 40 >> 3 = 5, then 5 &
                    // 3 = 1.
                    var mask = (ulong)Math.Pow(2, bitField.Length) - 1;
                    // ChangeType throws OverflowException when the extracted bits don't fit the
                    // property's type.
                    var propertyValue = Convert.ChangeType((value >> bitField.Offset) & mask, property.PropertyType);

                    property.SetValue(result, propertyValue);
                }
            }

            return (T)result;
        }

        public static string ToBinaryString(this IBitField obj)
        {
            var numberOfBitsAttribute =
                obj.GetType().GetCustomAttribute(typeof(BitFieldNumberOfBitsAttribute)) as BitFieldNumberOfBitsAttribute;

            if (numberOfBitsAttribute == null)
            {
                throw new Exception($"The attribute 'BitFieldNumberOfBitsAttribute' has to be added to the struct '{obj.GetType().Name}'.");
            }

            var sb = new StringBuilder(numberOfBitsAttribute.BitCount);
            var value = obj.ToUInt64();

            // Writes the most significant bit first across BitCount digits, e.g. BitCount 4 and
            // value 5 give "0101"; set bits at or above BitCount do not appear.
            for (var i = numberOfBitsAttribute.BitCount - 1; i >= 0; i--)
            {
                sb.Append(((value & (1ul << i)) > 0) ? "1" : "0");
            }

            return sb.ToString();
        }
    }

}
