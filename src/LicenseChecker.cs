/*
 * Checks a license text against a key rebuilt on this machine. Initialize splits the text into
 * user name, key and date, sets productCode from the machine's address and reads four characters
 * from the key. BuildSignature packs a salt, productCode, two fixed numbers, the expiry date and
 * those characters into a buffer; ComputeChecksum folds the buffer to sixteen hex digits, and
 * Interleave merges the characters back in. All state is static and shared, so SetLicensee,
 * Initialize and CheckStatus read and overwrite the same fields. licenseStatus ends as 0 for a
 * match without expiry, 2 for a match with a date, and 1 otherwise.
 */
using System;
using System.Net;

public partial class LicenseChecker
{
	static string productCode = null;
	static string expiryDate = null;
	static long expiryDay = 0;
	static string expectedKey = null;
	static string userName = "just a sample string";
	static string dateText = null;
	static string licenseKey = null;

	/// <summary>
	/// Starts at -1 before any check. Initialize sets it to 0, 1 or 2, and CheckStatus only ever
	/// moves 0 to 2.
	/// </summary>
	public static int licenseStatus = -1;
	public static long hexValue = 0;

	static char[] testUserChars = { 'P', 'L', 'A', 'C', 'E', 'H', 'O', 'L', 'D', 'E', 'R' };
	/// <summary>
	/// A date field equal to this text means the key has no expiry. The date is then not parsed,
	/// and CheckStatus leaves the status at 0.
	/// </summary>
	static char[] noExpiryChars = { 'z', 'z', 'z', 'z', '-', 'z', 'z', 'z', 'z', '-', 'z', 'z', 'z', 'z' };

	static int [] saltBytes = { 0, 0, 0, 0 }; // placeholder
	static long [] keyWords = { 0, 0, 0, 0, 0 }; // placeholder
	static int [] seedValues = { 0, 0, 0, 0, 0, 0, 0, 0 }; // placeholder
	static string [] monthNames = { "JAN","FEB","MAR","APR","MAY","JUN","JUL","AUG","SEP","OCT","NOV","DEC"};

	public static void CheckStatus()
	{
		if( licenseStatus == 0 )
		{
			if (dateText.Equals(new string(noExpiryChars)))
				return;
			licenseStatus = 2;
		}
	}

	/// <summary>
	/// Pads the data to whole 8-byte blocks and seeds an 8-byte state from seedValues. It then XORs
	/// each block into the state and mixes it. For length 20, blockCount becomes 3 and the 20 bytes
	/// are copied into a zeroed buffer, so the last block ends in four zero bytes. A length that is
	/// a multiple of 8 reads the caller's array directly.
	/// </summary>
	private static string ComputeChecksum( byte [] data, int length)
	{
		int blockCount = length / 8; // bloc to do crc on
		int bufferSize = 4104; // max bytes for data

		byte[] buffer = new byte[bufferSize];
		byte[] crc = buffer;		// CRCize

		byte[] state = new byte[8];

		if (length % 8 != 0)
		{
			blockCount++;

			crc = buffer;
			// The fixed buffer holds 4104 bytes. Longer data gets an array with room for the last
			// partial block.
			if (bufferSize < length + 8)
				crc = new byte[length + 8];

			for (int i = 0; i < length; i++)
				crc[i] = data[i];
		}
		else
			crc = data;
			
		int offset = 0;
		offset = AppendNumber(seedValues[0], state, offset);
		offset = AppendNumber(seedValues[1], state, offset);
		// The seed writes only set the state. Block reading starts again at the first byte.
		offset = 0;

		for (int i = 0; i < blockCount; i++)
		{
			for (int j = 0; j < 8; j++)
				state[j] = (byte)(crc[j + offset] ^ state[j]);
			MixBlock(state);
			offset += 8;
		}            
		return ToHex(state);
	}

