/*
 * Finds plugin assemblies at startup and keeps one record per loaded or skipped DLL for the rest
 * of the program. Init first runs Upgrade, which copies pending DLLs listed in a saved setting
 * into the executable's folder. It then collects DLLs from that folder and from a per-user
 * application data folder, where a per-user DLL replaces a same-named one beside the executable.
 * Each DLL is either recorded as ignored or loaded and searched for a type named
 * ExtenderImplementer, whose instance and Name and Description values are stored. The lookup
 * methods read that shared list, so Init must run before them.
 */
namespace Gaia {
    using DraneVio;
    using Gaia.Properties;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// Record of one discovered DLL; ignored DLLs get Allowed false with a null Instance and
    /// Implementer, while loaded ones carry the created implementer object and its type.
    /// </summary>
    internal class ExtenderInfo {
        public bool Allowed;
        public object Instance;
        public Type Implementer;
        public string Name;
        public string Description;
        public string Filename;

        public ExtenderInfo(bool allowed, object instance, Type implementer, string name, string description, string filename) {
            this.Allowed = allowed;
            this.Instance = instance;
            this.Implementer = implementer;
            this.Name = name;
            this.Description = description;
            this.Filename = filename;
        }
    }

    internal static class ExtendersManager {
        private static List<ExtenderInfo> extenders;
        /// <summary>
        /// Per-user folder whose DLLs take precedence over same-named DLLs beside the executable.
        /// </summary>
        private static readonly string extendersPublicFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Example Vendor", "Gaia 3", "Extenders");

        public static void Init() {
            // Upgrade runs first so freshly copied DLLs are already in place when the folder is
            // scanned.
            Upgrade();
            Extenders = new List<ExtenderInfo>();
            string filePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string[] internalExtenders = Directory.GetFiles(filePath, "*.dll", SearchOption.TopDirectoryOnly);
            string[] publicExtenders = Directory.Exists(extendersPublicFolder) ? Directory.GetFiles(extendersPublicFolder, "*.dll", SearchOption.TopDirectoryOnly) : null;
            // Internal paths fill the front slots and public paths follow, so index i in the
            // internal array matches slot i here; e.g. 3 internal and 2 public DLLs give 5 slots.
            string[] extendersFoundList = new string[publicExtenders == null ? internalExtenders.Length : internalExtenders.Length + publicExtenders.Length];
            internalExtenders.CopyTo(extendersFoundList, 0);
            if (publicExtenders != null) {
                publicExtenders.CopyTo(extendersFoundList, internalExtenders.Length);
                try {
                    foreach (string publicExtender in publicExtenders) {
                        for (int i = 0; i < internalExtenders.Length; i++) {
                            // A public DLL with the same file name wins: the internal copy is
                            // deleted from disk and its slot blanked so the loop below skips it;
                            // any exception ends this pass silently.
                            if (Path.GetFileName(publicExtender) == Path.GetFileName(internalExtenders[i])) {
                                File.Delete(internalExtenders[i]);
                                extendersFoundList[i] = string.Empty;
                            }
                        }
                    }
                }
                catch {
                }
            }
            foreach (string file in extendersFoundList) {
                if (file != string.Empty) {
                    string filepath = Path.GetFileName(file);
                    // Substring search of the ignore setting for the file name without extension;
                    // a match records the DLL as not loaded rather than dropping it.
                    bool Ignore = Gaia.Properties.Settings.Default.ExtendersIgnore.IndexOf(Path.GetFileNameWithoutExtension(filepath)) >= 0;
                    if (Ignore) {
                        Extenders.Add(new ExtenderInfo(false, null, null, Path.GetFileNameWithoutExtension(filepath), "<Not loaded>", file));
                    }
                    else {
                        Assembly assembly;
                        try {
                            assembly = Assembly.LoadFrom(file);
                        }
                        catch {
                            // Assemblies that fail to load or whose types cannot be listed are
                            // skipped and get no record.
                            continue;
                        }
                        Type[] types = null;
                        try {
                            types = assembly.GetTypes();
                        }
                        catch {
                            continue;
                        }
                        if (types != null) {
                            foreach (Type type in types) {
                                try {
                                    // Only the first type named ExtenderImplementer, in any
                                    // namespace, is used per assembly; the break below stops the
                                    // search.
                                    if (type.Name == @"ExtenderImplementer") {
                                        string name = string.Empty;
                                        string description = string.Empty;
                                        object instance = null;
                                        instance = assembly.CreateInstance(type.FullName);
                                        try {
                                            name = (string)type.InvokeMember(@"Name",
                                                                             BindingFlags.Instance | BindingFlags.Public |
                                                                             BindingFlags.NonPublic |
                                                                             BindingFlags.GetProperty, null,
                                                                             instance, null);
                                        }
                                        catch {
                                            // Name falls back to the file name without extension;
                                            // Description stays empty when its property is missing
                                            // or throws.
                                            name = Path.GetFileNameWithoutExtension(filepath);
                                        }
                                        try {
                                            description =
                                                (string)
                                                type.InvokeMember(@"Description",
                                                                  BindingFlags.Instance | BindingFlags.Public |
                                                                  BindingFlags.NonPublic |
                                                                  BindingFlags.GetProperty, null,
                                                                  instance, null);
                                        }
                                        catch {
                                        }
                                        Extenders.Add(new ExtenderInfo(true, instance, type, name, description, file));
                                        break;
                                    }
                                }
                                catch (Exception exc) {
                                    // A failure on one type is logged and the scan moves on to the
                                    // next type.
                                    MessagesLog.Add(@"Error reading extender assembly [" + exc.Message + @"]");
                                }
                            }
                        }
                    }
                }
            }
        }

