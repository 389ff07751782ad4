/*
 * Picks a random neighbour of board node t and gives the player of the given colour a link to it,
 * either by creating a new connection record or by opening an existing one. The node index t is
 * first turned into board coordinates by replaying the x-then-y scan order. A random number in 0
 * to 3 then selects a direction. Each link is stored once in nodeConnections, keyed by orientation
 * plus its lower-x or lower-y endpoint, so it is found from either end. The record, the tmpInt and
 * tmpConnection scratch fields, and the preloaded connector models are shared with the rest of the
 * screen. ClearConnections resets the Checked flag on every stored connection.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XSIXNARuntime;
using Microsoft.Xna.Framework.Content;

namespace LanroTor
{//connections between all nodes
    partial class GameplayScreen : GameScreen
    {
        //make or share a connection from a node in a random direction
        private bool GetConnection(int t, GameEnums.PlayerColor color)
        {
            // Only two paths set this to true: adding a new connection, or converting an existing
            // one that lacks this colour. Every other path returns false: a direction that falls
            // off the board, a connection this colour already has, an unmatched random value, or
            // an unmatched colour.
            bool connected = false;

            // Counts cells in the same order the nested loops visit them, so that the count can be
            // compared with t to find t's cell.
            int cnt = 0;

            // These stay at 0 if the scan never reaches a count equal to t, which happens when t
            // is negative or not below GameBoardSizeX * GameBoardSizeY. In that case the rest of
            // the method works from cell (0, 0).
            int locx = 0;
            int locy = 0;

            // This flag lets the outer loop stop as well, because the break inside the inner loop
            // only leaves the inner loop.
            bool bFound = false;

            //find the node on the board and get the x and y
            for (int x = 0; x < GameGlobals.GameBoardSizeX; x++)
            {
                // y varies fastest, so the node index is t = x * GameBoardSizeY + y. For example,
                // with 5 rows, t = 7 is reached at x = 1 and y = 2, because 1 * 5 + 2 = 7.
                for (int y = 0; y < GameGlobals.GameBoardSizeY; y++)
                {
                    // The comparison comes before the increment, so the first cell (0, 0)
                    // corresponds to t = 0.
                    if (cnt == t)
                    {
                        locx = x;
                        locy = y;
                        bFound = true;
                        break;
                    }
                    // This is reached only for cells that did not match, so after the match cnt is
                    // left equal to t.
                    cnt++;
                }

                // If this check were removed, the outer loop would keep going. cnt would never
                // equal t again, so locx and locy would not change, but the remaining columns
                // would be scanned for nothing.
                if (bFound)
                    break;
            }

            //pick connection 
            int rnd = GameGlobals.randomGen.Next(4);

            // rnd is 0, 1, 2 or 3 from Next(4). The colour chooses which flag a new connection
            // gets and which coloured model it shows. Each of the four colour blocks has the same
            // structure and differs only in that flag and model. A colour with no case here leaves
            // connected false.
            switch (color)
            {
                // Green block. A new link gets only bGreen. An existing link that lacks bGreen is
                // opened to every colour.
                case GameEnums.PlayerColor.Green:
                    // rnd is compared with the NodeDirection values cast to int. Any value in 0 to
                    // 3 that matches none of them falls to default and yields no connection.
                    switch (rnd)
                    {
                        // Right: the link joins (locx, locy) to (locx + 1, locy). It is keyed by
                        // the left cell, which is the current cell.
                        case (int)GameEnums.NodeDirection.right:
                            // For example, with GameBoardSizeX = 6, a node in column 5 fails this
                            // check, and the method returns false without touching the list.
                            if (locx + 1 < GameGlobals.GameBoardSizeX)
                            {
                                //if connection doesn't already exists, make a new one
                                if ((tmpInt = nodeConnections.FindIndex(delegate(Connections c)
                                       { return c.vertical == false && c.locx == locx && c.locy == locy; })) == (int)GameEnums.Connection.BNE)
                                {
                                    // tmpConnection is a class field rather than a local. It is
                                    // overwritten here before use, and after the Add the list
                                    // holds that same object.
                                    tmpConnection = new Connections();
                                    // A fresh connection carries only the caller's colour flag.
                                    // The other three keep whatever default the Connections type
                                    // gives them.
                                    tmpConnection.bGreen = true;
                                    // These are the key cell and the orientation, the same fields
                                    // the FindIndex predicate matches on, so a later search from
                                    // either end finds this record.
                                    tmpConnection.locx = locx;
                                    tmpConnection.locy = locy;
                                    tmpConnection.vertical = false;

                                    // nodeA is always the origin node t, whichever end is the key
                                    // cell. nodeB is the node value stored on the neighbouring
                                    // board cell.
                                    tmpConnection.nodeA = t;
                                    tmpConnection.nodeB = gameboard[locx + 1, locy].node;

                                    // The model is placed 7.5 units along x from the key cell's
                                    // board position, between the two nodes. For example, for key
                                    // column 2 it sits at GameBoardStartX + 2 * GameBoardPieceGap
                                    // + 7.5.
                                    tmpConnection.gsprite = new BasicModel(new Vector3(GameGlobals.GameBoardStartX + (locx * GameGlobals.GameBoardPieceGap) + 7.5f, GameGlobals.GameBoardStartY + (locy * GameGlobals.GameBoardPieceGap), 0.0f), "", "");
                                    // Horizontal links are turned 90 degrees. Vertical links below
                                    // keep the model's default rotation.
                                    tmpConnection.gsprite.Rotation = MathHelper.ToRadians(90f);
                                    // Only the model asset is taken from the preloaded green
                                    // connector. Position and rotation come from the lines above.
                                    tmpConnection.gsprite.modelAsset = mdlConnectorGreen.modelAsset;

                                    // Adding the link makes it visible to later FindIndex calls,
                                    // so the same edge is never stored twice under one key.
                                    nodeConnections.Add(tmpConnection);
                                    connected = true;
                                }
                                else
                                {
                                    // The link exists but belongs to another colour. If green
                                    // already has it, nothing changes and the method returns
                                    // false.
                                    if (nodeConnections[tmpInt].bGreen == false)
                                    {
                                        // All four flags are set, not just green, so the link
                                        // becomes shared by every colour. After that, any colour
                                        // that picks this edge finds its own flag set and gets
                                        // false.
                                        nodeConnections[tmpInt].bGreen = true;
                                        nodeConnections[tmpInt].bBlue = true;
                                        nodeConnections[tmpInt].bRed = true;
                                        nodeConnections[tmpInt].bYellow = true;
                                        // A shared link switches to the neutral connector model in
                                        // place. No new record is added.
                                        nodeConnections[tmpInt].gsprite.modelAsset = mdlConnector.modelAsset;

                                        connected = true;
                                    }
                                }
                            }
                            break;

                        // Left: the link joins (locx - 1, locy) to (locx, locy). It is keyed by
                        // the left cell, locx - 1, so it matches a link created from that cell
                        // with the right direction.
                        case (int)GameEnums.NodeDirection.left:
                            // This means locx >= 1, which keeps column 0 from reaching column -1.
                            if (locx - 1 > -1)
                            {
                                //if connection doesn't already exists, make a new one
                                if ((tmpInt = nodeConnections.FindIndex(delegate(Connections c)
                                       { return c.vertical == false && c.locx == locx - 1 && c.locy == locy; })) == (int)GameEnums.Connection.BNE)
                                {
                                    tmpConnection = new Connections();
                                    tmpConnection.bGreen = true;
                                    // The key is the neighbour's column, unlike the right case, so
                                    // both ends use one canonical key for each horizontal edge.
                                    tmpConnection.locx = locx - 1;
                                    tmpConnection.locy = locy;
                                    tmpConnection.vertical = false;

                                    // nodeA is still t, which here is the right-hand end, while
                                    // nodeB is the left neighbour.
                                    tmpConnection.nodeA = t;
                                    tmpConnection.nodeB = gameboard[locx - 1, locy].node;

                                    // The position is computed from the key column locx - 1, so
                                    // the model sits at the same spot as a link made from the
                                    // other end.
                                    tmpConnection.gsprite = new BasicModel(new Vector3(GameGlobals.GameBoardStartX + ((locx - 1) * GameGlobals.GameBoardPieceGap) + 7.5f, GameGlobals.GameBoardStartY + (locy * GameGlobals.GameBoardPieceGap), 0.0f), "", "");
                                    tmpConnection.gsprite.Rotation = MathHelper.ToRadians(90f);
                                    tmpConnection.gsprite.modelAsset = mdlConnectorGreen.modelAsset;

                                    nodeConnections.Add(tmpConnection);
                                    connected = true;
                                }
                                else
                                {
                                    // The same rule as the right case: an existing link this
                                    // colour lacks becomes shared by all four colours.
                                    if (nodeConnections[tmpInt].bGreen == false)
                                    {
                                        nodeConnections[tmpInt].bGreen = true;
                                        nodeConnections[tmpInt].bBlue = true;
                                        nodeConnections[tmpInt].bRed = true;
                                        nodeConnections[tmpInt].bYellow = true;
                                        nodeConnections[tmpInt].gsprite.modelAsset = mdlConnector.modelAsset;

                                        connected = true;
                                    }
                                }
                            }
                            break;

                        // Top: the link joins (locx, locy) to (locx, locy + 1). It is keyed by the
                        // current cell, with vertical set to true.
                        case (int)GameEnums.NodeDirection.top:
                            // For example, with GameBoardSizeY = 5, a node in row 4 cannot link
                            // upward and returns false.
                            if (locy + 1 < GameGlobals.GameBoardSizeY)
                            {
                                //if connection doesn't already exists, make a new one
                                if ((tmpInt = nodeConnections.FindIndex(delegate(Connections c)
                                       { return c.vertical == true && c.locx == locx && c.locy == locy; })) == (int)GameEnums.Connection.BNE)
                                {
                                    tmpConnection = new Connections();
                                    tmpConnection.bGreen = true;
                                    tmpConnection.locx = locx;
                                    tmpConnection.locy = locy;
                                    // vertical = true keeps vertical and horizontal links at the
                                    // same cell apart, so one cell can key at most one link of
                                    // each orientation.
                                    tmpConnection.vertical = true;

                                    tmpConnection.nodeA = t;
                                    tmpConnection.nodeB = gameboard[locx, locy + 1].node;

                                    // The 7.5 offset is along y here, and there is no rotation,
                                    // because vertical links use the model's default orientation.
                                    tmpConnection.gsprite = new BasicModel(new Vector3(GameGlobals.GameBoardStartX + (locx * GameGlobals.GameBoardPieceGap), GameGlobals.GameBoardStartY + (locy * GameGlobals.GameBoardPieceGap) + 7.5f, 0.0f), "", "");
                                    tmpConnection.gsprite.modelAsset = mdlConnectorGreen.modelAsset;

                                    nodeConnections.Add(tmpConnection);
                                    connected = true;
                                }
                                else
                                {
                                    if (nodeConnections[tmpInt].bGreen == false)
                                    {
                                        nodeConnections[tmpInt].bGreen = true;
                                        nodeConnections[tmpInt].bBlue = true;
                                        nodeConnections[tmpInt].bRed = true;
                                        nodeConnections[tmpInt].bYellow = true;
                                        nodeConnections[tmpInt].gsprite.modelAsset = mdlConnector.modelAsset;

                                        connected = true;
                                    }
                                }
                            }
                            break;

                        // Bottom: the link joins (locx, locy - 1) to (locx, locy). It is keyed by
                        // the lower cell, locy - 1, the same key the top case uses from that cell.
                        case (int)GameEnums.NodeDirection.bottom:
                            // This means locy >= 1, so row 0 has no downward link.
                            if (locy - 1 > -1)
                            {
                                // FindIndex returns -1 when nothing matches. A new link is built
                                // only when the result equals Connection.BNE.
                                if ((tmpInt = nodeConnections.FindIndex(delegate(Connections c)
                                       { return c.vertical == true && c.locx == locx && c.locy == locy - 1; })) == (int)GameEnums.Connection.BNE)
                                {
                                    tmpConnection = new Connections();
                                    tmpConnection.bGreen = true;
                                    tmpConnection.locx = locx;
                                    // Storing locy - 1 rather than locy keeps one key for each
                                    // vertical edge, whichever end created it.
                                    tmpConnection.locy = locy - 1;
                                    tmpConnection.vertical = true;

                                    tmpConnection.nodeA = t;
                                    // nodeB reads the node from the cell below. nodeA stays t, the
                                    // upper end.
                                    tmpConnection.nodeB = gameboard[locx, locy - 1].node;

                                    // The position comes from the key row locy - 1 plus 7.5 along
                                    // y, so it matches a link made from the lower cell.
                                    tmpConnection.gsprite = new BasicModel(new Vector3(GameGlobals.GameBoardStartX + (locx * GameGlobals.GameBoardPieceGap), GameGlobals.GameBoardStartY + ((locy - 1) * GameGlobals.GameBoardPieceGap) + 7.5f, 0.0f), "", "");
                                    tmpConnection.gsprite.modelAsset = mdlConnectorGreen.modelAsset;

                                    nodeConnections.Add(tmpConnection);
                                    connected = true;
                                }
                                else
                                {
                                    // An existing vertical link that green lacks becomes shared by
                                    // every colour, and its model switches to the neutral
                                    // connector.
                                    if (nodeConnections[tmpInt].bGreen == false)
                                    {
                                        nodeConnections[tmpInt].bGreen = true;
                                        nodeConnections[tmpInt].bBlue = true;
                                        nodeConnections[tmpInt].bRed = true;
                                        nodeConnections[tmpInt].bYellow = true;
                                        nodeConnections[tmpInt].gsprite.modelAsset = mdlConnector.modelAsset;

                                        connected = true;
                                    }
                                }
                            }
                            break;
                        // Reached when rnd matches none of the four direction values.
                        default:
                            connected = false;
                            break;
                    }
                    // This leaves the colour switch. connected already holds the result of the
                    // chosen direction.
                    break;

                // Red block. It mirrors the green block but sets and tests bRed and uses the red
                // connector model for new links.
                case GameEnums.PlayerColor.Red:
                    switch (rnd)
                    {
                        // Right: keyed by the current cell with vertical false, the same key as
                        // the green right case, so colours share one record for each edge.
                        case (int)GameEnums.NodeDirection.right:
                            if (locx + 1 < GameGlobals.GameBoardSizeX)
                            {
                                //if connection doesn't already exists, make a new one
                                if ((tmpInt = nodeConnections.FindIndex(delegate(Connections c)
                                       { return c.vertical == false && c.locx == locx && c.locy == locy; })) == (int)GameEnums.Connection.BNE)
                                {
                                    // A new red link has only bRed set. Another colour choosing
                                    // this edge later will turn it into a shared link.
                                    tmpConnection = new Connections();
                                    tmpConnection.bRed = true;
                                    tmpConnection.locx = locx;
                                    tmpConnection.locy = locy;
                                    tmpConnection.vertical = false;

                                    tmpConnection.nodeA = t;
                                    // nodeB comes from the board cell to the right, and nodeA is
                                    // the origin t.
                                    tmpConnection.nodeB = gameboard[locx + 1, locy].node;

                                    // The position is the key column times the gap plus 7.5 along
                                    // x, rotated 90 degrees on the next line.
                                    tmpConnection.gsprite = new BasicModel(new Vector3(GameGlobals.GameBoardStartX + (locx * GameGlobals.GameBoardPieceGap) + 7.5f, GameGlobals.GameBoardStartY + (locy * GameGlobals.GameBoardPieceGap), 0.0f), "", "");
                                    tmpConnection.gsprite.Rotation = MathHelper.ToRadians(90f);
                                    tmpConnection.gsprite.modelAsset = mdlConnectorRed.modelAsset;

                                    nodeConnections.Add(tmpConnection);
                                    connected = true;
                                }
                                else
                                {
                                    // A link red already has gives false. A link created by
                                    // another colour is opened to all four.
                                    if (nodeConnections[tmpInt].bRed == false)
                                    {
                                        // Shared links have every flag true, so they are never
                                        // converted again by any colour.
                                        nodeConnections[tmpInt].bGreen = true;
                                        nodeConnections[tmpInt].bBlue = true;
                                        nodeConnections[tmpInt].bRed = true;
                                        nodeConnections[tmpInt].bYellow = true;
                                        nodeConnections[tmpInt].gsprite.modelAsset = mdlConnector.modelAsset;

                                        connected = true;
                                    }
                                }
                            }
                            break;

                        // Left: keyed by column locx - 1, so it finds a link created from the left
                        // neighbour with the right direction.
                        case (int)GameEnums.NodeDirection.left:
                            // The guard needs locx >= 1.
                            if (locx - 1 > -1)
                            {
                                //if connection doesn't already exists, make a new one
                                if ((tmpInt = nodeConnections.FindIndex(delegate(Connections c)
                                       { return c.vertical == false && c.locx == locx - 1 && c.locy == locy; })) == (int)GameEnums.Connection.BNE)
                                {
                                    tmpConnection = new Connections();
                                    tmpConnection.bRed = true;
                                    tmpConnection.locx = locx - 1;
                                    tmpConnection.locy = locy;
                                    tmpConnection.vertical = false;

                                    tmpConnection.nodeA = t;
                                    // nodeB is the left neighbour's node, and nodeA is t.
                                    tmpConnection.nodeB = gameboard[locx - 1, locy].node;

                                    tmpConnection.gsprite = new BasicModel(new Vector3(GameGlobals.GameBoardStartX + ((locx - 1) * GameGlobals.GameBoardPieceGap) + 7.5f, GameGlobals.GameBoardStartY + (locy * GameGlobals.GameBoardPieceGap), 0.0f), "", "");
                                    tmpConnection.gsprite.Rotation = MathHelper.ToRadians(90f);
                                    tmpConnection.gsprite.modelAsset = mdlConnectorRed.modelAsset;

                                    nodeConnections.Add(tmpConnection);
                                    connected = true;
                                }
                                else
                                {
                                    // The same sharing rule applies when the existing record lacks
                                    // bRed.
                                    if (nodeConnections[tmpInt].bRed == false)
                                    {
                                        nodeConnections[tmpInt].bGreen = true;
                                        nodeConnections[tmpInt].bBlue = true;
                                        nodeConnections[tmpInt].bRed = true;
                                        nodeConnections[tmpInt].bYellow = true;
                                        nodeConnections[tmpInt].gsprite.modelAsset = mdlConnector.modelAsset;

                                        connected = true;
                                    }
                                }
                            }
                            break;

                        // Top: keyed by the current cell with vertical true. The guard needs locy
                        // + 1 below GameBoardSizeY.
                        case (int)GameEnums.NodeDirection.top:
                            if (locy + 1 < GameGlobals.GameBoardSizeY)
                            {
                                //if connection doesn't already exists, make a new one
                                if ((tmpInt = nodeConnections.FindIndex(delegate(Connections c)
                                       { return c.vertical == true && c.locx == locx && c.locy == locy; })) == (int)GameEnums.Connection.BNE)
                                {
                                    tmpConnection = new Connections();
                                    tmpConnection.bRed = true;
                                    tmpConnection.locx = locx;
                                    tmpConnection.locy = locy;
                                    tmpConnection.vertical = true;

                                    tmpConnection.nodeA = t;
                                    // nodeB is the node in the row above, and nodeA is t.
                                    tmpConnection.nodeB = gameboard[locx, locy + 1].node;

                                    // This is a vertical placement, offset by 7.5 along y with no
                                    // rotation.
                                    tmpConnection.gsprite = new BasicModel(new Vector3(GameGlobals.GameBoardStartX + (locx * GameGlobals.GameBoardPieceGap), GameGlobals.GameBoardStartY + (locy * GameGlobals.GameBoardPieceGap) + 7.5f, 0.0f), "", "");
                                    tmpConnection.gsprite.modelAsset = mdlConnectorRed.modelAsset;

                                    nodeConnections.Add(tmpConnection);
                                    connected = true;
                                }
                                else
                                {
                                    // When red finds a link it lacks, every flag is set and the
                                    // neutral model is shown.
                                    if (nodeConnections[tmpInt].bRed == false)
                                    {
                                        nodeConnections[tmpInt].bGreen = true;
                                        nodeConnections[tmpInt].bBlue = true;
                                        nodeConnections[tmpInt].bRed = true;
                                        nodeConnections[tmpInt].bYellow = true;
                                        nodeConnections[tmpInt].gsprite.modelAsset = mdlConnector.modelAsset;

                                        connected = true;
                                    }
                                }
                            }
                            break;

                        // Bottom: keyed by row locy - 1, so a link made downward equals the top
                        // link made from the cell below.
                        case (int)GameEnums.NodeDirection.bottom:
                            if (locy - 1 > -1)
                            {
                                // The search key is (locx, locy - 1) with vertical true.
                                if ((tmpInt = nodeConnections.FindIndex(delegate(Connections c)
                                       { return c.vertical == true && c.locx == locx && c.locy == locy - 1; })) == (int)GameEnums.Connection.BNE)
                                {
                                    tmpConnection = new Connections();
                                    tmpConnection.bRed = true;
                                    tmpConnection.locx = locx;
                                    tmpConnection.locy = locy - 1;
                                    tmpConnection.vertical = true;

                                    tmpConnection.nodeA = t;
                                    tmpConnection.nodeB = gameboard[locx, locy - 1].node;

                                    // The model is placed from the key row locy - 1, matching the
                                    // top case from the lower cell.
                                    tmpConnection.gsprite = new BasicModel(new Vector3(GameGlobals.GameBoardStartX + (locx * GameGlobals.GameBoardPieceGap), GameGlobals.GameBoardStartY + ((locy - 1) * GameGlobals.GameBoardPieceGap) + 7.5f, 0.0f), "", "");
                                    tmpConnection.gsprite.modelAsset = mdlConnectorRed.modelAsset;

                                    nodeConnections.Add(tmpConnection);
                                    connected = true;
                                }
                                else
                                {
                                    // Red already on this link gives false. Otherwise the link
                                    // becomes shared.
                                    if (nodeConnections[tmpInt].bRed == false)
                                    {
                                        nodeConnections[tmpInt].bGreen = true;
                                        nodeConnections[tmpInt].bBlue = true;
                                        nodeConnections[tmpInt].bRed = true;
                                        nodeConnections[tmpInt].bYellow = true;
                                        nodeConnections[tmpInt].gsprite.modelAsset = mdlConnector.modelAsset;

                                        connected = true;
                                    }
                                }
                            }
                            break;
                        // Any rnd not matching a direction value lands here and gives no link.
                        default:
                            connected = false;
                            break;
                    }
                    break;
                //-----------------------------------------------------------------------------------
                case GameEnums.PlayerColor.Blue:
                    // Blue block. It has the same structure as green and red, but tests and sets
                    // bBlue and uses the blue connector model for new links.
                    switch (rnd)
                    {
                        // Right: the key is the current cell with vertical false, and the guard
                        // needs locx + 1 below GameBoardSizeX.
                        case (int)GameEnums.NodeDirection.right:
                            if (locx + 1 < GameGlobals.GameBoardSizeX)
                            {
                                //if connection doesn't already exists, make a new one
                                if ((tmpInt = nodeConnections.FindIndex(delegate(Connections c)
                                       { return c.vertical == false && c.locx == locx && c.locy == locy; })) == (int)GameEnums.Connection.BNE)
                                {
                                    tmpConnection = new Connections();
                                    tmpConnection.bBlue = true;
                                    tmpConnection.locx = locx;
                                    tmpConnection.locy = locy;
                                    tmpConnection.vertical = false;

                                    tmpConnection.nodeA = t;
                                    // nodeB is the node on the right-hand cell, and nodeA is t.
                                    tmpConnection.nodeB = gameboard[locx + 1, locy].node;

                                    tmpConnection.gsprite = new BasicModel(new Vector3(GameGlobals.GameBoardStartX + (locx * GameGlobals.GameBoardPieceGap) + 7.5f, GameGlobals.GameBoardStartY + (locy * GameGlobals.GameBoardPieceGap), 0.0f), "", "");
                                    tmpConnection.gsprite.Rotation = MathHelper.ToRadians(90f);
                                    tmpConnection.gsprite.modelAsset = mdlConnectorBlue.modelAsset;

                                    nodeConnections.Add(tmpConnection);
                                    connected = true;
                                }
                                else
                                {
                                    // Blue already holding this link gives false. Otherwise all
                                    // flags are set and the neutral model is shown.
                                    if (nodeConnections[tmpInt].bBlue == false)
                                    {
                                        nodeConnections[tmpInt].bGreen = true;
                                        nodeConnections[tmpInt].bBlue = true;
                                        nodeConnections[tmpInt].bRed = true;
                                        nodeConnections[tmpInt].bYellow = true;
                                        nodeConnections[tmpInt].gsprite.modelAsset = mdlConnector.modelAsset;

                                        connected = true;
                                    }
                                }
                            }
                            break;

                        // Left: the key uses locx - 1, so both ends of the horizontal edge find
                        // the same record.
                        case (int)GameEnums.NodeDirection.left:
                            if (locx - 1 > -1)
                            {
                                //if connection doesn't already exists, make a new one
                                if ((tmpInt = nodeConnections.FindIndex(delegate(Connections c)
                                       { return c.vertical == false && c.locx == locx - 1 && c.locy == locy; })) == (int)GameEnums.Connection.BNE)
                                {
                                    tmpConnection = new Connections();
                                    tmpConnection.bBlue = true;
                                    tmpConnection.locx = locx - 1;
                                    tmpConnection.locy = locy;
                                    tmpConnection.vertical = false;

                                    tmpConnection.nodeA = t;
                                    tmpConnection.nodeB = gameboard[locx - 1, locy].node;

                                    // The position is derived from column locx - 1, so a link made
                                    // from either end is drawn at the same spot.
                                    tmpConnection.gsprite = new BasicModel(new Vector3(GameGlobals.GameBoardStartX + ((locx - 1) * GameGlobals.GameBoardPieceGap) + 7.5f, GameGlobals.GameBoardStartY + (locy * GameGlobals.GameBoardPieceGap), 0.0f), "", "");
                                    tmpConnection.gsprite.Rotation = MathHelper.ToRadians(90f);
                                    tmpConnection.gsprite.modelAsset = mdlConnectorBlue.modelAsset;

                                    nodeConnections.Add(tmpConnection);
                                    connected = true;
                                }
                                else
                                {
                                    // Shared links end up with all four flags, so no colour
                                    // converts them a second time.
                                    if (nodeConnections[tmpInt].bBlue == false)
                                    {
                                        nodeConnections[tmpInt].bGreen = true;
                                        nodeConnections[tmpInt].bBlue = true;
                                        nodeConnections[tmpInt].bRed = true;
                                        nodeConnections[tmpInt].bYellow = true;
                                        nodeConnections[tmpInt].gsprite.modelAsset = mdlConnector.modelAsset;

                                        connected = true;
                                    }
                                }
                            }
                            break;

                        // Top: keyed by the current cell with vertical true, linking to the row
                        // above.
                        case (int)GameEnums.NodeDirection.top:
                            if (locy + 1 < GameGlobals.GameBoardSizeY)
                            {
                                //if connection doesn't already exists, make a new one
                                if ((tmpInt = nodeConnections.FindIndex(delegate(Connections c)
                                       { return c.vertical == true && c.locx == locx && c.locy == locy; })) == (int)GameEnums.Connection.BNE)
                                {
                                    tmpConnection = new Connections();
                                    tmpConnection.bBlue = true;
                                    tmpConnection.locx = locx;
                                    tmpConnection.locy = locy;
                                    tmpConnection.vertical = true;

                                    tmpConnection.nodeA = t;
                                    tmpConnection.nodeB = gameboard[locx, locy + 1].node;

                                    // This is a vertical placement, 7.5 along y and not rotated.
                                    tmpConnection.gsprite = new BasicModel(new Vector3(GameGlobals.GameBoardStartX + (locx * GameGlobals.GameBoardPieceGap), GameGlobals.GameBoardStartY + (locy * GameGlobals.GameBoardPieceGap) + 7.5f, 0.0f), "", "");
                                    tmpConnection.gsprite.modelAsset = mdlConnectorBlue.modelAsset;

                                    nodeConnections.Add(tmpConnection);
                                    connected = true;
                                }
                                else
                                {
                                    // Same sharing rule for a vertical link that blue lacks.
                                    if (nodeConnections[tmpInt].bBlue == false)
                                    {
                                        nodeConnections[tmpInt].bGreen = true;
                                        nodeConnections[tmpInt].bBlue = true;
                                        nodeConnections[tmpInt].bRed = true;
                                        nodeConnections[tmpInt].bYellow = true;
                                        nodeConnections[tmpInt].gsprite.modelAsset = mdlConnector.modelAsset;

                                        connected = true;
                                    }
                                }
                            }
                            break;

                        // Bottom: keyed by locy - 1, the same key the top case produces from the
                        // lower cell.
                        case (int)GameEnums.NodeDirection.bottom:
                            if (locy - 1 > -1)
                            {
                                if ((tmpInt = nodeConnections.FindIndex(delegate(Connections c)
                                       { return c.vertical == true && c.locx == locx && c.locy == locy - 1; })) == (int)GameEnums.Connection.BNE)
                                {
                                    tmpConnection = new Connections();
                                    tmpConnection.bBlue = true;
                                    tmpConnection.locx = locx;
                                    tmpConnection.locy = locy - 1;
                                    tmpConnection.vertical = true;

                                    tmpConnection.nodeA = t;
                                    tmpConnection.nodeB = gameboard[locx, locy - 1].node;

                                    // Placement uses key row locy - 1 plus 7.5 along y.
                                    tmpConnection.gsprite = new BasicModel(new Vector3(GameGlobals.GameBoardStartX + (locx * GameGlobals.GameBoardPieceGap), GameGlobals.GameBoardStartY + ((locy - 1) * GameGlobals.GameBoardPieceGap) + 7.5f, 0.0f), "", "");
                                    tmpConnection.gsprite.modelAsset = mdlConnectorBlue.modelAsset;

                                    nodeConnections.Add(tmpConnection);
                                    connected = true;
                                }
                                else
                                {
                                    // Blue already on the link gives false. Otherwise it becomes
                                    // shared and switches to the neutral model.
                                    if (nodeConnections[tmpInt].bBlue == false)
                                    {
                                        nodeConnections[tmpInt].bGreen = true;
                                        nodeConnections[tmpInt].bBlue = true;
                                        nodeConnections[tmpInt].bRed = true;
                                        nodeConnections[tmpInt].bYellow = true;
                                        nodeConnections[tmpInt].gsprite.modelAsset = mdlConnector.modelAsset;

                                        connected = true;
                                    }
                                }
                            }
                            break;
                        // An unmatched rnd produces no link.
                        default:
                            connected = false;
                            break;
                    }
                    break;

                //---------------------------------------------------------
                case GameEnums.PlayerColor.Yellow:
                    // Yellow block. It has the same structure as the others, with bYellow and the
                    // yellow connector model.
                    switch (rnd)
                    {
                        // Right: the key is the current cell with vertical false. The guard
                        // rejects the last column.
                        case (int)GameEnums.NodeDirection.right:
                            if (locx + 1 < GameGlobals.GameBoardSizeX)
                            {
                                //if connection doesn't already exists, make a new one
                                if ((tmpInt = nodeConnections.FindIndex(delegate(Connections c)
                                       { return c.vertical == false && c.locx == locx && c.locy == locy; })) == (int)GameEnums.Connection.BNE)
                                {
                                    tmpConnection = new Connections();
                                    tmpConnection.bYellow = true;
                                    tmpConnection.locx = locx;
                                    tmpConnection.locy = locy;
                                    tmpConnection.vertical = false;

                                    tmpConnection.nodeA = t;
                                    // nodeB is the node of the cell to the right, and nodeA is t.
                                    tmpConnection.nodeB = gameboard[locx + 1, locy].node;

                                    tmpConnection.gsprite = new BasicModel(new Vector3(GameGlobals.GameBoardStartX + (locx * GameGlobals.GameBoardPieceGap) + 7.5f, GameGlobals.GameBoardStartY + (locy * GameGlobals.GameBoardPieceGap), 0.0f), "", "");
                                    tmpConnection.gsprite.Rotation = MathHelper.ToRadians(90f);
                                    tmpConnection.gsprite.modelAsset = mdlConnectorYellow.modelAsset;

                                    nodeConnections.Add(tmpConnection);
                                    connected = true;
                                }
                                else
                                {
                                    // Yellow already on the link gives false. A link created by
                                    // another colour becomes shared by all four.
                                    if (nodeConnections[tmpInt].bYellow == false)
                                    {
                                        nodeConnections[tmpInt].bGreen = true;
                                        nodeConnections[tmpInt].bBlue = true;
                                        nodeConnections[tmpInt].bRed = true;
                                        nodeConnections[tmpInt].bYellow = true;
                                        nodeConnections[tmpInt].gsprite.modelAsset = mdlConnector.modelAsset;

                                        connected = true;
                                    }
                                }
                            }
                            break;

                        // Left: the key is column locx - 1. The guard rejects column 0.
                        case (int)GameEnums.NodeDirection.left:
                            if (locx - 1 > -1)
                            {
                                //if connection doesn't already exists, make a new one
                                if ((tmpInt = nodeConnections.FindIndex(delegate(Connections c)
                                       { return c.vertical == false && c.locx == locx - 1 && c.locy == locy; })) == (int)GameEnums.Connection.BNE)
                                {
                                    tmpConnection = new Connections();
                                    tmpConnection.bYellow = true;
                                    tmpConnection.locx = locx - 1;
                                    tmpConnection.locy = locy;
                                    tmpConnection.vertical = false;

                                    tmpConnection.nodeA = t;
                                    tmpConnection.nodeB = gameboard[locx - 1, locy].node;

                                    // The position comes from column locx - 1 plus 7.5 along x,
                                    // rotated 90 degrees on the next line.
                                    tmpConnection.gsprite = new BasicModel(new Vector3(GameGlobals.GameBoardStartX + ((locx - 1) * GameGlobals.GameBoardPieceGap) + 7.5f, GameGlobals.GameBoardStartY + (locy * GameGlobals.GameBoardPieceGap), 0.0f), "", "");
                                    tmpConnection.gsprite.Rotation = MathHelper.ToRadians(90f);
                                    tmpConnection.gsprite.modelAsset = mdlConnectorYellow.modelAsset;

                                    nodeConnections.Add(tmpConnection);
                                    connected = true;
                                }
                                else
                                {
                                    // Same sharing rule as the other colours.
                                    if (nodeConnections[tmpInt].bYellow == false)
                                    {
                                        nodeConnections[tmpInt].bGreen = true;
                                        nodeConnections[tmpInt].bBlue = true;
                                        nodeConnections[tmpInt].bRed = true;
                                        nodeConnections[tmpInt].bYellow = true;
                                        nodeConnections[tmpInt].gsprite.modelAsset = mdlConnector.modelAsset;

                                        connected = true;
                                    }
                                }
                            }
                            break;

                        // Top: the key is the current cell with vertical true. The guard rejects
                        // the top row.
                        case (int)GameEnums.NodeDirection.top:
                            if (locy + 1 < GameGlobals.GameBoardSizeY)
                            {
                                //if connection doesn't already exists, make a new one
                                if ((tmpInt = nodeConnections.FindIndex(delegate(Connections c)
                                       { return c.vertical == true && c.locx == locx && c.locy == locy; })) == (int)GameEnums.Connection.BNE)
                                {
                                    tmpConnection = new Connections();
                                    tmpConnection.bYellow = true;
                                    tmpConnection.locx = locx;
                                    tmpConnection.locy = locy;
                                    tmpConnection.vertical = true;

                                    tmpConnection.nodeA = t;
                                    // nodeB is the node in the row above, and nodeA is t.
                                    tmpConnection.nodeB = gameboard[locx, locy + 1].node;

                                    tmpConnection.gsprite = new BasicModel(new Vector3(GameGlobals.GameBoardStartX + (locx * GameGlobals.GameBoardPieceGap), GameGlobals.GameBoardStartY + (locy * GameGlobals.GameBoardPieceGap) + 7.5f, 0.0f), "", "");
                                    tmpConnection.gsprite.modelAsset = mdlConnectorYellow.modelAsset;

                                    nodeConnections.Add(tmpConnection);
                                    connected = true;
                                }
                                else
                                {
                                    // A vertical link yellow lacks is opened to every colour and
                                    // shown with the neutral model.
                                    if (nodeConnections[tmpInt].bYellow == false)
                                    {
                                        nodeConnections[tmpInt].bGreen = true;
                                        nodeConnections[tmpInt].bBlue = true;
                                        nodeConnections[tmpInt].bRed = true;
                                        nodeConnections[tmpInt].bYellow = true;
                                        nodeConnections[tmpInt].gsprite.modelAsset = mdlConnector.modelAsset;

                                        connected = true;
                                    }
                                }
                            }
                            break;

                        // Bottom: the key is row locy - 1. The guard rejects row 0.
                        case (int)GameEnums.NodeDirection.bottom:
                            if (locy - 1 > -1)
                            {
                                if ((tmpInt = nodeConnections.FindIndex(delegate(Connections c)
                                       { return c.vertical == true && c.locx == locx && c.locy == locy - 1; })) == (int)GameEnums.Connection.BNE)
                                {
                                    tmpConnection = new Connections();
                                    tmpConnection.bYellow = true;
                                    tmpConnection.locx = locx;
                                    tmpConnection.locy = locy - 1;
                                    tmpConnection.vertical = true;

                                    tmpConnection.nodeA = t;
                                    tmpConnection.nodeB = gameboard[locx, locy - 1].node;

                                    // Placement uses key row locy - 1 plus 7.5 along y, with no
                                    // rotation.
                                    tmpConnection.gsprite = new BasicModel(new Vector3(GameGlobals.GameBoardStartX + (locx * GameGlobals.GameBoardPieceGap), GameGlobals.GameBoardStartY + ((locy - 1) * GameGlobals.GameBoardPieceGap) + 7.5f, 0.0f), "", "");
                                    tmpConnection.gsprite.modelAsset = mdlConnectorYellow.modelAsset;

                                    nodeConnections.Add(tmpConnection);
                                    connected = true;
                                }
                                else
                                {
                                    // Yellow already on the link gives false. Otherwise all flags
                                    // are set.
                                    if (nodeConnections[tmpInt].bYellow == false)
                                    {
                                        nodeConnections[tmpInt].bGreen = true;
                                        nodeConnections[tmpInt].bBlue = true;
                                        nodeConnections[tmpInt].bRed = true;
                                        nodeConnections[tmpInt].bYellow = true;
                                        nodeConnections[tmpInt].gsprite.modelAsset = mdlConnector.modelAsset;

                                        connected = true;
                                    }
                                }
                            }
                            break;
                        // Reached for an rnd with no matching direction.
                        default:
                            connected = false;
                            break;
                    }
                    break;
            }

            // A true result means the list either grew by one record or had one record turned into
            // a shared link.
            return connected;
        }

        //clear the checked flag on all the connections
        private void ClearConnections()
        {
            // Walks the list by index and sets Checked to false on each connection. With an empty
            // list the loop does nothing.
            for (int i = 0; i < nodeConnections.Count; i++)
            {
                // Only Checked is touched. Colour flags, endpoints and models are left as they
                // are.
                nodeConnections[i].Checked = false;
            }
        }
    }
}
