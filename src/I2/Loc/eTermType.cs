using UnityEngine;

namespace I2.Loc
{
	public enum eTermType
	{
		/// <summary>
		/// Text is 0, so it is the default term type; Object is 7.
		/// </summary>
		Text,		// The term is just regular text
		Font,		// The term is a path to a font asset
		Texture,	// The term is a path to an asset of type texture
		AudioClip,	// The term is a path to an asset of type Audio
		GameObject,	// The term is a path to a prefab
		Sprite,		// The term is a path to a sprite asset
		Material,	// The term is a path to a material asset
		Object,		// the term is a path to an asset of type UnityObject that is not any of the above types (shaders for exampler)
	}
}
