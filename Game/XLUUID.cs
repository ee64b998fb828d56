using System;
using System.Linq;
using System.Runtime.InteropServices;

/// <summary>
/// A player id (the SRID from login) as the 16 bytes the packets carry. The SRID is 32 hex digits,
/// byte 0 first, so ToString gives the same SRID back. 16 zero bytes are the empty id.
/// Only mUUID may be an instance field: the packets are marshalled with it inline.
/// </summary>
[Serializable]
[StructLayout(LayoutKind.Sequential, Pack=1)]
public class XLUUID
{
	public const int XLUUID_SHA1_SIZE = 16;

	[MarshalAs(UnmanagedType.ByValArray, SizeConst=XLUUID_SHA1_SIZE)]
	public byte[] mUUID;

	public XLUUID()
	{
		mUUID = new byte[XLUUID_SHA1_SIZE];
	}

	public XLUUID(string clientId) : this()
	{
		if(!string.IsNullOrEmpty(clientId))
		{
			Array.Copy(Convert.FromHexString(clientId), mUUID, XLUUID_SHA1_SIZE);
		}
	}

	public XLUUID(byte[] raw)
	{
		mUUID = raw;
	}

	public override bool Equals(object obj)
	{
		XLUUID uuid = obj as XLUUID;
		if(uuid == null)
			return false;
		return mUUID.SequenceEqual(uuid.mUUID);
	}

	public override int GetHashCode()
	{
		return BitConverter.ToInt32(mUUID, 0);
	}

	public override string ToString()
	{
		if(mUUID.All(b => b == 0))
			return string.Empty;
		return Convert.ToHexStringLower(mUUID);
	}
}
