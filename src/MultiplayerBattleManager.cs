/*
 * Runs a one-versus-one real-time battle over Google Play Games real-time multiplayer. A battle
 * starts from StartBattle or an accepted invitation. The private _startBattle chain logs in,
 * resets state and enters FINDING_STAGE, then its callback creates the room. When the room
 * connects, Prepare moves to PREPARE_STAGE and sends this player's info. Update waits until both
 * sides' info has been exchanged, then starts the hunt and moves to GAME_STAGE. Every packet's
 * first byte is a message type, and the payload follows. Exits go through youWannaFinish,
 * opponentWannaFinish or error, which end the hunt if it has started and otherwise call finish.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using Newtonsoft.Json;

public class MultiplayerBattleManager : MonoBehaviour, RealTimeMultiplayerListener {

    public static MultiplayerBattleManager instance;
    public float timeout = 20f;
    public MultiplayerWaitRoomScreen waitRoomScreen;
    [NonSerialized]
    public bool active;
    [NonSerialized]
    public string youName, opponentName;
    public int maxTime = 120;
    /// <summary>
    /// The first byte of each packet is one of these. The receiver acts on START_MSG and ACTION_MSG
    /// and ignores any other type.
    /// </summary>
    const byte START_MSG = 0, END_MSG = 1, ACTION_MSG = 2;
    /// <summary>
    /// A stage of 0 means idle. StartBattle and the invitation dialog act only at stage 0, and
    /// finish sets the stage back to 0.
    /// </summary>
    const byte FINDING_STAGE = 1, PREPARE_STAGE = 2, GAME_STAGE = 5, END_STAGE = 6;

    private string opponentID;
    private float t0;
    private bool isEnd, isStart;
    private float timeoutTime;
    private int stage;
    private bool infoDataUploaded;
    private bool infoDataDownloaded;
    private BattleEntityInfo youInfo;
    private BattleEntityInfo opponentInfo;
    private bool isInvitation;
    [NonSerialized]
    public int battleMode;
    public int points = 100;
    public int pvp_coins = 3;
    Invitation invitation;

    private void Awake() {
      instance = this;
    }

    private void Update() {

      // _getInvitations sets the flag, and the dialog is built here only while idle. Clearing the
      // flag shows the dialog once per invitation.
      if(isInvitation && stage==0) {
        print("Invitation :" + invitation.Inviter.DisplayName);
        MsgManager.show(invitation.Inviter.DisplayName + " " + TextLang.get("player_invite"), MsgMode.Ask, null, yes => {
          if(yes) Yes();
          else No();
        });
        isInvitation = false;
      }

      else if(active) {

        if (stage == PREPARE_STAGE) {
            // This resends the info if Prepare has not managed to upload it yet.
            if(!infoDataUploaded)
              sendInfoData();
          if(infoDataUploaded && infoDataDownloaded) {
              waitRoomScreen.gameObject.SetActive(false);

              MonsterCatchManager.startHunt(youInfo, opponentInfo, (win) => {
                if(win) {
                  if(battleMode!=0) {
                    RewardAttr reward = new RewardAttr();
                    if(battleMode==1) {
                      // Coins scale with the opponent's HP relative to this player's. Example:
                      // with youInfo.maxHP 300 and pvp_coins 3, coinsPerHP is 100. An opponent
                      // maxHP of 260 gives 2.6, which rounds to 3. The result is clamped to the
                      // range 1 to pvp_coins.
                      float coinsPerHP = (float)youInfo.maxHP / (float)pvp_coins;
                      reward = RewardAttr.build("pvp_coins=" + Mathf.Clamp(Mathf.RoundToInt(opponentInfo.maxHP/coinsPerHP),1,pvp_coins));
                    }
                    else if(battleMode==2) {
                      reward = RewardAttr.build("event_points="+points);
                    }
                    RewardScreen.show(reward,true);
                  }
                }
              });

              // battleMode 2 is the value _startBattle assigns for event mode.
              if(battleMode==2) {
                BattleEventManager.instance.startBattleEvent();
              }
              stage = GAME_STAGE;
              isStart = true;
          }
          else {
            // Unscaled time keeps the timeout running even when the time scale is changed. If the
            // info exchange takes longer than timeout seconds, the battle fails through error.
            timeoutTime += Time.unscaledDeltaTime;
            if(timeoutTime > timeout) {
              error();
            }
          }
        }
        else if(stage == GAME_STAGE) {
          List<Participant> participants = PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();
          // An empty participant list during the game is treated as this player leaving.
          if(participants.Count==0) {
            youWannaFinish();
          }
        }
      }
    }

    /// <summary>
    /// Once the hunt has started, this passes false to endHunt, whereas opponent exits and errors
    /// pass true. Before the hunt starts, it goes straight to finish.
    /// </summary>
    private void youWannaFinish() {
      if(isStart) {
        MonsterCatchManager.endHunt(false);
      }
      else finish();
    }

    private void opponentWannaFinish() {
      if(isStart) {
        MonsterCatchManager.endHunt(true);
      }
      else finish();
    }

    private void error() {
      MsgManager.showError(TextLang.get("multiplayer_failed"));
      if(isStart) {
        MonsterCatchManager.endHunt(true);
      }
      else finish();
    }

    /// <summary>
    /// This is the GetAllInvitations callback. While idle, it takes the first invitation and stops
    /// polling until Yes or No. Otherwise it polls again after one second, by method name through
    /// Invoke.
    /// </summary>
    public void _getInvitations(Invitation[] invitations) {
      if(stage == 0 && invitations.Length > 0) {
        invitation = invitations[0];
        isInvitation = true;
      }
      else
        Invoke("getInvitations", 1);
    }

    /// <summary>
    /// Accepting uses battleMode 0 and the waiting screen. The invitation is accepted only if the
    /// login chain succeeds and declined otherwise. Polling resumes in both cases.
    /// </summary>
    void Yes() {
      _startBattle((success) => {
        if(success) {
            PlayGamesPlatform.Instance.RealTime.AcceptInvitation(invitation.InvitationId, this);
            Invoke("getInvitations", 1);
        }
        else {
            PlayGamesPlatform.Instance.RealTime.DeclineInvitation(invitation.InvitationId);
            Invoke("getInvitations", 1);
        }
      }, 0, true);
    }

    public void No() {
      PlayGamesPlatform.Instance.RealTime.DeclineInvitation(invitation.InvitationId);
      Invoke("getInvitations", 1);
    }

    public void getInvitations() {
      PlayGamesPlatform.Instance.RealTime.GetAllInvitations(_getInvitations);
    }

    public void StartFriendBattle() {
      StartBattle(false,2);
    }

    public void StartBattle(bool eventMode=false, int playerType = 0) {
      // The stage guard stops a second battle from starting while one is in progress.
      if(stage != 0) return;

      // Event mode first fetches the event and needs at least one battle left. If the fetch fails,
      // nothing is shown.
      if(eventMode) {
        BattleEventManager.instance.getEvent(success => {
          if(success) {
            if(BattleEventManager.instance.hasBattles()) {
              _startBattle(eventMode, playerType);
            }
            else MsgManager.showError(TextLang.get("no_battles_left"));
          }
        });
      }
      else {
        _startBattle(eventMode, playerType);
      }
    }

    /// <summary>
    /// Maps playerType to how the room is made. 0 creates a quick game whose variant is 1 plus rank
    /// divided by pvpFilter, using integer division: rank 7 with filter 3 gives variant 3. 1
    /// creates a quick game with the exclusive bitmask 1 &lt;&lt; getMax(). Any other value opens
    /// the invitation screen. battleMode becomes 0 for playerType 2, 2 for event mode, and 1
    /// otherwise.
    /// </summary>
    void _startBattle(bool eventMode = false, int playerType = 0) {
      _startBattle((success) => {
          if(success) {
            if(playerType == 0)
              PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1, 1, (uint)(1+Stars.instance.rank/MultiplayerSocial.instance.config.pvpFilter), this);
            else if(playerType == 1) {
              int m = Weapons.instance.getMax();
              PlayGamesPlatform.Instance.RealTime.CreateQuickGame(1, 1, 0, (uint)(1 << m), this);
            }
            else {
              PlayGamesPlatform.Instance.RealTime.CreateWithInvitationScreen(1,1,0,this);
            }
            print("Multiplayer: Finding Players");
          }
        }, (playerType==2)?0:eventMode?2:1
      );
    }

    /// <summary>
    /// The steps run in order: version check, login, social load, then the affinity fetch. State is
    /// reset only at the end. Every failure shows an error and reports false to action. The
    /// affinity callback ignores its argument, so the chain proceeds whatever it returns.
    /// </summary>
    private void _startBattle(Action<bool> action, int battleMode, bool waiting = false) {
      if(MultiplayerSocial.instance.isMaxVersion()) {
        MultiplayerSocial.instance.login((success) => {
          if(success) {
            SocialController.instance.LoadSocial((success2) => {
              if(success2) {
                AffinityManager.instance.get((e) => {

                  this.battleMode = battleMode;

                  // Resetting here clears flags left by an earlier battle. Otherwise they could
                  // make PREPARE_STAGE finish at once.
                  resetVars();

                  waitRoomScreen.gameObject.SetActive(true);
                  if(waiting)
                    waitRoomScreen.Waiting();
                  else
                    waitRoomScreen.Find();

                  stage = FINDING_STAGE;
                  timeoutTime = 0;
                  if(action != null)
                    action(true);
                });
              }
              else {
                MsgManager.showError("Multiplayer Error: Failed login Play Games");
                if(action != null)
                  action(false);
              }
            });
          }
          else {
              MsgManager.showError("Multiplayer Error: Failed login social");
              if(action != null)
                action(false);
          }
        }, true);
      }
      else {
          MsgManager.showError(TextLang.get("update_app"));
          if(action != null)
            action(false);
      }
    }

    private void resetVars() {
      active = true;
      isEnd = false;
      isStart = false;
      timeoutTime = 0;
      infoDataUploaded = false;
      infoDataDownloaded = false;
    }

    private void Prepare() {
      // Keeps the screen from sleeping during the match. finish restores the system setting.
      Screen.sleepTimeout = SleepTimeout.NeverSleep;

      List<Participant> participants = PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();
      foreach(Participant p in participants) {
          print("Multiplayer: Player ID: " + p.ParticipantId + ", name: " + p.DisplayName);
          // With one opponent, the single participant who is not self becomes opponentID, and its
          // name becomes opponentName.
          if(!p.ParticipantId.Equals(PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId)) {
              opponentName = p.DisplayName;
              opponentID = p.ParticipantId;
          }
          else {
              youName = p.DisplayName;
          }
      }
      stage = PREPARE_STAGE;
      timeoutTime = 0;

      waitRoomScreen.Prepare();

      sendInfoData();
    }

    private void sendInfoData() {
      // The packet is START_MSG followed by the serialized youInfo, sent reliably to opponentID.
      // Setting infoDataUploaded records the send attempt.
      MemoryStream st = new MemoryStream();

      youInfo = BattleEntityInfo.getDefault();

      st.WriteByte(START_MSG);

      byte[] x = youInfo.serialize();
      st.Write(x, 0, x.Length);

      PlayGamesPlatform.Instance.RealTime.SendMessage(true, opponentID, st.ToArray());
      infoDataUploaded = true;
      print("Multiplayer: Start msg send");
    }

    /// <summary>
    /// The packet is ACTION_MSG followed by the serialized action. It needs opponentID, which is
    /// set in Prepare.
    /// </summary>
    public void sendActionData(BattleAction action) {

      MemoryStream st = new MemoryStream();
      st.WriteByte(ACTION_MSG);

      byte[] x = action.serialize();
      st.Write(x, 0, x.Length);

      PlayGamesPlatform.Instance.RealTime.SendMessage(true, opponentID, st.ToArray());
      print("Multiplayer: Action msg send");
    }

    public void OnRoomSetupProgress(float percent) {
      print("Multiplayer: room setup progress, " + percent + "%");
    }

    public void OnRoomConnected(bool success) {
      // A failed connection shows the multiplayer error and ends the battle.
      if(!success) {
        error();
        print("Multiplayer: room connected failed");
      }
      else {
        Prepare();
        print("Multiplayer: room connected success");
      }
    }

    public void OnLeftRoom() {
      print("Multiplayer: I left the room");
      // Leaving the room counts as this player ending the battle.
      youWannaFinish();
    }

    public void OnParticipantLeft(Participant participant) {
      print("Multiplayer: Opponent left the room, " + participant.ParticipantId);
      // A participant leaving or peers disconnecting counts as the opponent ending the battle.
      opponentWannaFinish();
    }

    public void OnPeersConnected(string[] participantIds) {
      print("Multiplayer: On Peers Connected, " + String.Join(", ", participantIds));
    }

    public void OnPeersDisconnected(string[] participantIds) {
      print("Multiplayer: On Peers Disconnected, " + String.Join(", ", participantIds));
      opponentWannaFinish();
    }

    public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data) {

      // Packets are dropped while no battle is active. An empty packet has no type byte and is
      // ignored.
      if(!active) return;
      if(data == null || data.Length < 1) return;

      MemoryStream st = new MemoryStream(data);
      // The payload is everything after the type byte, so a 10-byte packet yields a 9-byte bdata.
      byte[] bdata = new byte[data.Length-1];

      byte m = (byte)st.ReadByte();
      st.Read(bdata, 0, bdata.Length);

      if(m==START_MSG) {
        // Receiving the opponent's info is the second flag that Update needs before the hunt
        // starts.
        opponentInfo = BattleEntityInfo.deserialize(bdata);
        infoDataDownloaded = true;
        print("Multiplayer: Start msg received");
      }
      else if(m==ACTION_MSG) {
        BattleAction action = BattleAction.deserialize(bdata);
        MonsterCatchManager.doAction(action);
        print("Multiplayer: Action msg received");
      }
    }

    public void finish() {
      // The active check means repeated calls from several exit paths leave the room only once.
      // Setting stage to 0 allows new battles and invitation dialogs.
      if(!active) return;

      print("Finish battle");
      PlayGamesPlatform.Instance.RealTime.LeaveRoom();
      waitRoomScreen.gameObject.SetActive(false);

      Screen.sleepTimeout = SleepTimeout.SystemSetting;
      active = false;
      stage = 0;
    }

    public void cancel() {
      youWannaFinish();
    }

    /// <summary>
    /// Writes value little-endian into msg at i through i+3. For example, 0x01020304 becomes the
    /// bytes 04, 03, 02, 01. msg must have at least i+4 bytes.
    /// </summary>
    private byte[] buildMsg(byte[] msg, int value, int i) {
      msg[i]   = (byte) (value & 0xFF);
      msg[i+1] = (byte) ((value >> 8) & 0xFF);
      msg[i+2] = (byte) ((value >> 16) & 0xFF);
      msg[i+3] = (byte) ((value >> 24) & 0xFF);
      return msg;
    }

    /// <summary>
    /// Reads back four little-endian bytes from i, the inverse of buildMsg.
    /// </summary>
    private int msgToInt(byte[] msg, int i) {
      return (msg[i] | (msg[i+1] << 8) | (msg[i+2] << 16) | (msg[i+3] << 24));
    }
}
