using System;
using System.Net.Sockets;
using RUDP;

/// <summary>A second player of the relay: a raw connection speaking the game's packets.</summary>
public sealed class RelayClient : IDisposable
{
	private readonly TcpClient tcp = new TcpClient("127.0.0.1", TestWorld.Server.RelayPort);
	private readonly string srid;

	public RelayClient(string srid)
	{
		this.srid = srid;
		tcp.ReceiveTimeout = 10000;
	}

	public void Send(PacketType type)
	{
		NBPBase packet = new NBPBase { m_xluuid = new XLUUID(srid), m_type = (ushort)type };
		packet.m_size = packet.SizeOf();
		byte[] bytes = Util.SerializeToRaw(packet);
		tcp.GetStream().Write(bytes, 0, bytes.Length);
	}

	/// <summary>Reads packets until one of the type comes.</summary>
	public byte[] Receive(PacketType type)
	{
		while (true)
		{
			byte[] header = new byte[8];
			tcp.GetStream().ReadExactly(header);
			byte[] packet = new byte[BitConverter.ToInt32(header, 0)];
			header.CopyTo(packet, 0);
			tcp.GetStream().ReadExactly(packet, 8, packet.Length - 8);
			if (BitConverter.ToUInt16(header, 4) == (ushort)type)
			{
				return packet;
			}
		}
	}

	public void Dispose()
	{
		tcp.Close();
	}
}
