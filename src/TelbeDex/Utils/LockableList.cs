using System.Collections.Generic;

namespace Obbera.TelbeDex.Utils
{
    /// <summary>
    /// A list that can be enumerated while it is changed: while locked, Add and Remove are queued
    /// and applied in order on the last Unlock.
    /// </summary>
    public class LockableList<T>
    {
        private readonly List<T> list;
        private readonly List<(bool add, T item)> pending = new List<(bool add, T item)>();
        private int locks;

        public LockableList(List<T> list)
        {
            this.list = list;
        }

        public bool IsLocked => locks > 0;

        public IEnumerable<T> GetEnumerable() => list;

        public void Lock()
        {
            locks++;
        }

        public void Unlock()
        {
            if (locks > 0 && --locks == 0)
            {
                foreach (var (add, item) in pending)
                {
                    Apply(add, item);
                }
                pending.Clear();
            }
        }

        public void Add(T item)
        {
            if (IsLocked) pending.Add((true, item));
            else Apply(true, item);
        }

        public void Remove(T item)
        {
            if (IsLocked) pending.Add((false, item));
            else Apply(false, item);
        }

        private void Apply(bool add, T item)
        {
            if (add) list.Add(item);
            else list.Remove(item);
        }
    }
}
