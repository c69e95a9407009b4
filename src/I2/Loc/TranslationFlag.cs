/*
 * Byte flags for auto-translated terms; AutoTranslated_All sets every bit, 255.
 */
using UnityEngine;

#pragma warning disable
namespace I2.Loc
{
	public enum TranslationFlag : byte
	{
		AutoTranslated_Normal	= 1,
		AutoTranslated_Touch	= 2,
		AutoTranslated_All		= 255,
	}
}
