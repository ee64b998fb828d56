/*
 * Keeps one socket connection to a relay server behind a lazily created singleton. Bind resolves
 * the relay host from GameSetting and creates and binds the socket. SendBasePacket and SendPacket
 * serialize NBPBase packets with Util.SerializeToRaw and write them to that socket. RecvEvent
 * takes a received packet type and its bytes, drops some repeated acknowledgements, and hands the
 * rest to callbacks registered per PacketType. LoopSendPacket starts a coroutine that resends one
 * packet until a registered reply clears loopSended or the send budget in loopTime runs out, then
 * runs a disconnect callback or shows an error popup.
 */
using UnityEngine;
using System.Net.Sockets;
using System.Net;
using System.Collections;
using System.Reflection;
using System;
using RUDP;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading;
using System.Timers;
using System.IO;

public class UdpNetworkManager
{
	/// <summary>
	/// Singleton
	/// </summary>
	private static UdpNetworkManager instance;
	public EndPoint remoteEndPoint;
	public EndPoint localEndPoint;
	public Socket udpSocket = null;
	public Socket RecvUDPSocket = null;
	private string ip;
	private int port;
	public bool binding;
	public IPEndPoint IPServerEP;
	public Sequence seqNULNum;
	public Sequence seqACKNum;
	private MonoBehaviour currentUnityClass;
	/// <summary>
	/// Loop-send state is set together by the first LoopSendPacket call and read by LoopSending,
	/// SendPacket, RecvEvent and LoopSendErrorYesCallback.
	/// </summary>
	private NBPBase currentLoopPacket;
	private Transform currentTransform;
	private bool loopSended;
	private Type currentLoopType;
	private DisconnectCallback disconnect;
	/// <summary>
	/// Sends left in the current loop: LoopSending lowers it by one per send, and LoopSendPacket
	/// raises it when the same packet type is looped again.
	/// </summary>
	private int loopTime;
	private Transform anchorLoadingPanel;
	private float currentLoopSec = 1f;
	private string lastReceivedUDPPacket = string.Empty;
	private string allReceivedUDPPackets = string.Empty;
	/// <summary>
	/// Holds at most one callback per packet type, because RecvPacketCallbackRegister replaces any
	/// earlier entry.
	/// </summary>
	private Dictionary<PacketType, RecvTypeCallback> recvCallbackDictionary;

	/// <summary>
	/// WorkerThreadSendManager polls these flags, while Receiver and Unbind reset both of them.
	/// </summary>
	public bool aliveSendAck;
	public bool aliveSendNul;

	/// <summary>
	/// Initializes a new instance of the <see cref="UdpNetworkManager"/> class.
	/// </summary>
	public UdpNetworkManager ()
	{
        // Bind replaces these with GameSetting's relay host and port before any connection is made.
        ip = VersionsDataManager.GetInstance().RelayServerIP;
        port = VersionsDataManager.GetInstance().RelayServerPort;
		binding = false;
		IsLoopSend = false;
		recvCallbackDictionary = new Dictionary<PacketType, RecvTypeCallback> ();
		seqACKNum = new Sequence ();
		seqNULNum = new Sequence ();
	}

	public PacketType LastRecvPacketType { get; set; }

	public PacketType LastSendPacketType { get; set; }

	public bool IsLoopSend { get; set; }
	/// <summary>
	/// Gets the current singleton instance.
	/// </summary>
	/// <returns>The instance.</returns>
	public static UdpNetworkManager GetInstance ()
	{
		if (instance == null) {
			instance = new UdpNetworkManager ();
		}
		return instance;
	}
	// 바인드
	public void Bind() {
		// Repeated Bind calls do nothing until Unbind clears binding.
		if (!binding) {
			ip = ISingleton<GameSetting>.Instance.relayHost;
			port = ISingleton<GameSetting>.Instance.relayPort;
			// Uses the first address that DNS returns, and an empty result throws at the index.
			IPAddress relayAddress = Dns.GetHostAddresses(ip)[0];
			IPEndPoint relayEndPoint = new IPEndPoint(relayAddress, port);
			udpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

			// Port 0 lets the operating system pick a free local port on any interface.
			localEndPoint = new IPEndPoint(IPAddress.Any, 0);
			remoteEndPoint = relayEndPoint;
			udpSocket.Bind(localEndPoint);
			// 리시버
			Receiver();

			binding = true;
		}
	}

