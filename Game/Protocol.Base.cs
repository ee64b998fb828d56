/*
 * Wraps a 16-bit sequence number with value equality, inclusive range checks that handle
 * wrap-around, and conversion to and from big-endian byte order.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

[Serializable]
[StructLayout(LayoutKind.Sequential, Pack=1)]
public class Sequence
{
	public ushort mValue;

	public Sequence()
	{
		mValue = 0;
	}

	public Sequence(ushort val)
	{
		mValue = val;
	}

	public Sequence(int val)
	{
		mValue = (ushort) val;
	}

	/// <summary>
	/// The range is inclusive; if start exceeds end, the window wraps past 65535, so start 65530
	/// and end 5 accept 65534 and 3 but reject 100.
	/// </summary>
	public bool InSequence(Sequence start, Sequence end)
	{
		if(start.mValue <= end.mValue)
		{
			if(this.mValue >= start.mValue && this.mValue <= end.mValue)
				return true;
			else 
				return false;
		}
		else
		{
			if(this.mValue >= start.mValue || this.mValue <= end.mValue)
				return true;
			else
				return false;
		}
	}

	public override int GetHashCode() 
	{ 
		return mValue.GetHashCode();
	}
	public override bool Equals(System.Object obj) 
	{ 
		return Equals(obj as Sequence); 
	}
	public bool Equals(Sequence seq2) 
	{ 
		if(object.ReferenceEquals(seq2, null))
			return false;
		return this.mValue == seq2.mValue; 
	}
	public static bool operator==(Sequence seq1, Sequence seq2)
	{
		if(object.ReferenceEquals(seq1, null))
			return object.ReferenceEquals(seq2, null);
		return seq1.Equals(seq2);	
	}
	
	/// <summary>
	/// Changes and returns the same instance, so every reference to it sees the increment; 65535
	/// wraps to 0.
	/// </summary>
	public static Sequence operator++(Sequence seq)
	{
		seq.mValue ++;
		return seq;
	} 
	
	public static bool operator!=(Sequence seq1, Sequence seq2)
	{
		return !(seq1 == seq2);	
	}
	public static Sequence operator+(Sequence seq, int arg)
	{
		// The int sum is truncated to 16 bits, so 65535 + 2 gives 1.
		return new Sequence(seq.mValue + arg);	
	}
	
		private uint Value()
	{
		return this.mValue;	
	}
	public virtual Sequence BigEndian()
	{
		if(BitConverter.IsLittleEndian) 
		{
			return new Sequence(){mValue = Util.BytesToReverse(mValue)};
		}
		return this;
	}
	
	public virtual void SetServerPacket(byte[] bytes)
	{
		if(BitConverter.IsLittleEndian)
		{
			// Reads the first two bytes as big-endian, reversing them on little-endian hosts
			// before conversion.
			byte[] value = Util.SubArray(bytes,0,2);
			Array.Reverse(value);
			mValue = (ushort)System.BitConverter.ToInt16(value, 0);
		}
		else
		{
			mValue = (ushort)System.BitConverter.ToInt16(bytes, 0);
		}
	}
}
