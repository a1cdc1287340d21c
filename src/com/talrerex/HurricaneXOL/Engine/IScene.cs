/*
 * A scene with a root actor and a per-frame update. Actors are found by name under a given root,
 * optionally recursively, or selected with a path string; GetActorsByName fills a list the caller
 * supplies.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using com.talrerex.HurricaneXOL.Base;
using com.talrerex.Managed;

namespace com.talrerex.HurricaneXOL.Engine
{
	public interface IScene
	{
		void Update(float deltaTime, ViewState viewState);
		IActor RootActor { get;}
		IActor GetActorByName(string name, IActor root, bool recursive);
		ILightActor GetLightActorByName(string name, IActor root, bool recursive);
		void GetActorsByName(string name,IActor root, bool recursive,List<IActor> actors);
		List<IActor> SelectActors(IActor root, string path);
		IActor SelectSingleActor(IActor root, string path);
	}
}
