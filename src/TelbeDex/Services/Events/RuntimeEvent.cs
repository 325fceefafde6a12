/*
 * Runtime state of one configured event: the listeners to call when it is triggered, plus a queue
 * for listener additions and removals requested while a trigger is running. The queued changes are
 * applied once the trigger finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Events
{
	[Serializable]
	public class RuntimeEvent
	{
		private bool locked;
		private EventConfigs.EventDefinition def;
		[SerializeField] string debugID;
		[SerializeField] int debugListenerCount;
		List<IEventTrigger> listeners = new List<IEventTrigger>();

		List<DelayedOp> delayedOps = new List<DelayedOp>();

		/// <summary>
		/// A queued add or remove, replayed through the public methods once the event is unlocked.
		/// </summary>
		class DelayedOp
		{
			public enum OpType { Add, Remove }

			public OpType op;
			public IEventTrigger eventTrigger;

			public DelayedOp(OpType op, IEventTrigger eventTrigger)
			{
				this.op = op;
				this.eventTrigger = eventTrigger;
			}

			public void Run(RuntimeEvent ev)
			{
				switch (op)
				{
					case OpType.Add:
						ev.AddListener(eventTrigger);
						break;
					case OpType.Remove:
						ev.RemoveListener(eventTrigger);
						break;
					default:
						break;
				}
			}
		}

		public RuntimeEvent(EventConfigs.EventDefinition def)
		{
			this.def = def;
			this.debugID = def.id;
		}

		/// <summary>
		/// While locked, AddListener and RemoveListener only queue their change, so the list is not
		/// modified during the foreach, which would otherwise throw. A listener removed during a
		/// trigger can still be called in that same pass.
		/// </summary>
		public void Trigger()
		{
			Lock();
			try
			{
				foreach (var listener in listeners.AsReadOnly())
				{
					listener.OnTriggered();
				}
			}
			finally
			{
				// Unlocks even when a listener throws, so queued adds and removes still apply.
				Unlock();
			}
		}

		/// <summary>
		/// locked is cleared before replaying, so each replayed op changes the list directly
		/// instead of being queued into the list being iterated. Ops run in the order they were
		/// requested.
		/// </summary>
		private void Unlock()
		{
			locked = false;
			foreach (var op in delayedOps)
			{
				op.Run(this);
			}
			delayedOps.Clear();
		}

		private void Lock()
		{
			this.locked = true;
		}

		public void AddListener(IEventTrigger eventListener)
		{
			if (!locked)
			{
				debugListenerCount++;
				listeners.Add(eventListener);
			}
			else
			{
				this.delayedOps.Add(new DelayedOp(DelayedOp.OpType.Add, eventListener));
			}
		}

		public void RemoveListener(IEventTrigger eventListener)
		{
			if (!locked)
			{
				debugListenerCount--;
				listeners.Remove(eventListener);
			}
			else
			{
				this.delayedOps.Add(new DelayedOp(DelayedOp.OpType.Remove, eventListener));
			}
		}
	}
}
