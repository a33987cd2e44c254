using System;
using System.IO;
using System.Xml.Linq;

namespace Microsoft.Data.ConnectionUI
{
	/// <summary>
	/// Keeps the data source and provider chosen in the connection dialog in the file
	/// DataConnection.xml, in the given folder or else beside the program.
	/// </summary>
	public class DataConnectionConfiguration : IDataConnectionConfiguration
	{
		private const string configFileName = @"DataConnection.xml";
		private const string defaultSource = "MicrosoftSqlServer";
		private const string defaultProvider = "System.Data.SqlClient";

		private readonly string fullFilePath;
		private readonly XDocument xDoc;

		public DataConnectionConfiguration(string path)
		{
			if (string.IsNullOrEmpty(path))
				path = AppDomain.CurrentDomain.BaseDirectory;
			fullFilePath = Path.Combine(path, configFileName);

			try
			{
				xDoc = XDocument.Load(fullFilePath);
			}
			catch
			{
				xDoc = new XDocument(new XElement("ConnectionDialog", new XElement("DataSourceSelection")));
			}
		}

		/// <summary>Gives the dialog the stored data source and provider.</summary>
		public void LoadConfiguration(DataConnectionDialog dialog)
		{
			dialog.SelectedDataSource = GetSelectedSource();
			dialog.SelectedDataProvider = GetSelectedProvider();
		}

		public string GetSelectedSource()
		{
			return (string)xDoc.Root.Element("DataSourceSelection").Element("SelectedSource") ?? defaultSource;
		}

		public string GetSelectedProvider()
		{
			return (string)xDoc.Root.Element("DataSourceSelection").Element("SelectedProvider") ?? defaultProvider;
		}

		public void SaveSelectedSource(string source)
		{
			xDoc.Root.Element("DataSourceSelection").SetElementValue("SelectedSource", source);
			xDoc.Save(fullFilePath);
		}

		public void SaveSelectedProvider(string provider)
		{
			xDoc.Root.Element("DataSourceSelection").SetElementValue("SelectedProvider", provider);
			xDoc.Save(fullFilePath);
		}
	}
}
