/*
 * Keeps one persistent manager that instantiates services from a preset on demand and looks them
 * up by id type. Initialize sets the static Instance, builds entries from the preset and detaches
 * the object so it survives scene loads; services are then created lazily as its children. Get and
 * GetService return whatever instance an entry holds, which is null until that service is
 * initialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using UnityEngine;

// disable property or event is can be private warnings
#pragma warning disable RECS0122

namespace Obbera.TelbeDex.Services
{
	public class ServiceManager : MonoBehaviour
	{
		[SerializeField] [ReadOnly] private List<ServiceEntry> servicesDebug;

		[SerializeField] private ServiceManagerPreset preset;
		
		public static ServiceManager Instance { get; private set; }

		public static bool AppQuitting { get; private set; }
		
		private Dictionary<Type, ServiceEntry> services;

		private void Awake() {
			// A second manager in a later scene destroys itself, leaving the first one as
			// Instance.
			if (Instance != null && Instance != this) {
				Destroy(gameObject);
			}
		}

        private void OnApplicationQuit() {
			AppQuitting = true;
		}

        public void Initialize() {
			Instance = this;
			services = preset.Prepare();

			servicesDebug = services.Values.ToList();

			// DontDestroyOnLoad needs a root object, hence the unparenting first.
			transform.parent = null;
			DontDestroyOnLoad(gameObject);
		}

        public bool IsInitialized<T>() where T : Service {
			Type t = typeof(T);
			ServiceEntry se = services[t];
			return se.state == ServiceEntry.State.Initialized;
		}

        public T InitializeService<T>() where T : Service {
			Type t = typeof(T);
			ServiceEntry se = services[t];
			se.instance = Instantiate(se.prefab, transform);
			
			se.instance.Spawn();
			
			se.state = ServiceEntry.State.Initialized;
			
			return (T) se.instance;
		}

        public T SafeInitializeService<T>(Action<T> afterInitialize = null) where T : Service {
			// An already initialized service is returned without running afterInitialize or Verify
			// again.
			if (IsInitialized<T>()) {
				return GetService<T>();
			}

			T service = InitializeService<T>();
			if (afterInitialize != null) {
				afterInitialize(service);
			}
			service.Verify();

			return service;
		}

		public T GetService<T>() where T : Service {
			Type t = typeof(T);
			ServiceEntry se = services[t];
			return (T) se.instance;
		}

		public static T Get<T>() where T : Service {
			return Instance.GetService<T>();
		}
		
		[Serializable]
		public class ServiceEntry {
			public Service prefab;
			public Service instance;

			public State state;

			public enum State {
				Inactive,
				Initialized
			}
		}
	}
}
