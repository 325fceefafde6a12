/*
 * Hands out save data typed to a chosen IHyperCasualSaveInformation implementation.
 */
namespace Obbera.TelbeDex.Hypercasual.Services.Save
{
	public interface IHyperCasualSaveManager<T> where T : IHyperCasualSaveInformation
	{
		T GetReadonlySaveData();
	}
}