	/// <summary>
	/// Mixes eight bytes in place. b0 to b3 are saved because those slots are overwritten first,
	/// and bytes 4 to 7 are each read before they are overwritten, so every new byte is built from
	/// old values only. Sums wrap to one byte, and slots 2 and 5 are also bit-inverted.
	/// </summary>
	private static void MixBlock(byte[] block)
	{

		byte b0 = block[0];
		byte b1 = block[1];
		byte b2 = block[2];
		byte b3 = block[3];

		block[0] = (byte)((block[7] + block[4]) & 0xFF);
		block[1] = (byte)((block[5] + b3) & 0xFF);
		block[2] = (byte)(~(block[4] + b2) & 0xFF);
		block[3] = (byte)((b0 + block[5]) & 0xFF);
		block[4] = (byte)((block[6] + b3) & 0xFF);
		block[5] = (byte)(~(b1 + block[6]) & 0xFF);
		block[6] = (byte)((b0 + block[7]) & 0xFF);
		block[7] = (byte)((b1 + b2) & 0xFF);
	}

	/// <summary>
	/// Alternates the first four characters of each string, then appends the rest of first. For
	/// example, "0123456789ABCDEF" and "wxyz" give "0w1x2y3z456789ABCDEF". If either string is
	/// empty the result is empty; a non-empty string shorter than four characters throws.
	/// </summary>
	private static string Interleave(string first, string second)
	{
		char[] md = new char[100];
		int count = 0;
		if (first.Length != 0 && second.Length != 0)
		{
			for (int i = 0; i < 4; i++)
			{
				md[count++] = first[i];
				md[count++] = second[i];
			}
			for (int i = 4; i < first.Length; i++)
				md[count++] = first[i];
		}
		string result = new string(md, 0, count);
		return result.Trim();
	}

	/// <summary>
	/// Writes the first eight bytes as two uppercase hex digits each, high nibble first. So 0x3C
	/// becomes "3C", and the result is always 16 characters.
	/// </summary>
	private static string ToHex(byte[] data)
	{
		string digits = "0123456789ABCDEF";
		char[] chars = new char[16];
		int pos = 0;
		for (int i = 0; i < 8; i++)
		{
			chars[pos++] = digits[(data[i] >> 4) & 0xF];
			chars[pos++] = digits[data[i] & 0xF];
		}
		string result = new string(chars);
		return result;
	}

	/// <summary>
	/// Writes the low byte of value, then one more byte for each range test that passes. It returns
	/// the position after the last byte written, so the buffer must have room for up to four bytes.
	/// </summary>
	private static int AppendNumber(long value, byte[] buffer, int pos)
	{
		buffer[pos++] = (byte)(value & 0xFF);

		if (value > 255 || value < -256)
			buffer[pos++] = (byte)((value >> 8) & 0xFF);

		if (value > 32000 || value < -32000)
			buffer[pos++] = (byte)((value >> 16) & 0xFF);

		if (value > 16000000 || value < 4278967296)
			buffer[pos++] = (byte)((value >> 24) & 0xFF);
		return pos;
	}

	/// <summary>
	/// Reads a date of the form day-month-year split on '-', such as "15-MAR-2026". Day and year
	/// keep their value of 1 when parsing fails. A year above 1900 is stored as an offset, so 2026
	/// becomes 126. The first three characters of the month field are copied as bytes, so a shorter
	/// month field throws.
	/// </summary>
	private static int AppendDate(string date, byte[] buffer, int pos)
	{
		int day = 1;
		int year = 1;
		string[] parts = new string[3];		
		SplitFields(date, parts, 3, '-');
		try
		{
			year = Convert.ToInt32(parts[2]);
			day = Convert.ToInt32(parts[0]);
		}
		catch( Exception )
		{
		}
		if (year > 1900)
			year -= 1900;

		int month1 = parts[1][0];
		int month2 = parts[1][1];
		int month3 = parts[1][2];

		pos = AppendNumber(day, buffer, pos);
		pos = AppendNumber(year, buffer, pos);
		buffer[pos++] = (byte)month1;
		buffer[pos++] = (byte)month2;
		buffer[pos++] = (byte)month3;
		return pos;
	}

