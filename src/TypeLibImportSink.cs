/*
 * Supplies the callbacks the COM type-library importer makes while converting a library, and
 * ReportEvent returns without acting on any event. ResolveRef maps each referenced library to an
 * assembly by trying, in order: assemblies supplied in TypeLibImportHelper.Options by library
 * GUID, a primary interop assembly located by TryGetPrimaryInterop, assemblies resolved earlier in
 * the run, a same-named dll in the output directory whose GUID and version match, and finally a
 * fresh conversion. Results are cached by GUID in TypeLibImportHelper.ResolvedGuids.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;
using System.Globalization;

internal class TypeLibImportSink : ITypeLibImporterNotifySink
{

	public void ReportEvent(ImporterEventKind eventKind, int eventCode, string eventMsg)
	{
		if (eventKind == ImporterEventKind.NOTIF_TYPECONVERTED)
		{
			return;
		}
		if (eventKind == ImporterEventKind.NOTIF_CONVERTWARNING)
		{
			return;
		}
	}

	public Assembly ResolveRef(object typeLib)
	{
		Assembly assembly = null;
		bool primaryOnly = false;
		assembly = null;

		UCOMITypeLib tl = (UCOMITypeLib)typeLib;
		string infoPath = null;
		string codeBase = null;
		bool loadedFromDirectory = false;

		// When primary interop assemblies are required, every path below either returns one or
		// throws.
		primaryOnly = (TypeLibImportHelper.Options.ImporterFlags & TypeLibImporterFlags.PrimaryInteropAssembly) != 0;

		// A caller-supplied assembly for this library GUID wins outright, unless primary interops
		// are required and it is not one.
		assembly = (Assembly)TypeLibImportHelper.Options.ResolvedAssemblies[Marshal.GetTypeLibGuid((UCOMITypeLib)typeLib)];

		if (assembly != null)
		{
			if (primaryOnly && (!TypeLibImportHelper.IsPrimaryInteropAssembly(assembly)))
			{
				throw new ApplicationException("Importer Exception: " + assembly.GetName().Name);
			}
			return assembly;
		}

		if (TypeLibImportHelper.TryGetPrimaryInterop(typeLib, ref infoPath, ref codeBase))
		{ // User provided the location
			// Loads first by the assembly name in infoPath, and falls back to the codeBase file
			// path only on FileNotFoundException; with no codeBase that exception propagates.
			// Whatever loads must be a primary interop assembly.
			try
			{
				// infoPath is name of assembly
				assembly = Assembly.Load(infoPath);
			}
			catch (FileNotFoundException e)
			{
				if (codeBase != null)
				{ // file path was given
					assembly = Assembly.LoadFrom(codeBase);
				}
				else throw e;
			}

			if (!TypeLibImportHelper.IsPrimaryInteropAssembly(assembly))
			{
				throw new ApplicationException("Importer Exception: " + assembly.GetName().Name + " : " + Marshal.GetTypeLibName((UCOMITypeLib)typeLib));
			}
			return assembly;
		}

		// No primary interop was found, which is fatal when one is required or when only a single
		// library may be processed.
		if (primaryOnly)
		{
			throw new ApplicationException("Importer Exceptoin: " + Marshal.GetTypeLibName((UCOMITypeLib)typeLib));
		}
		if (TypeLibImportHelper.Options.SingleLibrary)
		{ // Processing a single assembly
			throw new ApplicationException("Importer Exceptoin: " + Marshal.GetTypeLibName((UCOMITypeLib)typeLib));
		}

		//If the referenced assembly has been processed this run, return that
		assembly = (Assembly)TypeLibImportHelper.ResolvedGuids[Marshal.GetTypeLibGuid((UCOMITypeLib)typeLib)];
		if (assembly != null)
		{
			return assembly;
		}

		//Try to load the version that's in the directory by tlname + .dll, because that is the convention used
		string convention = Path.Combine(TypeLibImportHelper.Options.OutputDirectory, Marshal.GetTypeLibName((UCOMITypeLib)typeLib) + ".dll");
		// A missing dll is not an error: FileNotFoundException is swallowed and resolution
		// continues toward conversion, while any other failure is wrapped in an
		// ApplicationException.
		try
		{
			IntPtr pAttr = IntPtr.Zero;
			short major = 0;
			short minor = 0;
			Guid guid;
			assembly = Assembly.LoadFrom(convention);
			loadedFromDirectory = true;
			// GetLibAttr hands back unmanaged memory that must be returned through
			// ReleaseTLibAttr, so the finally block releases it even if marshalling the attributes
			// fails.
			try
			{   // Verify version & guid
				((UCOMITypeLib)typeLib).GetLibAttr(out pAttr);
				TYPELIBATTR attributes = (TYPELIBATTR)Marshal.PtrToStructure(pAttr, typeof(TYPELIBATTR));
				major = attributes.wMajorVerNum;
				minor = attributes.wMinorVerNum;
				guid = attributes.guid;
			}
			finally
			{
				if (pAttr != IntPtr.Zero)
				{
					((UCOMITypeLib)typeLib).ReleaseTLibAttr(pAttr);
				}
			}

			Version version = assembly.GetName().Version;

			// The dll is accepted only when its type-library GUID and its major and minor version
			// equal the library's; an accepted dll is cached by GUID.
			if ((Marshal.GetTypeLibGuidForAssembly(assembly) == guid) && (version.Major == major) && (version.Minor == minor))
			{
				TypeLibImportHelper.ResolvedGuids[Marshal.GetTypeLibGuid((UCOMITypeLib)typeLib)] = assembly;
				return assembly;
			}
		}
		catch (FileNotFoundException)
		{ // We didn't find the assembly in the directory
		}
		catch (Exception)
		{
			throw new ApplicationException("Importer Exception " + Marshal.GetTypeLibName((UCOMITypeLib)typeLib));
		}

		// A dll exists under the conventional name but did not match, so no conversion is
		// attempted over it.
		if (loadedFromDirectory)
		{
			throw new ApplicationException("Importer Exception " + Marshal.GetTypeLibName((UCOMITypeLib)typeLib));
		}

		// The conventional path equals the main output path (compared case-insensitively), so
		// converting the dependency there is refused.
		if (String.Compare(convention, TypeLibImportHelper.Options.OutputPath, true, CultureInfo.InvariantCulture) == 0)
		{
			throw new ApplicationException("Importer Exception: " + Marshal.GetTypeLibName((UCOMITypeLib)typeLib));
		}

		Guid g = Marshal.GetTypeLibGuid((UCOMITypeLib)typeLib);
		// A library whose GUID is already in ConvertingGuids yields null rather than starting a
		// second conversion of it.
		if (TypeLibImportHelper.ConvertingGuids.Contains(g.ToString()))
		{
			return null;
		}

		try
		{
			// Converts the library to the conventional path with the run's key and flags, and
			// caches the result by GUID so later references reuse it.
			assembly = TypeLibImportHelper.ConvertToAssembly((UCOMITypeLib)typeLib, convention, null, null, TypeLibImportHelper.Options.PublicKeyBlob, TypeLibImportHelper.Options.StrongNameKey, TypeLibImportHelper.Options.ImporterFlags);
			TypeLibImportHelper.ResolvedGuids[Marshal.GetTypeLibGuid((UCOMITypeLib)typeLib)] = assembly;
		}
		catch (ReflectionTypeLoadException e)
		{
			throw e;
		}

		return assembly;
	}
}
