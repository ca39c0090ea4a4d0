/*
 * Holds a bounding box and a list of layers, and writes or reads them as a series of separate
 * BinaryFormatter records: format version, assembly version, bounding box, a bool flag, then the
 * layer list only when the flag is true. The file and stream overloads of Save and Load repeat the
 * same steps in the same order, so every read must match a write record for record. Load rejects
 * data whose format version is above SupportedGsfVersion or whose assembly major.minor is newer
 * than the running assembly. It then restarts timers on loaded layer handlers. Setters, SetData,
 * Save and Load all hold the same lock.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using DraneVio.Content;

namespace DraneVio.Data
{
    /// <summary>
    /// Geo Source File
    /// 
    /// Format (GSF version 4):
    ///     short GsfVersion
    ///     Version AssemblyVersion
    ///     BoundingBox bbox
    ///     bool hasLayers
    ///     GeoObjectList layers (only if hasLayers)
    /// </summary>
    public sealed class GeoPackage
    {
        /// <summary>
        /// Highest format version Load accepts. InitVersion also stamps it into the package, so
        /// every Save writes this value.
        /// </summary>
        public const short SupportedGsfVersion = 4;

        private short gsfVersion;

        private Version assemblyVersion;

        private BoundingBox bbox;

        private GeoObjectList geoObjectList;

        /// <summary>
        /// Private lock object used by the BBox accessors, SetData, Save and Load.
        /// </summary>
        private object locker = new object();

        public GeoPackage()
        {
            InitVersion();
        }

        /// <summary>
        /// Resets both version fields to the current values. A package loaded from an older file
        /// and then given new data through SetData is therefore saved with the current versions.
        /// </summary>
        private void InitVersion()
        {
            gsfVersion = SupportedGsfVersion;
            assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
        }

        public short GsfVersion
        {
            get { return gsfVersion; }
        }

        public Version AssemblyVersion
        {
            get { return assemblyVersion; }
        }

        public BoundingBox BBox
        {
            get 
            {
                BoundingBox box;
                lock (locker)
                    box = this.bbox;
                return box;
            }
            set 
            {
                lock (locker)
                    this.bbox = value;
            }
        }

        public GeoObjectList Layers
        {
            get { return geoObjectList; }
        }

        /// <summary>
        /// Stores the given list as is. A null list is accepted, and Save then writes a false flag
        /// and no layer record.
        /// </summary>
        public void SetData(GeoObjectList layers)
        {
            lock (locker)
            {
                InitVersion();
                geoObjectList = layers;
            }
        }

        /// <summary>
        /// Replaces any previous list with a new one holding only this layer.
        /// </summary>
        public void SetData(GeoObject layer)
        {
            lock (locker)
            {
                InitVersion();
                geoObjectList = new GeoObjectList();
                geoObjectList.Add(layer);
            }
        }

        /// <summary>
        /// FileMode.Create makes a new file or truncates an existing one, so nothing of an older
        /// package survives.
        /// </summary>
        public void Save(string fileName)
        {
            lock(locker)
            {
                Stream stream = null;
                try
                {
                    stream = File.Open(fileName, FileMode.Create);
                    BinaryFormatter serializer = new BinaryFormatter();
                    serializer.Serialize(stream, GsfVersion);
                    serializer.Serialize(stream, AssemblyVersion);
                    // A null bounding box is written as a new BoundingBox, so the record is always
                    // present and Load stays aligned with the records that follow.
                    if (BBox != null)
                        serializer.Serialize(stream, BBox);
                    else
                        serializer.Serialize(stream, new BoundingBox());

                    // The flag tells Load whether one more record follows.
                    bool hasLayers = Layers != null;
                    serializer.Serialize(stream, hasLayers);
                    if (hasLayers)
                        serializer.Serialize(stream, Layers);


                }
                finally
                {
                    // If File.Open threw, stream is still null. Close then throws, but the empty
                    // catch swallows that, so the original exception propagates.
                    try { stream.Close(); }
                    catch {}
                }
            }
        }

        /// <summary>
        /// Writes the same records as the file overload but leaves the stream open and positioned
        /// after the last record. Its exceptions are not wrapped.
        /// </summary>
        public void Save(Stream stream)
        {
            lock(locker)
            {
                BinaryFormatter serializer = new BinaryFormatter();
                serializer.Serialize(stream, GsfVersion);
                serializer.Serialize(stream, AssemblyVersion);
                if (BBox != null)
                    serializer.Serialize(stream, BBox);
                else
                    serializer.Serialize(stream, new BoundingBox());

                bool hasLayers = Layers != null;
                serializer.Serialize(stream, hasLayers);
                if (hasLayers)
                    serializer.Serialize(stream, Layers);
            }
        }

        public void Load(string fileName)
        {
            lock(locker)
            {
                Stream stream = null;
                try
                {
                    stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                    BinaryFormatter serializer = new BinaryFormatter();
                    serializer.Binder = BinarizeObjects.GlobalBinder;
                    try
                    {
                        // Any failure to read a short first record, such as data that does not
                        // begin with one, is reported as an unsupported version and the cause is
                        // dropped.
                        this.gsfVersion = (short)serializer.Deserialize(stream);
                    }
                    catch
                    {
                        throw new DraneVioException("GSF version not supported.");
                    }

                    Version currentVersion = Assembly.GetExecutingAssembly().GetName().Version;
                    this.assemblyVersion = serializer.Deserialize(stream) as Version;

                    // These checks run only after both version fields have already been
                    // overwritten from the data. A rejected load therefore leaves the new values
                    // in place.
                    if (this.gsfVersion > SupportedGsfVersion)
                        throw new DraneVioException("GSF version is higher than the supported GSF version.");


                    // Only major and minor are compared. For example, data saved by 2.3 is
                    // rejected when running 2.1, and data saved by 1.9 is accepted when running
                    // 2.0. Build and revision are ignored.
                    if (this.assemblyVersion.Major > currentVersion.Major || (this.assemblyVersion.Major == currentVersion.Major && this.assemblyVersion.Minor > currentVersion.Minor))
                        throw new DraneVioException("Assembly version is lower than the GSF source.");

                    try
                    {
                        // A record of another type leaves bbox null rather than throwing.
                        this.bbox = serializer.Deserialize(stream) as BoundingBox;

                        // When the flag is false, geoObjectList keeps whatever it held before this
                        // call.
                        bool hasLayers = (bool)serializer.Deserialize(stream);
                        if (hasLayers)
                        {
                            // A record of another type yields null, and the timer loop is skipped.
                            geoObjectList = serializer.Deserialize(stream) as GeoObjectList;
                            if (geoObjectList != null)
                            {
                                foreach (GeoObject obj in geoObjectList)
                                {
                                    // Only handlers that implement ITimeUpdatable and report
                                    // TimerOn get TimerStart. All other handlers are left as
                                    // deserialized.
                                    ITimeUpdatable updatable = obj.Handler as ITimeUpdatable;
                                    if (updatable != null && updatable.TimerOn)
                                        updatable.TimerStart();
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        // Any failure from the bounding box onward is wrapped together with the
                        // format version that was read.
                        throw new DraneVioException("Error reading the file (GSF version " + this.gsfVersion + ")", exc);
                    }
                }
                finally
                {
                    try { stream.Close(); }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Reads from the stream's current position and leaves it open after the last record
        /// consumed. The validation and timer restarts are identical to the file overload.
        /// </summary>
        public void Load(Stream stream)
        {
            lock(locker)
            {
                BinaryFormatter serializer = new BinaryFormatter();
                serializer.Binder = BinarizeObjects.GlobalBinder;
                try
                {
                    this.gsfVersion = (short)serializer.Deserialize(stream);
                }
                catch
                {
                    throw new DraneVioException("GSF version not supported.");
                }

                Version currentVersion = Assembly.GetExecutingAssembly().GetName().Version;
                this.assemblyVersion = serializer.Deserialize(stream) as Version;

                if (this.gsfVersion > SupportedGsfVersion)
                    throw new DraneVioException("GSF version is higher than the supported GSF version.");


                if (this.assemblyVersion.Major > currentVersion.Major || (this.assemblyVersion.Major == currentVersion.Major && this.assemblyVersion.Minor > currentVersion.Minor))
                    throw new DraneVioException("Assembly version is lower than the GSF source.");

                try
                {
                    this.bbox = serializer.Deserialize(stream) as BoundingBox;

                    bool hasLayers = (bool)serializer.Deserialize(stream);
                    if (hasLayers)
                    {
                        geoObjectList = serializer.Deserialize(stream) as GeoObjectList;
                        if (geoObjectList != null)
                        {
                            foreach (GeoObject obj in geoObjectList)
                            {
                                ITimeUpdatable updatable = obj.Handler as ITimeUpdatable;
                                if (updatable != null && updatable.TimerOn)
                                    updatable.TimerStart();
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    throw new DraneVioException("Error reading the file (GSF version " + this.gsfVersion + ")", exc);
                }
            }
        }
    }
}
