/*
 * Ten packing categories with explicit values 0 to 9.
 */
namespace com.talrerex.HurricaneXOL.Engine
{
	public enum PackingOptions
	{
		Default = 0,
		Material = 1,
		Renderable = 2,
		UI = 3,
		Skeleton = 4,
		A3D = 5,
		Gamedata = 6,
		Scene = 7,
		Sfx = 8,
		Misc = 9,
	}
}
