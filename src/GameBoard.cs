using Microsoft.Xna.Framework;

namespace LanroTor
    {
    /// <summary>
    /// Game Board Setup
    /// </summary>
    class GameBoard
        {
        #region Fields

        // Board Ojbects Zooness oooo! :)
        public BasicModel piece;            // Piece Chit
        public int node;                    // Node this piece belongs to
        public Vector3 position;            // Board Location
        /// <summary>
        /// Starts Empty. The four click flags below all start true, one for each colour quadrant,
        /// in enum order.
        /// </summary>
        public GameEnums.PlayerColor light = GameEnums.PlayerColor.Empty;   // Current light infomation
        // Click Options for ciruclar options
        public bool greenClick = true;      //Quadrant 1
        public bool redClick = true;        // " 2
        public bool blueClick = true;       // " 3
        public bool yellowClick = true;     // " 4

        #endregion
        #region Constructor
        /// <summary>
        /// Z is always 0, so every board spot lies flat in the XY plane at (locx, locy).
        /// </summary>
        public GameBoard(float locx, float locy, int vnode)
            {
            position.X = locx;
            position.Y = locy;
            position.Z = 0;
            node = vnode;

            }
        #endregion


        }
    }
