using System.Linq;
using Microsoft.Xna.Framework;

namespace LanroTor
    {
    class Connections
        {
        #region Private Members

        public int locx;            // Loc on gameboard
        public int locy;            // see above
        public int nodeA;           // First Node    (Calculations from A <- B)
        public int nodeB;           // Second Node   (Calcualtion from A <- B)
        /// <summary>
        /// One flag per colour rather than a single owner, so more than one colour can be marked on
        /// the same connection.
        /// </summary>
        public bool bRed = false;   // Filled by red?
        public bool bGreen = false; // " " Green
        public bool bBlue = false;  // ""   Blue
        public bool bYellow = false;// ""   Yellow
        public bool vertical = false;// Vertical Orient??
        public BasicModel gsprite = null;   // Sprite of wall
        /// <summary>
        /// Starts false; the constructor leaves it, and gsprite, at their initial values.
        /// </summary>
        public bool Checked = false;        // Used for winning combination

        #endregion
        #region Derived

        /// <summary>
        /// The node the link was drawn to, while the link is not Checked; once a fill or count has
        /// followed it, no node (-1), so each link is followed once.
        /// </summary>
        public int Location
            {
            get { return Checked ? -1 : nodeB; }
            }

        /// <summary>
        /// The colour whose flag alone is set; Empty for a neutral link, which has all four set.
        /// </summary>
        public GameEnums.PlayerColor Color
            {
            get
                {
                if (bGreen && !bRed && !bBlue && !bYellow) return GameEnums.PlayerColor.Green;
                if (bRed && !bGreen && !bBlue && !bYellow) return GameEnums.PlayerColor.Red;
                if (bBlue && !bGreen && !bRed && !bYellow) return GameEnums.PlayerColor.Blue;
                if (bYellow && !bGreen && !bRed && !bBlue) return GameEnums.PlayerColor.Yellow;
                return GameEnums.PlayerColor.Empty;
                }
            }

        #endregion
        #region Constructor
        /// <summary>
        /// Sets the same false values the field initialisers already give, so a new connection
        /// starts unfilled by every colour and horizontal.
        /// </summary>
        public Connections()
            {
            bRed = false;
            bGreen = false;
            bBlue = false;
            vertical = false;
            bYellow = false;
            }
        #endregion
        }
    }
