/*
 * Bit flags naming correction kinds, combined with bitwise OR, plus a separate extended flag set.
 */
using System;

namespace GaldaLix.Model.Data.info
{
	[Flags]
	public enum AutoCorrectionType
	{
		NoFunction = 0,
		Color = 1,
		Screen = 2,
		LightSource = 4,
		RefreshMode = 8,
		AllFlags = 63,
	}

	[Flags]
	public enum AutoCorrectionTypeEx
	{
		NoFunction = 0,
		Angle = 1,
		AllFlags = 1,
	}
}
