/*
 * An effect instance that can be activated or deactivated, switches named nodes on or off, and
 * updates each frame. It reads and writes Vector3 data through int handles found by ID.
 */
using Microsoft.Xna.Framework;


namespace com.talrerex.HurricaneXOL.Engine
{
	public interface ISFXSystemInstance
	{
		void ActiveNode(string name, bool active);
		void Activate();
		void Deactivate();
		bool IsActive{get;}
		void Update(float deltaTime,ViewState viewState);
       
		int GetDataHandleByID( int dataID );
		void SetData( int handle , Vector3 v );
		bool GetData( int handle , ref Vector3 outResult );
		int GetNodeIndexByNameID( int nameID );

		void ClearAllRPC();

		float PerformanceTimeTest { get; set; }
	}
}
