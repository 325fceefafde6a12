/*
 * Contract a match reports to; OnCompleted receives the match itself.
 */
namespace Obbera.TelbeDex.HyperCasual.Services.CasualMatches
{
	public interface IHyperCasualMatchParent
	{
		void OnCompleted(IHyperCasualMatch match);
	}
}
