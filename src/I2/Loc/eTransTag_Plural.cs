/*
 * Translation variant tags by plural form: any, zero, one or many.
 */
using UnityEngine;

namespace I2.Loc
{
	public enum eTransTag_Plural
	{
		Any,
		Zero,
		One,
		Many
	}
}
