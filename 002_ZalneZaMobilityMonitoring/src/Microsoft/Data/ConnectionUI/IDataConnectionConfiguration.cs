/*
 * Lets a connection dialog read and store the selected data source and provider.
 */
namespace Microsoft.Data.ConnectionUI
{
	public interface IDataConnectionConfiguration
	{
		string GetSelectedSource();
		void SaveSelectedSource(string provider);

		string GetSelectedProvider();
		void SaveSelectedProvider(string provider);
	}
}
