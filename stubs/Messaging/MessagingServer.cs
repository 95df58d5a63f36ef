// Stand-in for the game's real-time messaging server, which is not rebuilt: one in-process server that
// clients connect to by login name (a login that connects again replaces its earlier connection).
// Rooms are created, joined by id, or joined at random by room type where a place is free (MaxUsers); a
// member leaves, or is taken out when its connection closes; a room with no members closes, and a room
// idle for its Expiration seconds (when above zero) expires. What passes either way is JSON text of the
// form {"from", "to", "room", "type", "data"}. Each request is answered to its connection by a "callback"
// event of type create_room, join_room or leave_room (join_room's data: "joined" and, where the room
// tracks users, "users" with each "login_name"); a member's join, leave and disconnect reach the other
// members as "message" events of type join_room, leave_room and disconnected_from_room. A room message
// goes to every other member when its "to" is the room, else to the member of that name; an unreliable
// one is dropped for a receiver that already has a backlog. Events wait in each connection's queue until
// its owner takes them with Receive.
using System;
using System.Collections.Generic;
using MiniJSON;

namespace Messaging
{
    public class RoomSettings
    {
        public int MaxUsers;
        public int Expiration;
        public bool TrackUsers;
        public bool NotifyFriends;
        public bool UseHost;
        public string Type;
    }

    /// <summary>What the server tells a connection: its kind and its JSON text.</summary>
    public class ServerEvent
    {
        public const string Message = "message";
        public const string Callback = "callback";
        public const string RoomExpired = "room_expired";
        public const string Disconnected = "disconnected";

        public string Event;
        public string Frame;

        public Dictionary<string, object> Read()
        {
            return Json.Deserialize(Frame) as Dictionary<string, object>;
        }
    }

    public static class MessagingServer
    {
        // Events a receiver may have waiting before an unreliable message to it is dropped.
        private const int UnreliableBacklog = 32;

        internal static readonly object sync = new object();
        private static readonly List<MessagingConnection> connections = new List<MessagingConnection>();
        private static readonly List<Room> rooms = new List<Room>();
        private static int lastRoomNumber;

        private class Room
        {
            public string Id;
            public RoomSettings Settings;
            public List<MessagingConnection> Members = new List<MessagingConnection>();
            public DateTime LastActivity = DateTime.UtcNow;

            public bool HasPlace()
            {
                return Settings.MaxUsers <= 0 || Members.Count < Settings.MaxUsers;
            }
        }

        public static MessagingConnection Connect(string loginName)
        {
            lock (sync)
            {
                foreach (MessagingConnection earlier in connections.ToArray())
                {
                    if (earlier.LoginName == loginName)
                    {
                        Drop(earlier);
                        earlier.Enqueue(ServerEvent.Disconnected, null);
                    }
                }
                var connection = new MessagingConnection(loginName);
                connections.Add(connection);
                return connection;
            }
        }

        internal static void Drop(MessagingConnection connection)
        {
            if (!connections.Remove(connection))
            {
                return;
            }
            foreach (Room room in rooms.ToArray())
            {
                if (room.Members.Contains(connection))
                {
                    Tell(room, connection, "disconnected_from_room");
                    RemoveMember(room, connection);
                }
            }
        }

        internal static void CreateRoom(MessagingConnection connection, RoomSettings settings)
        {
            Room room = NewRoom(settings);
            room.Members.Add(connection);
            Answer(connection, room.Id, "create_room", new Dictionary<string, object> { { "created", true } });
        }

        internal static void JoinRoom(MessagingConnection connection, string roomId)
        {
            Room room = rooms.Find(r => r.Id == roomId);
            bool joined = room != null && (room.Members.Contains(connection) || room.HasPlace());
            if (joined)
            {
                Join(room, connection);
            }
            Answer(connection, roomId, "join_room", Joined(room, joined));
        }

        internal static void JoinRandomRoom(MessagingConnection connection, RoomSettings settings)
        {
            Room room = rooms.Find(r => r.Settings.Type == settings.Type && !r.Members.Contains(connection) && r.HasPlace());
            if (room == null)
            {
                room = NewRoom(settings);
            }
            Join(room, connection);
            Answer(connection, room.Id, "join_room", Joined(room, true));
        }

        internal static void LeaveRoom(MessagingConnection connection, string roomId)
        {
            Room room = rooms.Find(r => r.Id == roomId);
            bool left = room != null && room.Members.Contains(connection);
            if (left)
            {
                RemoveMember(room, connection);
            }
            Answer(connection, roomId, "leave_room", new Dictionary<string, object> { { "left", left } });
        }

        internal static RoomSettings GetRoomSettings(MessagingConnection connection, string roomId)
        {
            Room room = rooms.Find(r => r.Id == roomId);
            return room != null && room.Members.Contains(connection) ? room.Settings : null;
        }

        internal static void Send(MessagingConnection connection, string frame, bool reliable)
        {
            var message = Json.Deserialize(frame) as Dictionary<string, object>;
            if (message == null)
            {
                return;
            }
            string roomId = Field(message, "room");
            string to = Field(message, "to");
            Room room = rooms.Find(r => r.Id == roomId);
            if (room == null || !room.Members.Contains(connection))
            {
                return;
            }
            room.LastActivity = DateTime.UtcNow;
            foreach (MessagingConnection member in room.Members)
            {
                if (member == connection || (to != null && to != room.Id && to != member.LoginName))
                {
                    continue;
                }
                if (!reliable && member.Pending >= UnreliableBacklog)
                {
                    continue;
                }
                member.Enqueue(ServerEvent.Message, frame);
            }
        }

