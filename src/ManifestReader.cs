using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Text;

internal sealed class ManifestReader
{
    public ManifestReader()
    { 
    }

    private static List<string> tables = null;        
     
    /// <summary>
    /// Each non-empty load replaces the entry list. An empty manifest throws and keeps the previous
    /// list. Column 0 of every row must hold a string, or the cast throws.
    /// </summary>
    public static void LoadManifest(Stream stream)
    {
        DataTable manifest = new DataTable();
        manifest.ReadXml(stream);
        if (manifest.Rows.Count > 0)
        {
            tables = new List<string>();
            foreach (DataRow row in manifest.Rows)
            {
                string entry = (string)row[0];
                // An IndexOf of 0 means the entry starts with the marker. Marker rows are never
                // listed, and only a three-part form such as marker:label:revision sets the source
                // fields.
                if (entry.IndexOf(ResourceStrings.Get(-1918087338)) == 0)
                {
                    string[] parts = entry.Split(':');
                    if (parts.Length == 3)
                    {
                        AppSettings.SourceLabel = parts[1];
                        AppSettings.SourceRevision = parts[2];
                    }
                }
                else
                {
                    tables.Add(entry);
                }
            }
        }
        else
        { 
            throw new Exception(ResourceStrings.Get(-1918087309));
        }
    }

    public static List<string> GetEntries()
    {
        return tables;
    }

    /// <summary>
    /// LoadManifest must succeed first, because tables stays null until then. Numbers are
    /// right-aligned to width 3: 7 becomes "  7" and 1000 stays "1000".
    /// </summary>
    public static string FormatEntries()
    {
        StringBuilder sb = new StringBuilder();
        int index = 0;

        foreach (string table in tables)
        {
            index += 1;
            string number = Convert.ToString(index);
            number = number.PadLeft(3, ' ');
            sb.AppendLine(number + ResourceStrings.Get(-1918075347) + table);
        }
        return sb.ToString();
    }
}
