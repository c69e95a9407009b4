/*
 * Identifies a card by a player and a star count from 1 to 5, and keeps two derived strings in
 * step with them: the player's string ID, and a full ID made of that string, "_*" and the stars.
 * Every setter of PlayerID or Stars rebuilds the full ID. CardPresets uses the full ID as a
 * dictionary key and upgrade timers use it in their names. GetNewFromFullIDIfValid parses such a
 * string back into a new CardID.
 */
using System.Text;
using Assets.Scripts.Core.EditorUtils.EditorAtributes;
using Assets.Scripts.Objects.Player.presets.Ids;

namespace Assets.Scripts.Objects.Cards
{
    [System.Serializable]
    public class CardID
    {
        public static PlayerID DefaultPlayerID = PlayerID.Cat;
        /// <summary>
        /// Built from the Cat player and one star, which is the same player IsEqual substitutes for
        /// Undefined.
        /// </summary>
        public static CardID Default = new CardID(DefaultPlayerID, 1);

        [UnityEngine.SerializeField]
        private PlayerID _playerID; 
        
        [UnityEngine.SerializeField]
        [DisableInInspector]
        private string _fullID;

        [UnityEngine.SerializeField]
        [DisableInInspector]
        private string _playerStringID;

        [UnityEngine.SerializeField]
        [UnityEngine.Range(1, 5)]
        private int _stars = 1;

        /// <summary>
        /// Shared by every instance and reused by GetCardFullID. It is cleared to length zero
        /// before each build rather than allocated per call.
        /// </summary>
        private static StringBuilder _strBuilder;

        /// <summary>
        /// Leaves the derived strings as serialization restores them; UpdateIDs recomputes them
        /// from the player and stars.
        /// </summary>
        public CardID()
        {
        }

        /// <summary>
        /// The PlayerID setter runs last and replaces the given string with the string ID of the
        /// parsed enum, rebuilding FullID from that.
        /// </summary>
        public CardID(string playerStringID, int stars)
        {
            this.PlayerStringID = playerStringID;
            this.Stars = stars;
            this.FullID = GetCardFullID(PlayerStringID, Stars);
            this.PlayerID = PlayerIDUtils.ToEnum(PlayerStringID);
        }

        public CardID(PlayerID playerID, int stars)
        {
            this.PlayerID = playerID;
            this.Stars = stars;
            this.PlayerStringID = PlayerIDUtils.ToStringID(PlayerID);
            this.FullID = GetCardFullID(PlayerStringID, Stars);
        }

        public PlayerID PlayerID { get { return _playerID; } set { SetPlayerID(value); } }
        public string FullID { get { return _fullID; } private set { _fullID = value; } }
        public int Stars { get { return _stars; } set { SetStars (value); } }
        public string PlayerStringID { get { return _playerStringID; } private set { _playerStringID = value; } }

        /// <summary>
        /// Reassigning each property runs its setter. Stars first rebuilds FullID from the stored
        /// string ID, then PlayerID recomputes the string ID and rebuilds FullID again, so all
        /// derived fields match the serialized player and stars.
        /// </summary>
        public void UpdateIDs()
        {
            Stars = Stars;
            PlayerID = PlayerID;
        }

        /// <summary>
        /// An Undefined player counts as DefaultPlayerID on either side, so Undefined and Cat with
        /// the same stars compare equal. Stars must match exactly, and a null argument is never
        /// equal.
        /// </summary>
        public bool IsEqual(CardID cardID)
        {
	        if(cardID == null)
                return false;

            PlayerID playerId = (this.PlayerID == PlayerID.Undefined) ? DefaultPlayerID : PlayerID;
            PlayerID comapareId = (cardID.PlayerID == PlayerID.Undefined) ? DefaultPlayerID : cardID.PlayerID;
            return Stars == cardID.Stars && playerId == comapareId;
        }

        public CardID Copy()
        {
            return new CardID(PlayerID, Stars);
        }

        public override string ToString()
        {
            return base.ToString() + " " + FullID;
        }

        /// <summary>
        /// Returns null when the string fails any check in GetPlayerID, so callers get either a
        /// full valid ID or nothing.
        /// </summary>
        public static CardID GetNewFromFullIDIfValid(string fullID)
        {
            PlayerID playerID;
            int stars;
            if (GetPlayerID(fullID, out playerID, out stars))
                return new CardID(playerID, stars);

            return null;
        }

	    private void SetPlayerID(PlayerID value)
	    {
		    _playerID = value;
		    PlayerStringID = PlayerIDUtils.ToStringID(_playerID);
		    FullID = GetCardFullID(PlayerStringID, _stars);
	    }

        private void SetStars(int value)
        {
            _stars = value;
            FullID = GetCardFullID(PlayerStringID, _stars);
        }

        /// <summary>
        /// Example: player string "x" with 3 stars yields "x_*3".
        /// </summary>
        private static string GetCardFullID(string playerID, int stars)
        {
            if (_strBuilder == null)
                _strBuilder = new StringBuilder(30);

            _strBuilder.Length = 0;
            _strBuilder.Append(playerID);//playerID
            _strBuilder.Append("_*");
            _strBuilder.Append(stars);   //stars

            return _strBuilder.ToString();
        }

        /// <summary>
        /// Takes everything but the last three characters as the player string and the final
        /// character as the star digit, so only single-digit stars parse. Example: "x_*3" gives
        /// player "x" and stars 3.
        /// </summary>
        private static bool GetPlayerID(string playerFullID, out PlayerID basePlayerID, out int stars)
        {
            basePlayerID = PlayerID.Undefined;
            stars = 0;

            // Under four characters there is no room for a player string plus the three-character
            // suffix.
            if(playerFullID == null || playerFullID.Length < 4)
                return false;

            basePlayerID = PlayerIDUtils.ToEnum(playerFullID.Substring(0, playerFullID.Length - 3));
            if (!int.TryParse(playerFullID.Substring(playerFullID.Length - 1, 1), out stars))
                return false;

            // An unknown player string maps to Undefined and fails here. The out values may still
            // hold partial results when false is returned.
            if (basePlayerID == PlayerID.Undefined || stars < 1 || stars > 5)
                return false;

            return true;
        }
    }
}
