using System;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;

internal sealed class ArchiveExtractor
{
    public ArchiveExtractor()
    {}

    public static bool ExtractArchive(string archivefile, string targetpath)
    {
        bool bStatus = false;
        System.IO.FileStream fileStreamIn = null;
        ZipInputStream zipInStream = null;
        System.IO.FileStream fileStreamOut = null;
        try
        {
            fileStreamIn = System.IO.File.OpenRead(archivefile);
            zipInStream = new ZipInputStream(fileStreamIn);

            ZipEntry entry;
            while ((entry = zipInStream.GetNextEntry()) != null)
            {
                String entryFileName = System.IO.Path.GetFileName(entry.Name);
                    if (entryFileName != string.Empty)
                    {
                        entryFileName = System.IO.Path.Combine(targetpath, entryFileName);
                        fileStreamOut = System.IO.File.Create(entryFileName);

                        int bufferLen = 2048;
                        byte[] buffer = new byte[bufferLen];

                            while (true)
                            {
                                bufferLen = zipInStream.Read(buffer, 0, buffer.Length);
                                if (bufferLen > 0)
                                {
                                    fileStreamOut.Write(buffer, 0, bufferLen);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        fileStreamOut.Close();
                    }   
            }
            bStatus = true;  
        }
        catch (Exception ex)
        {
            System.Console.WriteLine(ex.Message);
            Flags.LogError(ResourceStrings.Get(-1918075264), ex.Message, ex);
            bStatus = false;
        }
        finally
        {
            if (fileStreamIn != null) fileStreamIn.Close();
            if (zipInStream != null) zipInStream.Close();
            if (fileStreamOut != null) fileStreamOut.Close();
        }
        return bStatus;
    }                        
}
