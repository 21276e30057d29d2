/*
 * Turns objects into XML strings and back with XmlSerializer. The XML is written as ISO-8859-1
 * bytes, and each byte becomes one char of the same code, with the reverse mapping used when
 * reading. Errors from either direction are printed to the console, and the caller receives null
 * or default(T).
 */
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System;

public class XMLSerializer {
    public XMLSerializer()
    {
    }

    public static string SerializeObject(object obj)
    {
        try
        {
            MemoryStream memoryStream = new MemoryStream();
            XmlSerializer xs = new XmlSerializer(obj.GetType());
            // The byte-per-char conversion below depends on a single-byte encoding like this one.
            System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(memoryStream, System.Text.Encoding.GetEncoding("ISO-8859-1"));
            xs.Serialize(xmlTextWriter, obj);
            memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
            return ByteArrayToString(memoryStream.ToArray());
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            return null;
        }
    }

    public static T DeserializeObject<T>(string xml)
    {
        try
        {
            XmlSerializer xs = new XmlSerializer(typeof(T));
            MemoryStream memoryStream = new MemoryStream(StringToByteArray(xml));
            return (T)xs.Deserialize(memoryStream);
        }
        catch (Exception e)
        {
            Console.WriteLine(e);
            return default(T);
        }
    }

    /// <summary>
    /// Each char keeps only its low 8 bits, so text must stay within codes 0 to 255 to read back
    /// unchanged.
    /// </summary>
    public static byte[] StringToByteArray(string s)
    {
        byte[] arr = new byte[s.Length];
        for (int i = 0; i < s.Length; i++)
        {
            arr[i] = (byte)s[i];
        }
        return arr;
    }

    /// <summary>
    /// Builds the string one char per byte, with each byte value used directly as the char code.
    /// </summary>
    public static string ByteArrayToString(byte[] b)
    {
        string s = string.Empty;
        for (int i = 0; i < b.Length; i++)
        {
            s += (Char)b[i];
        }
        return s;
    }

}
