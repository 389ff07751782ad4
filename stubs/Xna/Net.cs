// Stand-in for XNA 3.1 networking (Microsoft.Xna.Framework.Net), written for this machine where
// the framework is not served. A session is local: its local gamers are the signed-in profiles,
// AddLocalGamer adds one, and Update raises GamerJoined for each gamer added since the last
// Update. Nothing crosses a network.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        Local,
        SystemLink,
        PlayerMatch,
        Ranked,
    }

    public class LocalNetworkGamer
    {
        internal LocalNetworkGamer(SignedInGamer signedInGamer) { Gamertag = signedInGamer.Gamertag; }

        public string Gamertag { get; private set; }
    }

    public class GamerJoinedEventArgs : EventArgs
    {
    }

    public class GamerLeftEventArgs : EventArgs
    {
    }

    public class NetworkSession
    {
        readonly List<LocalNetworkGamer> localGamers = new List<LocalNetworkGamer>();
        int announced;

        NetworkSession() { }

        public bool AllowHostMigration { get; set; }
        public bool AllowJoinInProgress { get; set; }

        public ReadOnlyCollection<LocalNetworkGamer> LocalGamers { get { return localGamers.AsReadOnly(); } }

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<GamerLeftEventArgs> GamerLeft;

        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers)
        {
            NetworkSession session = new NetworkSession();
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
                session.AddLocalGamer(gamer);
            return session;
        }

        public void AddLocalGamer(SignedInGamer signedInGamer)
        {
            localGamers.Add(new LocalNetworkGamer(signedInGamer));
        }

        /// <summary>Announces the gamers added since the last call.</summary>
        public void Update()
        {
            while (announced < localGamers.Count)
            {
                announced++;
                if (GamerJoined != null)
                    GamerJoined(this, new GamerJoinedEventArgs());
            }
        }
    }
}
