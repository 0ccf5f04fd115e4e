using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Microsoft.Win32;

/// <summary>
/// Holds the settings for one type library conversion. The constructor sets every field to its
/// default, so the trailing comments restate those defaults.
/// </summary>
public class ConversionOptions
{
    public String InputPath; // = null;
    public String OutputPath; // = null;
    public String AssemblyNamespace; // = null;
    public String OutputDirectory; // = null;
    public byte[] PublicKeyBlob; // = null;
    public StrongNameKeyPair StrongNameKey; // = null;
    /// <summary>
    /// Stays empty unless a caller fills it, because nothing in this file adds entries.
    /// </summary>
    public Hashtable ResolvedAssemblies; // = new Hashtable();
    public Version AssemblyVersion; // = null;
    public TypeLibImporterFlags ImporterFlags; // = 0;
    public Boolean SuppressWarnings; // = false;
    public Boolean Quiet; // = false;
    public Boolean Overwrite; // = false;
    public Boolean DelaySign; // = false;
    public Boolean ShowSuccess; // = false;
    public Boolean SingleLibrary; // = false;
    /// <summary>
    /// Receives the full output path of each assembly that exists on disk after a save.
    /// </summary>
    public ArrayList GeneratedFiles;

    public ConversionOptions()
    {
        InputPath = null;
        OutputPath = null;
        AssemblyNamespace = null;
        OutputDirectory = null;
        PublicKeyBlob = null;
        StrongNameKey = null;
        ResolvedAssemblies = new Hashtable();
        AssemblyVersion = null;
        ImporterFlags = 0;
        SuppressWarnings = false;
        Quiet = false;
        Overwrite = false;
        DelaySign = false;
        ShowSuccess = false;
        GeneratedFiles = new ArrayList();
    }
} // end of ConversionOptions 

/// <summary>
/// Drives the conversion through shared static state, so only one conversion can run at a time.
/// </summary>
public class TypeLibImportHelper
{

    public static ConversionOptions Options;
    public static Hashtable ConvertingGuids;
    public static Hashtable ResolvedGuids;
    public static TypeLibConverter Converter;

    private static int SuccessCode = 0;
    private static int ErrorCode = 100;

    [DllImport("oleaut32.dll", EntryPoint = "LoadTypeLibEx", CharSet = CharSet.Unicode, PreserveSig = false)]
    private static extern void LoadTypeLibEx(String strTypeLibName, RegistrationKind regKind, [MarshalAs(UnmanagedType.Interface)] out UCOMITypeLib typeLib);