	public bool IsBinding {
		get {
			return binding;
		}
	}

	public void Connect ()
	{
		// Needs Bind first, because udpSocket is null until then; this connects to the ip and port
		// fields, not to remoteEndPoint.
		if (!udpSocket.Connected)
			udpSocket.Connect (ip, port);
	}

	public void SendThreeRST()
	{
		SendBasePacket (PacketType.PACKET_WAITROOM_IN_REQ);
		// Blocks the calling thread for five seconds after the request.
		Thread.Sleep (5 * 1000);
	}

	public void SendBit (byte bitField)
	{
		try {

		} catch (Exception ex) {
		}
	}

	public void SendSYN ()
	{
		try {
		} catch (Exception ex) {
		}
	}

	public void SendRST ()
	{
		try {

		} catch (Exception ex) {
		}
	}
	public void sendConnection()
	{
		try {
		} catch (Exception ex) {
		}
	}
	public void sendDisConnection()
	{
		try {
		} catch (Exception ex) {
		}
	}
	public void sendAliveAck()
	{
		try {
			SendBasePacket(PacketType.PACKET_ALIVE_REQ);
		} catch (Exception ex) {
		}
	}

	public void RecvPacketCallbackRegister(PacketType packetType, RecvTypeCallback recv)
	{
		if (recvCallbackDictionary.ContainsKey (packetType)) {
			recvCallbackDictionary.Remove (packetType);
		}
		recvCallbackDictionary.Add (packetType, recv);
	}

	public void RecvPacketCallbackRemove(PacketType packetType)
	{
		if (recvCallbackDictionary != null && recvCallbackDictionary.ContainsKey (packetType)) {
			recvCallbackDictionary.Remove (packetType);
		}
	}

	public void RecvPacketCallbackClear()
	{
		if (recvCallbackDictionary != null) {
			recvCallbackDictionary.Clear ();
		}
	}

	/// <summary>
	/// Builds a packet that holds only the header, with the client id, type and size, and sends it;
	/// any exception is swallowed.
	/// </summary>
	public void SendBasePacket(PacketType packetType)
	{
		try {

			NBPBase sendPacket = new NBPBase ();
			sendPacket.m_xluuid = new XLUUID(UserDataManager.GetInstance().ClientID);
			sendPacket.m_type = (ushort)packetType;
			sendPacket.m_size = sendPacket.SizeOf ();

			byte[] data = Util.SerializeToRaw<NBPBase>(sendPacket);

			udpSocket.Send(data);
		} catch (Exception ex) {
		}
	}

    void AttatchHeader(PacketType packetType, ref byte[] pData)
    {
        
    }

	/// <summary>
	/// Fills the same header fields as SendBasePacket on a subclass instance, so callers can set
	/// their own fields and then pass it to SendPacket.
	/// </summary>
	public T CreateBasePacket<T>(PacketType packetType) where T : NBPBase, new()
	{
		T sendPacket = new T();
		sendPacket.m_xluuid = new XLUUID(UserDataManager.GetInstance().ClientID);
		sendPacket.m_type = (ushort)packetType;
		sendPacket.m_size = sendPacket.SizeOf ();

		return sendPacket;
	}

	public void SendPacket<T>(T sendPacket) where T : NBPBase
	{
		// Returns without sending when not connected; a running LoopSending still counts this call
		// as one of its sends.
		if (!udpSocket.Connected) {
			return;
		}
		try {
			// Sending a different packet type while a loop runs ends that loop: LoopSending breaks
			// once it sees loopSended is false.
			if (loopSended && currentLoopPacket.m_type != sendPacket.m_type) {
				loopSended = false;
				currentUnityClass.StopCoroutine ("LoopSending");
			}
			LastSendPacketType = (PacketType)sendPacket.m_type;
			
			byte[] data = Util.SerializeToRaw<T>(sendPacket);

			udpSocket.Send (data);
			
		} catch (Exception ex) {
		}
	}