        // Rooms idle past their Expiration close, and their members are told.
        internal static void Expire()
        {
            DateTime now = DateTime.UtcNow;
            foreach (Room room in rooms.ToArray())
            {
                if (room.Settings.Expiration > 0 && (now - room.LastActivity).TotalSeconds >= room.Settings.Expiration)
                {
                    rooms.Remove(room);
                    string frame = Frame(null, room.Id, room.Id, "room_expired", null);
                    foreach (MessagingConnection member in room.Members)
                    {
                        member.Enqueue(ServerEvent.RoomExpired, frame);
                    }
                }
            }
        }

        private static Room NewRoom(RoomSettings settings)
        {
            var room = new Room { Id = "room" + (++lastRoomNumber), Settings = settings };
            rooms.Add(room);
            return room;
        }

        private static void Join(Room room, MessagingConnection connection)
        {
            room.LastActivity = DateTime.UtcNow;
            if (!room.Members.Contains(connection))
            {
                Tell(room, connection, "join_room");
                room.Members.Add(connection);
            }
        }

        private static void RemoveMember(Room room, MessagingConnection connection)
        {
            room.Members.Remove(connection);
            room.LastActivity = DateTime.UtcNow;
            Tell(room, connection, "leave_room");
            if (room.Members.Count == 0)
            {
                rooms.Remove(room);
            }
        }

        private static Dictionary<string, object> Joined(Room room, bool joined)
        {
            var data = new Dictionary<string, object> { { "joined", joined } };
            if (joined && room.Settings.TrackUsers)
            {
                var users = new List<object>();
                foreach (MessagingConnection member in room.Members)
                {
                    users.Add(new Dictionary<string, object> { { "login_name", member.LoginName } });
                }
                data["users"] = users;
            }
            return data;
        }

        // Tells the other members of a room what a member did.
        private static void Tell(Room room, MessagingConnection about, string type)
        {
            string frame = Frame(about.LoginName, room.Id, room.Id, type, null);
            foreach (MessagingConnection member in room.Members)
            {
                if (member != about)
                {
                    member.Enqueue(ServerEvent.Message, frame);
                }
            }
        }

        private static void Answer(MessagingConnection connection, string roomId, string type, Dictionary<string, object> data)
        {
            connection.Enqueue(ServerEvent.Callback, Frame(connection.LoginName, connection.LoginName, roomId, type, data));
        }

        private static string Frame(string from, string to, string room, string type, object data)
        {
            return Json.Serialize(new Dictionary<string, object> {
                { "from", from }, { "to", to }, { "room", room }, { "type", type }, { "data", data } });
        }

        private static string Field(Dictionary<string, object> message, string key)
        {
            object value;
            return message.TryGetValue(key, out value) && value != null ? value.ToString() : null;
        }
    }

    /// <summary>One client's connection to the server.</summary>
    public class MessagingConnection
    {
        private readonly Queue<ServerEvent> events = new Queue<ServerEvent>();

        public string LoginName { get; private set; }
        public bool IsConnected { get; private set; }

        internal MessagingConnection(string loginName)
        {
            LoginName = loginName;
            IsConnected = true;
        }

        internal int Pending
        {
            get { return events.Count; }
        }

        internal void Enqueue(string kind, string frame)
        {
            if (kind == ServerEvent.Disconnected)
            {
                IsConnected = false;
            }
            events.Enqueue(new ServerEvent { Event = kind, Frame = frame });
        }

        public void CreateRoom(RoomSettings settings)
        {
            Request(() => MessagingServer.CreateRoom(this, settings));
        }

        public void JoinRoom(string roomId)
        {
            Request(() => MessagingServer.JoinRoom(this, roomId));
        }

        public void JoinRandomRoom(RoomSettings settings)
        {
            Request(() => MessagingServer.JoinRandomRoom(this, settings));
        }

        public void LeaveRoom(string roomId)
        {
            Request(() => MessagingServer.LeaveRoom(this, roomId));
        }

        public void Send(string frame, bool reliable)
        {
            Request(() => MessagingServer.Send(this, frame, reliable));
        }

        public RoomSettings GetRoomSettings(string roomId)
        {
            lock (MessagingServer.sync)
            {
                return IsConnected ? MessagingServer.GetRoomSettings(this, roomId) : null;
            }
        }

        /// <summary>The next event the server sent, or null when none waits.</summary>
        public ServerEvent Receive()
        {
            lock (MessagingServer.sync)
            {
                MessagingServer.Expire();
                return events.Count > 0 ? events.Dequeue() : null;
            }
        }

        public void Close()
        {
            lock (MessagingServer.sync)
            {
                MessagingServer.Drop(this);
                IsConnected = false;
            }
        }

        // A closed connection reaches nothing.
        private void Request(Action request)
        {
            lock (MessagingServer.sync)
            {
                if (IsConnected)
                {
                    MessagingServer.Expire();
                    request();
                }
            }
        }
    }
}
