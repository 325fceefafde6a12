/*
 * Base for every service the ServiceManager instantiates: Spawn logs the id type and the concrete
 * type, then runs the subclass's OnSpawned hook.
 */
using System;
using UnityEngine;

// disable property or event is can be private warnings
#pragma warning disable RECS0122

namespace Obbera.TelbeDex.Services
{
	public abstract class Service : MonoBehaviour
	{
		public virtual Type GetIdType() {
			return GetType();
		}

        public void Spawn() {
            Debug.LogFormat("Spawned Service {0} as {1}", GetIdType(), GetType());
            OnSpawned();
        }

        protected abstract void OnSpawned();

        public virtual void Verify() {
        }
	}
}
