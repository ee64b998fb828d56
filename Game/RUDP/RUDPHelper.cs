/*
 * Packet classes for a small networked number-guessing game, each turning its public fields into a
 * byte array and back with BitConverter and Array.Copy. Outgoing types extend NBPBase, whose
 * header is a 4-byte size, the XLUUID bytes and a 2-byte type. Received types extend NBPBaseRecv,
 * whose 8-byte header is size, type and error code. Every subclass's GetBytes appends its fields
 * after base.GetBytes(), and its SetBytes starts reading at the offset returned by
 * base.SetBytes(), so field order must match between the two. RUDPHelper adds header flag bits and
 * an HMAC-SHA1 helper keyed by a shared static array.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Sockets;

namespace RUDP
{
    public class RUDPHelper
    {
        /// <summary>
        /// Each flag is a single distinct bit of one byte, from 0x80 down to 0x04, so flags can be
        /// combined in one header byte without overlapping.
        /// </summary>
        public static BitField SYN = new BitField((0x80));
        public static BitField ACK = new BitField((0x40));
        public static BitField EAK = new BitField((0x20));
        public static BitField RST = new BitField((0x10));
        public static BitField NUL = new BitField((0x08));
        public static BitField UNR = new BitField((0x04));

        // placeholder key
        public static byte[] HmacRootKey = new byte[64];

        /// <summary>
        /// Keys a new HMACSHA1 with HmacRootKey as it is at call time, so anything written into
        /// that public array changes every later hash; the result is the 20-byte SHA-1 MAC of the
        /// message.
        /// </summary>
        public static byte[] HMAC_SHA1(byte[] message)
        {
            System.Security.Cryptography.HMACSHA1 hmac = new System.Security.Cryptography.HMACSHA1(HmacRootKey);

            byte[] hashValue = hmac.ComputeHash(message);

            return hashValue;
        }
    }

    /// <summary>
    /// Default GetBytes returns null and SetBytes reports 0 bytes consumed; the NBPBase hierarchy
    /// below does not derive from this class.
    /// </summary>
    public class NBPacket
    {
        public virtual byte[] GetBytes()
        {
            return null;         
        }

        public virtual int SetBytes(byte[] Bytes)
        {
            return 0;
        }
    }


	#region NBP Packet

	/// <summary>
	/// The Sequential, Pack=1 layout affects only marshalling; the wire bytes are built by hand in
	/// GetBytes and SetBytes.
	/// </summary>
	[System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]    
    public class NBPBase
    {
		/// <summary>
		/// 22 bytes = 4 for m_size + the id + 2 for m_type, so the header only fits when
		/// XLUUID_SHA1_SIZE is 16.
		/// </summary>
		protected const int PRE_BASE_SIZE_OF = 22;
        public Int32 m_size;
        public XLUUID m_xluuid;		
        public UInt16 m_type;

		/// <summary>
		/// m_size starts at the header size only; subclasses that append fields do not change it,
		/// so callers must set it if the receiver expects the full length.
		/// </summary>
		public NBPBase()
		{
			m_size = PRE_BASE_SIZE_OF;
		}

        /// <summary>
        /// Not virtual, and it returns the same constant whatever m_type holds.
        /// </summary>
        public PacketType GetPacketType() 
        { 
            return PacketType.PACKET_ALIVE_REQ; 
        }

        /// <summary>
        /// Integers are written in host byte order by BitConverter; m_size is written as stored and
        /// is not recomputed.
        /// </summary>
        public virtual byte[] GetBytes()
		{						
			byte[] bytes = new byte[NBPBase.PRE_BASE_SIZE_OF];

			byte[] bw_size = BitConverter.GetBytes(this.m_size);
			byte[] bw_type = BitConverter.GetBytes (this.m_type);

			int m_sizeSIZE = bw_size.Length;
			int m_typeSIZE = bw_type.Length;

			Array.Copy (bw_size, 0, bytes, 0, bw_size.Length);
			// m_xluuid must be set before calling, since its mUUID array is read directly.
			Array.Copy (m_xluuid.mUUID, 0, bytes, m_sizeSIZE, XLUUID.XLUUID_SHA1_SIZE); 


			Array.Copy (bw_type, 0, bytes, m_sizeSIZE + XLUUID.XLUUID_SHA1_SIZE, m_typeSIZE); 
			return bytes;
		}

		/// <summary>
		/// Reads size, id and type in that order and returns the offset just past the header, which
		/// subclasses use as their start position; throws if Bytes is shorter than the header.
		/// </summary>
		public virtual int SetBytes(byte[] Bytes)
		{			
			int pos = 0;
			byte[] m_sizeBytes = new byte[sizeof(Int32)];
			Array.Copy (Bytes, pos, m_sizeBytes, 0, sizeof(Int32));
			pos += sizeof(Int32);


			byte[] sendXluuid = new byte[XLUUID.XLUUID_SHA1_SIZE];
			Array.Copy (Bytes, pos, sendXluuid, 0, XLUUID.XLUUID_SHA1_SIZE);
			this.m_xluuid = new XLUUID(sendXluuid);
			pos += XLUUID.XLUUID_SHA1_SIZE;
			
			this.m_type = BitConverter.ToUInt16(Bytes, pos);
			// The size bytes are buffered first and decoded last; the result is the same as
			// decoding them in place.
			this.m_size = BitConverter.ToInt32(m_sizeBytes, 0);
			
			return pos + sizeof(UInt16);
		}
		public virtual int SizeOf()
		{
			return PRE_BASE_SIZE_OF;
		}
		
    };


    //  (c->s) Wait Room(대기실)의 입장 요청
    [System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
    public class NBPack_WaitRoomInReq : NBPBase // PACKET_CH_SH_D_WAITROOM_JOIN_REQ
    {
		public override byte[] GetBytes()
		{
			return base.GetBytes();
		}
		
		/// <summary>
		/// Same reading as NBPBase.SetBytes; sizeof(UInt32) and sizeof(Int32) are both 4, so the
		/// buffer length matches.
		/// </summary>
		public override int SetBytes(byte[] Bytes)
		{
			int pos = 0;
			byte[] size = new byte[sizeof(Int32)];
			Array.Copy (Bytes, pos, size, 0, sizeof(UInt32));
			pos += sizeof(UInt32);
			
			
			byte[] sendXluuid = new byte[XLUUID.XLUUID_SHA1_SIZE];
			Array.Copy (Bytes, pos, sendXluuid, 0, XLUUID.XLUUID_SHA1_SIZE);
			this.m_xluuid = new XLUUID(sendXluuid);
			pos += XLUUID.XLUUID_SHA1_SIZE;

			this.m_type = BitConverter.ToUInt16(Bytes, pos);
			this.m_size = BitConverter.ToInt32(size, 0);

			return pos + sizeof(UInt16);
		}
		public override int SizeOf()
		{
			return PRE_BASE_SIZE_OF;
		}

    };


    //
    /// <summary>
    /// c->s) 숫자 3개알아 맞추는거 진행 패킷 클라이언트->서버 보낼때
    /// </summary>
    //
    [System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]  
    public class NBPNumberSet : NBPBase
    {
		const int PRE_NUMSET_SIZE = 3;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst=PRE_NUMSET_SIZE)]
        public Byte[] m_number_set = new Byte[PRE_NUMSET_SIZE];  // 3 numbers set

        /// <summary>
        /// nums needs at least three entries; each is truncated to a byte, so in the default
        /// unchecked context 258 becomes 2.
        /// </summary>
        public void SetNumber(int[] nums)
        {
             for(int i =0  ; i<PRE_NUMSET_SIZE ; ++i) this.m_number_set[i] = (Byte)nums[i];
        }


		
		/// <summary>
		/// The three numbers follow the header, giving 22 + 3 = 25 bytes, which matches SizeOf.
		/// </summary>
		public override byte[] GetBytes()
		{
			byte[] baseBytes = base.GetBytes();
			int baseLen = baseBytes.Length;
			
			int numberSetLen = this.m_number_set.Length;
			
			int resultLen = baseLen+numberSetLen;

			
			byte[] resultBytes	 = new byte[resultLen];
			
			Array.Copy(baseBytes, 0, resultBytes, 0, baseLen);
			Array.Copy(this.m_number_set, 0, resultBytes , baseLen, numberSetLen);
			
			return resultBytes;
		}
		
		/// <summary>
		/// Replaces m_number_set with a fresh 3-byte array rather than writing into the existing
		/// one.
		/// </summary>
		public override int SetBytes(byte[] Bytes)
		{
			int pos = base .SetBytes(Bytes);
			
			this.m_number_set = new byte[PRE_NUMSET_SIZE];
			Array.Copy (Bytes, pos, this.m_number_set, 0, PRE_NUMSET_SIZE);
			
			pos += PRE_NUMSET_SIZE;
			
			return pos;
		}
		
		public override int SizeOf()
		{
			return PRE_BASE_SIZE_OF + PRE_NUMSET_SIZE;
		}
    };




    // 수신 패킷 
    [System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
    public class NBPBaseRecv
    {
		/// <summary>
		/// Wire header: m_size at offset 0 (4 bytes), m_type at 4 (2 bytes), m_error_code at 6 (2
		/// bytes).
		/// </summary>
		public Int32 m_size;
		public UInt16 m_type;
		public UInt16 m_error_code;
		
		public static int SizeOfForType()
		{
			return 8;
		}
		
		public virtual  void SetServerPacket(byte[] bytes)
		{
			// The branch is chosen by host byte order. The big-endian branch reads the bytes
			// exactly as they arrive. Reversing the whole header reverses the field order too:
			// the error code comes first, then the type, then the size.
			if( BitConverter.IsLittleEndian )
			{
				var header = Util.SubArray<byte>(bytes, 0 , SizeOfForType());
				
				Array.Reverse( header );
				
				// Example: arriving bytes 00 00 00 1E | 00 05 | 00 00 reverse to 00 00 05 00 1E 00
				// 00 00; reading little-endian, size at 4 gives 30, type at 2 gives 5 and error at
				// 0 gives 0, so both branches decode big-endian data.
				this.m_size 	=	(int)BitConverter.ToUInt32(header, 4);
				this.m_type	=	BitConverter.ToUInt16(header, 2);
				this.m_error_code	=	BitConverter.ToUInt16(header, 0);
			}else{

				//header 안만들어도 됨 
				this.m_size 	=	(int)BitConverter.ToUInt32(bytes, 0);
				this.m_type	=	BitConverter.ToUInt16(bytes, 4);
				this.m_error_code	=	BitConverter.ToUInt16(bytes, 6);

			}		
		}
		
		public virtual void Print()
		{}

		/// <summary>
		/// Writes host byte order, unlike SetServerPacket's big-endian decoding, so GetBytes output
		/// round-trips through SetBytes but not through SetServerPacket on a little-endian host.
		/// </summary>
		public virtual byte[] GetBytes()
		{
			
			byte[] size_bytes = BitConverter.GetBytes(this.m_size);
			
			byte[] type_bytes = BitConverter.GetBytes(this.m_type);
			byte[] error_bytes = BitConverter.GetBytes(this.m_error_code);
			int sizeSize = size_bytes.Length;
			int typeSize = type_bytes.Length;
			int errorSize = error_bytes.Length;
			
			
			byte[] bytes = new byte[sizeSize+ typeSize+errorSize];
			Array.Copy(size_bytes, 0, bytes, 0, sizeSize);
			Array.Copy(type_bytes, 0, bytes, sizeSize, typeSize);
			Array.Copy(error_bytes, 0, bytes, sizeSize + typeSize, errorSize);

			
			return bytes;
		}
		
		/// <summary>
		/// Decodes in host byte order with no reversal and returns 8 as the offset where subclass
		/// fields begin.
		/// </summary>
		public virtual int SetBytes(byte[] Bytes)
		{		
			this.m_size 	= (Int32)BitConverter.ToUInt32(Bytes, 0); 
			this.m_type 	= BitConverter.ToUInt16(Bytes, 0 + 4);
			this.m_error_code	=	BitConverter.ToUInt16(Bytes, 6);

			return NBPBaseRecv.SizeOfForType();
		}
		
    };


    // s->c 대기실 입장 : 상대방에게 들어간다 (상대방 닉네임) 도 보냄
	[System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
	public class NBPRecvWaitRoomJoin : NBPBaseRecv
	{
		public XLUUID m_player_id;	
		public Byte m_flag;
		

		/// <summary>
		/// Hides the base static rather than overriding it: 8 header bytes + id + 1 flag byte.
		/// </summary>
		public static int SizeOfForType() 
        {
			int size = NBPBaseRecv.SizeOfForType() + XLUUID.XLUUID_SHA1_SIZE + 1;
			return size;
		}

		public override  void SetServerPacket(byte[] bytes)
		{
			base.SetServerPacket(bytes);
			
			// The id object is created empty and its mUUID is then replaced with the id bytes,
			// which are taken raw without any byte reordering.
			m_player_id = new XLUUID(string.Empty);

			// The id follows the 8-byte header, and the flag byte follows the id.
			m_player_id.mUUID = 	Util.SubArray<byte>(bytes, NBPBaseRecv.SizeOfForType() , XLUUID.XLUUID_SHA1_SIZE );
			m_flag = bytes[NBPBaseRecv.SizeOfForType() + XLUUID.XLUUID_SHA1_SIZE];
		}

		
		public override void Print()
		{
			base.Print();
		}
		
		/// <summary>
		/// Layout is header, id, then the single flag byte; m_player_id must be set before calling.
		/// </summary>
		public override byte[] GetBytes()
		{
			byte[] baseBytes = base.GetBytes();
			int baseLen = baseBytes.Length;
		
			int senderIDLen = m_player_id.mUUID.Length;

			int resultLen = baseLen + senderIDLen  + 1;
			
			byte[] resultBytes	 = new byte[resultLen];

			Array.Copy(baseBytes, 0, resultBytes, 0, baseLen);
			Array.Copy(m_player_id.mUUID, 0, resultBytes, 0 + baseLen , senderIDLen);
			resultBytes[baseLen + senderIDLen] = m_flag;
			return resultBytes;
		}

		/// <summary>
		/// Returns 8 + id size + 1, the offset just past the flag.
		/// </summary>
		public override int SetBytes(byte[] Bytes)
		{			
			int pos = base.SetBytes(Bytes);
			
			byte[] playerId = new byte[XLUUID.XLUUID_SHA1_SIZE];
			
			Array.Copy (Bytes, pos, playerId, 0, XLUUID.XLUUID_SHA1_SIZE);
			pos += XLUUID.XLUUID_SHA1_SIZE;

			m_player_id = new XLUUID(playerId);

			m_flag = Bytes[pos];
			
			return pos + 1;
		}
    };
	
	
    

	//
	/// <summary>
	/// s->c) 게임시스템 : 숫자 3개 입력, 볼/아웃 판정, 홈런/안타/아웃(가 타자인지 상대방인지 판정), 애니인덱스, 콤보 
	/// </summary>
	//
	[System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)] 
	public class NBPRecvPlayNumberSelect : NBPBaseRecv // PACKET_CH_SH_D_PLAY_NUMBER_SELECT_RES
	{
		/// <summary>
		/// Body layout after the 8-byte header: sender id, 3 selected numbers, then home-run, hit,
		/// out, animation index and game-end bytes.
		/// </summary>
		public XLUUID m_send_xluuid;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst=3)]
		public Byte[] m_select_number;
		
		
		public Byte m_hr_cnt;
		public Byte m_hit_cnt;		
		public Byte m_out_cnt;
		public Byte m_ani_idx;
		public Byte m_game_end; // 0 , 1 -> 게임 끝
		
		/// <summary>
		/// Only the header is decoded here; the body fields keep their previous values unless
		/// SetBytes is used.
		/// </summary>
		public override  void SetServerPacket(byte[] bytes)
		{
			base.SetServerPacket(bytes);
		}
		
		
		
		public override void Print()
		{ 
			base.Print();
		}
		
		/// <summary>
		/// m_send_xluuid and m_select_number must both be non-null; the five count bytes are
		/// written one after another right after the numbers.
		/// </summary>
		public override byte[] GetBytes()
		{
			byte[] baseBytes = base.GetBytes();
			int baseLen = baseBytes.Length;

			int XluuidLen  = m_send_xluuid.mUUID.Length;

			int selectNumberLen = m_select_number.Length;
			
			int memberLen = 	sizeof(Byte) * 5;
			
			int resultLen = baseLen + XluuidLen + selectNumberLen+memberLen;
			
			byte[] resultBytes	 = new byte[resultLen];
			
			Array.Copy(baseBytes, 0, resultBytes, 0, baseLen);

			Array.Copy(m_send_xluuid.mUUID, 0, resultBytes, baseLen, XluuidLen);

			Array.Copy(this.m_select_number, 0, resultBytes, baseLen+XluuidLen, selectNumberLen);
			
			
			resultBytes[baseLen+XluuidLen+ selectNumberLen] = this.m_hr_cnt;
			resultBytes[baseLen+XluuidLen+  selectNumberLen+1] = this.m_hit_cnt;
			resultBytes[baseLen+XluuidLen+  selectNumberLen+2] = this.m_out_cnt;
			resultBytes[baseLen+XluuidLen+  selectNumberLen+3] = this.m_ani_idx;
			resultBytes[baseLen+XluuidLen+  selectNumberLen+4] = this.m_game_end;
			
			
			return resultBytes;
		}
		
		/// <summary>
		/// Consumes 8 + id + 3 + 5 bytes and returns that offset.
		/// </summary>
		public override int SetBytes(byte[] Bytes)
		{
			int basePos = base .SetBytes(Bytes);
			
			byte[] temp = new byte[XLUUID.XLUUID_SHA1_SIZE];
			Array.Copy (Bytes, basePos, temp, 0, XLUUID.XLUUID_SHA1_SIZE);
			this.m_send_xluuid = new XLUUID(temp);
			basePos += XLUUID.XLUUID_SHA1_SIZE;
			
			this.m_select_number = new byte[3];
			Array.Copy(Bytes, basePos, this.m_select_number, 0, 3);
			
			basePos += 3;

			this.m_hr_cnt = Bytes[basePos];
			this.m_hit_cnt = Bytes[basePos+1];
			this.m_out_cnt = Bytes[basePos+2];
			this.m_ani_idx = Bytes[basePos+3];
			this.m_game_end = Bytes[basePos+4];
			
			return basePos+5;
		}

	};




    // 서버 <-> 클라간 keep alive
    [System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
  	public class AlivePacket : NBPBase // PACKET_CH_SH_D_ALIVEC_REQ , PACKET_CH_SH_D_ALIVE_RES
    {
		public override byte[] GetBytes()
		{
			return base.GetBytes();
		}
		
		/// <summary>
		/// Same decoding as NBPBase.SetBytes: size, id, type, ending at the header size.
		/// </summary>
		public override int SetBytes(byte[] Bytes)
		{
			int pos = 0;
			byte[] size = new byte[sizeof(Int32)];
			Array.Copy (Bytes, pos, size, 0, sizeof(UInt32));
			pos += sizeof(UInt32);
			
			
			byte[] sendXluuid = new byte[XLUUID.XLUUID_SHA1_SIZE];
			Array.Copy (Bytes, pos, sendXluuid, 0, XLUUID.XLUUID_SHA1_SIZE);
			this.m_xluuid = new XLUUID(sendXluuid);
			pos += XLUUID.XLUUID_SHA1_SIZE;
			
			this.m_type = BitConverter.ToUInt16(Bytes, pos);
			this.m_size = BitConverter.ToInt32(size, 0);
			
			return pos + sizeof(UInt16);
		}
		public override int SizeOf()
		{
			return PRE_BASE_SIZE_OF;
		}

      
    };


	[System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]
	public class NBPRecvGameStart : NBPBaseRecv
	{
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst=14)]
		public Byte[] m_room_key;
		



		/// <summary>
		/// Casts each byte straight to a char rather than using a text decoding, so bytes above 127
		/// become U+0080 to U+00FF and zero bytes stay in the string; the result always has one
		/// char per byte.
		/// </summary>
		public string GetRoomKey(){
			
			string roomKey = string.Empty;
			foreach(byte ch in this.m_room_key) roomKey += (char)ch;
			
			return roomKey;
		}
		
		/// <summary>
		/// The room key bytes follow the header unchanged; m_room_key must be non-null.
		/// </summary>
		public override byte[] GetBytes()
		{
			byte[] baseBytes = base.GetBytes();
			int baseLen = baseBytes.Length;
			
			int roomKeyLen = m_room_key.Length;

			
			int resultLen = baseLen+roomKeyLen;

			byte[] resultBytes	 = new byte[resultLen];
			
			Array.Copy(baseBytes, 0, resultBytes, 0, baseLen);
			Array.Copy(m_room_key, 0, resultBytes , baseLen, roomKeyLen);
			
			return resultBytes;
		}
		
		/// <summary>
		/// Always reads exactly 14 key bytes, so Bytes must hold at least 8 + 14 = 22.
		/// </summary>
		public override int SetBytes(byte[] Bytes)
		{
			int pos = base .SetBytes(Bytes);
			
			this.m_room_key = new byte[14];
			Array.Copy (Bytes, pos, this.m_room_key, 0, 14);
			
			return pos + 14;
		}
	};




	/// <summary>
	/// s->c) 서버에서: 공 결과 업데이트 지시 패킷
	/// </summary>
	//
	[System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]  
	public class NBPRecvGamePlayball : NBPBaseRecv // PACKET_CH_SH_D_GAME_PLAYBALL
	{
		/// <summary>
		/// Body layout: id, animation index, mission, first flag, then 3 enemy number bytes.
		/// </summary>
		public XLUUID m_first_xluuid;
		public Byte m_ani_idx;
		public Byte m_mission;
		public Byte m_first;
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst=3)]
		public Byte[] m_enemynum;
		
		
		public override  void Print()
		{ 
			base.Print();
		}
		/// <summary>
		/// The three single-byte fields sit between the id and the enemy numbers, so the enemy
		/// array starts at baseLen + id + 3.
		/// </summary>
		public override byte[] GetBytes()
		{
			byte[] baseBytes = base.GetBytes();
			int baseLen = baseBytes.Length;

			int firstXluuidLen = m_first_xluuid.mUUID.Length;
			int memberLen = 	sizeof(Byte) * 3;
			int enemyNumLen = m_enemynum.Length;
			
			int resultLen = baseLen + firstXluuidLen + memberLen +enemyNumLen;
			
			byte[] resultBytes	 = new byte[resultLen];
			
			Array.Copy(baseBytes, 0, resultBytes, 0, baseLen);
			Array.Copy(m_first_xluuid.mUUID, 0, resultBytes, baseLen,firstXluuidLen);
			
			resultBytes[baseLen+firstXluuidLen] = this.m_ani_idx;
			resultBytes[baseLen+firstXluuidLen+1] = this.m_mission;
			resultBytes[baseLen+firstXluuidLen+2] = this.m_first;
			
			Array.Copy(this.m_enemynum, 0, resultBytes, baseLen+firstXluuidLen+memberLen, enemyNumLen);
			
			return resultBytes;
		}
		
		/// <summary>
		/// Returns 8 + id + 3 + 3, the offset past the enemy numbers.
		/// </summary>
		public override int SetBytes(byte[] Bytes)
		{
			int pos = base .SetBytes(Bytes);
			
			byte[] tempBytes = new byte[XLUUID.XLUUID_SHA1_SIZE];
			Array.Copy (Bytes, pos, tempBytes, 0, XLUUID.XLUUID_SHA1_SIZE);
			this.m_first_xluuid = new XLUUID(tempBytes);
			
			pos += XLUUID.XLUUID_SHA1_SIZE;
			
			this.m_ani_idx = Bytes[pos];
			this.m_mission = Bytes[pos+1];
			this.m_first= Bytes[pos+2];
			
			
			pos += 3;
			
			this.m_enemynum = new byte[3];
			Array.Copy(Bytes, pos, this.m_enemynum, 0, 3);
			
			return pos+3;
		}
	};



	[System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]  
	public class NBPPlayItemUse : NBPBase
	{
        /// <summary>
        /// Both fields are 4-byte integers, so the body adds 8 bytes: SizeOf gives 22 + 4 + 4 = 30.
        /// </summary>
        const int PRE_ITEM_INDEX_SIZE = 4;
        const int PRE_PURCHASE_TYPE_SIZE = 4;

        public Int32 m_item_index;
        public Int32 m_purchase_type;

		/// <summary>
		/// Both integers are written in host byte order after the 22-byte header.
		/// </summary>
		public override byte[] GetBytes()
		{
			byte[] baseBytes = base.GetBytes();
			int baseLen = baseBytes.Length;
			
			byte[] item_index_bytes = BitConverter.GetBytes(m_item_index);
            byte[] purchase_type_bytes = BitConverter.GetBytes(m_purchase_type);

            int itemIndexLen = item_index_bytes.Length;
            int purchaseTypeLen = purchase_type_bytes.Length;

            int resultLen = baseLen + itemIndexLen + purchaseTypeLen;
			
			byte[] resultBytes	 = new byte[resultLen];
			
			Array.Copy(baseBytes, 0, resultBytes, 0, baseLen);
			Array.Copy(item_index_bytes, 0, resultBytes , baseLen, itemIndexLen);
            Array.Copy(purchase_type_bytes, 0, resultBytes, baseLen + itemIndexLen, purchaseTypeLen);

            return resultBytes;
		}
		
		/// <summary>
		/// The purchase type is read 4 bytes after the item index, matching the order GetBytes
		/// writes them.
		/// </summary>
		public override int SetBytes(byte[] Bytes)
		{
			int pos = base .SetBytes(Bytes);

            this.m_item_index = BitConverter.ToInt32(Bytes, pos);
            this.m_purchase_type = BitConverter.ToInt32(Bytes, pos + PRE_ITEM_INDEX_SIZE);
			return pos + PRE_ITEM_INDEX_SIZE + PRE_PURCHASE_TYPE_SIZE;
		}

		public override int SizeOf()
		{
			return PRE_BASE_SIZE_OF + PRE_ITEM_INDEX_SIZE + PRE_PURCHASE_TYPE_SIZE;
		}
	
	};

	[System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]  
	public class NBPRecvPlayItemUse : NBPBaseRecv
	{
        public Int32 m_item_index;

        /// <summary>
        /// Header followed by the 4-byte item index in host byte order.
        /// </summary>
        public override byte[] GetBytes()
		{
			byte[] baseBytes = base.GetBytes();
			int baseLen = baseBytes.Length;
			
			byte[] w_item_index = BitConverter.GetBytes(m_item_index);

            int itemIndexLen = w_item_index.Length;
			
			int resultLen = baseLen + itemIndexLen ;
			
			byte[] resultBytes	 = new byte[resultLen];
			
			Array.Copy(baseBytes, 0, resultBytes, 0, baseLen);
			Array.Copy(w_item_index, 0, resultBytes , baseLen, itemIndexLen);
			
			return resultBytes;
		}
		
		/// <summary>
		/// Returns the header offset plus 4 for the item index.
		/// </summary>
		public override int SetBytes(byte[] Bytes)
		{
			int pos = base .SetBytes(Bytes);

            this.m_item_index = BitConverter.ToInt32(Bytes, pos);

			return pos + 4 ;
		}
	};

	/// <summary>
	/// s->c) 최종 성공/실패 발표 : 3hit/geameend 에 의해 결정=(success or fail ) 베이스볼 or 스퀴즈 or 없음, 닉네임준비, 최종 결과
	/// </summary>
	//
	[System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]  
	public class NBPRecvGameOver : NBPBaseRecv // PACKET_CH_SH_D_PLAY_GAME_SUCCESS_RES
	{

		public XLUUID m_player_id_0;
		public  Byte m_result_0;
		
		
		
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst=3)]
		public Byte[] m_basenum_0;
		
		
		public XLUUID m_player_id_1;
		public  Byte m_result_1;
		
		
		
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst=3)]
		public Byte[] m_basenum_1;
		
		public Byte m_extra_time;

		/// <summary>
		/// Layout: header, then for each of two players the id, a result byte and 3 base numbers,
		/// then one extra-time byte, giving 8 + 2 × (id + 4) + 1 bytes.
		/// </summary>
		public override byte[] GetBytes()
		{
			byte[] baseBytes = base.GetBytes();
			int baseLen = baseBytes.Length;


			byte[] player_id_0Bytes = m_player_id_0.mUUID;
			byte[] player_id_1Bytes = m_player_id_1.mUUID;

			
			int plyaer_id_0_Len  = player_id_0Bytes.Length;
			int result_0len = sizeof(Byte);
			int basenum_0Len = m_basenum_0.Length;


			int plyaer_id_1_Len  = player_id_1Bytes.Length;
			int result_1len = sizeof(Byte);
			int basenum_1Len = m_basenum_1.Length;
			
			int extra_timelen = 1;
			
			// Each offset below is the running sum of all earlier lengths; inserting a field means
			// shifting every later offset.
			int resultLen = baseLen + plyaer_id_0_Len + result_0len + basenum_0Len + plyaer_id_1_Len + result_1len + basenum_1Len + extra_timelen;
			
			byte[] resultBytes	 = new byte[resultLen];
			
			Array.Copy(baseBytes, 0, resultBytes, 0, baseLen);
			Array.Copy(player_id_0Bytes, 0, resultBytes, baseLen, plyaer_id_0_Len);
			resultBytes[baseLen+plyaer_id_0_Len] = this.m_result_0;
			
			Array.Copy(m_basenum_0, 0, resultBytes , baseLen+plyaer_id_0_Len+result_0len, basenum_0Len);

 
			Array.Copy(player_id_1Bytes, 0, resultBytes, baseLen + plyaer_id_0_Len+result_0len + basenum_0Len, plyaer_id_1_Len);
			resultBytes[baseLen + plyaer_id_0_Len+result_0len + basenum_0Len + plyaer_id_1_Len] = this.m_result_1;

			Array.Copy(m_basenum_1, 0, resultBytes, baseLen + plyaer_id_0_Len + result_0len + basenum_0Len + plyaer_id_1_Len+result_1len, basenum_1Len);

			resultBytes[baseLen + plyaer_id_0_Len + result_0len + basenum_0Len + plyaer_id_1_Len + result_1len + basenum_1Len] = this.m_extra_time;
			
			return resultBytes;
		}
		
		/// <summary>
		/// The second block begins right after the first block's 3 base numbers; the player_id
		/// buffer is reused for it.
		/// </summary>
		public override int SetBytes(byte[] Bytes)
		{
			int pos = base .SetBytes(Bytes);
			
			byte[] player_id = new byte[XLUUID.XLUUID_SHA1_SIZE];
			Array.Copy (Bytes, pos, player_id, 0, XLUUID.XLUUID_SHA1_SIZE);
			this.m_player_id_0 = new XLUUID(player_id);
			
			pos += XLUUID.XLUUID_SHA1_SIZE;
			
			this.m_result_0 = Bytes[pos];
			pos += 1;
			
			this.m_basenum_0 = new byte[3];
			Array.Copy(Bytes, pos, this.m_basenum_0, 0, 3);

			pos += 3;



			player_id = new byte[XLUUID.XLUUID_SHA1_SIZE];
			Array.Copy (Bytes, pos, player_id, 0, XLUUID.XLUUID_SHA1_SIZE);
			this.m_player_id_1 = new XLUUID(player_id);

			pos += XLUUID.XLUUID_SHA1_SIZE;
			
			this.m_result_1 = Bytes[pos];
			pos += 1;
			
			this.m_basenum_1 = new byte[3];
			Array.Copy(Bytes, pos, this.m_basenum_1, 0, 3);
			
			pos += 3;
			
			// The extra-time byte is the last one read; the returned offset points just past it.
			this.m_extra_time = Bytes[pos];
			
			return pos + 1;
		}

	};




	//
	/// <summary>
	/// s->c) 서버에서: 추가 시간 진행 지시 패킷
	/// </summary>
	//
	[System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]  
	public class NBPExtraTime : NBPBase // PACKET_CH_SH_D_EXTRA_TIME_NOTICE
	{
		const int PRE_DO_SIZE = 1;
		public Byte m_do; // 추가패킷이 몇개나 들어가는지 1,2,3 어떤 상황인지 
		/// <summary>
		/// Chaining to base() sets m_size to the 22-byte header size, not the 23 bytes GetBytes
		/// produces.
		/// </summary>
		public NBPExtraTime() : base() 
		{ 

		}


		/// <summary>
		/// Appends the single m_do byte: 22 + 1 = 23 bytes.
		/// </summary>
		public override byte[] GetBytes()
		{
			byte[] baseBytes = base.GetBytes();
			int baseLen = baseBytes.Length;
			
			int doLen = sizeof(Byte);

			int resultLen = baseLen + doLen;
			
			byte[] resultBytes	 = new byte[resultLen];
			
			Array.Copy(baseBytes, 0, resultBytes, 0, baseLen);
			resultBytes[baseLen] = this.m_do;
			
			return resultBytes;
		}
		
		public override int SetBytes(byte[] Bytes)
		{
			int pos = base .SetBytes(Bytes);
			this.m_do = Bytes[pos];
			
			return pos + PRE_DO_SIZE;
		}
		
		public override int SizeOf()
		{
			return PRE_BASE_SIZE_OF +  PRE_DO_SIZE;
		}

	};

	[System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]  
	public class NBPRecvExtraTime : NBPBaseRecv // PACKET_CH_SH_D_EXTRA_TIME_NOTICE
	{
		public Byte m_do; // 추가패킷이 몇개나 들어가는지 1,2,3 어떤 상황인지 

		/// <summary>
		/// Appends m_do after the 8-byte header, giving 9 bytes.
		/// </summary>
		public override byte[] GetBytes()
		{
			byte[] baseBytes = base.GetBytes();
			int baseLen = baseBytes.Length;
			
			int doLen = sizeof(Byte);

			int resultLen = baseLen + doLen;
			
			byte[] resultBytes	 = new byte[resultLen];
			
			Array.Copy(baseBytes, 0, resultBytes, 0, baseLen);
			resultBytes[baseLen] = this.m_do;
			
			return resultBytes;
		}
		
		public override int SetBytes(byte[] Bytes)
		{
			int pos = base .SetBytes(Bytes);
			this.m_do = Bytes[pos];
			
			return pos + 1;
		}

	};



	/// <summary>
	/// Carries no body; its bytes are exactly the NBPBase header.
	/// </summary>
	[System.Serializable] [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack=1)]  
	public class NBPPlayOutResult : NBPBase
	{

		public override byte[] GetBytes()
		{
			byte[] baseBytes = base.GetBytes();
			return baseBytes;
		}
		
		public override int SetBytes(byte[] Bytes)
		{
			int pos = base .SetBytes(Bytes);
			return pos;
		}



		public override int SizeOf()
		{
			return PRE_BASE_SIZE_OF;
		}

	};

	#endregion

}
