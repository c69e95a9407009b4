namespace I2.Loc
{
	public enum eLanguageDataFlags
	{
		/// <summary>
		/// DISABLED is the value 1; 0 means that no flag is set.
		/// </summary>
		DISABLED = 1	// User disabled the language
	}
}
