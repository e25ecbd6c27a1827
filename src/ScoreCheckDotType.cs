/*
 * Translates a tile's numeric value into its DotType: each power of two from 4 to 4096 has its own
 * entry, and any other number, such as 2, 0 or 8192, yields DotType.Cleared.
 */
using UnityEngine;

public class ScoreCheckDotType 
{
	public static DotType AssignDotType(int number)
	{
		switch (number)
		{
			case 4:     return DotType.Dot4;
			case 8:     return DotType.Dot8;
			case 16:    return DotType.Dot16;
			case 32:    return DotType.Dot32;
			case 64:    return DotType.Dot64;

			case 128:    return DotType.Dot128;
			case 256:    return DotType.Dot256;
			case 512:    return DotType.Dot512;
			case 1024:    return DotType.Dot1024;
			case 2048:    return DotType.Dot2048;
            case 4096:    return DotType.Dot4096;

            default:
				return DotType.Cleared;
		}
	}
}
