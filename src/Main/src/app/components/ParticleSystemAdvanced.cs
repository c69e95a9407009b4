/*
 * Assigns a particle system's renderer a material built from _Texture, chosen by the _Colorize and
 * _BlendModeAdd flags, and can destroy its GameObject once the particles finish. Materials are
 * kept in a static cache keyed by texture, so every instance using the same texture and flags
 * shares one Material. OnEnable must run Init before Refresh, because Update reads the
 * ParticleSystem reference that Init fetches. OnDisable removes the material from the renderer but
 * leaves it in the cache.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Main.src.app.components
{
    [RequireComponent(typeof(ParticleSystem))]
    [ExecuteInEditMode]
    public class ParticleSystemAdvanced : MonoBehaviour
    {
        ParticleSystem m_ParticleSystem;

        public bool _AutoDestroy = true;

        public bool _Colorize = true;
        
        public bool _BlendModeAdd = false;

        public Texture2D _Texture;

        /// <summary>
        /// Shared by every instance for the whole run; an entry is added the first time a texture
        /// is refreshed, and nothing shown removes entries or destroys their materials.
        /// </summary>
        public static Dictionary<Texture2D, MaterialStorage> DICTONARY = new Dictionary<Texture2D, MaterialStorage>();

        /// <summary>
        /// Init sets this only when it is null and OnDestroy sets it back to null; nothing here
        /// reads its color value.
        /// </summary>
        private Color? m_Inicialized;

        void OnEnable()
        {
            Init();
            // Refresh runs on every enable, so a texture or flag changed while disabled is applied
            // on the next enable.
            Refresh();
        }

        public void Init()
        {
            if (m_Inicialized == null)
            {
                m_Inicialized = new Color();
            }

            m_ParticleSystem = GetComponent<ParticleSystem>();
        }

        void OnDisable()
        {
            Renderer ren = GetComponent<Renderer>();
            // Only the renderer's reference is cleared; the cached Material stays in the
            // dictionary for reuse.
            ren.sharedMaterial = null;
        }

        void OnDestroy()
        {
            m_Inicialized = null;
        }

        /// <summary>
        /// Does nothing when _Texture is null. Otherwise it selects one of four cached slots,
        /// creating the material only when that slot is empty. Example: _Colorize true and
        /// _BlendModeAdd false use _ColorizeNormal with the ColorizeBasic shader, while both false
        /// use _Normal with SpriteAlpha.
        /// </summary>
        private void Refresh()
        {
            if (_Texture != null)
            {
                if (!DICTONARY.ContainsKey(_Texture))
                {
                    DICTONARY[_Texture] = new MaterialStorage();
                }
                MaterialStorage d = DICTONARY[_Texture];

                Material mat;
                if (_Colorize)
                {
                    if (_BlendModeAdd)
                    {
                        if (d._ColorizeAdd == null)
                        {
                            mat = new Material(Shader.Find("ts/fast/ColorizeBasic"));
                            mat.SetTexture("_MainTex", _Texture);

                            // Only the additive colorize variant sets these factors (source alpha,
                            // destination one); the normal colorize variant keeps the shader's own
                            // values for them.
                            mat.SetInt("MySrcMode", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                            mat.SetInt("MyDstMode", (int)UnityEngine.Rendering.BlendMode.One);
                            d._ColorizeAdd = mat;
                        }
                        mat = d._ColorizeAdd;
                    }
                    else
                    {
                        if (d._ColorizeNormal == null)
                        {
                            mat = new Material(Shader.Find("ts/fast/ColorizeBasic"));
                            mat.SetTexture("_MainTex", _Texture);
                            d._ColorizeNormal = mat;
                        }
                        mat = d._ColorizeNormal;
                    }
                }
                else
                {
                    if (_BlendModeAdd)
                    {
                        if (d._Add == null)
                        {
                            mat = new Material(Shader.Find("ts/fast/SpriteAdd"));
                            mat.SetTexture("_MainTex", _Texture);
                            
                            d._Add = mat;
                        }
                        mat = d._Add;
                    }
                    else
                    {
                        if (d._Normal == null)
                        {
                            mat = new Material(Shader.Find("ts/fast/SpriteAlpha"));
                            mat.SetTexture("_MainTex", _Texture);
                            d._Normal = mat;
                        }
                        mat = d._Normal;
                    }
                }

                Renderer ren = GetComponent<Renderer>();

                // sharedMaterial is assigned so renderers keep pointing at the cached instance,
                // meaning any change to that Material affects every system using the same texture
                // and mode.
                ren.sharedMaterial = mat;
            }
        }

        public void Update()
        {
            if (_AutoDestroy)
            {
                // IsAlive is false once the system and its particles have finished, so the object
                // is removed right after the last particle dies.
                if (!m_ParticleSystem.IsAlive())
                {
                    UnityEngine.Object.Destroy(gameObject);
                }
            }
        }
    }

    /// <summary>
    /// One cache slot per combination of colorize and additive flags for a single texture; empty
    /// slots are filled lazily by Refresh.
    /// </summary>
    public class MaterialStorage
    {
        public Material _Normal;
        public Material _Add;
        public Material _ColorizeAdd;
        public Material _ColorizeNormal;
    }

}
