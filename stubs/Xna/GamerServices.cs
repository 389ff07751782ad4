// Stand-in for XNA 3.1 gamer services (Microsoft.Xna.Framework.GamerServices), written for this
// machine where the framework is not served. There is no Live: ShowSignIn(panes, false) signs in
// at once one local profile ("Player 1" to "Player 4") for each of the first panes players;
// asking for online profiles signs in nobody. Nobody is signed in to Live or may buy, the
// marketplace does nothing, and the game answers as unpaid (trial) unless a test's own call sets
// SimulateTrialMode to false. The storage selector completes at once with a connected device.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public abstract class Gamer
    {
        public string Gamertag { get; protected set; }
        public object Tag { get; set; }

        public static SignedInGamerCollection SignedInGamers { get { return SignedInGamer.signedIn; } }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get { return false; } }
    }

    public class GamerProfile
    {
        public Texture2D GamerPicture { get; internal set; }
    }

    public class SignedInGamer : Gamer
    {
        internal static readonly SignedInGamerCollection signedIn = new SignedInGamerCollection();

        internal SignedInGamer(PlayerIndex playerIndex)
        {
            PlayerIndex = playerIndex;
            Gamertag = "Player " + ((int)playerIndex + 1);
            Privileges = new GamerPrivileges();
        }

        public PlayerIndex PlayerIndex { get; private set; }
        public bool IsSignedInToLive { get { return false; } }
        public GamerPrivileges Privileges { get; private set; }

        public GamerProfile GetProfile() { return new GamerProfile { GamerPicture = new Texture2D(null, 64, 64) }; }

        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        internal static void SignIn(PlayerIndex playerIndex)
        {
            if (signedIn[playerIndex] != null)
                return;
            SignedInGamer gamer = new SignedInGamer(playerIndex);
            signedIn.Add(gamer);
            if (SignedIn != null)
                SignedIn(null, new SignedInEventArgs(gamer));
        }

        /// <summary>Signs everybody out and forgets the handlers (tests start from here).</summary>
        internal static void Reset()
        {
            signedIn.Clear();
            SignedIn = null;
            SignedOut = null;
        }
    }

    public class SignedInGamerCollection : Collection<SignedInGamer>
    {
        /// <summary>The gamer signed in on that controller, or null.</summary>
        public SignedInGamer this[PlayerIndex index] { get { return this.FirstOrDefault(g => g.PlayerIndex == index); } }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer) { Gamer = gamer; }

        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer) { Gamer = gamer; }

        public SignedInGamer Gamer { get; private set; }
    }

    public static class Guide
    {
        static bool simulateTrialMode = true;

        /// <summary>Unpaid unless a test's own call turns SimulateTrialMode off.</summary>
        public static bool IsTrialMode { get { return simulateTrialMode; } }

        public static bool SimulateTrialMode
        {
            get { return simulateTrialMode; }
            set { simulateTrialMode = value; }
        }

        public static bool IsVisible { get { return false; } }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            if (onlineOnly)
                return;
            for (int i = 0; i < paneCount && i < 4; i++)
                SignedInGamer.SignIn((PlayerIndex)i);
        }

        public static void ShowMarketplace(PlayerIndex player) { }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            return new StorageSelection(state);
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return new StorageDevice();
        }

        class StorageSelection : IAsyncResult
        {
            public StorageSelection(object state) { AsyncState = state; }

            public object AsyncState { get; private set; }
            public System.Threading.WaitHandle AsyncWaitHandle { get { return new System.Threading.ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
