/*
 * Converts a compiled Win32 .res file into ResX entries. It links the .res into a temporary
 * resource-only DLL with an external linker, loads that DLL and enumerates its resources by type,
 * name and language, then writes them to the ResX writer held by the SourceUnit. The nested
 * enumeration callbacks collect entries in a table keyed by language id. Each language group is
 * then converted with LanguageId set, so every lookup finds that language's data. String tables,
 * bitmaps and icon and cursor groups are rebuilt in memory as strings, Bitmap and Icon objects,
 * and other types are stored as raw bytes; the linker path is found once and cached in static
 * fields.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Runtime.InteropServices;

internal class ResourceConverter
{
	/// <summary>
	/// Maps a language id, boxed as a short, to an ArrayList of ResourceEntry; ResourceDump casts
	/// keys back with (short), so keys must stay short.
	/// </summary>
	public  Hashtable EntriesByType;
	/// <summary>
	/// Set through the ref argument of LibraryHandle before enumeration starts; every
	/// FindResourceEx, LoadResource and SizeofResource call uses it.
	/// </summary>
	public  IntPtr   ModuleHandle;
	public  ResXResourceWriter ResxWriter;
	/// <summary>
	/// Set by OutToFile for each language group, so the locateRes overloads and Do_RT_STRING only
	/// find resources in that language.
	/// </summary>
	public  short   LanguageId;
	/// <summary>
	/// Stays true only while every enumerated language id equals the first one seen, which is held
	/// in CurrentType; -1 there means none seen yet.
	/// </summary>
	public  bool UniformType;
	public short CurrentType;
	/// <summary>
	/// Accumulates a flag for each of the language ids 0, 1024 and 2048 met during enumeration.
	/// </summary>
	private ResourceFlags m_LanguageFilter;

	/// <summary>
	/// Integer resource ids are passed in the lpszType and lpszName pointer parameters as IntPtr
	/// values below 0x10000.
	/// </summary>
	[DllImport("kernel32.dll")] public static extern int EnumResourceTypes(IntPtr hMod,EnumResourceTypesProc cb,IntPtr lparam);
	[DllImport("kernel32.dll")] public static extern int EnumResourceNames(IntPtr hMod,IntPtr lpszType,EnumResourceNamesProc cb,IntPtr lparam);
	[DllImport("kernel32.dll")] public static extern int EnumResourceLanguages(IntPtr hMod,IntPtr lpszType,IntPtr lpszName,EnumResourceLanguagesProc cb,IntPtr lparam);
	[DllImport("kernel32.dll")] public static extern IntPtr FindResourceEx(IntPtr hMod, IntPtr lpszType, IntPtr lpszName, short wLanguage);
	[DllImport("kernel32.dll")] public static extern IntPtr FindResource(IntPtr hMod,IntPtr lpszType, IntPtr lpszName);
	[DllImport("kernel32.dll")] public static extern IntPtr LoadResource(IntPtr hMod,IntPtr lpszType);
	[DllImport("kernel32.dll")] public static extern IntPtr LockResource(IntPtr hMod);
	[DllImport("kernel32.dll")] public static extern int SizeofResource(IntPtr hMod,IntPtr hResInfo);

	[DllImport("kernel32.dll")] public static extern int GetLastError();
	[DllImport("kernel32.dll")] private static extern IntPtr LoadTypeLib(string fileName);

	[DllImport("kernel32.dll")] public static extern IntPtr LoadLibrary(string fileName);
	[DllImport("kernel32.dll")] public static extern IntPtr FreeLibrary(IntPtr module);

	[DllImport("kernel32.dll")] public static extern IntPtr BeginUpdateResource(string arg, [MarshalAs(UnmanagedType.Bool)]bool delete);
	[DllImport("kernel32.dll")] public static extern IntPtr EndUpdateResource(IntPtr hUpdate,[MarshalAs(UnmanagedType.Bool)]bool discard);
	[DllImport("kernel32.dll")] public static extern int UpdateResource(IntPtr hUpdate,IntPtr lpType,IntPtr lpName,short wLanguage, byte[] lpData, int cbData);

	/// <summary>
	/// Reads the bit count from a 40-byte info header when the size field matches, and from the
	/// smaller core header otherwise.
	/// </summary>
	private static short ICONRESDIR_biBitCount(IntPtr p) 
	{
		if(IsInfoHeader(p))
		{
			return ((BitmapInfoHeader)Marshal.PtrToStructure(p, typeof(BitmapInfoHeader))).BitCount;
		}
		BitmapCoreHeader bch = (BitmapCoreHeader)Marshal.PtrToStructure(p, typeof(BitmapCoreHeader));
		return bch.BitCount;
	}

	/// <summary>
	/// Always reads the info-header layout, and returns 0 if reading throws.
	/// </summary>
	private static int ICONRESDIR_biCompression(IntPtr p) 
	{
		BitmapInfoHeader bih = default(BitmapInfoHeader);
		try 
		{
			bih = (BitmapInfoHeader)Marshal.PtrToStructure(p,typeof(BitmapInfoHeader));
			return bih.Compression;
		}
		catch {}
		return 0;
	}

	/// <summary>
	/// Bit counts not listed, such as 16 and 32, give 0, which callers treat as having no palette.
	/// </summary>
	private static int COLORS_FOR_BPP(int bitCount) 
	{
		int colors;
		switch (bitCount) 
		{
			case 1:
				colors = 2;
				break;
			case 4:
				colors = 16;
				break;
			case 8:
				colors = 256;
				break;
			case 24:
				colors = 16 * 1024 * 1024;
				break;
			default:
				colors = 0;
				break;
		}
		return colors;
	}
	 
	/// <summary>
	/// A nonzero ColorsUsed in an info header wins; otherwise the count comes from the bit count,
	/// e.g. 4 bpp gives 16.
	/// </summary>
	private static int ICONRESDIR_biClrUsed(IntPtr p) 
	{
		short bci;
		if (IsInfoHeader(p)) 
		{
			BitmapInfoHeader bih = (BitmapInfoHeader)Marshal.PtrToStructure(p,typeof(BitmapInfoHeader));
			if (bih.ColorsUsed != 0) 
			{
				return bih.ColorsUsed;
			}
		}
		
		bci = ICONRESDIR_biBitCount(p);
		return COLORS_FOR_BPP(bci);
	}

	/// <summary>
	/// A core header is read only when reading the info header throws; when the size field does not
	/// match and nothing throws, the result is 0.
	/// </summary>
	private static int ICONRESDIR_biWidth(IntPtr p) 
	{
		BitmapInfoHeader bih;
		BitmapCoreHeader bch;
		try 
		{
			bih=(BitmapInfoHeader)Marshal.PtrToStructure(p,typeof(BitmapInfoHeader));
			if (bih.Size == Marshal.SizeOf(bih))
			{
				return bih.Width;
			}
		}
		catch 
		{
			bch=(BitmapCoreHeader)Marshal.PtrToStructure(p, typeof(BitmapCoreHeader));
			return bch.Width;
		}
		return 0;
	}

	/// <summary>
	/// Icon and cursor images store a height that covers both masks, so callers halve this value.
	/// </summary>
	private static int ICONRESDIR_biHeight(IntPtr p) 
	{
		BitmapInfoHeader bih=(BitmapInfoHeader)Marshal.PtrToStructure(p,typeof(BitmapInfoHeader));
		if (bih.Size == Marshal.SizeOf(bih)) 
		{
			return bih.Height;
		}
		return ((BitmapCoreHeader)Marshal.PtrToStructure(p,typeof(BitmapCoreHeader))).Height;
	}

	/// <summary>
	/// Compares the header's leading size field with the 40-byte managed BitmapInfoHeader.
	/// </summary>
	private static bool IsInfoHeader(IntPtr p) 
	{
		BitmapInfoHeader bih=(BitmapInfoHeader)Marshal.PtrToStructure(p,typeof(BitmapInfoHeader));
		return (bih.Size == Marshal.SizeOf(bih));
	}

	private static int ICONRESDIR_biSize(IntPtr p) 
	{
		return ((BitmapInfoHeader)Marshal.PtrToStructure(p,typeof(BitmapInfoHeader))).Size;
	}

	/// <summary>
	/// Returns the colour table size in bytes, which lies between the header and the pixels: 4
	/// bytes per entry after an info header and 3 after a core header. With 16 or 32 bpp, no
	/// palette and compression 3, it returns 12 for the three bitfield masks. At 24 bpp, 16777216
	/// colours masked to 16 bits give 0, so the table size is 0.
	/// </summary>
	private static int SIZEOF_TABLE_ENTRY(IntPtr p) 
	{
		int result = 0;
		BitmapInfoHeader pbi= (BitmapInfoHeader)Marshal.PtrToStructure(p,typeof(BitmapInfoHeader));
		short colorCount = (short)(ICONRESDIR_biClrUsed(p) & 0xffff);
		if (colorCount == 0) {
			short bitCount = ICONRESDIR_biBitCount(p);
			if (bitCount == 16 || bitCount == 32) 
			{
				if (ICONRESDIR_biCompression(p) == 3) // BI_BITFIELDS
				{
					return 12;
				}
			}
		}

		if (!IsInfoHeader(p)) 
		{
			result = 3;
		} 
		else 
		{
			result = 4;
		}
		return colorCount * result;
	}

	/// <summary>
	/// Enumeration callbacks return the inner Enum call's result, so a failed inner enumeration
	/// returns zero and stops the outer one.
	/// </summary>
	private int EnumResTypeProc(IntPtr hMod, IntPtr lpszType, IntPtr lParam)
	{
		return ResourceConverter.EnumResourceNames(hMod,lpszType,new EnumResourceNamesProc(this.EnumResNameProc),IntPtr.Zero);
	}

	private int EnumResNameProc(IntPtr hMod, IntPtr lpszType, IntPtr lpszName, IntPtr lParam)
	{
		return ResourceConverter.EnumResourceLanguages(hMod,lpszType,lpszName, new EnumResourceLanguagesProc(this.EnumResLangProc),IntPtr.Zero);
	}

	/// <summary>
	/// Records one entry per type, name and language, and returns 1 so enumeration continues.
	/// </summary>
	private int EnumResLangProc(IntPtr hMod, IntPtr lpszType,IntPtr lpszName,short wIDLanguage,IntPtr lParam)
	{
		ResourceEntry ri = default(ResourceEntry);

		if (CurrentType != wIDLanguage && CurrentType != -1)
			UniformType = false;
		else
			CurrentType = wIDLanguage;

		if (wIDLanguage == 0)
			m_LanguageFilter |= ResourceFlags.Plain;
		else if (wIDLanguage == 1024)
			m_LanguageFilter |= ResourceFlags.Wide;
		else if (wIDLanguage == 2048)
			m_LanguageFilter |= ResourceFlags.Extended;

		// Integer ids keep null names; strings are copied now so that they can be passed again
		// during conversion.
		ri.Type = lpszType;
		ri.Name = lpszName;
		ri.NameText = ResName(lpszName);
		ri.TypeName = ResName(lpszType);

		// The first entry for a language creates its list; later entries are appended in
		// enumeration order.
		ArrayList a = (ArrayList)EntriesByType[wIDLanguage];
		if (a == null) 
		{
			a = new ArrayList(); 
			EntriesByType[wIDLanguage] = a;
		}
		a.Add(ri);
		return 1;
	}

	/// <summary>
	/// An integer id (IS_INTRESOURCE: below 0x10000, or zero) gives null, as .NET Framework's
	/// PtrToStringAnsi does; Mono's would read at that address.
	/// </summary>
	private static string ResName(IntPtr p)
	{
		// For example, id 101 shifts to 0 and yields null, so callers fall back to the raw IntPtr
		// id.
		return (p.ToInt64() >> 16) == 0 ? null : Marshal.PtrToStringAnsi(p);
	}

	/// <summary>
	/// Loads the temporary DLL, enumerates everything, then converts each language group; the
	/// module is freed in finally even if conversion throws.
	/// </summary>
	private static void ResourceDump(string filename,SourceUnit file) 
	{
		ResourceConverter converter = new ResourceConverter(file);
		DictionaryEntry de;
		LibraryHandle library = new LibraryHandle(filename, ref converter.ModuleHandle);

		try 
		{
			ResourceConverter.EnumResourceTypes(library.handle,new EnumResourceTypesProc(converter.EnumResTypeProc),IntPtr.Zero);

			// Hashtable order is unspecified, so the language groups may be written in any order.
			IDictionaryEnumerator myEnum = converter.EntriesByType.GetEnumerator();
			while (myEnum.MoveNext())
			{
				de = (DictionaryEntry)myEnum.Current;
				converter.OutToFile((short)de.Key,(ArrayList)de.Value);
			}
		} 
		finally 
		{
			library.Unload();
		}
	}

	/// <summary>
	/// Looks up an integer-id resource in LanguageId's language and returns a pointer to its locked
	/// data; size receives the byte count.
	/// </summary>
	private IntPtr locateRes(IntPtr lpszType,IntPtr lpszName,ref int size)
	{
		IntPtr handle = ResourceConverter.FindResourceEx(ModuleHandle,lpszType,lpszName,LanguageId);
		IntPtr data = ResourceConverter.LoadResource(ModuleHandle,handle);
		size = ResourceConverter.SizeofResource(ModuleHandle,handle);
		return ResourceConverter.LockResource(data);
	}

	/// <summary>
	/// Named types or names are turned back into unmanaged ANSI strings for FindResourceEx, while
	/// integer ids pass through unchanged.
	/// </summary>
	private IntPtr locateRes(ResourceEntry entry,ref int size)
	{
		IntPtr str1 = entry.Type;
		IntPtr str2 = entry.Name;
		try
		{
			if (entry.TypeName != null)
				str1 = Marshal.StringToHGlobalAnsi(entry.TypeName);

			if (entry.NameText != null)
				str2 = Marshal.StringToHGlobalAnsi(entry.NameText);
			IntPtr handle = ResourceConverter.FindResourceEx(ModuleHandle,str1,str2,LanguageId);
			IntPtr data = ResourceConverter.LoadResource(ModuleHandle,handle);
			size = ResourceConverter.SizeofResource(ModuleHandle,handle);
			IntPtr iptr = ResourceConverter.LockResource(data);
			return iptr;
		} 
		finally 
		{ 
			// Only buffers allocated above differ from the entry's pointers, so integer ids are
			// never freed.
			if (str1 != entry.Type) Marshal.FreeHGlobal(str1);
			if (str2 != entry.Name) Marshal.FreeHGlobal(str2);
		}
	}

	/// <summary>
	/// The ResXResourceWriter lives on the SourceUnit and is created once, so all language groups
	/// write into the same ResX file.
	/// </summary>
	private void OutToFile(short language, ArrayList alist)
	{
		LanguageId = language;
		string filename = m_outfile.ResxPath;
		ResXResourceWriter outw = null;
		if (m_outfile.ResxWriter == null)
			m_outfile.ResxWriter = new ResXResourceWriter(filename);
		outw = m_outfile.ResxWriter;
		ResxWriter = outw;

		foreach(ResourceEntry ri in alist) 
		{
			// A named type maps to 0 and falls to the default case, because only integer ids can
			// match RT values.
			switch ((RT)(ri.TypeName == null ? (int)ri.Type : 0)) 
			{
				case RT.STRING:
					Do_RT_STRING(ri);
					break;
				case RT.BITMAP:
					Do_RT_BITMAP(ri);
					break;
				case RT.GROUP_CURSOR:
					Do_RT_GROUP_CURSOR(ri);
					break;
				case RT.GROUP_ICON:
					Do_RT_GROUP_ICON(ri);
					break;
				// Individual cursor and icon images are read through their group entries, and
				// version and animated-icon entries are not written.
				case RT.CURSOR:
					break;
				case RT.ICON:
					break;
				case RT.VERSION:
					break;
				case RT.ANIICON:
					break;
				default:
					Do_RT_DEFAULT(ri);
					break;
			}
		}
	}

	/// <summary>
	/// The key is the prefix plus the name text or the decimal id; for example, "ico" with id 101
	/// gives "ico101".
	/// </summary>
	private void OutAsRes(string name, ResourceEntry ri, object obj)
	{
		String rname=null;
		if (ri.NameText != null)
			rname = ri.NameText;
		else
			rname = ri.Name.ToString();
		ResxWriter.AddResource(name+rname, obj);
	}

	/// <summary>
	/// Stores the raw bytes under a key made of the type and the name: RCDATA (10) with id 5 gives
	/// "ctm10_5", and a named type and name are joined as "TYPE_NAME".
	/// </summary>
	private void Do_RT_DEFAULT(ResourceEntry ri)
	{
		int size=0;
		IntPtr src = locateRes(ri,ref size);

		byte [] b = new byte[size];
		Marshal.Copy(src,b,0,size);
		String rname=null;
		if (ri.TypeName != null)
			rname = ri.TypeName;
		else
			rname = "ctm"+ri.Type;
		if (ri.NameText != null)
			rname += "_"+ri.NameText;
		else
			rname += "_"+ri.Name.ToString();
		ResxWriter.AddResource(rname, b);
	}

	/// <summary>
	/// Rebuilds an icon-format stream from a cursor group. The group header is 6 bytes, with the
	/// entry count at offset 4, followed by 14-byte GroupIconEntry records. Each record's id names
	/// an RT_CURSOR resource.
	/// </summary>
	private void Do_RT_GROUP_CURSOR(ResourceEntry ri)
	{
		int size=0;
		IntPtr src, p;
		int imageSize = 0;
		MemoryStream ms;
		BinaryWriter s;
		short nIDs;
		long pos1, imageOffset, imageEnd;
		GroupIconEntry entry;
		IconDirectoryEntryLayout dirEntry = default(IconDirectoryEntryLayout);

		src = locateRes(ri,ref size);
		ms = new MemoryStream();
		s = new BinaryWriter(ms);
		nIDs = Marshal.ReadInt16(src,4);
		src += 6;

		// The header holds reserved 0, type 1 and the count; a 16-byte directory slot per image is
		// reserved next, so with 2 images the first image starts at offset 6+32=38.
		s.Write((short)0);
		s.Write((short)1);
		s.Write(nIDs);
		pos1 = ms.Position;
		ms.SetLength(pos1+Marshal.SizeOf(dirEntry)*nIDs);
		s.Seek(Marshal.SizeOf(dirEntry)*nIDs,SeekOrigin.Current);

		byte [] b;
		Icon image;
		for (int i = 0;i<nIDs;i++)
		{
			imageSize = 0;
			entry = (GroupIconEntry)Marshal.PtrToStructure(src,typeof(GroupIconEntry));
			src += Marshal.SizeOf(entry);
			imageOffset = ms.Position;
			// Skips the first 4 bytes of each cursor resource, the hotspot in the Windows cursor
			// resource layout, so p points at the image header.
			p = locateRes(new IntPtr((int)RT.CURSOR),new IntPtr(entry.Id),ref imageSize);
			p += 4;
			imageSize -= 4;
			b = new byte[imageSize];
			Marshal.Copy(p,b,0,imageSize);
			s.Write(b);
			imageEnd = ms.Position;
			// Goes back to this image's directory slot, writes the entry, then returns to the end
			// of the data so the next image is appended.
			s.Seek((int)(pos1+i*Marshal.SizeOf(dirEntry)),SeekOrigin.Begin);
			s.Write((byte)ICONRESDIR_biWidth(p));
			s.Write((byte)(ICONRESDIR_biHeight(p)/2));
			s.Write((byte)(ICONRESDIR_biClrUsed(p)&0xff));
			s.Write((byte)0);
			s.Write((short)0);
			s.Write((short)0);
			s.Write(imageSize);
			s.Write((int)imageOffset);
			s.Seek((int)imageEnd,SeekOrigin.Begin);
		}
		s.Seek(0,SeekOrigin.Begin);
		image = new Icon(ms);
		OutAsRes("cur",ri,image);
	}

	/// <summary>
	/// Does the same for icon groups, reading 14-byte IconGroupEntry records whose ids name RT_ICON
	/// resources; icon data is copied whole, with no prefix to skip.
	/// </summary>
	private void Do_RT_GROUP_ICON(ResourceEntry ri)
	{
		IntPtr src = IntPtr.Zero;
		IntPtr dst = IntPtr.Zero;
		long pos1;
		IconGroupEntry grpEntry;
		IconDirectoryEntry im = default(IconDirectoryEntry);
		byte [] b;
		Icon image;
		int offset = 0;
		int size = 0;
		src = locateRes(ri,ref size);
		BinaryWriter bw = new BinaryWriter(new MemoryStream());
		Marshal.ReadInt16(src);
		offset += 2;
		Marshal.ReadInt16(src,offset);
		offset += 2;
		int nIDs = Marshal.ReadInt16(src,offset);
		offset += 2;
		bw.Write((short)0);
		bw.Write((short)1);
		bw.Write((short)nIDs);
		pos1 = bw.BaseStream.Position;
		// SetLength zero-fills the directory, so a slot whose image cannot be found stays all
		// zeros.
		bw.BaseStream.SetLength(pos1+Marshal.SizeOf(im)*nIDs);
		bw.BaseStream.Seek(Marshal.SizeOf(im)*nIDs,SeekOrigin.Current);
		src += offset;

		int imageSize = 0;
		long pos2 = 0;
		long pos3 = 0;
		for (int i = 0;i<nIDs;i++)
		{
			imageSize = 0;
			grpEntry = (IconGroupEntry)Marshal.PtrToStructure(src,typeof(IconGroupEntry));
			src += Marshal.SizeOf(grpEntry);
			pos2 = bw.BaseStream.Position;
			dst = locateRes(new IntPtr((int)RT.ICON), new IntPtr(grpEntry.Id), ref imageSize);
			if (dst != IntPtr.Zero) 
			{
				im=(IconDirectoryEntry)Marshal.PtrToStructure(dst,typeof(IconDirectoryEntry));
				b = new byte[imageSize];
				Marshal.Copy(dst,b,0,imageSize);
				bw.Write(b);
				pos3 = bw.BaseStream.Position;
				bw.Seek((int)(pos1 + i*Marshal.SizeOf(im)),SeekOrigin.Begin);
				bw.Write((byte)ICONRESDIR_biWidth(dst));
				bw.Write((byte)(ICONRESDIR_biHeight(dst)/2));
				bw.Write((byte)(ICONRESDIR_biClrUsed(dst)&0xff));
				bw.Write((byte)0);
				bw.Write((short)0);
				bw.Write((short)0);
				bw.Write(imageSize);
				bw.Write((int)pos2);
				bw.Seek((int)pos3,SeekOrigin.Begin);
			}
		}
		bw.BaseStream.Seek(0,SeekOrigin.Begin);
		image = new Icon(bw.BaseStream);
		OutAsRes("ico",ri,image);
	}

	/// <summary>
	/// Wraps the resource, which lacks a file header, with a 14-byte header: a signature, the total
	/// size (resource size plus 14), a zero int, and the pixel data offset.
	/// </summary>
	private void Do_RT_BITMAP(ResourceEntry ri)
	{
		int size=0;
		IntPtr src = locateRes(ri,ref size);

		BinaryWriter s = new BinaryWriter(new MemoryStream());

		s.Write((short)19778);
		s.Write(size+14);
		s.Write(0);
		// For example, an 8 bpp info header with no ColorsUsed gives 14 + 256*4 + 40 = 1078.
		s.Write(14+SIZEOF_TABLE_ENTRY(src)+ICONRESDIR_biSize(src));
		byte [] data = new byte[size];
		Marshal.Copy(src,data,0,size);
		s.Write(data);
		s.BaseStream.Seek(0,SeekOrigin.Begin);
		Bitmap image = new Bitmap(s.BaseStream);

		OutAsRes("bmp",ri,image);
	}

	/// <summary>
	/// Each RT_STRING block holds 16 strings, each a 16-bit length followed by that many UTF-16
	/// chars; block n starts at id (n-1)*16, so block 7 covers ids 96 to 111.
	/// </summary>
	private void Do_RT_STRING(ResourceEntry ri)
	{
		IntPtr src = IntPtr.Zero;
		IntPtr data = IntPtr.Zero;
		IntPtr dataEnd = IntPtr.Zero;
		IntPtr p = IntPtr.Zero;

		src = ResourceConverter.FindResourceEx(ModuleHandle,ri.Type,ri.Name,LanguageId);
		data = ResourceConverter.LoadResource(ModuleHandle,src);
		p = ResourceConverter.LockResource(data);

		int resSize = ResourceConverter.SizeofResource(ModuleHandle,src);
		dataEnd = p + resSize;

		char []buf = new char[100];

		short stringLength;
		String myString;
		int i=((int)ri.Name-1)*16;
		while (p.ToInt64() < dataEnd.ToInt64()) 
		{
			stringLength=Marshal.ReadInt16(p);
			p += 2;

			// empty strings are not saved
			if (stringLength!=0)
			{
				// The buffer grows to fit the longest string so far and is reused.
				if (buf.Length <= stringLength)
					buf = new char[stringLength+1];
				Marshal.Copy(p,buf,0, stringLength);
				p += stringLength*2;

				myString = new String(buf,0,stringLength);
				ResxWriter.AddResource("str"+i,myString);
			}
			// The id advances for empty strings too, so later ids stay aligned with their slots.
			i++;
		}
	}

	private SourceUnit m_outfile=null;

	/// <summary>
	/// A converter is private to ResourceDump and writes into the given SourceUnit.
	/// </summary>
	private ResourceConverter(SourceUnit file) 
	{
		EntriesByType = new Hashtable();
		UniformType = true;
		CurrentType = -1;
		m_LanguageFilter = ResourceFlags.None;
		m_outfile = file;
	}

	/// <summary>
	/// Appends ".dll" to a fresh temp file name and deletes any file already at that path, ignoring
	/// errors.
	/// </summary>
	private static string GetTempPath() 
	{
		string filename = System.IO.Path.GetTempFileName();
		filename += ".dll";
		try 
		{
			if (System.IO.File.Exists(filename))
				System.IO.File.Delete(filename);
		}
		catch {}
		return filename;
	}

	/// <summary>
	/// Tries the Setup registry keys for 7.1, 7.0 and 6.0 in turn; if all fail or one throws, it
	/// returns a bare "link.exe" for the process search path to resolve.
	/// </summary>
	private static string FindLink(ref string binpath) 
	{
		string result=null;
		try 
		{
			result = FindLinkVs71(ref binpath);
			if (result != null) 
			{
				return result;
			}
			
			result = FindLinkVs70(ref binpath);
			if (result != null) 
			{
				return result;
			}
			result = FindLinkVs60(ref binpath);
			if (result != null) 
			{
				return result;
			}
		}
		catch{}
		
		return "link.exe";
	}

	/// <summary>
	/// Takes the linker directory from VC\ProductDir plus "bin" and sets binpath to
	/// VS\EnvironmentDirectory; it returns the link.exe path only when link.exe and cvtres.exe both
	/// exist there.
	/// </summary>
	private static string FindLinkVs70(ref string binpath)
	{
		string ret  = null;
		Microsoft.Win32.RegistryKey reg =  null;
		Microsoft.Win32.RegistryKey subReg = null;
		Microsoft.Win32.RegistryKey subReg2 = null;
		
		try 
		{
			reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\VisualStudio\\7.0\\Setup");
			if (reg == null)
				return null;
		} 
		catch 
		{
			return null;
		}
		
		try 
		{
			subReg = reg.OpenSubKey("VC");
			ret = System.IO.Path.Combine(subReg.GetValue("ProductDir").ToString(),"bin");
		}
		catch 
		{
			ret = "";
		}
		finally 
		{
			if (subReg != null)
				subReg.Close();
		}
		try 
		{
			subReg2 = reg.OpenSubKey("VS");
			binpath = (string)subReg2.GetValue("EnvironmentDirectory");
			subReg2.Close();
		}
		catch 
		{
			binpath = "";
		}
		finally 
		{
			if (subReg2 != null)
				subReg2.Close();
		}

		reg.Close();

		string file =  System.IO.Path.Combine(ret, "link.exe");
		string file2 = System.IO.Path.Combine(ret, "cvtres.exe");
		if (System.IO.File.Exists(file) && System.IO.File.Exists(file2)) 
		{
			return file;
		} 
		else 
		{
			return null;
		}
		
	}

	/// <summary>
	/// Takes the directory from ProductDir plus "bin" and uses that same directory as binpath.
	/// </summary>
	private static string FindLinkVs60(ref string binpath) 
	{		
		string ret = null;
		Microsoft.Win32.RegistryKey reg =  null;
		Microsoft.Win32.RegistryKey subReg = null;
		Microsoft.Win32.RegistryKey subReg2 = null;
			
		try 
		{
			reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\VisualStudio\\6.0\\Setup");
			if (reg == null)
			{
				return null;
			}
			} catch 
			{
				return null;
			}
		
			try 
			{
				subReg = reg.OpenSubKey("Microsoft Visual C++");
				ret = System.IO.Path.Combine(subReg.GetValue("ProductDir").ToString(),"bin");
				binpath = ret;
			}
			catch{}
			if (subReg != null)
				subReg.Close();
			if (subReg2 != null)
				subReg2.Close();
			if (reg != null)
				reg.Close();
			if (ret == null)
				return null;

			string file = System.IO.Path.Combine(ret, "link.exe");
			string file2 = System.IO.Path.Combine(ret, "cvtres.exe");
			if (System.IO.File.Exists(file) && System.IO.File.Exists(file2)) 
			{
				return file;
			}
			return null;
	}

	/// <summary>
	/// When the VC bin directory does not exist, it falls back to the VS ProductDir plus "Vc7\bin";
	/// an empty or missing directory returns null.
	/// </summary>
	private static string FindLinkVs71(ref string binpath) 
	{
		string ret=null;
		Microsoft.Win32.RegistryKey reg = null;
		Microsoft.Win32.RegistryKey subReg = null;
		Microsoft.Win32.RegistryKey subReg2 = null;

		try 
		{
			reg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\VisualStudio\\7.1\\Setup");
			if (reg == null) 
			{
				return null;
			}
		} 
		catch 
		{
			return null;
		}
		
		try 
		{
			subReg = reg.OpenSubKey("VC");
			ret = System.IO.Path.Combine((string)subReg.GetValue("ProductDir"),"bin");
		}
		catch 
		{
			ret = "";
		}
		finally 
		{
			if (subReg != null) 
			{
				subReg.Close();
				subReg = null;
			}
		}

		try 
		{
			subReg2 = reg.OpenSubKey("VS");
			binpath = (string)subReg2.GetValue("EnvironmentDirectory");
			try 
			{
				if (ret !=null && !ret.Equals("") && !System.IO.Directory.Exists(ret))
				{
					ret = System.IO.Path.Combine((string)subReg2.GetValue("ProductDir"), @"Vc7\bin");
				}
			}
			catch 
			{
				ret = "";
			}
			subReg2.Close();
		}
		catch 
		{
			binpath = "";
		}
		finally 
		{
			if (subReg2 != null)
			{
				subReg2.Close();
				subReg2 = null;
			}
		}

		if (reg != null)
			reg.Close();

		if (ret == null)
			return null;
		if (ret.Length == 0)
			return null;

		string file    = System.IO.Path.Combine(ret,"link.exe");
		string cvtbin = System.IO.Path.Combine(ret, "cvtres.exe");
		if (System.IO.File.Exists(file)) 
		{
			if (System.IO.File.Exists(cvtbin)) 
			{
				return file;
			}
			return null;
		}
		
		return null;
	}

	/// <summary>
	/// Runs the linker with /dll /noentry to produce a resource-only DLL at dest, then waits for it
	/// to exit. A nonzero exit code throws, with a separate message when the .res file is missing.
	/// </summary>
	private static TempDllFile CreateTempDllFile(string orig,string dest)
	{
		string file = "\"" + orig + "\"";
		ProcessStartInfo pinfo;
		pinfo = new ProcessStartInfo(m_linkbinary,
						 "/dll /noentry /machine:IX86 /out:\"" + dest + "\" " + file);
		pinfo.CreateNoWindow = true;
		pinfo.RedirectStandardOutput = true;
		pinfo.RedirectStandardInput  = true;
		pinfo.UseShellExecute = false;

		// A trailing backslash is trimmed before the directory is appended to PATH, so "dir\"
		// becomes "dir".
		int len = m_programPath == null ? 0 : m_programPath.Length;
		if (m_programPath != null && len > 0)
		{
			if (m_programPath[len-1] == '\\')
				m_programPath = m_programPath.Substring(0,len-1);
			string tmp = (string)pinfo.EnvironmentVariables["PATH"];
			pinfo.EnvironmentVariables["PATH"] = tmp+";"+m_programPath;
		}

		Process linkprocess = null;
		try 
		{
			 linkprocess = Process.Start(pinfo);
		} 
		catch (Exception)
		{
			throw new Exception("Unable to create temporary dll file");
		}
		linkprocess.WaitForExit();
		if (linkprocess.ExitCode == 0) 
		{
			return new TempDllFile(dest);
		} 
		else 
		{
			if (!System.IO.File.Exists(orig)) 
			{
				throw new Exception(".res file does not exist.");
			}
			System.Threading.Thread.Sleep(1);
			throw new Exception("Unable to convert .res to a dll file.");
		}
	}

	/// <summary>
	/// Finds and logs the linker on the first call only and caches it in static fields. It then
	/// converts and dumps the file, and always deletes the temporary DLL once it exists.
	/// </summary>
	public static void ConvertResFile(string sourceFilename, SourceUnit file) 
	{
		string targetFilename;
		TempDllFile tempDll = default(TempDllFile);

		if (m_linkbinary == null) 
		{
			m_linkbinary = FindLink(ref m_programPath);
			file.LogMessage("LINK : "+m_linkbinary);
		}
		
		targetFilename = GetTempPath();
		tempDll = CreateTempDllFile(sourceFilename,targetFilename);
		try 
		{
			ResourceDump(targetFilename,file);
		} 
		finally 
		{
			tempDll.Delete();
		}
	}

	public static short DefaultFlags=2048;
	private static string m_linkbinary=null;
	private static string m_programPath="";

	private struct LibraryHandle
	{
		public IntPtr handle;

		/// <summary>
		/// The handle is also written to module, which fills the converter's ModuleHandle before
		/// the zero check can throw.
		/// </summary>
		public LibraryHandle(string filename, ref IntPtr module)
		{
			handle = ResourceConverter.LoadLibrary(filename);
			module = handle;
			if (handle == IntPtr.Zero)
				throw new Exception("Unable to load temporary dll file.");
		}

		public void Unload()
		{
			ResourceConverter.FreeLibrary(handle);
		}
	}

	private struct TempDllFile 
	{
		private string filename;
		public TempDllFile(string name)
		{
			filename = name;
		}
		public void Delete() 
		{
			System.IO.File.Delete(filename);
		}
	}

	/// <summary>
	/// Type and Name hold integer ids or enumeration string pointers; TypeName and NameText stay
	/// null for integer ids.
	/// </summary>
	private struct ResourceEntry 
	{
		public IntPtr  Type;
		public IntPtr  Name;
		public string  TypeName;
		public string  NameText;
	}

	private enum ResourceFlags : int
	{
		None     = 0,
		Plain    = 1,
		Wide     = 2,
		Extended = 4
	}

	/// <summary>
	/// Its 40-byte managed size is the value IsInfoHeader compares against.
	/// </summary>
	private struct BitmapInfoHeader
	{
		public int Size;
		public int Width;
		public int Height;
		public short Planes;
		public short BitCount;
		public int Compression;
		public int ImageSize;
		public int XPelsPerMeter;
		public int YPelsPerMeter;
		public int ColorsUsed;
		public int ColorsImportant;
	}

	private struct BitmapCoreHeader
	{
		public int Size;
		public short Width;
		public short Height;
		public short Planes;
		public short BitCount;
	}

	private struct BitmapFileHeader
	{
		private short Type;
		private int FileSize;
		private short Reserved1;
		private short Reserved2;
		private int BitsOffset;
	}

	/// <summary>
	/// Its 16-byte size sets the directory slot width in Do_RT_GROUP_ICON.
	/// </summary>
	public struct IconDirectoryEntry
	{
		public byte  Width;                  // Width of the image
		public byte  Height;                 // Height of the image
		public byte  ColorCount;             // Number of colors in image (0 if >=8bpp)
		public byte  Reserved;               // Reserved
		public short Planes;                 // Color Planes
		public short BitCount;               // Bits per pixel
		public int   BytesInRes;             // How many bytes in this resource?
		public int   ImageOffset;            // Where in the file is this image?
	}

	/// <summary>
	/// Only its size is used: its fields total 16 bytes, which is the directory slot width for
	/// cursor groups.
	/// </summary>
	private struct IconDirectoryEntryLayout
	{
		private byte  Width;
		private byte  Height;
		private short ColorCount;
		private short Planes;
		private short BitCount;
		private int   BytesInRes;
		private int   ImageOffset;
	}

	/// <summary>
	/// Pack=2 keeps the record at 14 bytes, which is the stride between consecutive entries in a
	/// group resource.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack=2)]
	private struct IconGroupEntry
	{
		public byte  Width;          // Width, in pixels, of the image
		public byte  Height;         // Height, in pixels, of the image
		public byte  ColorCount;     // Number of colors in image (0 if >=8bpp)
		public byte  Reserved;       // Reserved (must be 0)
		public short Planes;         // Color Planes
		public short BitCount;       // Bits per pixel
		public int   BytesInRes;     // how many bytes in this resource?
		public short Id;             // the ID
	}

	/// <summary>
	/// This is the 14-byte cursor group record layout, in which width and height are 16-bit values.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack=2)]
	private struct GroupIconEntry
	{
		public short Width;
		public short Height;
		public short Planes;
		public short BitCount;
		public int   BytesInRes;
		public short Id;
	}

	/// <summary>
	/// These are the integer Win32 resource type ids that OutToFile dispatches on.
	/// </summary>
	enum RT
	{
		CURSOR=1,
		BITMAP=2,
		ICON=3,
		MENU=4,
		DIALOG=5,
		STRING=6,
		FONTDIR=7,
		FONT=8,
		ACCELERATOR=9,
		RCDATA=10,
		MESSAGETABLE=11,
		GROUP_CURSOR=12,
		GROUP_ICON=14,
		VERSION=0x10,
		DLGINCLUDE=17,
		PLUGPLAY=19,
		VXD=20,
		ANICURSOR=21,
		ANIICON=22
	};

	/// <summary>
	/// These match the Win32 enumeration callback signatures; a nonzero return continues the
	/// enumeration.
	/// </summary>
	public delegate int EnumResourceTypesProc(IntPtr hMod,IntPtr lpszType, IntPtr lParam);
	public delegate int EnumResourceNamesProc(IntPtr hMod,IntPtr lpszType, IntPtr lpszName, IntPtr lParam);
	public delegate int EnumResourceLanguagesProc(IntPtr hMod,IntPtr lpszType, IntPtr lpszName, short wIDLanguage, IntPtr lParam);
}
