/*
 * CardDataSO is the flat serialized record for one card. CardsSO stores every record in a
 * serialized list and indexes it by ID in a dictionary, which InitializeAfterLoad rebuilds. GetSO
 * looks up a record and creates and registers one when the ID is missing.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Saving;
using UnityEngine;

namespace Assets.Scripts.Data.Cards
{
    [Serializable]
    public class CardDataSO
    {
        public string ID;
        public bool Unlck;
        public bool Own;
        public bool New;
        public int NumOfCards;
        public int Level;
        public int StrUpg;
        public int SpdUpg;
        public int JmpUpg;
    }

    public class CardsSO : ASaveObject
    {
        [SerializeField] private List<CardDataSO> _pData;

        /// <summary>
        /// This dictionary is not serialized. It must be rebuilt from _pData after each load.
        /// </summary>
        private readonly Dictionary<string, CardDataSO> _dataDictionary = new Dictionary<string, CardDataSO>();

        public override void WriteDefaults()
        {
            _pData = new List<CardDataSO>();
        }

        /// <summary>
        /// Must run after loading and before GetSO. Otherwise lookups miss and GetSO appends new
        /// records. Duplicate IDs in the list make Add throw.
        /// </summary>
        public void InitializeAfterLoad()
        {
            if (_pData == null)
                return;

            _dataDictionary.Clear();

            for (int i = 0; i < _pData.Count; i++)
            {
                CardDataSO so = _pData[i];
                _dataDictionary.Add(so.ID, so);
            }
        }

        public CardDataSO GetSO(string cardID)
        {
            CardDataSO so;
            // Missing IDs get a fresh, zeroed record, added to both the list (so it is saved) and
            // the index.
            if (!_dataDictionary.TryGetValue(cardID, out so))
            {
                so = new CardDataSO();
                so.ID = cardID;

                _pData.Add(so);
                _dataDictionary.Add(cardID, so);
            }

            return so;
        }
    }
}
