// The host's part of the Play Games stand-in (not an SDK type): the opponent a real-time room
// joins the player with, played by the example or a test. Set RealTimePeer.opponent before the
// game creates a room (null: nobody is found and the room fails); onReceive gets what the game
// sends to the opponent (reliable flag, bytes); Send, Leave and Invite act as the opponent.
using System;

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class RealTimePeer
    {
        // The opponent of the next quick game or invitation screen.
        public static RealTimePeer opponent;

        internal readonly Participant participant;
        public Action<bool, byte[]> onReceive;

        public RealTimePeer(string displayName, string participantId = "p_2")
        {
            if (participantId == RealTimeClient.self.ParticipantId) throw new ArgumentException("the player's own id", nameof(participantId));
            participant = new Participant(displayName, participantId);
        }

        public string DisplayName { get { return participant.DisplayName; } }
        public string ParticipantId { get { return participant.ParticipantId; } }

        // True while the peer is connected in the game's room.
        public bool inRoom { get { return Client.InRoom(this); } }

        // Sends bytes to the game: OnRealTimeMessageReceived on the frame loop, if still in its room.
        public void Send(byte[] data, bool reliable = true) { Client.FromPeer(this, reliable, data); }

        // Leaves the room: the game hears OnParticipantLeft and OnPeersDisconnected on the frame loop.
        public void Leave() { Client.PeerLeft(this); }

        // Offers the player an invitation, listed by GetAllInvitations until accepted or declined.
        public string Invite() { return Client.Invite(this); }

        static RealTimeClient Client { get { return PlayGamesPlatform.Instance.client; } }
    }
}