	/// <summary>
	/// Builds the key expected for a four-character code. productCode and expiryDate must be set
	/// first, by SetLicensee or Initialize. Initialize does not clear expiryDate, so a no-expiry
	/// key is checked with the date left from an earlier call.
	/// </summary>
	public static string BuildSignature(string name)
	{
		byte[] buffer = new byte[4097];
		int pos = 0;
		int[] values = new int[2];

		int reserved = 0;
		string user = name;

		values[0] = 23;
		values[1] = 74;
		pos = AppendSalt(buffer, pos);
		pos = AppendNumber(reserved, buffer, pos);

		int codeLength = productCode.Length;
		for (int i = 0; i < codeLength; i++)
			buffer[pos++] = (byte)productCode[i];
		pos += codeLength;

		pos = AppendNumber(values[0], buffer, pos);
		pos = AppendNumber(values[1], buffer, pos);
		pos = LicenseChecker.AppendDate(expiryDate, buffer, pos);
	
		// A code shorter than four characters is replaced by "FFFF", both in the buffer and in the
		// interleaved result, which needs four characters.
		if (user.Length < 4)
		{
			user = "FFFF";
			name = "FFFF";
		}
			
		for (int i = 0; i < 4; i++)
			buffer[pos++] = (byte)user[i];
		pos += 4;

		// The checksum's 16 digits interleaved with the four code characters give a 20-character
		// key.
		string result = Interleave(LicenseChecker.ComputeChecksum(buffer, pos), name);

		return result.Trim();
	}

	/// <summary>
	/// Starts the buffer with a fixed number followed by the four saltBytes entries, each written
	/// through AppendNumber.
	/// </summary>
	private static int AppendSalt(byte[] buffer, int pos)
	{
		pos = AppendNumber(2996370953, buffer, pos);

		for (int i = 0; i < 4; i++)
			pos = AppendNumber(saltBytes[i], buffer, pos);
		return pos;
	}

	/// <summary>
	/// Reads dotted address text into four parts. A '*' piece becomes -1. When there are fewer than
	/// four pieces, the last piece packs the remaining bytes: "10.65535" gives count 2, so the
	/// parts become 10, 0, 255, 255. A single piece sets all four parts to 0, and parts needs at
	/// least four slots.
	/// </summary>
	private static void ParseAddress(string text, int[] parts)
	{
		int count = 0;
		int start = 0;
		int[] values = new int[4];

		//
		// RAW decomposition of *.C.B.A
		//
		start = 0;
		int dot;
		while ((dot = text.IndexOf((char)46, start)) != -1)
		{
			try
			{
				string piece = text.Substring(start, dot - start);
				if (piece[0] == '*')
					values[count] = -1;
				else
					values[count] = Int32.Parse(piece);
				count++;
				start = dot + 1;
			}
			catch (Exception)
			{
			}
		}
		try
		{
			string piece = text.Substring(start);
			if (piece[0] == '*')
				values[count] = -1;
			else
				values[count] = Int32.Parse(piece);
			count++;

		}
		catch
		{
		}

		for (int i = 0; i < count - 1; i++)
			parts[i] = (short)values[i];
		switch (count)
		{
			case 2:
				if (values[1] == -1)
				{
					parts[1] = parts[2] = parts[3] = -1;
				}
				else
				{
					parts[1] = (short)((values[1] & 0xFF0000) >> 16);
					parts[2] = (short)((values[1] & 0xFF00) >> 8);
					parts[3] = (short)(values[1] & 0xFF);
				}
				break;
			case 3:
				if (values[2] == -1)
				{
					parts[2] = parts[3] = -1;
				}
				else
				{
					parts[2] = (short)((values[2] & 0xFF00) >> 8);
					parts[3] = (short)(values[2] & 0xFF);
				}
				break;
			case 4:
				parts[3] = (short)values[3];
				break;
			default:
				parts[2] = parts[1] = parts[0] = parts[3] = 0;
				break;
		}
	}

