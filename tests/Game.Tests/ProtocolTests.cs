/*
 * Exercises the relay protocol layer without a real server: packet structs are serialized and
 * parsed, and a loopback TcpListener stands in for the relay so that bytes the client sends can be
 * read back off the accepted socket. ResetNetwork must run first in any test that touches
 * UdpNetworkManager. It clears the shared singletons so handlers, the bound socket and the last
 * received packet type do not leak between tests. Engine time is driven by hand through
 * Engine.Frame and Engine.Run, so loop sends and timeouts happen at fixed steps.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using RUDP;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests in one xUnit collection never run in parallel, which matters because every test here
/// mutates process-wide singletons.
/// </summary>
[Collection("Engine")]
public class ProtocolTests
{
	/// <summary>
	/// A 32-character hex client id, so its 16 bytes fill the id field that the serialization test
	/// reads at offsets 4 to 19.
	/// </summary>
	private const string Srid = "3f9a0c41d2e84b7c9a15e0f6b2c7d810";
	private const string OtherSrid = "00c0ffee00000000000000000000beef";

	/// <summary>
	/// A fresh engine with the settings pointing the relay at a listener on this machine, and the
	/// network manager with no handlers and no packet received. Answers a live object for behaviours.
	/// </summary>
	private static GameObject ResetNetwork(TcpListener relay)
	{
		// Real time is switched off so that only Frame and Run advance the clock, which keeps the
		// retry counts in the loop-send tests exact.
		Engine.Reset();
		Engine.RealTime = false;
		GameSetting setting = ISingleton<GameSetting>.Instance;
		setting.relayHost = "127.0.0.1";
		// With no listener the port is left at 0; the tests that pass null only call RecvEvent and
		// never connect.
		setting.relayPort = relay == null ? 0 : ((IPEndPoint)relay.LocalEndpoint).Port;
		UserDataManager.GetInstance().ClientID = Srid;
		EnemyDataManager.GetInstance().PCSetting();
		UdpNetworkManager udp = UdpNetworkManager.GetInstance();
		udp.Unbind();
		udp.RecvPacketCallbackClear();
		// Resetting the last received type stops a duplicate check from dropping the first packet
		// of a test because of what an earlier test received.
		udp.LastRecvPacketType = default(PacketType);
		return new GameObject("GM");
	}

	private static TcpListener StartRelay()
	{
		// Port 0 lets the OS pick a free port; ResetNetwork reads it back from LocalEndpoint.
		TcpListener relay = new TcpListener(IPAddress.Loopback, 0);
		relay.Start();
		return relay;
	}

	private static Socket BindAndAccept(UdpNetworkManager udp, TcpListener relay)
	{
		udp.Bind();
		udp.Connect();
		// AcceptSocket blocks until Connect has reached the listener, so Bind and Connect must
		// come first.
		Socket server = relay.AcceptSocket();
		// With the timeout, a packet that is never sent makes ReadPacket throw instead of hanging
		// the test run.
		server.ReceiveTimeout = 5000;
		return server;
	}

	private static byte[] ReadPacket(Socket server, int size)
	{
		byte[] data = new byte[size];
		// A single Receive may return fewer bytes than asked for. The loop keeps reading until
		// exactly size bytes have arrived, so several back-to-back packets can be read as one
		// block.
		for (int got = 0; got < size; )
		{
			got += server.Receive(data, got, size - got, SocketFlags.None);
		}
		return data;
	}

	private static byte[] ItemUseAck(int index)
	{
		NBPRecvPlayItemUse packet = new NBPRecvPlayItemUse();
		packet.m_size = 12;
		packet.m_type = (ushort)PacketType.PACKET_PLAY_ITEM_USE_ACK;
		packet.m_item_index = index;
		return packet.GetBytes();
	}

	private static byte[] PlayballAck()
	{
		NBPRecvGamePlayball packet = new NBPRecvGamePlayball();
		packet.m_size = 30;
		packet.m_type = (ushort)PacketType.PACKET_GAME_PLAYBALL_ACK;
		packet.m_first_xluuid = new XLUUID(Srid);
		packet.m_enemynum = new byte[] { 1, 2, 3 };
		return packet.GetBytes();
	}

	[Fact]
	public void RelayPacketsReachTheirHandlerThroughTheReceiveThreadInASecondMatchToo()
	{
		TcpListener relay = StartRelay();
		ResetNetwork(relay).AddComponent<ApplicationLifeCycleManager>();
		UdpNetworkManager udp = UdpNetworkManager.GetInstance();
		Engine.Frame();
		BlockingCollection<object> received = new BlockingCollection<object>();
		udp.RecvPacketCallbackRegister(PacketType.PACKET_PLAY_ITEM_USE_ACK, new RecvTypeCallback(received.Add, typeof(NBPRecvPlayItemUse)));
		// The receive thread lives in a private static field, and reflection is the only way to
		// get hold of it and join it after Unbind.
		FieldInfo threadField = typeof(ApplicationLifeCycleManager).GetField("receiveThread", BindingFlags.NonPublic | BindingFlags.Static);

		// A second pass checks that after Unbind and a rebind, a new receive thread delivers
		// packets again.
		for (int match = 0; match < 2; match++)
		{
			using (Socket server = BindAndAccept(udp, relay))
			{
				Engine.Frame();
				server.Send(ItemUseAck(1003 + match));

				object packet;
				// The handler runs on the receive thread, so the result is awaited through the
				// BlockingCollection, with a 5-second limit, rather than read from a plain list.
				Assert.True(received.TryTake(out packet, 5000));
				Assert.Equal(1003 + match, ((NBPRecvPlayItemUse)packet).m_item_index);

				Thread receiver = (Thread)threadField.GetValue(null);
				udp.Unbind();
				// Joining proves that Unbind makes the receive thread exit instead of leaving it
				// blocked.
				Assert.True(receiver.Join(5000));
				Engine.Frame();
			}
		}
		relay.Stop();
	}

	[Fact]
	public void ClientPacketGoesOutWithTheHeaderAndBodyTheRelayReads()
	{
		UserDataManager.GetInstance().ClientID = Srid;
		NBPPlayTimeCheck packet = UdpNetworkManager.GetInstance().CreateBasePacket<NBPPlayTimeCheck>(PacketType.PACKET_PLAY_TIME_CHECK_REQ);
		packet.m_inning = 3;

		byte[] raw = Util.SerializeToRaw(packet);

		// The length 23 is a 4-byte size, a 16-byte client id, a 2-byte type and the 1-byte
		// inning, and the size field carries the whole length, header included.
		Assert.Equal(23, raw.Length);
		Assert.Equal(23, BitConverter.ToInt32(raw, 0));
		// The id goes on the wire as raw bytes, so the lowercase hex of bytes 4 to 19 gives back
		// the same string the client id was set from.
		Assert.Equal(Srid, Convert.ToHexStringLower(raw, 4, 16));
		Assert.Equal((ushort)PacketType.PACKET_PLAY_TIME_CHECK_REQ, BitConverter.ToUInt16(raw, 20));
		Assert.Equal(3, raw[22]);
		Assert.Equal(raw, packet.GetBytes());
		NBPPlayTimeCheck back = (NBPPlayTimeCheck)Util.RawToSerialize(raw, typeof(NBPPlayTimeCheck));
		Assert.Equal(Srid, back.m_xluuid.ToString());
		Assert.Equal(3, back.m_inning);
	}

	[Fact]
	public void ServerPacketWithTwoPlayerIdsComesBackWithItsFields()
	{
		NBPRecvPlayOutResult sent = new NBPRecvPlayOutResult();
		sent.m_size = 48;
		sent.m_type = (ushort)PacketType.PACKET_PLAY_OUT_RESULT_ACK;
		sent.m_player_id_0 = new XLUUID(Srid);
		sent.m_result_0 = 2;
		sent.m_basenum_0 = new byte[] { 1, 2, 3 };
		sent.m_player_id_1 = new XLUUID(OtherSrid);
		sent.m_result_1 = 1;
		sent.m_basenum_1 = new byte[] { 4, 5, 6 };

		byte[] raw = sent.GetBytes();

		Assert.Equal(48, raw.Length);
		// The declared size and the marshalled struct size must agree, or parsing would read past
		// the buffer or leave fields short.
		Assert.Equal(Marshal.SizeOf(typeof(NBPRecvPlayOutResult)), raw.Length);
		NBPRecvPlayOutResult back = (NBPRecvPlayOutResult)Util.RawToSerialize(raw, typeof(NBPRecvPlayOutResult));
		Assert.Equal(48, back.m_size);
		Assert.Equal(PacketType.PACKET_PLAY_OUT_RESULT_ACK, (PacketType)back.m_type);
		Assert.Equal(Srid, back.m_player_id_0.ToString());
		Assert.Equal(2, back.m_result_0);
		Assert.Equal(new byte[] { 1, 2, 3 }, back.m_basenum_0);
		Assert.Equal(OtherSrid, back.m_player_id_1.ToString());
		Assert.Equal(1, back.m_result_1);
		Assert.Equal(new byte[] { 4, 5, 6 }, back.m_basenum_1);
	}

	[Fact]
	public void XluuidComparesByItsBytesAndGivesBackTheSrid()
	{
		XLUUID fromId = new XLUUID(Srid);
		// Cloning gives the second id its own array, so equality and hashing are shown to go by
		// content rather than by sharing the same reference.
		XLUUID fromBytes = new XLUUID((byte[])fromId.mUUID.Clone());

		Assert.True(fromId.Equals(fromBytes));
		Assert.Equal(fromId.GetHashCode(), fromBytes.GetHashCode());
		Assert.False(fromId.Equals(new XLUUID(OtherSrid)));
		Assert.Equal(Srid, fromBytes.ToString());
		// An empty id turns into sixteen zero bytes and back into an empty string.
		Assert.Equal(new byte[16], new XLUUID(string.Empty).mUUID);
		Assert.Equal(string.Empty, new XLUUID(string.Empty).ToString());
	}

	[Fact]
	public void RecvEventCallsOnlyTheHandlerOfThePacketsType()
	{
		ResetNetwork(null);
		UdpNetworkManager udp = UdpNetworkManager.GetInstance();
		List<object> itemUse = new List<object>();
		List<object> alive = new List<object>();
		udp.RecvPacketCallbackRegister(PacketType.PACKET_PLAY_ITEM_USE_ACK, new RecvTypeCallback(itemUse.Add, typeof(NBPRecvPlayItemUse)));
		udp.RecvPacketCallbackRegister(PacketType.PACKET_ALIVE_ACK, new RecvTypeCallback(alive.Add, typeof(NBPRecvAlive)));

		// Dispatch goes by the type argument, and the bytes are parsed into the type registered
		// with the handler, here NBPRecvPlayItemUse.
		udp.RecvEvent(PacketType.PACKET_PLAY_ITEM_USE_ACK, ItemUseAck(1003));

		Assert.Empty(alive);
		Assert.Equal(1003, ((NBPRecvPlayItemUse)Assert.Single(itemUse)).m_item_index);
	}

	[Fact]
	public void BackToBackRepeatsAreDroppedOnlyForTheListedTypes()
	{
		ResetNetwork(null);
		UdpNetworkManager udp = UdpNetworkManager.GetInstance();
		List<object> playball = new List<object>();
		List<object> itemUse = new List<object>();
		udp.RecvPacketCallbackRegister(PacketType.PACKET_GAME_PLAYBALL_ACK, new RecvTypeCallback(playball.Add, typeof(NBPRecvGamePlayball)));
		udp.RecvPacketCallbackRegister(PacketType.PACKET_PLAY_ITEM_USE_ACK, new RecvTypeCallback(itemUse.Add, typeof(NBPRecvPlayItemUse)));

		// Playball, playball, item use, item use, playball: only the second playball is dropped as
		// a repeat of the type just received, item use is not, and the last playball follows a
		// different type, so playball ends with 2 and item use with 2.
		udp.RecvEvent(PacketType.PACKET_GAME_PLAYBALL_ACK, PlayballAck());
		udp.RecvEvent(PacketType.PACKET_GAME_PLAYBALL_ACK, PlayballAck());
		udp.RecvEvent(PacketType.PACKET_PLAY_ITEM_USE_ACK, ItemUseAck(1003));
		udp.RecvEvent(PacketType.PACKET_PLAY_ITEM_USE_ACK, ItemUseAck(1003));
		udp.RecvEvent(PacketType.PACKET_GAME_PLAYBALL_ACK, PlayballAck());

		Assert.Equal(2, playball.Count);
		Assert.Equal(Srid, ((NBPRecvGamePlayball)playball[0]).m_first_xluuid.ToString());
		Assert.Equal(2, itemUse.Count);
	}

	[Fact]
	public void WhileChangingToTheAiAHandledPacketIsAnsweredWithChangeAiAlready()
	{
		TcpListener relay = StartRelay();
		ResetNetwork(relay);
		UdpNetworkManager udp = UdpNetworkManager.GetInstance();
		List<object> itemUse = new List<object>();
		udp.RecvPacketCallbackRegister(PacketType.PACKET_PLAY_ITEM_USE_ACK, new RecvTypeCallback(itemUse.Add, typeof(NBPRecvPlayItemUse)));
		using (Socket server = BindAndAccept(udp, relay))
		{
			// In AI-change mode a packet that has a handler is not passed to it. The client
			// answers with a 22-byte header-only packet carrying its id and the
			// CHANGE_AI_ALREADY_REQ type.
			EnemyDataManager.GetInstance().ChangeAI();

			udp.RecvEvent(PacketType.PACKET_PLAY_ITEM_USE_ACK, ItemUseAck(1003));

			Assert.Empty(itemUse);
			NBPBase answer = (NBPBase)Util.RawToSerialize(ReadPacket(server, 22), typeof(NBPBase));
			Assert.Equal(PacketType.PACKET_CHANGE_AI_ALREADY_REQ, (PacketType)answer.m_type);
			Assert.Equal(22, answer.m_size);
			Assert.Equal(Srid, answer.m_xluuid.ToString());
		}
		// Switching back restores the mode that ResetNetwork sets, so later tests in the
		// collection start from it.
		EnemyDataManager.GetInstance().PCSetting();
		udp.Unbind();
		relay.Stop();
	}

	[Fact]
	public void RetryAfterAnUnansweredLoopSendsThePacketAgain()
	{
		TcpListener relay = StartRelay();
		DonRemoveManager owner = ResetNetwork(relay).AddComponent<DonRemoveManager>();
		UdpNetworkManager udp = UdpNetworkManager.GetInstance();
		using (Socket server = BindAndAccept(udp, relay))
		{
			NBPPlayTimeCheck packet = udp.CreateBasePacket<NBPPlayTimeCheck>(PacketType.PACKET_PLAY_TIME_CHECK_REQ);
			udp.LoopSendPacket(owner, packet, 0.1f, new GameObject("anchor").transform);
			// At a 0.1 s interval, two seconds is well past TIME_CHECK_LOOP_COUNT sends. Reading
			// exactly that many 23-byte packets and then finding nothing left shows the loop stops
			// after that count.
			Engine.Run(2f);
			ReadPacket(server, 23 * UdpNetworkManager.TIME_CHECK_LOOP_COUNT);
			Assert.Equal(0, server.Available);

			// This retry sends the packet once more straight away. Delivering the matching ACK
			// must then stop the loop, so half a second later nothing new is on the socket.
			udp.LoopSendErrorYesCallback();

			byte[] again = ReadPacket(server, 23);
			Assert.Equal(PacketType.PACKET_PLAY_TIME_CHECK_REQ, (PacketType)BitConverter.ToUInt16(again, 20));
			udp.RecvPacketCallbackRegister(PacketType.PACKET_PLAY_TIME_CHECK_ACK, new RecvTypeCallback(delegate(object obj) { }, typeof(NBPRecvPlayTimeCheck)));
			// The ACK is only an 8-byte receive header; the registered handler ignores the parsed
			// object.
			udp.RecvEvent(PacketType.PACKET_PLAY_TIME_CHECK_ACK, new NBPBaseRecv { m_size = 8, m_type = (ushort)PacketType.PACKET_PLAY_TIME_CHECK_ACK }.GetBytes());
			Engine.Run(0.5f);
			Assert.Equal(0, server.Available);
		}
		udp.Unbind();
		relay.Stop();
	}

	[Fact]
	public void AfterAnUnansweredLoopHandsOverToItsCallbackALaterLoopSendsAgain()
	{
		TcpListener relay = StartRelay();
		DonRemoveManager owner = ResetNetwork(relay).AddComponent<DonRemoveManager>();
		UdpNetworkManager udp = UdpNetworkManager.GetInstance();
		using (Socket server = BindAndAccept(udp, relay))
		{
			int handedOver = 0;
			NBPPlayTimeCheck packet = udp.CreateBasePacket<NBPPlayTimeCheck>(PacketType.PACKET_PLAY_TIME_CHECK_REQ);
			// With a callback given, the exhausted loop calls it once instead of leaving the retry
			// to LoopSendErrorYesCallback.
			udp.LoopSendPacket(owner, packet, 0.1f, null, delegate { handedOver++; });
			Engine.Run(2f);
			ReadPacket(server, 23 * UdpNetworkManager.TIME_CHECK_LOOP_COUNT);
			Assert.Equal(1, handedOver);

			udp.LoopSendPacket(owner, packet, 0.1f, null, delegate { handedOver++; });

			// The first send of the new loop is read before the engine runs again, so
			// LoopSendPacket sends once right away. The later run shows the callback can fire
			// again for the new loop.
			ReadPacket(server, 23);
			Engine.Run(2f);
			Assert.Equal(2, handedOver);
		}
		udp.Unbind();
		relay.Stop();
	}

	[Fact]
	public void ServerHeaderInNetworkByteOrderGivesItsSizeTypeAndErrorCode()
	{
		NBPBaseRecv header = new NBPBaseRecv();

		// Server headers are big-endian: 4 bytes of size (30), 2 of type and 2 of error code (5).
		header.SetServerPacket(new byte[] { 0, 0, 0, 30, 0, (byte)PacketType.PACKET_PLAY_ITEM_USE_ACK, 0, 5 });

		Assert.Equal(30, header.m_size);
		Assert.Equal(PacketType.PACKET_PLAY_ITEM_USE_ACK, (PacketType)header.m_type);
		Assert.Equal(5, header.m_error_code);
	}

	[Fact]
	public void SequencesAndBitFieldsCompareWithNullWithoutThrowing()
	{
		Sequence none = null;
		BitField noBits = null;

		Assert.False(new Sequence(7) == none);
		Assert.True(new Sequence(7) != none);
		Assert.True(none == null);
		Assert.True(new Sequence(7) == new Sequence(7));
		// The comparison operators must accept a null side without throwing, and equality goes by
		// value, as the ACK flag matching a freshly built BitField shows.
		Assert.False(RUDPHelper.ACK == noBits);
		Assert.True(RUDPHelper.ACK != noBits);
		Assert.True(RUDPHelper.ACK == new BitField(0x40));
	}

	[Fact]
	public void SequenceRangeWrapsPast65535()
	{
		Sequence start = new Sequence(65530);
		// 65530 plus 11 wraps to 5, so the range runs 65530 to 65535 and then 0 to 5. Both 65533
		// and 2 fall inside it and 100 does not, while the unwrapped range 10 to 20 behaves as
		// usual.
		Sequence end = start + 11;

		Assert.Equal(5, end.mValue);
		Assert.True(new Sequence(65533).InSequence(start, end));
		Assert.True(new Sequence(2).InSequence(start, end));
		Assert.False(new Sequence(100).InSequence(start, end));
		Assert.True(new Sequence(15).InSequence(new Sequence(10), new Sequence(20)));
		Assert.False(new Sequence(25).InSequence(new Sequence(10), new Sequence(20)));
	}
}
