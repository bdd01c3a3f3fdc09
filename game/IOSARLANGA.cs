using System;
using System.Globalization;
using System.Text;

/// <summary>
/// The save stream of Persistenciator: each value is written as invariant text ended by the unit
/// separator (char 31). A reply joins such records with SEPARATOR_DATA (group separator, 29) and
/// lists characters with SEPARATOR_CHAR (record separator, 30), which no value contains.
/// </summary>
[Serializable]
public class IOSARLANGA
{
	public const char SEPARATOR_DATA = '\u001D';
	public const char SEPARATOR_CHAR = '\u001E';
	private const char SEPARATOR_FIELD = '\u001F';

	private StringBuilder data = new StringBuilder();
	private string[] fields = new string[0];
	private int next;

	public IOSARLANGA()
	{
	}

	public IOSARLANGA(string text)
	{
		data.Append(text);
		fields = text.Split(SEPARATOR_FIELD);
	}

	public virtual string getData()
	{
		return data.ToString();
	}

	private void write(string value)
	{
		data.Append(value).Append(SEPARATOR_FIELD);
	}

	private string read()
	{
		return fields[next++];
	}

	public virtual void writeByte(byte value) { write(value.ToString(CultureInfo.InvariantCulture)); }
	public virtual void writeBoolean(bool value) { write(value ? "1" : "0"); }
	public virtual void writeInt(int value) { write(value.ToString(CultureInfo.InvariantCulture)); }
	public virtual void writeFloat(float value) { write(value.ToString("R", CultureInfo.InvariantCulture)); }
	public virtual void writeString(string value) { write(value ?? string.Empty); }

	public virtual byte readByte() { return byte.Parse(read(), CultureInfo.InvariantCulture); }
	public virtual bool readBoolean() { return read() == "1"; }
	public virtual int readInt() { return int.Parse(read(), CultureInfo.InvariantCulture); }
	public virtual float readFloat() { return float.Parse(read(), CultureInfo.InvariantCulture); }
	public virtual string readString() { return read(); }
}
