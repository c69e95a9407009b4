/*
 * Converts cup group enum values to and from their string IDs, using the enum's integer value as
 * the index into one array.
 */
using System;
using UnityEngine;

namespace Assets.ExternalAssets.DorlaVia.CupSystem.League
{
    public static class CupGroupExtensions
    {
        /// <summary>
        /// The order matters: the position of each string is the enum value it maps to, and index 0
        /// is the fallback for undefined values.
        /// </summary>
        private static readonly string[] CupGroupStringIDs = new string[]
        {
            "UNDEF",

              "GroupA",
              "GroupB",
              "GroupC",
              "GroupD",
              "GroupE",
              "GroupF",
              "GroupG",
              "GroupH",
        };

        /// <summary>
        /// Any value outside the array, such as a negative one or one past the last entry, maps to
        /// the string at index 0.
        /// </summary>
        public static string ToStringID(this CupGroupID cupGroupID)
        {
            int index = (int)cupGroupID;
            if (index < 0 || index >= CupGroupStringIDs.Length)
            {
                index = 0;
            }

            return CupGroupStringIDs[index];
        }

        /// <summary>
        /// A string not found in the array returns CupGroupID.Undefined; otherwise its array
        /// position is cast back to the enum.
        /// </summary>
        public static CupGroupID ToCupGroupID(this string cupGroupStringID)
        {
            int index = Array.IndexOf(CupGroupStringIDs, cupGroupStringID);
            if (index < 0)
            {
                return CupGroupID.Undefined;
            }
            return (CupGroupID)index;
        }
    }
}
