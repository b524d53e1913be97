/*
 * Collects named fields and sends them in one HTTP request with a multipart-style body. AddField,
 * AddFileField and AddBinaryField queue FormField entries in order. Send calls BuildBody, which
 * rebuilds the shared byte buffer from empty: each field is written in turn, then a closing line.
 * For POST, Send writes that buffer as the request body. Text parts are ASCII-encoded, while
 * binary parts are copied as raw bytes. The whole response comes back as one string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

internal sealed partial class MultipartFormBuilder
{
  #region Inner class
  private sealed partial class FormField
  {
    #region Properties
    private String key = String.Empty;
    private Object value = null;
    private FieldKind kind = FieldKind.Simple;
    private String contentType = String.Empty;
    #endregion

    /// <summary>
    /// This constructor leaves kind as Simple; only the three-argument one marks a field Binary and
    /// stores its content type.
    /// </summary>
    public FormField(String key, Object value)
    {
      this.key = key;
      this.value = value;
    }

    public FormField(String key, Object value, String type)
    {
      this.key = key;
      this.value = value;
      kind = FieldKind.Binary;
      contentType = type;
    }

    public FieldKind GetKind()
    {
      return kind;
    }

    public String GetKey()
    {
      return key;
    }

    public Object GetValue()
    {
      return value;
    }

    public String GetContentType()
    {
      return contentType;
    }
  }
  #endregion

  #region Properties
  /// <summary>
  /// The list order is the order the fields appear in the body.
  /// </summary>
  private List<FormField> fields;
  private ASCIIEncoding encoding;
  /// <summary>
  /// Holds the encoded body; BuildBody empties it before each build and the Append methods grow it.
  /// </summary>
  private Byte[] buffer;
  #endregion

  public MultipartFormBuilder()
  {
    fields = new List<FormField>();
    encoding = new ASCIIEncoding();
    buffer = new Byte[0];
  }

  #region Methodes
  public void AddField(String key, Object value)
  {
    fields.Add(new FormField(key, value));
  }

  public void AddFileField(String key, String type, String file)
  {
    // The whole file is read into memory when added, so the bytes sent are those present at this
    // call.
    FileInfo fi = new FileInfo(file);
    FileStream fs = fi.OpenRead();
    Byte[] data = new Byte[fs.Length];
    fs.Read(data, 0, (Int32)fs.Length);
    fs.Close();
    fields.Add(new FormField(key, data, type));
  }

  public void AddBinaryField(String key, Byte[] data, String type)
  {
    fields.Add(new FormField(key, data, type));
  }

  private void BuildBody()
  {
    buffer = new Byte[0];
    foreach (FormField field in fields)
    {
      // Binary fields come only from the byte-array overloads above, which is what makes the cast
      // to Byte[] hold.
      if (field.GetKind() == FieldKind.Simple)
        WriteSimpleField(field.GetKey(), field.GetValue());
      else
        WriteBinaryField(field.GetKey(), (Byte[])field.GetValue(), field.GetContentType());
    }

    // The resource string that opens every field is appended once more as the final line.
    StringBuilder sb = new StringBuilder();
    sb.AppendLine(ResourceStrings.Get(-1918091242));
    AppendString(sb.ToString());

    FileStream fs = new FileStream(ResourceStrings.Get(-1918091227), FileMode.Create);
    fs.Write(buffer, 0, buffer.Length);
    fs.Flush();
    fs.Close();
  }

  /// <summary>
  /// Grows the buffer and copies the new bytes at its old end; a 10-byte buffer plus 4 bytes
  /// becomes 14, with the new bytes at indexes 10 to 13.
  /// </summary>
  private void AppendBytes(Byte[] bytes)
  {
    Int32 off = buffer.Length;
    if (off < 0)
      off = 0;
    Array.Resize(ref buffer, buffer.Length + bytes.Length);
    Array.Copy(bytes, 0, buffer, off, bytes.Length);
  }

  private void AppendString(String str)
  {
    Int32 off = buffer.Length;
    if (off < 0)
      off = 0;
    // ASCIIEncoding turns characters above 127 into '?', so keys, values and types should stay
    // ASCII.
    Byte[] bytes = encoding.GetBytes(str);
    Array.Resize(ref buffer, buffer.Length + bytes.Length);
    Array.Copy(bytes, 0, buffer, off, bytes.Length);
  }

  private void WriteSimpleField(String key, Object value)
  {
    StringBuilder sb = new StringBuilder();
    sb.AppendLine(ResourceStrings.Get(-1918091242));
    sb.AppendLine(ResourceStrings.Get(-1918091173) + key + ResourceStrings.Get(-1918091162));
    sb.AppendLine(String.Empty);
    // ToString is called on the stored object at build time, so a null simple value throws here
    // rather than in AddField.
    sb.AppendLine(value.ToString());
    AppendString(sb.ToString());
  }

  private void WriteBinaryField(String key, Byte[] data, String type)
  {
    StringBuilder sb = new StringBuilder();
    sb.AppendLine(ResourceStrings.Get(-1918091242));
    sb.AppendLine(ResourceStrings.Get(-1918091154) + key + ResourceStrings.Get(-1918091082) + type + ResourceStrings.Get(-1918091162));
    sb.AppendLine(ResourceStrings.Get(-1918091094));
    sb.AppendLine(String.Empty);
    AppendString(sb.ToString());
    // Raw data sits between the text header and a trailing line break, with no text encoding
    // applied.
    AppendBytes(data);

    // The builder is cleared and reused for the line break that ends the binary part.
    sb.Remove(0, sb.Length);
    sb.AppendLine(String.Empty);
    AppendString(sb.ToString());
  }
  #endregion

  #region GET/POST
  public String SendPost(String url)
  {
    return Send(url, RequestMethod.Post);
  }

  public String SendGet(String url)
  {
    return Send(url, RequestMethod.Get);
  }

  private String Send(String url, RequestMethod method)
  {
    // Turning this off lets a POST send its body without first waiting for a 100-Continue reply.
    ServicePointManager.Expect100Continue = false;
    WebRequest request = WebRequest.Create(url);
    WebResponse response;
    Stream req = null;

    if (method == RequestMethod.Post)
      request.Method = ResourceStrings.Get(-1918091019);
    else
      request.Method = ResourceStrings.Get(-1918091038);
    // 20000 ms, a 20-second limit.
    request.Timeout = 20000;
    request.ContentType = ResourceStrings.Get(-1918091032);

    // The body is built for GET too, but only a POST writes it to the request stream.
    BuildBody();
    if (method == RequestMethod.Post)
    {
      request.ContentLength = buffer.Length;
      req = request.GetRequestStream();
      req.Write(buffer, 0, buffer.Length);
      req.Close();
    }

    // Blocks until a reply or the timeout; the body is read to its end with StreamReader's default
    // UTF-8 decoding.
    response = request.GetResponse();
    StreamReader sr = new StreamReader(response.GetResponseStream());
    String text = sr.ReadToEnd();
    response.Close();
    return text;
  }
  #endregion

  private enum RequestMethod
  {
    Post = 1,
    Get = 2
  }

  private enum FieldKind
  {
    Binary = 1,
    Simple = 2
  }
}
