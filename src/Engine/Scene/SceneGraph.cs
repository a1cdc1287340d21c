using System;
using System.Collections.Generic;
using com.talrerex.HurricaneXOL.Engine;

namespace Engine.Scene
{
    /// <summary>
    /// A scene: a root actor, updated with its children, and name lookups below a given root.
    /// </summary>
    public class SceneGraph : IScene
    {
        private readonly SceneActor rootActor = new SceneActor();

        public SceneGraph()
        {
            this.rootActor.SetIScene(this);
        }

        public IActor RootActor
        {
            get { return this.rootActor; }
        }

        public void Update(float deltaTime, ViewState viewState)
        {
            this.rootActor.Update(deltaTime, viewState);
        }

        public IActor GetActorByName(string name, IActor root, bool recursive)
        {
            List<IActor> actors = new List<IActor>();
            this.GetActorsByName(name, root, recursive, actors);
            return actors.Count > 0 ? actors[0] : null;
        }

        public ILightActor GetLightActorByName(string name, IActor root, bool recursive)
        {
            List<IActor> actors = new List<IActor>();
            this.GetActorsByName(name, root, recursive, actors);
            return (ILightActor)actors.Find(actor => actor is ILightActor);
        }

        /// <summary>
        /// Adds the children of root with the name, depth first when recursive.
        /// </summary>
        public void GetActorsByName(string name, IActor root, bool recursive, List<IActor> actors)
        {
            for (int i = 0; i < root.GetChildNum(); i++)
            {
                IActor child = root.GetChild(i);
                if (child.GetName() == name)
                    actors.Add(child);
                if (recursive)
                    this.GetActorsByName(name, child, true, actors);
            }
        }

        /// <summary>
        /// Path is child names separated by '/', each step taken among the children of the last.
        /// </summary>
        public List<IActor> SelectActors(IActor root, string path)
        {
            List<IActor> selected = new List<IActor> { root };
            foreach (string name in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                List<IActor> next = new List<IActor>();
                foreach (IActor actor in selected)
                    this.GetActorsByName(name, actor, false, next);
                selected = next;
            }
            return selected;
        }

        public IActor SelectSingleActor(IActor root, string path)
        {
            List<IActor> selected = this.SelectActors(root, path);
            return selected.Count > 0 ? selected[0] : null;
        }
    }
}
