/*
 * Read-only view of saved high score and currency, both integers.
 */
namespace Obbera.TelbeDex.Hypercasual.Services.Save
{
	public interface IHyperCasualSaveInformation
	{
		int HighScore { get; }
		int Currency { get; }
	}
}