	/// <summary>
	/// Unless the date is the no-expiry marker, parses it as first-month-last into expiryDay =
	/// first*372 + month*31 + last. For example, "15-MAR-2026" gives 15*372 + 3*31 + 2026 = 7699.
	/// It then returns the key characters at indexes 1, 3, 5 and 7, which are where Interleave puts
	/// the code, so a key shorter than eight characters throws.
	/// </summary>
	private static string ReadKeyCode()
	{
		if (!dateText.Equals(new string(noExpiryChars)))
		{
			int dash = dateText.IndexOf("-");
			string firstText = null;
			int start = 0;
			if (dash != -1)
			{
				firstText = dateText.Substring(start, dash);
				start = dash + 1;
			}
			dash = dateText.IndexOf("-", start);
			string monthText = null;
			if (dash != -1)
			{
				monthText = dateText.Substring(start, dash - start);
				start = dash + 1;
			}
			string lastText = dateText.Substring(start);
			monthText = MonthToNumber(monthText);

			int last = Int32.Parse(lastText);
			int month = Int32.Parse(monthText);
			int first = Int32.Parse(firstText);

			expiryDay = first * 372 + month * 31 + last;
		}
		char[] code = new char[4];
		code[0] = licenseKey[1];
		code[1] = licenseKey[3];
		code[2] = licenseKey[5];
		code[3] = licenseKey[7];
		return new string(code);
	}

	/// <summary>
	/// Splits text into at most maxFields fields and returns how many were stored. Mode 1 looks for
	/// the end of a field and mode 2 for the start of the next, so a run of separators counts as
	/// one. A field opened by a quote ends at the next quote, and an unclosed quoted field is
	/// dropped. "15-MAR-2026" yields "15", "MAR" and "2026". Empty text throws, and entries past
	/// the returned count are left unchanged.
	/// </summary>
	private static int SplitFields(string text, string[] fields, int maxFields, char separator)
	{
		int count = 0;
		char first = text[0];

		char delimiter;
		byte mode;
		bool inField;
		int fieldStart;

		if (first == '"')
		{
			delimiter = '"';
			mode = 1;
			inField = true;
			fieldStart = 1;
		}
		else if (separator == ' ' && Char.IsWhiteSpace(first))
		{
			delimiter = ' ';
			mode = 2;
			inField = false;
			fieldStart = 0;
		}
		else if (first == separator)
		{
			delimiter = separator;
			mode = 2;
			inField = false;
			fieldStart = 0;
		}
		else
		{
			delimiter = separator;
			mode = 1;
			inField = true;
			fieldStart = 0;
		}
		// Scanning starts after the first character, which the branches above have already
		// classified.
		int pos = 1;
		while (count < maxFields)
		{
			pos = FindPosition(text, pos, delimiter, mode);
			if (pos == -1)
			{
				// At the end of the text, an open unquoted field runs to the last character.
				if (inField && delimiter != '"')
				{
					StoreField(text, fields, count, fieldStart, text.Length - 1);
					count++;
				}
				break;
			}
			if (inField)
			{
				StoreField(text, fields, count, fieldStart, pos - 1);
				count++;
				pos++;
				inField = false;
				mode = 2;
				if (delimiter == '"')
					delimiter = separator;
			}
			else
			{
				fieldStart = pos;
				inField = true;
				mode = 1;
				if (text[pos] == '"')
				{
					delimiter = '"';
					fieldStart++;
				}
				pos++;
			}
		}
		return count;
	}

