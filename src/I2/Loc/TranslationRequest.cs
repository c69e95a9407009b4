/*
 * Carries one term's source text and language, target language codes and results.
 */
using UnityEngine;

namespace I2.Loc
{
	public struct TranslationRequest
	{
		public string Term;

		public string Text;
		public string LanguageCode;
		public string[] TargetLanguagesCode;
		public string[] Results;
	}
}