        public static void Upgrade() {
            // The setting holds paths still waiting to be copied; empty means there is nothing to
            // do.
            if (string.IsNullOrEmpty(Gaia.Properties.Settings.Default.ExtendersUpgrade))
                return;
            string filePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string errors = string.Empty;
            string[] temp = Gaia.Properties.Settings.Default.ExtendersUpgrade.Split(',');
            Dictionary<string, bool> files = new Dictionary<string, bool>(temp.Length);
            // Entries are separated by commas and may start with a newline, the same form the
            // error list below builds, and the dictionary drops duplicates; e.g.
            // a.dll,b.dll,a.dll, yields keys a.dll, b.dll and an empty key, which fails
            // File.Exists and is skipped.
            foreach (string str in temp)
                files[str.TrimStart('\n')] = true;
            foreach (string file in files.Keys) {
                if (File.Exists(file)) {
                    try {
                        string pd = Path.Combine(filePath, Path.GetFileName(file));
                        // Copies into the executable's folder, overwriting any file of the same
                        // name.
                        File.Copy(file, pd, true);
                    }
                    catch {
                        errors += "\n" + file + @",";
                    }
                }
                // Only failed paths are kept in the setting, so the next start tries them again.
                Gaia.Properties.Settings.Default.ExtendersUpgrade = errors;
                Gaia.Properties.Settings.Default.Save();
            }
            if (!string.IsNullOrEmpty(errors)) {
                MessageBox.Show(@"Error - Could not upgrade the following Extender assemblies:" + errors.TrimEnd(',') + "\n\nPlease close all Gaia sessions and restart.",
                    @"Gaia Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                MessagesLog.Add(@"Error - Could not upgrade the following Extender assemblies:" + errors.TrimEnd(','));
            }
        }

        public static ExtenderInfo GetLoadedExtenderByFileName(string extenderFileName) {
            // Matches the file name without extension against the assembly's simple name, e.g.
            // Tools.dll matches an assembly named Tools; only entries with a created instance and
            // type count, and the first match wins. Reads the field directly, so Init must have
            // run.
            string testName = Path.GetFileNameWithoutExtension(extenderFileName);
            foreach (ExtenderInfo info in extenders) {
                if (info.Instance != null) {
                    if (info.Implementer != null) {
                        if (info.Implementer.Assembly.GetName().Name == testName) {
                            return info;
                        }
                    }
                }
            }
            return null;
        }

        public static Dictionary<string, object[]> GetExtenders() {
            // Maps each allowed extender's assembly simple name to a two-element array of its
            // instance and implementer type; a later entry with the same assembly name replaces an
            // earlier one.
            Dictionary<string, object[]> instances = new Dictionary<string, object[]>(Extenders.Count);
            foreach (ExtenderInfo info in Extenders) {
                if (info.Allowed) {
                    if (info.Implementer != null) {
                        instances[info.Implementer.Assembly.GetName().Name] = new[] { info.Instance, info.Implementer };
                    }
                }
            }
            return instances;
        }

        /// <summary>
        /// Shared list filled by Init and read by the lookup methods.
        /// </summary>
        internal static List<ExtenderInfo> Extenders {
            get {
                return extenders;
            }
            set {
                extenders = value;
            }
        }
    }
}