	/// <summary>
	/// Returns the index of the next delimiter (mode 1) or non-delimiter (mode 2) from start,
	/// treating any whitespace as a match for a space delimiter. Returns -1 when start is past the
	/// end or nothing matches.
	/// </summary>
	private static int FindPosition(string text, int start, char delimiter, int mode)
	{
		int length = text.Length;
		if (start > length - 1)
			return -1;
		for (int i = start; i < length; i++)
		{
			char c = text[i];
			if (mode == 1)
			{
				if (delimiter == ' ')
				{
					if (Char.IsWhiteSpace(c))
						return i;
				}
				else if (c == delimiter)
					return i;
			}
			else if (mode == 2)
			{
				if (delimiter == ' ')
				{
					if (!Char.IsWhiteSpace(c))
						return i;
				}
				else if (c != delimiter)
					return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Stores the inclusive range from..to, or null when the range is empty.
	/// </summary>
	private static void StoreField(string text, string[] fields, int index, int from, int to)
	{
		if (to - from < 0)
		{
			fields[index] = null;
		}
		else
		{
			try
			{
				fields[index] = text.Substring(from, to + 1 - from);
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Two specific user names get fixed address texts; any other name uses the local host's first
	/// address.
	/// </summary>
	private static string GetMachineAddress()
	{
		if (userName.Equals("Delphi2CS"))
			return "888.100.888.486";
		if (userName.Equals(new string(testUserChars)))
			return "127.0.0.4";

		string address = null;
		address = GetLocalAddress();
		if (address == null)
			return null;

		return address;
	}

	private static string GetLocalAddress()
	{
		// IPAddress.Address exists only for IPv4 addresses, so an IPv6 first entry throws, and
		// Initialize then refuses the text.
		IPAddress address = new IPAddress(Dns.GetHostByName(Dns.GetHostName()).AddressList[0].Address);
		string text = address.ToString();
		return text;
	}

	/// <summary>
	/// Maps a three-letter month name in any case to "1" to "12", so "mar" gives "3". Any other
	/// text, such as "03", is returned unchanged for Int32.Parse.
	/// </summary>
	private static string MonthToNumber(string month)
	{
		for (int i = 0; i < 12; i++)
			if (month.ToLower().Equals(monthNames[i].ToLower()))
				return (i + 1).ToString();
		return month;
	}

	static void azf(string code)
	{
		productCode = code;
	}

	/// <summary>
	/// Sets productCode to licensee; a later Initialize replaces it with the machine address. "ANY"
	/// leaves expiryDate as it was.
	/// </summary>
	public static void SetLicensee(string licensee, string date)
	{
		DateTime today = System.DateTime.Today;
		int year = today.Year;
		int month = today.Month;
		int day = today.Day;

		azf(licensee);
		if (date.Equals("ANY"))
			return;
		expiryDate = date;
	}

	public static void Initialize(string text)
	{
		// Each text is checked on its own: a field it lacks must not be taken from an earlier one.
		licenseKey = null;
		dateText = null;
		try
		{
			// The text is user name, key and date separated by spaces. The date is everything
			// after the second space, trimmed, so a text with fewer than two spaces is refused.
			string rest = text.Trim();
			int space = rest.IndexOf(" ");
			if (space != -1)
			{
				userName = rest.Substring(0, space);
				rest = rest.Substring(space + 1).Trim();
			}
			space = rest.IndexOf(" ");
			if (space != -1)
			{
				licenseKey = rest.Substring(0, space);
				dateText = rest.Substring(space + 1).Trim();
			}
			if (userName == null || licenseKey == null || dateText == null)
			{
				licenseStatus = 1;
				return;
			}

			// Binds the key to this machine: productCode becomes its address text, replacing any
			// value set by SetLicensee.
			azf(GetMachineAddress());
			if (!dateText.Equals(new string(noExpiryChars)))
				expiryDate = dateText;

			string code = ReadKeyCode();
		
			try
			{
				// hexValue holds the code read as hexadecimal, or 0 if it is not hex; the
				// comparison below does not use it.
				hexValue = Convert.ToInt32(code,16);
			}
			catch
			{
				hexValue = 0;
			}

			expectedKey = LicenseChecker.BuildSignature(code).Trim();

			// Ordinal, case-sensitive comparison. A match sets status 0, then CheckStatus moves it
			// to 2 if the key carries a date.
			if (expectedKey.Equals(licenseKey))
			{
				licenseStatus = 0;
				LicenseChecker.CheckStatus();
			}
			else
				licenseStatus = 1;
		}
		catch( Exception )
		{
			// A text that cannot be checked (a short key, an unreadable date) is refused.
			licenseStatus = 1;
		}
	}
}
