/*
 * Keeps text labels keyed by ID. GetIndex turns an ID into an array position by linear search and
 * returns the first match.
 */
using System.Xml.Serialization;
using System;
using System.Runtime.CompilerServices;

namespace com.talrerex.HurricaneXOL.GameLogic
{
[System.Serializable]
public class LabelDB : System.Object
{
	
	[System.Serializable]
	public class Data
	{
		
		public string ID;

        public string name;

        public string moveInstruction;

        public string describe;

        public string unlockTip;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Data()
		{
        }
	}
	
	public Data[] datas;
	
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public bool  GetIndex(string labelID, ref int index)
	{
		for (int i = 0; i < datas.Length; i ++)
		{
			if (labelID == datas[i].ID)
			{
				index = i;
				return true;
			}
		}
		
		// On a miss the index is forced to 0, so callers get a usable position even when false is
		// returned.
		index = 0; //default index
		return false;
	}
}
}
