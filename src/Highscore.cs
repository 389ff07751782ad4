/*
 * Holds one high-score entry: a score and the player name it belongs to.
 */
using System.Xml.Serialization;

namespace LanroTor
{
    public class Highscore
    {
        public int Score;
        public string PlayerName;
    }
}
