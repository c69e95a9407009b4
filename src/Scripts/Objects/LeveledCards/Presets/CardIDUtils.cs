/*
 * Maps between CardID enum values and lowercase string IDs through a single ordered string table,
 * where each string's index is its enum value. ToStringID indexes into the table, and ToEnum
 * searches it with Array.IndexOf, returning CardID.Undefined when no string matches.
 */
using Assets.Scripts.Objects.LeveledCards.Presets;
using System;

namespace Assets.Scripts.Objects.LeveledCards.Presets
{
    public class CardIDUtils
    {
        public static string Lion = "lion";
        public static string Tiger = "tiger";
        public static string Fox = "fox";
        public static string Fly = "fly";
        public static string Rhino = "rhino";
        public static string Crocodile = "crocodile";
        public static string Eagle = "eagle";
        public static string Frog = "frog";
        public static string Raccoon = "raccoon";
        public static string Dog = "dog";
        public static string Panda = "panda";
        public static string Panther = "panther";
        public static string Rabbit = "rabbit";
        public static string Penguin = "penguin";
        public static string Salamander = "salamander";
        public static string Turtle = "turtle";
        public static string Cow = "cow";
        public static string Beaver = "beaver";
        public static string Chameleon = "chameleon";
        public static string Cat = "cat";
        public static string Giraffe = "giraffe";
        public static string Monkey = "monkey";
        public static string Squirell = "squirell";
        public static string Moose = "moose";
        public static string Gorilla = "gorilla";
        public static string Mammoth = "mammoth";
        public static string Toucan = "toucan";
        public static string Zebra = "zebra";
        public static string Owl = "owl";
        public static string Hyena = "hyena";
        public static string Bear = "bear";
        public static string Sheep = "sheep";
        public static string Donkey = "donkey";
        public static string Hippo = "hippo";
        public static string Elephant = "elephant";
        public static string Duck = "duck";
        public static string Horse = "horse";
        public static string Goat = "goat";
        public static string Rat = "rat";
        public static string Pig = "pig";
        public static string Snake = "snake";
        public static string Parrot = "parrot";
        public static string Shark = "shark";
        public static string Bee = "bee";
        public static string Hedgehog = "hedgehog";
        public static string Skunk = "skunk";
        public static string Unicorn = "unicorn";
        public static string Dragon = "dragon";
        public static string Phoenix = "phoenix";
        public static string Sphinx = "sphinx";
        public static string Undefined = "UNDEF";
        /// <summary>
        /// Static fields are set in textual order, so Default and DefaultSecond copy the values Cat
        /// and Rabbit already hold.
        /// </summary>
        public static string Default = Cat;
        public static string DefaultSecond = Rabbit;

        /// <summary>
        /// Position in this array is the numeric CardID value, with Undefined at index 0, so the
        /// order must match the CardID enum. The array holds the strings present at type
        /// initialization, so assigning a public field later does not change it.
        /// </summary>
        private static readonly string[] PlayerIDStrings = {
            Undefined ,
            Lion,
            Tiger,
            Fox,
            Fly,
            Rhino,
            Crocodile,
            Eagle,
            Frog,
            Raccoon,
            Dog,
            Panda,
            Panther,
            Rabbit,
            Penguin,
            Salamander,
            Turtle,
            Cow,
            Beaver,
            Chameleon,
            Cat,
            Giraffe,
            Monkey,
            Squirell,
            Moose,
            Gorilla,
            Mammoth,
            Toucan,
            Zebra,
            Owl,
            Hyena,
            Bear,
            Sheep,
            Donkey,
            Hippo,
            Elephant,
            Duck,
            Horse,
            Goat,
            Rat,
            Pig,
            Snake,
            Parrot,
            Shark,
            Bee,
            Hedgehog,
            Skunk,
            Unicorn,
            Dragon,
            Phoenix,
            Sphinx
        };

        /// <summary>
        /// Returns null for an enum value at or beyond the table length.
        /// </summary>
        public static string ToStringID(CardID cardEnumId)
        {
            int index = (int)cardEnumId;

            if (index < PlayerIDStrings.Length)
            {
                return PlayerIDStrings[index];
            }

            return null;
        }

        /// <summary>
        /// The match is exact and case-sensitive, so "Lion" does not match "lion" and yields
        /// CardID.Undefined.
        /// </summary>
        public static CardID ToEnum(string playerStringID)
        {
            int id = Array.IndexOf(PlayerIDStrings, playerStringID);

            if (id < 0)
            {
                return CardID.Undefined;
            }

            return (CardID)id;
        }
    }
}
