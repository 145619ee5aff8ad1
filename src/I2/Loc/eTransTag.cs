/*
 * Tags that select translation variants by plural count and by input device, each enum starting
 * with Any as its default.
 */
using UnityEngine;

namespace I2.Loc
{
	#region Plurals
	public enum eTransTag_Plural
	{
		Any,
		Zero,	// 0 apples
		One,	// 1 apple
		Many,	// 2 apples
	}
	#endregion

	#region Inputs
	public enum eTransTag_Input
	{
		Any,
		PC,	//[i2b-pc]
		Touch,	//[i2b-touch]
	}
	#endregion
}
