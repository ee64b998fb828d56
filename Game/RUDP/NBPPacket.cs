using System;

namespace RUDP
{
	#region NBP Packet

	/// <summary>
	/// c->s) Inning time check: m_inning adds one byte after the 22-byte header, 23 bytes in all.
	/// </summary>
	[System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
	public class NBPPlayTimeCheck : NBPBase // PACKET_PLAY_TIME_CHECK_REQ
	{
		const int PRE_INNING_SIZE = 1;
		public Byte m_inning;

		public override byte[] GetBytes()
		{
			byte[] baseBytes = base.GetBytes();
			int baseLen = baseBytes.Length;

			byte[] resultBytes = new byte[baseLen + PRE_INNING_SIZE];

			Array.Copy(baseBytes, 0, resultBytes, 0, baseLen);
			resultBytes[baseLen] = this.m_inning;

			return resultBytes;
		}

		public override int SetBytes(byte[] Bytes)
		{
			int pos = base.SetBytes(Bytes);
			this.m_inning = Bytes[pos];

			return pos + PRE_INNING_SIZE;
		}

		public override int SizeOf()
		{
			return PRE_BASE_SIZE_OF + PRE_INNING_SIZE;
		}
	};

	/// <summary>
	/// c->s) Delay after the enemy used up its time: the same body as the time check, m_inning in
	/// one byte after the 22-byte header.
	/// </summary>
	[System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
	public class NBPPlayEndDelayTime : NBPPlayTimeCheck // PACKET_PLAY_END_DELAY_TIME_REQ
	{
	};

	/// <summary>
	/// c->s) Answer to playing the AI: m_vs_ai (1 yes, 0 no) adds one byte after the 22-byte
	/// header, 23 bytes in all.
	/// </summary>
	[System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
	public class NBPSelectAI : NBPBase // PACKET_VS_AI_PLAY_WAIT_REQ
	{
		const int PRE_VS_AI_SIZE = 1;
		public Byte m_vs_ai;

		public override byte[] GetBytes()
		{
			byte[] baseBytes = base.GetBytes();
			int baseLen = baseBytes.Length;

			byte[] resultBytes = new byte[baseLen + PRE_VS_AI_SIZE];

			Array.Copy(baseBytes, 0, resultBytes, 0, baseLen);
			resultBytes[baseLen] = this.m_vs_ai;

			return resultBytes;
		}

		public override int SetBytes(byte[] Bytes)
		{
			int pos = base.SetBytes(Bytes);
			this.m_vs_ai = Bytes[pos];

			return pos + PRE_VS_AI_SIZE;
		}

		public override int SizeOf()
		{
			return PRE_BASE_SIZE_OF + PRE_VS_AI_SIZE;
		}
	};

	/// <summary>
	/// c->s) The enemy used up its defence time. Carries only the 22-byte header, which NBPBase
	/// reads and writes.
	/// </summary>
	[System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
	public class NBPDefenceLimitTimeReq : NBPBase // PACKET_DEFENCE_LIMIT_TIME_REQ
	{
	};

	/// <summary>
	/// c->s) Asks the server about playing the AI after a wait. Carries only the 22-byte header,
	/// which NBPBase reads and writes.
	/// </summary>
	[System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
	public class NBPPVsAiPlayTimeReq : NBPBase // PACKET_VS_AI_PLAY_TIME_REQ
	{
	};

	/// <summary>
	/// c->s) Keep alive. Carries only the 22-byte header, which NBPBase reads and writes.
	/// </summary>
	[System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
	public class NBPAliveReq : NBPBase // PACKET_ALIVE_REQ
	{
	};

	/// <summary>
	/// s->c) Result after a player quit the match: two player blocks (id, result byte, 3 base
	/// numbers), as NBPRecvGameOver without the extra-time byte; 8 + 2 * 20 = 48 bytes.
	/// </summary>
	[System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
	public class NBPRecvPlayOutResult : NBPBaseRecv // PACKET_PLAY_OUT_RESULT_ACK
	{
		public XLUUID m_player_id_0;
		public Byte m_result_0;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst=3)]
		public Byte[] m_basenum_0;

		public XLUUID m_player_id_1;
		public Byte m_result_1;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst=3)]
		public Byte[] m_basenum_1;

		public override byte[] GetBytes()
		{
			byte[] baseBytes = base.GetBytes();
			int baseLen = baseBytes.Length;
			int blockLen = XLUUID.XLUUID_SHA1_SIZE + 1 + 3;

			byte[] resultBytes = new byte[baseLen + blockLen * 2];

			Array.Copy(baseBytes, 0, resultBytes, 0, baseLen);

			Array.Copy(m_player_id_0.mUUID, 0, resultBytes, baseLen, XLUUID.XLUUID_SHA1_SIZE);
			resultBytes[baseLen + XLUUID.XLUUID_SHA1_SIZE] = this.m_result_0;
			Array.Copy(m_basenum_0, 0, resultBytes, baseLen + XLUUID.XLUUID_SHA1_SIZE + 1, 3);

			Array.Copy(m_player_id_1.mUUID, 0, resultBytes, baseLen + blockLen, XLUUID.XLUUID_SHA1_SIZE);
			resultBytes[baseLen + blockLen + XLUUID.XLUUID_SHA1_SIZE] = this.m_result_1;
			Array.Copy(m_basenum_1, 0, resultBytes, baseLen + blockLen + XLUUID.XLUUID_SHA1_SIZE + 1, 3);

			return resultBytes;
		}

		public override int SetBytes(byte[] Bytes)
		{
			int pos = base.SetBytes(Bytes);

			byte[] player_id = new byte[XLUUID.XLUUID_SHA1_SIZE];
			Array.Copy(Bytes, pos, player_id, 0, XLUUID.XLUUID_SHA1_SIZE);
			this.m_player_id_0 = new XLUUID(player_id);
			pos += XLUUID.XLUUID_SHA1_SIZE;

			this.m_result_0 = Bytes[pos];
			pos += 1;

			this.m_basenum_0 = new byte[3];
			Array.Copy(Bytes, pos, this.m_basenum_0, 0, 3);
			pos += 3;

			player_id = new byte[XLUUID.XLUUID_SHA1_SIZE];
			Array.Copy(Bytes, pos, player_id, 0, XLUUID.XLUUID_SHA1_SIZE);
			this.m_player_id_1 = new XLUUID(player_id);
			pos += XLUUID.XLUUID_SHA1_SIZE;

			this.m_result_1 = Bytes[pos];
			pos += 1;

			this.m_basenum_1 = new byte[3];
			Array.Copy(Bytes, pos, this.m_basenum_1, 0, 3);

			return pos + 3;
		}
	};

	/// <summary>
	/// s->c) Answer to the inning time check. Only the 8-byte receive header.
	/// </summary>
	[System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
	public class NBPRecvPlayTimeCheck : NBPBaseRecv // PACKET_PLAY_TIME_CHECK_ACK
	{
	};

	/// <summary>
	/// s->c) The enemy is switched to the AI. Only the 8-byte receive header.
	/// </summary>
	[System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
	public class NBPChangeAI : NBPBaseRecv // PACKET_CHANGE_AI_ACK
	{
	};

	/// <summary>
	/// s->c) Keep-alive answer. Only the 8-byte receive header.
	/// </summary>
	[System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
	public class NBPRecvAlive : NBPBaseRecv // PACKET_ALIVE_ACK
	{
	};

	/// <summary>
	/// s->c) A disturbance item's effect is over: one 4-byte item index (1000 + item type) after
	/// the 8-byte header.
	/// </summary>
	[System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
	public class NBPRecvActivityItemOver : NBPBaseRecv
	{
		public Int32 m_index;

		public override byte[] GetBytes()
		{
			byte[] baseBytes = base.GetBytes();
			int baseLen = baseBytes.Length;

			byte[] w_index = BitConverter.GetBytes(m_index);

			byte[] resultBytes = new byte[baseLen + w_index.Length];

			Array.Copy(baseBytes, 0, resultBytes, 0, baseLen);
			Array.Copy(w_index, 0, resultBytes, baseLen, w_index.Length);

			return resultBytes;
		}

		public override int SetBytes(byte[] Bytes)
		{
			int pos = base.SetBytes(Bytes);

			this.m_index = BitConverter.ToInt32(Bytes, pos);

			return pos + 4;
		}
	};

	#endregion
}