    /// <summary>
    /// Returns SuccessCode (0) or ErrorCode (100). Every failure is reported only through the code,
    /// with no message written. The static fields are reset on each call so that GUIDs from an
    /// earlier run do not carry over.
    /// </summary>
    public static int ConvertTypeLib(ConversionOptions options)
    {
        Options = options;
        ConvertingGuids = new Hashtable();
        ResolvedGuids = new Hashtable();
        Converter = new TypeLibConverter();

        UCOMITypeLib typelib = null;
        String unsignedAsmFileName = null;

        // Load the type library.
        try
        {
            // None loads the library without registering it on the machine.
            LoadTypeLibEx(Options.InputPath, RegistrationKind.None, out typelib);
        }
        catch (COMException)
        {
            return TypeLibImportHelper.ErrorCode;
        }
        catch (Exception)
        {
            return TypeLibImportHelper.ErrorCode;
        }

        String strippedName = null;

        // The result is discarded. The output name and namespace below do not depend on whether a
        // primary interop assembly is registered.
        TryGetPrimaryInterop(typelib, ref unsignedAsmFileName, ref strippedName);

        // If no output filename was specified, use the typelib's name.
        if (Options.OutputPath == null)        // output file name
        {
            // OutputDirectory is joined by plain concatenation, so it must already end with a
            // separator. A null directory leaves only the library name.
            Options.OutputPath = Options.OutputDirectory + Marshal.GetTypeLibName(typelib) + ".dll";

        }

        // An output name with no extension gets ".dll" added, so "Foo" becomes "Foo.dll".
        if (Path.GetExtension(Options.OutputPath) == "")
        {
            Options.OutputPath = Options.OutputPath + ".dll";
        }

        String outputFileName = Path.GetFileName(Options.OutputPath);
        String outputFileExtension = Path.GetExtension(Options.OutputPath);

        // The extension is compared without regard to case, so "X.DLL" passes.
        Boolean isDll = ".dll".Equals(outputFileExtension.ToLower(System.Globalization.CultureInfo.InvariantCulture));
        if (!isDll)
        {
            return TypeLibImportHelper.ErrorCode;
        }

        // Both full paths are lower-cased so that input and output are compared without regard to
        // case. This stops the converter from overwriting its own input.
        string inFileFullPath = new FileInfo(Options.InputPath).FullName.ToLower(System.Globalization.CultureInfo.InvariantCulture);
        string outFileFullPath;
        try
        {
            outFileFullPath = new FileInfo(Options.OutputPath).FullName.ToLower(System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (PathTooLongException)
        {
            return TypeLibImportHelper.ErrorCode;
        }


        if (inFileFullPath.Equals(outFileFullPath))
        {
            return TypeLibImportHelper.ErrorCode;
        }

        // create folder if it doesn't exist
        if (!Directory.Exists(Path.GetDirectoryName(outFileFullPath)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(outFileFullPath));
        }

        try
        {
            AssemblyBuilder asmBldr = ConvertToAssembly(
                typelib,
                Options.OutputPath,
                Options.AssemblyNamespace,
                Options.AssemblyVersion,
                Options.PublicKeyBlob,
                Options.StrongNameKey,
                Options.ImporterFlags);

            // A null builder is treated as failure even when no exception was thrown.
            if (asmBldr == null)
            {
                return TypeLibImportHelper.ErrorCode;
            }

        }
        catch (System.Reflection.ReflectionTypeLoadException)
        {
            return TypeLibImportHelper.ErrorCode;
        }
        catch (Exception)
        {
            return TypeLibImportHelper.ErrorCode;
        }

        return TypeLibImportHelper.SuccessCode;

    } // end of ConvertTypeLib 

    /// <summary>
    /// Converts one library and saves the result. Exceptions from the converter and the save reach
    /// the caller, but a delete failure is ignored.
    /// </summary>
    public static AssemblyBuilder ConvertToAssembly(UCOMITypeLib typelib, String asmFileName, String asmNamespace, Version asmVersion, byte[] publicKey, StrongNameKeyPair keyPair, TypeLibImporterFlags flags)
    {
        // Extract the file name, dropping any path information.
        String fileName = Path.GetFileName(asmFileName);

        // Get the typelib attributes.
        Guid guid = Marshal.GetTypeLibGuid(typelib);

        // Add the typelib to the list of type libs currently being imported.
        // This is used to break recursion.
        ConvertingGuids.Add(guid.ToString(), guid);

        // Convert the type library.
        TypeLibImportSink notifySink = new TypeLibImportSink();
        AssemblyBuilder asmBldr = null;
        try
        {
            asmBldr = Converter.ConvertTypeLibToAssembly(
                typelib,
                asmFileName,
                flags,
                notifySink,
                publicKey,
                keyPair,
                asmNamespace,
                asmVersion);

            // 
            // Remove the typelib from the list of type libs currently being imported.
            // 
            ConvertingGuids.Remove(guid.ToString());
        }
        catch (Exception e)
        {
            throw e;
        }

        // Delete output file if it exists.
        try
        {
            File.Delete(asmFileName);
        }
        catch { }

        // There shouldn't be a problem saving the assembly that we just generated.
        try
        {
            asmBldr.Save(fileName);
        }
        catch { throw; }

        // Add the file to the list of generated files.
        if (File.Exists(asmFileName)) Options.GeneratedFiles.Add(asmFileName);

        return asmBldr;
    }

    /// <summary>
    /// Looks up a registered primary interop assembly that matches the library's GUID, version and
    /// LCID. It returns false when none exists.
    /// </summary>
    public static Boolean TryGetPrimaryInterop(object typelibObj, ref string asmFileName, ref string asmNameSpace)
    {
        IntPtr pLibAttr = IntPtr.Zero;
        System.Runtime.InteropServices.TYPELIBATTR typelibAttr;

        UCOMITypeLib typelib = (UCOMITypeLib)typelibObj;

        Int32 iMajorVernum = 0;
        Int32 iMinorVernum = 0;
        Int32 iLCID = 0;

        try
        {
            // Get the typelib's attributes.
            typelib.GetLibAttr(out pLibAttr);
            // The attribute block belongs to the type library. It must be copied out before
            // ReleaseTLibAttr frees it in the finally block.
            typelibAttr = (System.Runtime.InteropServices.TYPELIBATTR)Marshal.PtrToStructure(pLibAttr, typeof(System.Runtime.InteropServices.TYPELIBATTR));

            // Extract the attributes of the typelib that we need to get the PIA for.
            iMajorVernum = typelibAttr.wMajorVerNum;
            iMinorVernum = typelibAttr.wMinorVerNum;
            Guid clsidTypeLib = typelibAttr.guid;
            iLCID = typelibAttr.lcid;

            // Retrieve the PIA for the typelib.
            return Converter.GetPrimaryInteropAssembly(clsidTypeLib, iMajorVernum, iMinorVernum, iLCID, out asmFileName, out asmNameSpace);
        }
        finally
        {
            // This guard skips the release when GetLibAttr threw before setting a pointer.
            if (pLibAttr != IntPtr.Zero)
            {
                typelib.ReleaseTLibAttr(pLibAttr);
            }
        }
    }

    public static Boolean IsPrimaryInteropAssembly(Assembly asm)
    {
        // Passing false means only attributes declared directly on the assembly are counted.
        Object[] attributes = asm.GetCustomAttributes(typeof(PrimaryInteropAssemblyAttribute), false);
        if (attributes == null) return false;
        if (attributes.Length > 0) return true;
        else return false;
    }

    /* - - - - - R O U T I N E   D E C L A R A T I O N - - - - - - - - - - - - - 

    NAME		:	LogException / WriteError - Writes error messages

    DESCRIPTION	:	These functions write error messages to the standard error

    RETURN VALUE:	:	Nothing 
     - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - */

    public static void LogException(String location, Exception except)
    {
        String errtext = "";

        if (location != null)
            errtext = location;
        // The output reads as location, then the exception type, then " - " and the message. The
        // location is joined with no separator.
        errtext = errtext + except.GetType().ToString() + " - ";
        if (except.Message != null)
            errtext += except.Message;
        Console.Error.WriteLine(errtext);
    }

    public static void WriteError(String errtext)
    {
        Console.Error.WriteLine(errtext);
    }

    /* - - - F U N C T I O N   D E C L A R A T I O N - - - - - - - - - - - - - - 

    NAME		:	WriteMessage - Displays information
    
    DESCRIPTION	:	This function writes the message to the standard error
                    unless quiet output was requested. 
    
    RETURN VALUE:	:	Nothing 
     - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - */

    public static void WriteMessage(String s)
    {
        // With Quiet set, informational messages are dropped, but errors are still written.
        if (Options.Quiet == true) return;
        Console.Error.WriteLine(s);
    }

} // end of TypeLibImportHelper 
