/*
 * Runs the UDP side of the connection for the shared UdpNetworkManager. While the manager is
 * bound, FixedUpdate starts a background receive thread, which rebuilds whole packets from
 * incoming datagrams and passes each one to RecvEvent. SendAlive stamps the time of its last alive
 * send, at most once every 500 ms. WorkerThreadSendManager loops once a second while bound,
 * sending alive messages and counting how long that stamp has gone stale. It resends the
 * connection and finally rebinds. OnApplicationQuit clears binding so both loops end.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;


/// <summary>
/// 통신관련한 처리들을 관리함.
/// </summary>
public class ApplicationLifeCycleManager : MonoBehaviour
{
	private static Thread receiveThread = null;
	/// <summary>
	/// Taken once when the type is first used, so every instance of this component shares one
	/// manager and one receive thread.
	/// </summary>
	private static UdpNetworkManager SocketManger = UdpNetworkManager.GetInstance();
	
	void Start()
	{
	}

	private void FixedUpdate()
	{
		// Runs every physics step: the receive thread is let go when unbound (its loop ends once
		// binding is false) and started once when bound.
		if (SocketManger.binding == false)
		{
			if (receiveThread != null)
			{
				receiveThread = null;
			}
		}

		if (SocketManger.binding == true)
		{
			if (receiveThread == null)
			{
				receiveThread = new Thread(WorkerThreadRecvUDP);
				receiveThread.IsBackground = true;
				receiveThread.Start();
			}
		}
		return;
	}
	
	private long m_AliveTickCount = 0;
	private object lockObj = new object();

	private bool m_sendWhat = false;

	/// <summary>
	/// Reassembly buffer: bytes from earlier datagrams wait here until a whole packet is present,
	/// and m_offSet marks the end of the valid data.
	/// </summary>
	private byte[] m_recvBuffer = new byte[512];
	private int m_offSet = 0;
	private void WorkerThreadRecvUDP()
	{
		while (SocketManger.binding)
		{
			try
			{
				byte[] recvBuffer = new byte[512];
				int size = SocketManger.udpSocket.Receive(recvBuffer);
				if (size > 0)
				{
					// A datagram that would overflow the 512-byte buffer throws away everything
					// held so far, along with the datagram itself.
					if (m_offSet + size > m_recvBuffer.Length)
					{
						m_offSet = 0;
						continue;
					}

					// Fewer bytes than a header: they are collected until a header can be read.
					if(size< RUDP.NBPBaseRecv.SizeOfForType())
                    {
						Array.Copy(recvBuffer, 0, m_recvBuffer, m_offSet, size);
						m_offSet += size;

						if (m_offSet < RUDP.NBPBaseRecv.SizeOfForType())
							continue;

						RUDP.NBPBaseRecv nbpBase = (RUDP.NBPBaseRecv)Util.RawToSerialize(m_recvBuffer, typeof(RUDP.NBPBaseRecv));
						if (nbpBase.m_size < m_offSet)
							continue;
                    }
                    else
                    {
						Array.Copy(recvBuffer, 0, m_recvBuffer, m_offSet, size);
						m_offSet += size;

						RUDP.NBPBaseRecv nbpBase = (RUDP.NBPBaseRecv)Util.RawToSerialize(m_recvBuffer, typeof(RUDP.NBPBaseRecv));
						// The header's m_size is the length of the whole packet, so while fewer
						// bytes are held, the loop waits for the next datagram.
						if (nbpBase.m_size > m_offSet)
							continue;
					}
					
					while (true)
					{
						RUDP.NBPBaseRecv nbpBase = (RUDP.NBPBaseRecv)Util.RawToSerialize(m_recvBuffer, typeof(RUDP.NBPBaseRecv));
						// A size of zero or less, or one over 512, can't be framed, so all held
						// bytes are dropped.
						if (nbpBase.m_size <= 0 || nbpBase.m_size > m_recvBuffer.Length)
						{
							m_offSet = 0;
							break;
						}
						if (nbpBase.m_size > m_offSet)
							break;

						// Example: with 300 bytes held and an m_size of 120, bytes 0 to 119 form
						// the packet, the other 180 move to the front, and m_offSet becomes 180.
						byte[] pktBytes = Util.SubArray(m_recvBuffer, 0, nbpBase.m_size);

						Array.Copy(m_recvBuffer, nbpBase.m_size, m_recvBuffer, 0, m_offSet - nbpBase.m_size);
						m_offSet -= nbpBase.m_size;

						if (SocketManger.ErrorCheck(nbpBase) == true)
						{
						}
						else
						{
							SocketManger.RecvEvent((PacketType)nbpBase.m_type, pktBytes);
						}
						// Any received packet turns both alive flags back on for the send loop.
						if (SocketManger.aliveSendAck == false || SocketManger.aliveSendNul == false)
						{
							SocketManger.aliveSendAck = true;
							SocketManger.aliveSendNul = true;
						}

						if (m_offSet < RUDP.NBPBaseRecv.SizeOfForType())
							break;
					}
					Thread.Sleep(1);
				}
				else
				{
					// A receive of zero bytes is treated as a lost connection and unbinds.
					UdpNetworkManager.GetInstance().Unbind();
				}
			}
			catch (ThreadAbortException e)
			{
			}
			catch (System.Exception e)
			{
				UdpNetworkManager.GetInstance().Unbind();
			}
		}
	}

	public void SendAlive()
	{
		long now = (System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond);
		// m_AliveTickCount holds the time of the last send in milliseconds, and the send loop
		// reads it to count misses.
		if ((now - m_AliveTickCount) > 500d)
		{
			if (m_sendWhat == true)
			{
				SocketManger.sendAliveAck();
			}
			if (m_sendWhat == false)
			{
				SocketManger.sendAliveAck();
			}

			m_AliveTickCount = (System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond);
			m_sendWhat = !m_sendWhat;
		}
	}

	public void WorkerThreadSendManager()
	{
		bool ackTurn = false;

		int missCount = 0;
		long missedTick = 0;

		while (SocketManger.binding)
		{
			// ackTurn alternates every second between checking aliveSendAck and checking
			// aliveSendNul.
			ackTurn = !ackTurn;
			try
			{
				if (ackTurn && SocketManger.aliveSendAck == true)
				{

					SocketManger.sendAliveAck();
				}
				if (!ackTurn && SocketManger.aliveSendNul == true)
				{

					SocketManger.sendAliveAck();
				}
				// A zero tick means SendAlive has not sent yet, so no misses are counted.
				if (m_AliveTickCount != 0)
				{
					lock (lockObj)
					{
						long now = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
						// Five seconds without an alive tick counts as one miss, and each further
						// five seconds another; any fresh tick resets the count.
						if (now > m_AliveTickCount && (now - m_AliveTickCount) > 5000)
						{
							m_AliveTickCount = now;
							missedTick = now;
							missCount++;
						}
						else if (m_AliveTickCount != missedTick)
						{
							// m_AliveTickCount differs from missedTick only after SendAlive has
							// refreshed it, so the count starts over.
							missCount = 0;
						}
					}

					switch (missCount)
					{
						case 1:
						case 2:
						case 3:
							SocketManger.sendConnection();
							break;
						// The fourth miss clears binding and binds again before resending the
						// connection; past four misses, the switch does nothing.
						case 4:
							SocketManger.binding = false;
							SocketManger.Bind();
							SocketManger.sendConnection();
							break;
					}
				}
				Thread.Sleep(1000);
			}
			catch (System.Exception e)
			{

			}
		}
	}

	void OnApplicationQuit()
	{
		print("OnApplicationQuit : Script was destroyed");

		// binding is cleared first so both worker loops stop at their next check.
		SocketManger.binding = false;

		SocketManger.Unbind();

		receiveThread = null;
	}
}
