/*
 * Flag listener driven by plain callbacks; it passes the raised and lowered callbacks and the flag
 * ids straight to the base FlagListener.
 */
using System;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Flags.FlagListeners
{
	public class CallbackFlagListener : Internal.FlagListener
	{
		public CallbackFlagListener(
			Action raisedCallback,
			Action loweredCallback,
			params string[] flagIds
		) : base(raisedCallback, loweredCallback, flagIds)
		{
		}
	}
}
