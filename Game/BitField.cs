/*
 * Holds one byte of flags, tests whether all bits of another field are set, and compares fields by
 * byte value with null-aware operators.
 */
using System;
using System.Runtime.InteropServices;

[Serializable]
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class BitField
{
    public byte mBit;

    public BitField() { mBit = 0x00; }

    public BitField(byte value) { mBit = value; }

    public bool HasBit(BitField bit)
    {
        // True only when every bit of the argument is set, so 0x05 has 0x04 but not 0x06, and a
        // 0x00 argument always passes.
        return ((mBit & bit.mBit) == bit.mBit);
    }

    public override int GetHashCode()
    {
        // Equal bits, equal hash, as Equals compares the bits.
        return mBit.GetHashCode();
    }

    public override bool Equals(object obj)
    {
        // Objects that are not a BitField become null here and compare unequal.
        return this.Equals(obj as BitField);
    }

    public bool Equals(BitField bf)
    {
        return !ReferenceEquals(bf, null) && (this.mBit == bf.mBit);
    }


    public static bool operator ==(BitField field1, BitField field2)
    {
        // Two nulls are equal, and a null left side never reaches Equals.
        if (ReferenceEquals(field1, null))
            return ReferenceEquals(field2, null);
        return field1.Equals(field2);
    }

    public static bool operator !=(BitField field1, BitField field2)
    {
        return !(field1 == field2);
    }
}
