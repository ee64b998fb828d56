// Stand-in for the game's relay server: a TCP listener on 127.0.0.1 speaking the game's own packets
// (PacketType, NBPBase headers in, NBPBaseRecv replies out, from the game's assembly). It runs the
// wait room and the ready room: two waiting clients are paired first come first paired, ready twice
// starts a game with one room key (the key playresult names; each player spends a ball). A player
// whose id comes on a new connection is cut off on the old one (DISCONNECT_ACK). The match packets
// after the start are not answered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using RUDP;

namespace GameServer
{
	public partial class Server
	{
		private TcpListener mRelay;
		private readonly List<Client> mClients = new List<Client>();
		private readonly List<Client> mWaiting = new List<Client>();

		private class Client
		{
			public TcpClient Tcp;
			public XLUUID Id;
			public Client Other;
			public bool Ready;
			public Room Room;
		}

		partial void StartRelay(int port)
		{
			mRelay = new TcpListener(IPAddress.Loopback, port);
			mRelay.Start();
			RelayPort = ((IPEndPoint)mRelay.LocalEndpoint).Port;
			new Thread(Accept) { IsBackground = true }.Start();
		}

		partial void StopRelay()
		{
			mRelay.Stop();
			lock (mLock)
			{
				foreach (Client c in mClients)
				{
					c.Tcp.Close();
				}
			}
		}

		private void Accept()
		{
			while (true)
			{
				Client c = new Client();
				try
				{
					c.Tcp = mRelay.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				lock (mLock)
				{
					mClients.Add(c);
				}
				new Thread(() => Receive(c)) { IsBackground = true }.Start();
			}
		}

		/// <summary>
		/// Reads whole packets (the int32 size first counts the whole packet) until the client closes,
		/// which counts as leaving the room.
		/// </summary>
		private void Receive(Client c)
		{
			try
			{
				Stream stream = c.Tcp.GetStream();
				while (true)
				{
					byte[] size = new byte[4];
					stream.ReadExactly(size);
					byte[] packet = new byte[Math.Max(BitConverter.ToInt32(size, 0), 22)];
					size.CopyTo(packet, 0);
					stream.ReadExactly(packet, 4, packet.Length - 4);

					NBPBase header = new NBPBase();
					header.SetBytes(packet);
					lock (mLock)
					{
						if (c.Id == null)
						{
							// The same player on a new connection: the older one is cut off.
							foreach (Client old in mClients.FindAll(o => o != c && header.m_xluuid.Equals(o.Id)))
							{
								Send(old, new NBPBaseRecv(), PacketType.PACKET_DISCONNECT_ACK);
								Leave(old);
							}
						}
						c.Id = header.m_xluuid;
						Handle(c, (PacketType)header.m_type, packet);
					}
				}
			}
			catch (Exception)
			{
			}
			lock (mLock)
			{
				Leave(c);
				mClients.Remove(c);
			}
			c.Tcp.Close();
		}

		private void Handle(Client c, PacketType type, byte[] packet)
		{
			switch (type)
			{
				case PacketType.PACKET_WAITROOM_IN_REQ:
					Send(c, new NBPBaseRecv(), PacketType.PACKET_WAITROOM_IN_ACK);
					if (c.Room != null)
					{
						// Back from a match: the old pair is let go without a word.
						if (c.Other != null && c.Other.Other == c)
						{
							c.Other.Other = null;
						}
						c.Other = null;
						c.Room = null;
					}
					if (c.Other == null && !mWaiting.Contains(c))
					{
						Wait(c);
					}
					break;
				case PacketType.PACKET_ALIVE_REQ:
					Send(c, new NBPRecvAlive(), PacketType.PACKET_ALIVE_ACK);
					break;
				case PacketType.PACKET_WAITROOM_OUT_REQ:
					Send(c, new NBPBaseRecv(), PacketType.PACKET_WAITROOM_OUT_ACK);
					Leave(c);
					break;
				case PacketType.PACKET_VS_AI_PLAY_TIME_REQ:
					if (mWaiting.Contains(c))
					{
						Send(c, new NBPBaseRecv(), PacketType.PACKET_VS_AI_PLAY_WAIT_ACK);
					}
					break;
				case PacketType.PACKET_VS_AI_PLAY_WAIT_REQ:
					NBPSelectAI select = new NBPSelectAI();
					select.SetBytes(packet);
					if (select.m_vs_ai == 1)
					{
						// Playing the computer instead: no longer waiting for a person.
						mWaiting.Remove(c);
					}
					break;
				case PacketType.PACKET_GAME_READY_REQ:
					if (c.Other == null || c.Room != null)
					{
						break;
					}
					c.Ready = true;
					Send(c, new NBPBaseRecv(), PacketType.PACKET_GAME_READY_ACK);
					Send(c.Other, new NBPBaseRecv(), PacketType.PACKET_GAME_READY_PLAYER_ACK);
					if (c.Other.Ready)
					{
						StartGame(c.Other, c);
					}
					break;
			}
		}

		/// <summary>Pairs c with the client waiting longest, or lets it wait.</summary>
		private void Wait(Client c)
		{
			Client other = mWaiting.Find(w => w != c);
			if (other == null)
			{
				mWaiting.Add(c);
				return;
			}
			mWaiting.Remove(other);
			c.Other = other;
			other.Other = c;
			c.Ready = false;
			other.Ready = false;
			Send(other, new NBPRecvWaitRoomJoin { m_player_id = c.Id }, PacketType.PACKET_WAITROOM_JOIN_ACK);
			Send(c, new NBPRecvWaitRoomJoin { m_player_id = other.Id }, PacketType.PACKET_WAITROOM_JOIN_ACK);
		}

		/// <summary>
		/// c leaves (WAITROOM_OUT_REQ or a closed connection): its partner is told and waits again,
		/// or, in a started match, c is the one who left the room.
		/// </summary>
		private void Leave(Client c)
		{
			mWaiting.Remove(c);
			Client other = c.Other;
			if (other == null)
			{
				return;
			}
			c.Other = null;
			other.Other = null;
			Send(other, new NBPBaseRecv(), PacketType.PACKET_WAITROOM_PLAYER_OUT_ACK);
			if (c.Room == null)
			{
				Wait(other);
			}
			else if (c.Room.Leaver == null)
			{
				c.Room.Leaver = c.Id.ToString();
			}
		}

		private void StartGame(Client a, Client b)
		{
			string key = Convert.ToHexString(RandomNumberGenerator.GetBytes(7));
			Room room = new Room { A = a.Id.ToString(), B = b.Id.ToString() };
			mRooms[key] = room;
			foreach (Client c in new[] { a, b })
			{
				c.Room = room;
				Player p;
				if (mPlayers.TryGetValue(c.Id.ToString(), out p))
				{
					Tick(p);
					if (p.Ball > 0)
					{
						SpendBall(p);
					}
				}
				Send(c, new NBPRecvGameStart { m_room_key = Encoding.ASCII.GetBytes(key) }, PacketType.PACKET_GAME_START_ACK);
			}
		}

		private static void Send(Client c, NBPBaseRecv packet, PacketType type)
		{
			packet.m_type = (ushort)type;
			packet.m_size = packet.GetBytes().Length;
			byte[] bytes = packet.GetBytes();
			try
			{
				c.Tcp.GetStream().Write(bytes, 0, bytes.Length);
			}
			catch (Exception)
			{
			}
		}
	}
}
