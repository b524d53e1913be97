using System;
using System.Text;
using System.Data;
using System.IO;
using System.Xml;

internal sealed class LocalizationTable {
    public LocalizationTable() {
    }

    private static DataTable table = null;

    /// <summary>
    /// The key must contain exactly one dot. "a.b" splits into group "a" and name "b", while "a" or
    /// "a.b.c" throws. It also throws if no table is loaded or no row matches, and only the first
    /// matching row is used.
    /// </summary>
    public static string FindValue(string key) {
        string value = string.Empty;
        string[] parts;
        string group;
        string name;
        string filter;
        DataRow[] rows;
        if (table == null) {
            throw new Exception(ResourceStrings.Get(-1918075638));
        }
        parts = key.Split('.');
        if (parts.Length != 2) {
            throw new Exception(key + ResourceStrings.Get(-1918075563));
        }
        group = parts[0];
        name = parts[1];
        filter = string.Format(ResourceStrings.Get(-1918075532), group, name);
        rows = table.Select(filter);
        if (rows.Length == 0) {
            throw new Exception(key + ResourceStrings.Get(-1918075491));
        }
        value = (string)rows[0][ResourceStrings.Get(-1918075480)];
        return value;
    }

    /// <summary>
    /// Each call replaces any previously loaded table. DTDs are skipped and no resolver is set, so
    /// the XML cannot pull in external entities.
    /// </summary>
    public static void LoadTableFromStream(Stream stream) {
        table = new DataTable();
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.DtdProcessing = DtdProcessing.Ignore;
        settings.XmlResolver = null;
        using (XmlReader reader = XmlReader.Create(stream, settings)) {
            table.ReadXml(reader);
        }
        // The first matching row supplies the product name and edition. It is then removed, so it
        // never reaches FindValue or BuildReportText.
        DataRow[] rows = table.Select(ResourceStrings.Get(-1918075430));
        if (rows.Length > 0) {
            AppSettings.ProductName = (string)rows[0][ResourceStrings.Get(-1918075396)];
            AppSettings.ProductEdition = (string)rows[0][ResourceStrings.Get(-1918075480)];
            table.Rows.Remove(rows[0]);
        }
    }

    /// <summary>
    /// This requires LoadTableFromStream to have run first, or table.Rows throws. Item numbers are
    /// padded to three characters: 1 becomes "  1" and 12 becomes " 12", while 1000 keeps all four
    /// digits.
    /// </summary>
    public static string BuildReportText() {
        StringBuilder reportBuilder = new StringBuilder();
        int count = 0;
        string itemNumber;
        string nodeGroup;
        string nodeName;
        string nodeValue;
        foreach (DataRow row in table.Rows) {
            count = count + 1;
            itemNumber = Convert.ToString(count);
            itemNumber = itemNumber.PadLeft(3, ' ');
            nodeGroup = (string)row[ResourceStrings.Get(-1918075416)];
            nodeName = (string)row[ResourceStrings.Get(-1918075396)];
            nodeValue = (string)row[ResourceStrings.Get(-1918075480)];
            nodeValue = nodeValue.Replace(ResourceStrings.Get(-1918075365), string.Empty);
            nodeValue = nodeValue.Replace(ResourceStrings.Get(-1918075387), string.Empty);
            nodeValue = nodeValue.Replace(ResourceStrings.Get(-1918075344), string.Empty);
            nodeValue = nodeValue.Replace(ResourceStrings.Get(-1918075358), string.Empty);
            reportBuilder.AppendLine(itemNumber + ResourceStrings.Get(-1918075347) + nodeGroup + ResourceStrings.Get(-1918076409) + nodeName + ResourceStrings.Get(-1918075308) + nodeValue);
        }
        return reportBuilder.ToString();
    }
}
