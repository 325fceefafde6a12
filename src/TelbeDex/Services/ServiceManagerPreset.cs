/*
 * Turns the configured service prefabs into inactive entries keyed by each prefab's GetIdType, so
 * a subclass that returns a base type is fetched through that base type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// disable property or event is can be private warnings
#pragma warning disable RECS0122

namespace Obbera.TelbeDex.Services
{
    [CreateAssetMenu(menuName = "Obbera/Configs/ServiceManagerPreset")]
	public class ServiceManagerPreset : ScriptableObject
	{
		[SerializeField] private List<Service> services;

        public Dictionary<Type, ServiceManager.ServiceEntry> Prepare() {
			Dictionary<Type, ServiceManager.ServiceEntry> s = new Dictionary<Type, ServiceManager.ServiceEntry>();

			foreach (Service service in services) {
				Type t = service.GetIdType();

				ServiceManager.ServiceEntry e = new ServiceManager.ServiceEntry() {
					prefab = service
				};

				// Two prefabs with the same id type make Add throw ArgumentException.
				s.Add(t, e);


			}

			return s;
		}
	}
}
