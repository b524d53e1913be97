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

    private static List<string> LsTables = null;        
     
    public static void LoadManifest(Stream sinfo)
    {
        DataTable dataInformation = new DataTable();
        dataInformation.ReadXml(sinfo);
        if (dataInformation.Rows.Count > 0)
        {
            LsTables = new List<string>();
            foreach (DataRow drInfo in dataInformation.Rows)
            {
                string sInfo = (string)drInfo[0];
                if (sInfo.IndexOf(ResourceStrings.Get(-1918087338)) == 0)
                {
                    string[] parts = sInfo.Split(':');
                    if (parts.Length == 3)
                    {
                        AppSettings.SourceLabel = parts[1];
                        AppSettings.SourceRevision = parts[2];
                    }
                }
                else
                {
                    LsTables.Add(sInfo);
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
        return LsTables;
    }

    public static string FormatEntries()
    {
        StringBuilder sb = new StringBuilder();
        int iIndex = 0;

        foreach (string sbInfo in LsTables)
        {
            iIndex += 1;
            string sIndex = Convert.ToString(iIndex);
            sIndex = sIndex.PadLeft(3, ' ');
            sb.AppendLine(sIndex + ResourceStrings.Get(-1918075347) + sbInfo);
        }
        return sb.ToString();
    }
}
