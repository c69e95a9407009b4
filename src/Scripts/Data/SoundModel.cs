/*
 * Holds the game's audio clips as public fields and applies the saved sound and music mute
 * settings. It also lets chosen clips be swapped for placeholders that are loaded later from
 * Resources. In Awake, reflection walks every public field. An AudioClip field whose name is
 * listed in m_AudioPropertyName, and whose clip is not in _IgnoreListOnBuild, gets a silent
 * one-sample clip, and that placeholder is mapped to the matching entry of m_AudioUrl. Inicialize
 * takes such a placeholder, loads the real clip from that path, writes it back into the field and
 * returns it. The two lists are parallel: entry i of one pairs with entry i of the other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Core.Saving;
using UnityEngine;
using System.Reflection;

namespace Assets.Scripts.Data
{
    public class SoundModel : MonoBehaviour
    {

        /// <summary>
        /// Awake assigns this, so it refers to the most recently awakened instance.
        /// </summary>
        public static SoundModel Instance;

        public List<AudioClip> _IgnoreListOnBuild;

        public bool Release;
        [SerializeField][HideInInspector]
        bool _release;

        Dictionary<AudioClip, String> m_EmptyAudioAndUrl;
        public List<String> m_AudioPropertyName;
        public List<String> m_AudioUrl;



        [Header("Music")]
        public AudioClip Music;

        [Header("UI")]
        public AudioClip ButtonClick;
        public AudioClip AchievementAcquired;
        public AudioClip LockedCharacter;
        public AudioClip UnlockCharacter;
        public AudioClip UpgradeBought;
        public AudioClip PlayerUpgradeComplete;
        public AudioClip InsufficientFunds;
        public AudioClip CoinOneTime;
        public AudioClip CoinThreeTimes;
        public AudioClip CurrencyPop;
        public AudioClip PiggyBankBreak;
        public AudioClip PiggyShaking;
        public AudioClip Coins;
        public AudioClip Reward;
        public AudioClip LuckyWheelTick;


        [Header("Effects")]
        public AudioClip EffectLabLightning;
        public AudioClip EffectLabDraw;
        public AudioClip EffectBuildStart;
        public AudioClip EffectBuildDone;
        public AudioClip EffectLargeBall;
        public AudioClip EffectSmallBall;
        public AudioClip EffectIce;
        public AudioClip EffectBubblegum;
        public AudioClip EffectSlime;
        public AudioClip EffectGrow;
        public AudioClip EffectShrink;
        public AudioClip EffectGypsum;
        public AudioClip EffectHelm;
        public AudioClip EffectJump;
        public AudioClip EffectReverse;
        public AudioClip EffectSpeed;
        public AudioClip EffectStrength;
        public AudioClip EffectInvisible;
        public AudioClip EffectWeakness;
        public AudioClip EffectCash;
        public AudioClip EffectFart;
        public AudioClip EffectAffectedByFart;
        public AudioClip EffectShield;
        public AudioClip EffectAffectedByPunch;
        public AudioClip EffectBoot;
        public AudioClip EffectToiletBell;
        public AudioClip PowerUp;
        public AudioClip PowerDown;

        [Header("Level")]
        public AudioClip MatchStart;
        public AudioClip BallHit;
        public AudioClip BallPlayerHit;
        public AudioClip Jump;
        public AudioClip Goal;
        public AudioClip Kick;
        public AudioClip CrossBarHit;
        public AudioClip BallKick;
        public AudioClip CrossBar;
        public AudioClip Referee;
        public AudioClip Cheer;
        public AudioClip MatchWon;
        public AudioClip MatchLost;
        public AudioClip TournamentWon;

        /// <summary>
        /// Unity does not serialize the dictionary, so this constructor is where it gets created.
        /// </summary>
        public SoundModel()
        {
            m_AudioPropertyName = new List<string>();
            m_AudioUrl = new List<string>();

            m_EmptyAudioAndUrl = new Dictionary<AudioClip, string>();
        }


        /// <summary>
        /// Mutes or unmutes effects, stores the choice in application data and saves that storage
        /// at once. SetIsMusicEnabled does the same for music.
        /// </summary>
        public void SetIsSoundEnabled(bool isSoundEnabled)
        {
            SoundManager.MuteSFX(!isSoundEnabled);
            GlobalData.ApplicationData.SoundEnabled = isSoundEnabled;
            GlobalData.ApplicationDS.Save();
        }

        public void SetIsMusicEnabled(bool isMusicEnabled)
        {
            SoundManager.MuteMusic(!isMusicEnabled);
            GlobalData.ApplicationData.MusicEnabled = isMusicEnabled;
            GlobalData.ApplicationDS.Save();
        }

        void Awake()
        {
            Instance = this;

            Type type = GetType();
            // GetFields with no flags returns only public fields, so a private clip field would
            // never be replaced.
            FieldInfo[] fiArr = type.GetFields();
            foreach (FieldInfo fi in fiArr)
            {

                AudioClip value = fi.GetValue(this) as AudioClip;

                // The type test comes first, and _IgnoreListOnBuild must be assigned, or Contains
                // throws on the first AudioClip field.
                if (fi.FieldType == typeof(AudioClip) && !_IgnoreListOnBuild.Contains(value))
                {
                    int index = m_AudioPropertyName.IndexOf(fi.Name);
                    if (index != -1)
                    {
                        // Each replaced field gets its own new clip of one sample, one channel and
                        // frequency 1, filled with a zero sample. Each placeholder is a separate
                        // object, so it works as a unique dictionary key.
                        AudioClip emptyAudioClip = AudioClip.Create("empty", 1, 1, 1, false);
                        float[] data = new float[1];
                        emptyAudioClip.SetData(data, 0);

                        m_EmptyAudioAndUrl[emptyAudioClip] = m_AudioUrl[index];
                        fi.SetValue(this, emptyAudioClip);
                    }

                }
            }

        }

        void Start()
        {
            // Start reapplies the saved mute settings each time this component starts.
            SoundManager.MuteSFX(!GlobalData.ApplicationData.SoundEnabled);
            SoundManager.MuteMusic(!GlobalData.ApplicationData.MusicEnabled);
        }

        public AudioClip Inicialize(AudioClip audio)
        {


            // The argument must be a placeholder created in Awake. Any other clip makes this
            // dictionary lookup throw KeyNotFoundException.
            String url = m_EmptyAudioAndUrl[audio];
            // The field name is found by searching for the URL, so when several names share a URL,
            // the first one paired with it is used.
            int index = m_AudioUrl.IndexOf(url);


            Type type = GetType();
            FieldInfo fi = type.GetField(m_AudioPropertyName[index]);
            // Resources.Load returns null when no clip exists at the path. That null is then
            // written into the field and returned.
            audio = Resources.Load<AudioClip>(url);

            // The placeholder's dictionary entry is left in place after the real clip is stored.
            fi.SetValue(this, audio);

            return audio;
        }

    }
}
