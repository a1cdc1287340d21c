using System.Collections.Generic;

namespace Sessions
{
    /// <summary>
    /// The play session: its record of what happened to the game's effects.
    /// </summary>
    public class Session
    {
        private readonly SessionRecord record = new SessionRecord();

        public SessionRecord Record
        {
            get { return this.record; }
        }
    }

    /// <summary>
    /// The effect events of a session, in order (what an effect handle reports as it is used).
    /// </summary>
    public class SessionRecord
    {
        public enum EffectEventKind
        {
            Activated,
            Attached,
            Changed,
            Deactivated,
            Released,
            RpcSet,
        }

        /// <summary>
        /// One event: the effect, and the name and number it carried (attach point and character,
        /// new name and activation, node name id).
        /// </summary>
        public struct EffectEvent
        {
            public EffectEventKind Kind;
            public int EffectID;
            public string Name;
            public int Value;
        }

        private readonly List<EffectEvent> events = new List<EffectEvent>();

        public List<EffectEvent> Events
        {
            get { return this.events; }
        }

        public void EffectActivated(int id)
        {
            this.Add(EffectEventKind.Activated, id, null, 0);
        }

        public void EffectAttached(int id, string attachPoint, int characterID)
        {
            this.Add(EffectEventKind.Attached, id, attachPoint, characterID);
        }

        public void EffectChanged(int id, string name, bool activate)
        {
            this.Add(EffectEventKind.Changed, id, name, activate ? 1 : 0);
        }

        public void EffectDeactivated(int id)
        {
            this.Add(EffectEventKind.Deactivated, id, null, 0);
        }

        public void EffectReleased(int id)
        {
            this.Add(EffectEventKind.Released, id, null, 0);
        }

        public void EffectRpcSet(int id, int nameID)
        {
            this.Add(EffectEventKind.RpcSet, id, null, nameID);
        }

        private void Add(EffectEventKind kind, int id, string name, int value)
        {
            lock (this.events)
                this.events.Add(new EffectEvent { Kind = kind, EffectID = id, Name = name, Value = value });
        }
    }
}