	private void Receiver ()
	{
		aliveSendAck = false;
		aliveSendNul = false;
	}

	public void ReceiveData ()
	{
		try {

		} catch (Exception ex) {
		}
	}

	/// <summary>
	/// Blocks with Thread.Sleep, so it needs its own thread; it exits once Unbind clears binding.
	/// With both flags set, each pass sends two alive requests about a second apart.
	/// </summary>
	public void WorkerThreadSendManager()
	{
		try {
			while(binding)
			{
				bool isSucces = false;
				// 뭔가 보낼게 있을 경우
				if(aliveSendAck)
				{
					sendAliveAck();
					Thread.Sleep(1000);
					isSucces = true;
				}
				if(aliveSendNul)
				{
					sendAliveAck();
					Thread.Sleep(1000);
					isSucces = true;
				}
				if(!isSucces)
				{
					Thread.Sleep(1000);
				}
			}
		} catch (Exception ex) {
		}
	}

	public string GetLatestUDPPacket()
	{
		// Clears the accumulated packet text but returns lastReceivedUDPPacket unchanged.
		allReceivedUDPPackets = string.Empty;
		return lastReceivedUDPPacket;
	}

	/// <summary>
	/// Unbind this instance.
	/// </summary>
	public void Unbind ()
	{
		// Each socket is shut down and cleared only while it is connected.
		if (udpSocket != null && udpSocket.Connected) {
			udpSocket.Shutdown (SocketShutdown.Send);
			udpSocket.Close ();
			udpSocket = null;
		}
		if (RecvUDPSocket != null && RecvUDPSocket.Connected) {
			RecvUDPSocket.Shutdown (SocketShutdown.Both);
			RecvUDPSocket.Close ();
			RecvUDPSocket = null;
		}
		aliveSendAck = false;
		aliveSendNul = false;

		binding = false;
	}

	/// <summary>
	/// Returns true for every error code other than ERR_SUCCESS.
	/// </summary>
	public  bool ErrorCheck(NBPBaseRecv packet)
	{
		ErrorCode code = (ErrorCode)packet.m_error_code;
		if (code == ErrorCode.ERR_SUCCESS) { // 성공
			return false;
		}
		return true;
	}

	public void RecvEvent(PacketType type, byte[] data)
	{
		// Drops a listed acknowledgement that repeats the previous received type, and ends any
		// active loop.
		if(NotContinuePacket(type))
		{
			if(loopSended)
			{
				loopSended = false;
			}
			return;
		}
		// Recorded only for packets that are not dropped, so a run of identical listed
		// acknowledgements keeps getting dropped.
		LastRecvPacketType = type;
		bool isSucces = true;
		RecvTypeCallback recvCallback;
		// A type with no registered callback is ignored, though it still counts as the last
		// received type.
		isSucces = recvCallbackDictionary.TryGetValue(type, out recvCallback);
		if(isSucces)
		{
			// A registered reply ends the loop: with 7 sends left, LoopSending lowers that to 6,
			// breaks on loopSended, and skips the failure branch.
			if(loopSended)
			{
				loopSended = false;
				// A CHANGE_AI acknowledgement zeroes the send budget and returns without running
				// its callback.
				if (type == PacketType.PACKET_CHANGE_AI_ACK) {
					loopTime = 0;
					return;
				}
			}
			// While an AI change is pending, every registered reply is answered with an ALREADY
			// request instead of reaching its callback.
			if (EnemyDataManager.GetInstance().AIChange) {
				GetInstance().SendBasePacket (PacketType.PACKET_CHANGE_AI_ALREADY_REQ);
			} else {
				recvCallback.callback (Util.RawToSerialize (data, recvCallback.callbackType));
			}

		}
	}

	/// <summary>
	/// Send budget of a new loop, so with sec = 1 a loop sends up to ten times about one second
	/// apart.
	/// </summary>
	public static int TIME_CHECK_LOOP_COUNT = 10;

