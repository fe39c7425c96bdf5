// Stand-in for the device's nearby-peer sessions, over loopback: players on this machine that search
// for the same session id find each other. Each binds the first free UDP port of a small range on
// NEARBY_HOST (localhost by default, which must be a loopback address) from NEARBY_PORT (47650 by
// default), says hello to the rest of the range twice a second while searching and answers a new
// peer's hello at once. The socket is polled on the main thread, and peers joining, leaving and
// their data are sent, as the device does, to the object named MultiPeerConnectivityHelper.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

public static class NearbySessions
{
	const int Slots = 8;
	const float AnnounceEvery = 0.5f;

	static UdpClient socket;
	static IPAddress host;
	static int basePort;
	static string session;
	static string peerID;
	static string displayName;
	static float nextAnnounce;
	static Dictionary<string, IPEndPoint> peers = new Dictionary<string, IPEndPoint>();
	static GameObject pump;

	static NearbySessions()
	{
		AppDomain.CurrentDomain.ProcessExit += (sender, e) => EndSearching();
	}

	public static void BeginSearching(string sessionID, string name)
	{
		KeepPump();
		if (socket != null && sessionID == session) {
			return;
		}
		EndSearching();
		string hostName = Environment.GetEnvironmentVariable("NEARBY_HOST") ?? "localhost";
		try {
			host = Dns.GetHostAddresses(hostName).Where(IPAddress.IsLoopback)
				.OrderBy(a => a.AddressFamily != AddressFamily.InterNetwork).FirstOrDefault();
		}
		catch (SocketException) {
			host = null;
		}
		if (host == null) {
			Debug.LogWarning("Nearby sessions: " + hostName + " is not a loopback address, not searching");
			return;
		}
		basePort = int.Parse(Environment.GetEnvironmentVariable("NEARBY_PORT") ?? "47650");
		for (int port = basePort; port < basePort + Slots && socket == null; port++) {
			try {
				socket = new UdpClient(new IPEndPoint(host, port));
			}
			catch (SocketException) {
			}
		}
		if (socket == null) {
			Debug.LogWarning("Nearby sessions: no free port from " + basePort + ", not searching");
			return;
		}
		session = sessionID;
		displayName = name;
		peerID = Guid.NewGuid().ToString("N").Substring(0, 8);
		Announce();
	}

	/// <summary>Tells the known peers goodbye; this player gets no leave messages.</summary>
	public static void EndSearching()
	{
		if (socket == null) {
			return;
		}
		foreach (IPEndPoint to in peers.Values) {
			Send("bye", "", to);
		}
		socket.Close();
		socket = null;
		session = null;
		peers.Clear();
	}

	/// <summary>Loopback does not lose datagrams in practice, so reliable or not they go the same way.</summary>
	public static void SendData(string data, bool reliable)
	{
		KeepPump();
		foreach (IPEndPoint to in peers.Values.ToArray()) {
			Send("data", data, to);
		}
	}

	static void KeepPump()
	{
		if (pump == null) {
			pump = new GameObject("NearbySessions");
			pump.hideFlags = HideFlags.HideAndDontSave;
			pump.AddComponent<Pump>();
			UnityEngine.Object.DontDestroyOnLoad(pump);
		}
	}

	static void Announce()
	{
		nextAnnounce = Time.realtimeSinceStartup + AnnounceEvery;
		int own = ((IPEndPoint)socket.Client.LocalEndPoint).Port;
		for (int port = basePort; port < basePort + Slots; port++) {
			if (port != own) {
				Send("hello", displayName, new IPEndPoint(host, port));
			}
		}
	}

	static void Poll()
	{
		if (socket != null && Time.realtimeSinceStartup >= nextAnnounce) {
			Announce();
		}
		while (socket != null && socket.Available > 0) {
			IPEndPoint from = null;
			byte[] bytes;
			try {
				bytes = socket.Receive(ref from);
			}
			catch (SocketException) {
				break;
			}
			// kind, session, sender's peer id, then the name or data
			string[] parts = Encoding.UTF8.GetString(bytes).Split('\t', 4);
			if (parts.Length == 4 && parts[1] == session && parts[2] != peerID) {
				Receive(parts[0], parts[2], parts[3], from);
			}
		}
	}

	static void Receive(string kind, string id, string text, IPEndPoint from)
	{
		bool known = peers.ContainsKey(id);
		if ((kind == "hello" || kind == "hi") && !known) {
			peers[id] = from;
			if (kind == "hello") {
				Send("hi", displayName, from);
			}
			Deliver("msgPeerConnected", id + "|||" + text);
		}
		else if (kind == "data" && known) {
			Deliver("msgDataReceived", id + "|||" + text);
		}
		else if (kind == "bye" && known) {
			peers.Remove(id);
			Deliver("msgPeerDisconnected", id);
		}
	}

	static void Send(string kind, string text, IPEndPoint to)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(kind + "\t" + session + "\t" + peerID + "\t" + text);
		try {
			socket.Send(bytes, bytes.Length, to);
		}
		catch (SocketException) {
		}
	}

	/// <summary>Dropped when nobody listens, as when only GameCenterUtil searches.</summary>
	static void Deliver(string method, string arg)
	{
		GameObject helper = GameObject.Find("MultiPeerConnectivityHelper");
		if (helper != null) {
			helper.SendMessage(method, arg);
		}
	}

	class Pump : MonoBehaviour
	{
		void Update() { NearbySessions.Poll(); }
	}
}
