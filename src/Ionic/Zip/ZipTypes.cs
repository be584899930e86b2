/*
 * Shared option types for building and reading zip archives. They set the compression method,
 * encryption, Zip64 use, the timestamp formats to store, and what happens on existing files or
 * errors. Delegates let caller code supply, write or receive an entry's content, or choose a
 * compression level for each file.
 */
using System;
using System.IO;

namespace Ionic.Zip
{
    internal enum AddOrUpdateAction
    {
        AddOnly = 0,
        AddOrUpdate = 1,
    }

    public delegate void CloseDelegate(string entryName, Stream stream);

    public enum CompressionMethod
    {
        /// <summary>
        /// These values are the compression method codes stored in zip headers: 0 for stored data
        /// and 8 for Deflate.
        /// </summary>
        None = 0,
        Deflate = 8,
    }

    internal enum CryptoMode
    {
        Encrypt = 0,
        Decrypt = 1,
    }

    public enum EncryptionAlgorithm
    {
        None = 0,
        PkzipWeak = 1,
        Unsupported = 4,
    }

    public enum ExtractExistingFileAction
    {
        Throw = 0,
        OverwriteSilently = 1,
        DoNotOverwrite = 2,
        InvokeExtractProgressEvent = 3,
    }

    public delegate Stream OpenDelegate(string entryName);

    /// <summary>
    /// Chooses a compression level for one file from its local path and its name inside the
    /// archive.
    /// </summary>
    public delegate Ionic.Zlib.CompressionLevel SetCompressionCallback(string localFileName, string fileNameInArchive);

    public delegate void WriteDelegate(string entryName, Stream stream);

    public enum Zip64Option
    {
        Default = 0,
        /// <summary>
        /// Default and Never share the value 0, so they are one value and cannot be told apart at
        /// run time.
        /// </summary>
        Never = 0,
        AsNecessary = 1,
        Always = 2,
    }

    public enum ZipEntrySource
    {
        None = 0,
        FileSystem = 1,
        Stream = 2,
        ZipFile = 3,
        WriteDelegate = 4,
        JitStream = 5,
        ZipOutputStream = 6,
    }

    /// <summary>
    /// Each value is a separate bit, so formats combine. For example, Windows | Unix equals 6 and
    /// requests both.
    /// </summary>
    [Flags]
    public enum ZipEntryTimestamp
    {
        None = 0,
        DOS = 1,
        Windows = 2,
        Unix = 4,
        InfoZip1 = 8,
    }

    public enum ZipErrorAction
    {
        Throw = 0,
        Skip = 1,
        Retry = 2,
        InvokeErrorEvent = 3,
    }

    public enum ZipOption
    {
        Default = 0,
        /// <summary>
        /// As in Zip64Option, Default and Never are the same value.
        /// </summary>
        Never = 0,
        AsNecessary = 1,
        Always = 2,
    }
}