	public void LoopSendPacket<T>(MonoBehaviour unityClass, T sendPacket, float sec, Transform alertAnchor, DisconnectCallback callback) where T : NBPBase
	{
		// Set even when the call is ignored below.
		IsLoopSend = true;
		// While a loop runs, another packet type is ignored and the same type adds 15 sends (4
		// left becomes 19); the new packet is dropped and the first one keeps being sent.
		if(loopSended)
		{
			if(currentLoopType != typeof(T))
			{
				return;
			}
			loopTime += TIME_CHECK_LOOP_COUNT + 5;
		}
		else
		{
			loopTime = TIME_CHECK_LOOP_COUNT;
			loopSended = true;
			currentLoopPacket = sendPacket;
			currentUnityClass = unityClass;
			currentLoopSec = sec;
			currentLoopType = typeof(T);
			disconnect = callback;
			currentTransform = alertAnchor;
			// Runs on the caller's MonoBehaviour, so the loop's life depends on that component.
			unityClass.StartCoroutine(LoopSending(sendPacket, sec, alertAnchor));
		}
	}

	public void LoopSendPacket<T>(MonoBehaviour unityClass, T sendPacket, float sec, Transform alertAnchor) where T : NBPBase
	{
		LoopSendPacket(unityClass, sendPacket, sec, alertAnchor, null);
	}

	IEnumerator LoopSending<T>(T sendPacket, float sec, Transform anchor) where T : NBPBase
	{
		GameObject loadingObject = null;
		if(anchor != null)
		{
			// Shows an optional "pre_loading_panel" child of the anchor while the loop runs and
			// hides it when the loop ends.
			Transform loadingCircle = anchor.Find("pre_loading_panel");
			if(loadingCircle != null)
			{
				loadingObject = loadingCircle.gameObject;
				loadingObject.SetActive(true);
				anchorLoadingPanel = anchor;
			}
		}
		while(loopTime > 0)
		{
			if(loopSended)
			{
				GetInstance().SendPacket<T>(sendPacket);
				yield return new WaitForSeconds(sec);
			}
			else
			{
				break;
			}
			loopTime--;
		}
		if(loadingObject != null && loadingObject.activeSelf)
		{
			loadingObject.SetActive(false);
		}
		IsLoopSend = false;
		// Reached only when every send went unanswered. A disconnect callback takes precedence
		// over the popup. The loop is over, so a later LoopSendPacket starts a new one.
		if(loopTime < 1)
		{
			loopSended = false;
			if(disconnect != null)
			{
				disconnect();
			}
			else
			{
				UIUtil.ErrorPopupBuilderCallback(anchor, LoopSendErrorYesCallback, LoopSendErrorNoCallback, "LoopSendError", 0, string.Empty);
			}
		}
	}

	public void LoopSendErrorYesCallback()
	{
		UIUtil.RemovePopup();
		Type type = GetType();
		// Finds the five-parameter generic overload through reflection, binds it to the stored
		// packet type, and replays the stored loop; loopSended is already false, so the loop
		// starts again with a budget of 10.
		MethodInfo info = type.GetMethod("LoopSendPacket", new Type[]{typeof(MonoBehaviour), Type.MakeGenericMethodParameter(0), typeof(float), typeof(Transform), typeof(DisconnectCallback)});
		MethodInfo result = info.MakeGenericMethod(new Type[]{currentLoopType});
		object[] args = new object[]{currentUnityClass, currentLoopPacket, currentLoopSec, currentTransform, disconnect};
		result.Invoke(this, args);
	}

	public void LoopSendErrorNoCallback()
	{
		UIUtil.RemovePopup();
		// Declining the retry leaves the current scene and loads main_scene.
		Application.LoadLevel("main_scene");
	}

	public bool NotContinuePacket(PacketType type)
	{
		// Only a type equal to the previous received type can be dropped; the same type after any
		// other packet gets through.
		if(LastRecvPacketType == type)
		{
			switch(type)
			{
			case PacketType.PACKET_GAME_PLAYBALL_ACK:
			case PacketType.PACKET_PLAY_NUMBER_SELECT_ACK:
			case PacketType.PACKET_PLAY_TIME_CHECK_ACK:
			case PacketType.PACKET_EXTRA_TIME_ACK:
			case PacketType.PACKET_ALIVE_ACK:
				{
					return true;
				}
			}
		}
		return false;
	}
}
