/*
 * Ring length choices with explicit values. VeryShort is 3 and Short is 4, both after VeryLong at
 * 2, so stored numbers depend on these exact assignments and not on member order. Each Description
 * equals its member name.
 */
namespace SyvoVo
{
	public enum RingLength
	{
		[System.ComponentModel.Description("Normal")]
		Normal = 0,
		[System.ComponentModel.Description("Long")]
		Long = 1,
		[System.ComponentModel.Description("VeryLong")]
		VeryLong = 2,
		[System.ComponentModel.Description("VeryShort")]
		VeryShort = 3,
		[System.ComponentModel.Description("Short")]
		Short = 4,
	}
}
