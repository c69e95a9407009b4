/*
 * Translation variant tags by input kind: any, PC or touch.
 */
namespace I2.Loc
{
	public enum eTransTag_Input
	{
		Any, PC, Touch
	}
}
