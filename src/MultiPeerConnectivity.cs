using UnityEngine;
using System.Collections.Generic;

public class Peer {
	public string peerID; // internal peerID
	public string displayName; // local name of the peer
}

public class MultiPeerConnectivity : MonoBehaviour {
	
	// The device's native calls, handed on to its nearby-peer sessions; they answer through the
	// msg* callbacks below.
	private static void UnityMultiPeer_BeginSearching (string serviceType, string displayName) {
		NearbySessions.BeginSearching(serviceType, displayName);
	}
	
	private static void UnityMultiPeer_EndSearching() {
		NearbySessions.EndSearching();
	}
	
	private static void UnityMultiPeer_SendData(string data, bool guaranteeDelivery) {
		NearbySessions.SendData(data, guaranteeDelivery);
	}
	
	static GameObject helperObject;
	
	private static bool _inited = false;
	
	// Peer that is added and present here, means he's connected. (peer connect/disconnect)
	public static List<Peer> connectedPeers = new List<Peer>();
	
	// externally assign delegate
	public static event System.Action<Peer> OnPeerConnect; // called when a peer connects
	public static event System.Action<Peer> OnPeerDisconnect; // called when a peer disconnects
	public static event System.Action<Peer, string> OnData; // called when data is received
	
	private static void Init() {
		if(_inited) {
			return;
		}
		
		// One hidden helper object receives the native messages by method name, so its name and
		// the callback method names must stay as they are.
		helperObject = new GameObject("MultiPeerConnectivityHelper");
		helperObject.AddComponent<MultiPeerConnectivity>();
		helperObject.hideFlags = HideFlags.HideAndDontSave;
		// Kept across scene loads so callbacks still arrive after a level change; the _inited flag
		// stops a second helper from being created.
		DontDestroyOnLoad(helperObject);
		_inited = true;
	}
	
	public static void BeginSearching(string sessionID)
	{
		Init();
		// The device name is passed as the display name that other players will see.
		UnityMultiPeer_BeginSearching(sessionID, SystemInfo.deviceName);
	}
	
	public static void EndSearching()
	{
		UnityMultiPeer_EndSearching();
		// The list is emptied without raising OnPeerDisconnect, so listeners get no leave events
		// for these peers.
		connectedPeers.Clear();
	}
	
	public static void SendData(string data, bool guaranteeDelivery) {
		UnityMultiPeer_SendData (data, guaranteeDelivery);
	}


// PRIVATE METHODS
	private static Peer GetPeerByID(string peerID) {
		// Returns null for an unknown ID; with duplicate IDs only the first match is found.
		return connectedPeers.Find(x => x.peerID == peerID);
	}
	
	#region Callbacks
	// internal to Unity script

	void msgPeerConnected(string dataString) { // string "peerID|||displayName"
		// A display name containing "|||" is cut at the first separator; a string with no
		// separator makes separated[1] throw.
		string[] separated = dataString.Split(new string[] { "|||" }, System.StringSplitOptions.None);
		string _peerID = separated[0];
		string _displayName = separated[1];
		Debug.Log("Peer connected " + _peerID + " " + _displayName);
		Peer p = new Peer();
		p.peerID = _peerID;
		p.displayName = _displayName;
		// A reconnect adds a second entry with the same ID, since nothing checks for an existing
		// peer.
		connectedPeers.Add(p);
		// messages are called on the MultiPeerConnectivityHelper object
		// it simply relays messages to game objects
		// sends messages to all that are listening for OnPeerConnect
		if(OnPeerConnect != null) {
			OnPeerConnect(p);			
		}
	}
	
	void msgPeerDisconnected(string peerID) {
		
		Peer p = GetPeerByID(peerID);
		Debug.Log("Peer disconnected " + peerID + " " + (p != null ? p.displayName : ""));
		if(p != null) {	
			connectedPeers.Remove(p); // remove peer
			if(OnPeerDisconnect != null) {
				OnPeerDisconnect(p); // call delegate
			}
		}
	}
	
	void msgDataReceived(string dataString) { // string "peerID|||data"

		string[] separated = dataString.Split(new string[] { "|||" }, 2, System.StringSplitOptions.None);
		string _peerID = separated[0];
		string data = separated[1];
		
		Debug.Log("Data received " + _peerID + " " + data);
		Peer p = GetPeerByID(_peerID);
		// Data from a peer not in connectedPeers is dropped silently.
		if (OnData != null && p != null) {
			OnData(p, data);
		}
	}
	
	#endregion 
}
