// Stand-in for the Google Play Games plug-in's real-time multiplayer API: the client, its
// listener, participants and invitations. A room joins the player with one opponent, the
// RealTimePeer the host's part provides (RealTimePeer.cs); with none the room fails to connect.
// The listener hears from the room on the frame loop; what the game sends goes to the peer at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public interface RealTimeMultiplayerListener
    {
        void OnRoomSetupProgress(float percent);
        void OnRoomConnected(bool success);
        void OnLeftRoom();
        void OnParticipantLeft(Participant participant);
        void OnPeersConnected(string[] participantIds);
        void OnPeersDisconnected(string[] participantIds);
        void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
    }

    public interface IRealTimeMultiplayerClient
    {
        void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener);
        void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, ulong exclusiveBitMask, RealTimeMultiplayerListener listener);
        void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener);
        void GetAllInvitations(Action<Invitation[]> callback);
        void AcceptInvitation(string invitationId, RealTimeMultiplayerListener listener);
        void DeclineInvitation(string invitationId);
        void SendMessage(bool reliable, string participantId, byte[] data);
        List<Participant> GetConnectedParticipants();
        Participant GetSelf();
        void LeaveRoom();
    }

    public class Participant
    {
        internal Participant(string displayName, string participantId) { DisplayName = displayName; ParticipantId = participantId; }
        public string DisplayName { get; }
        public string ParticipantId { get; }
    }

    public class Invitation
    {
        internal readonly RealTimePeer peer;
        internal Invitation(string invitationId, RealTimePeer peer) { InvitationId = invitationId; this.peer = peer; }
        public string InvitationId { get; }
        public Participant Inviter { get { return peer.participant; } }
    }

    internal sealed class RealTimeClient : IRealTimeMultiplayerClient
    {
        internal static readonly Participant self = new Participant("Player", "p_1");
        readonly List<Invitation> invitations = new List<Invitation>();
        Room room;
        int invited;

        sealed class Room { public RealTimeMultiplayerListener listener; public RealTimePeer peer; public bool connected, peerLeft; }

        /// <summary>
        /// minOpponents, maxOpponents, variant and the bit mask are ignored here, though the
        /// plug-in uses them to match players. The room gets RealTimePeer.opponent, or fails
        /// without one.
        /// </summary>
        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener) { Open(RealTimePeer.opponent, listener); }
        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, ulong exclusiveBitMask, RealTimeMultiplayerListener listener) { Open(RealTimePeer.opponent, listener); }
        /// <summary>
        /// No invitation screen is shown here, while the plug-in lets the player choose opponents
        /// on it.
        /// </summary>
        public void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener) { Open(RealTimePeer.opponent, listener); }

        public void GetAllInvitations(Action<Invitation[]> callback)
        {
            Invitation[] now = invitations.ToArray();
            Engine.Post(() => callback?.Invoke(now));
        }

        public void AcceptInvitation(string invitationId, RealTimeMultiplayerListener listener)
        {
            Invitation invitation = invitations.Find(i => i.InvitationId == invitationId);
            if (invitation != null) invitations.Remove(invitation);
            Open(invitation?.peer, listener);
        }

        public void DeclineInvitation(string invitationId) { invitations.RemoveAll(i => i.InvitationId == invitationId); }

        // Connects on the frame loop: progress 20 then 100, the peer connected, then the room.
        void Open(RealTimePeer peer, RealTimeMultiplayerListener listener)
        {
            var r = room = new Room { listener = listener, peer = peer };
            Engine.Post(() =>
            {
                if (room != r) return;
                if (peer == null) { listener.OnRoomConnected(false); return; }
                listener.OnRoomSetupProgress(20);
                listener.OnRoomSetupProgress(100);
                r.connected = true;
                listener.OnPeersConnected(new[] { peer.ParticipantId });
                listener.OnRoomConnected(true);
            });
        }

        public List<Participant> GetConnectedParticipants()
        {
            var list = new List<Participant>();
            if (room == null || !room.connected) return list;
            list.Add(self);
            if (!room.peerLeft) list.Add(room.peer.participant);
            list.Sort((a, b) => string.CompareOrdinal(a.ParticipantId, b.ParticipantId));
            return list;
        }

        public Participant GetSelf() { return room == null ? null : self; }

        public void SendMessage(bool reliable, string participantId, byte[] data)
        {
            if (!InRoom(room?.peer) || participantId != room.peer.ParticipantId || data == null) return;
            // Unreliable messages arrive here just as reliable ones do, while in the plug-in an
            // unreliable message can be lost or come out of order.
            room.peer.onReceive?.Invoke(reliable, (byte[])data.Clone());
        }

        public void LeaveRoom()
        {
            Room r = room;
            if (r == null) return;
            room = null;
            Engine.Post(() => r.listener.OnLeftRoom());
        }

        // ---- what the peer does (RealTimePeer) ----

        internal bool InRoom(RealTimePeer peer) { return peer != null && room != null && room.peer == peer && room.connected && !room.peerLeft; }

        internal void FromPeer(RealTimePeer peer, bool reliable, byte[] data)
        {
            byte[] copy = (byte[])data.Clone();
            Engine.Post(() => { if (InRoom(peer)) room.listener.OnRealTimeMessageReceived(reliable, peer.ParticipantId, copy); });
        }

        internal void PeerLeft(RealTimePeer peer)
        {
            Engine.Post(() =>
            {
                if (!InRoom(peer)) return;
                Room r = room;
                r.peerLeft = true;
                r.listener.OnParticipantLeft(peer.participant);
                r.listener.OnPeersDisconnected(new[] { peer.ParticipantId });
            });
        }

        internal string Invite(RealTimePeer peer)
        {
            var invitation = new Invitation("inv_" + ++invited, peer);
            invitations.Add(invitation);
            return invitation.InvitationId;
        }
    }
}
