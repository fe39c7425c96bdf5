/*
 * Runs a local peer-to-peer lobby. Start begins searching for peers and subscribes to connect,
 * disconnect and data events, and OnDestroy unsubscribes from them. Peers announce readiness with
 * "Ready" and "NotReady" messages, which are recorded in readyMap. Each event then calls
 * updateViews to redraw the player slots and the ready button.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MultiplayerLobbyController : MonoBehaviour {

  static public bool isHost = false;

	public tk2dTextMesh waitingText;
	private bool isReady = false;
	public tk2dTextMesh readyText;
	public GameObject readyButton;
	public List<tk2dSpriteAnimator> playerViewList;
	public List<tk2dTextMesh> playerNameList;
	public List<Peer> peerList = new List<Peer>();
  public Dictionary<Peer, bool> readyMap = new Dictionary<Peer, bool>();
	
	void Start () {
		// The string is the session name that peers search under; every client must use the same
		// one to find each other.
		MultiPeerConnectivity.BeginSearching("surfbros");
		MultiPeerConnectivity.OnPeerConnect += OnPeerConnect;
		MultiPeerConnectivity.OnPeerDisconnect += OnPeerDisconnect;
		MultiPeerConnectivity.OnData += OnData;

		updateViews();
	}
	
	void Update () {
	
	}
	
	void OnDestroy () {
		MultiPeerConnectivity.OnPeerConnect -= OnPeerConnect;
		MultiPeerConnectivity.OnPeerDisconnect -= OnPeerDisconnect;
		MultiPeerConnectivity.OnData -= OnData;
	}
	 
	private void updateViews() {
		// Slot 0 is always the local player, so remote peers fill slots starting at 1 from
		// connectedPeers[i-1]. With 2 peers and 4 slots, slots 1 and 2 are shown and slot 3 is
		// hidden and its name cleared.
		for (int i = 1; i < playerViewList.Count; i++) {
			if (i <= MultiPeerConnectivity.connectedPeers.Count) {
				var p = MultiPeerConnectivity.connectedPeers[i-1];
				playerViewList[i].gameObject.SetActive(true);
				playerNameList[i].text = p.displayName;
        
        // The indexer needs an entry for every connected peer, and OnPeerConnect writes one as
        // false.
        if (readyMap[p]) {
          playerViewList[i].Play("PodiumWin");
        }
        else {
          playerViewList[i].Play("StandFront");
        }
			}
			else {
				playerViewList[i].gameObject.SetActive(false);
				playerNameList[i].text = string.Empty;
			}
		}
		
		// When no one is connected, the local ready state and label are reset and the button is
		// hidden, so readiness never carries over into a later connection.
		if (MultiPeerConnectivity.connectedPeers.Count == 0) {
			isReady = false;
			readyText.text = "LET'S GO";
			waitingText.gameObject.SetActive(true);
			readyButton.gameObject.SetActive(false);
			playerViewList[0].Play("PodiumLose");
		}
		else {
			waitingText.gameObject.SetActive(false);
			readyButton.gameObject.SetActive(true);
			if (isReady) {
				playerViewList[0].Play("PodiumWin");			
			}
			else {
				playerViewList[0].Play("StandFront");
			}
		}
	}
	
	void OnPeerConnect(Peer p) {
	  readyMap[p] = false;
		updateViews();
	}
	
	void OnPeerDisconnect(Peer p) {
		updateViews();
	}
	
	void OnData(Peer p, string message) {
		if (message == "Ready") {
      readyMap[p] = true;
		}
		else if (message == "NotReady") {
      readyMap[p] = false;
		}
		else if (message == "SetSurfer") {

		}
		updateViews();
	}
	
  //------------UI-------------
	void OnPressBack() {
		MultiPeerConnectivity.EndSearching();
		Fader.GetInstance().FadeAndSwitch(null, Constants.TITLE_SCENE, null);
	}
	
	void OnPressReady() {
		// Toggling sends the new state to all peers. The local player's animation is only redrawn
		// the next time updateViews runs.
		isReady = !isReady;
		if (isReady) {
			MultiPeerConnectivity.SendData("Ready", true);
		}
		else {
			MultiPeerConnectivity.SendData("NotReady", true);
		}
		readyText.text = isReady ? "HOLD ON" : "LET'S GO";
	}
}
