/*
 * Keeps one lazily created, shared Storage, creating a file's missing parent directory before
 * loading it and reporting failures as false plus an exception.
 */
using System;
using System.IO;

namespace DORLELIO.Library.BlazorComponents.Identity.EncryptedXmlFile;

public class StaticStorage {
    private static Storage _instance;

    public static Storage GetInstance() => _instance ??= new();

    public static bool Load(string file, out Exception exception) {
        try {
            var dir = new FileInfo(file).Directory;
            if (!dir.Exists)
                Directory.CreateDirectory(dir.FullName);
            return GetInstance().Load(file, out exception);
        }
        catch (Exception ex) {
            // Catches failures from creating the directory or from loading, so the out parameter
            // is set on every path.
            exception = ex;
            return false;
        }
    }

    public static bool Save(out Exception exception) => GetInstance().Save(out exception);
}
