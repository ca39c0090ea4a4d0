using System;
using System.IO;
using DraneVio.Content.Features;
using System.Runtime.Remoting.Messaging;
using DraneVio;
using System.Threading;

namespace DraneVio.Content.OGC.GML
{
    /// <summary>
    /// Reads a GML file using the GML parser
    /// </summary>
    [Serializable]
    public class HandlerGMLFile : HandlerObject, IFileReader
    {

        #region MEMBERS

        /// <summary>
        /// Defines a method to read a GML file
        /// </summary>
        private delegate void ReadOperation(Stream stream);

        /// <summary>
        /// The data containing the information read from the file
        /// </summary>
        private DataFeatures data;

        /// <summary>
        /// The source of the file
        /// </summary>
        private SourceGMLFile source;

        /// <summary>
        /// Flag for asynchronos aborting
        /// </summary>
        [NonSerialized]
        private bool abortFlag = false;

        /// <summary>
        /// The reader that reads the file
        /// </summary>
        [NonSerialized]
        private ReadOperation readCall = null;

        /// <summary>
        /// Signals that the abort process is done
        /// </summary>
        [NonSerialized]
        private ManualResetEvent abortCompleted;

        /// <summary>
        /// The stream for reading the GML file's data
        /// </summary>
        [NonSerialized]
        private Stream _GMLFileStream;

        /// <summary>
        /// The data object being read
        /// </summary>
        [NonSerialized]
        private DataFeatures readData;

        /// <summary>
        /// If the parser should use the GML schema to parse
        /// </summary>
        private bool useSchema = true;

        #endregion MEMBERS

        /// <summary>
        /// Both constructors create the abort event first, because Abort waits on it.
        /// </summary>
        public HandlerGMLFile()
        {
            this.Initialize();
        }

        public HandlerGMLFile(SourceGMLFile source)
        {
            this.Initialize();
            // The Source setter throws unless the value is a SourceGMLFile.
            this.Source = source;
        }

        /// <summary>
        /// This is passed to every parser. When it is true, the parsers are asked to read
        /// coordinates with X and Y swapped.
        /// </summary>
        public bool ReverseXYCoordinateParsing { get; set; }

        #region METHODS

        public override void Refresh()
        {
            ReadGMLFile();
        }

        public bool UseSchema
        {
            get
            {
                return this.useSchema;
            }
            set
            {
                this.useSchema = value;
            }
        }

        /// <summary>
        /// Reads the file named by the source. Progress runs from 1 to 4. It is 1 at the start and
        /// 2 once the file is opened. In a background read it becomes 3 in OnReadCompletion, and it
        /// always ends at ProgressMax.
        /// </summary>
        private void ReadGMLFile()
        {
            if (this.source == null)
            {
                throw new DraneVioException("The source has not been set, cannot read.");
            }

            // An earlier read still running is told to stop before readData is replaced. Abort
            // waits at most one second; a read still running then is let go, so its completion
            // leaves data, state and events to this read (see OnReadCompletion).
            Abort();
            this.readCall = null;

            try
            {
                this.state = ThreadStates.WORKING;
                this.ProgressMax = 4;
                this.Progress = 1;

                // Parsers fill a fresh object, and data is only pointed at it after parsing. Data
                // therefore keeps the previous result while a read runs.
                this.readData = new DataFeatures();

                this.state = ThreadStates.READING;

                if (this.Synchronous)
                {
                    this.Progress++;

                    this._GMLFileStream = new FileStream(
                        this.source.FullFileName,
                        FileMode.Open,
                        FileAccess.Read,
                        FileShare.Read);

                    // With schemas, the validating parser is used whatever Format says. Without
                    // them, GML3 and GML3_2 go to Parse3_2 and every other format goes to Parser.
                    if (this.useSchema)
                    {
                        ParserValidating.Parse(
                            this._GMLFileStream,
                            this.readData,
                            this.source.Schemas,
                            ReverseXYCoordinateParsing);
                    }
                    else
                    {
                        if (source.Format == GmlVersions.GML3 || source.Format == GmlVersions.GML3_2)
                        {
                            Parse3_2.Parse(
                                this._GMLFileStream,
                                this.readData,
                                ReverseXYCoordinateParsing);
                        }
                        else
                        {
                            Parser.Parse(
                                this._GMLFileStream,
                                this.readData,
                                ReverseXYCoordinateParsing);
                        }
                    }

                    this.data = this.readData;

                    this.Progress = this.ProgressMax;
                }
                else
                {
                    this.Progress++;

                    this._GMLFileStream = new FileStream(
                        this.source.FullFileName,
                        FileMode.Open,
                        FileAccess.Read,
                        FileShare.Read);

                    // This is the same parser choice as the synchronous path. It is wrapped in a
                    // delegate so BeginInvoke can run it on a pool thread.
                    if (this.useSchema)
                    {
                        this.readCall = delegate(Stream stream)
                        {
                            ParserValidating.Parse(
                                stream,
                                this.readData,
                                this.source.Schemas,
                                ReverseXYCoordinateParsing);
                        };
                    }
                    else
                    {
                        if (source.Format == GmlVersions.GML3 || source.Format == GmlVersions.GML3_2)
                        {
                            this.readCall = delegate(Stream stream)
                            {
                                Parse3_2.Parse(
                                    stream,
                                    this.readData,
                                    ReverseXYCoordinateParsing);
                            };
                        }
                        else
                        {
                            this.readCall = delegate(Stream stream)
                            {
                                Parser.Parse(
                                    stream,
                                    this.readData,
                                    ReverseXYCoordinateParsing);
                            };
                        }
                    }

                    // The stream is passed both as the argument and as the async state, so
                    // OnReadCompletion can close it.
                    this.readCall.BeginInvoke(
                        this._GMLFileStream,
                        this.OnReadCompletion,
                        this._GMLFileStream);
                }
            }
            catch (Exception e)
            {
                // On failure, the abort flag is cleared and the state becomes Error. The error
                // event is raised, and the wrapped exception is logged and rethrown.
                this.abortFlag = false;
                this.state = ThreadStates.FAILED;
                this.OnOperationError(new EventArgs());
                DraneVioException ce = new DraneVioException("Failed to read GML File.", e);
                MessagesLog.Add(ce);
                throw ce;
            }
            finally
            {
                // Only synchronous reads finish here, and close the file here, also when the
                // parser threw; background reads close it and raise OperationDone from
                // OnReadCompletion. An Error state is kept, and any other state becomes Ready.
                if (this.Synchronous)
                {
                    if (this._GMLFileStream != null)
                        this._GMLFileStream.Close();
                    base.OnOperationDone(new EventArgs());
                    this.state = (this.state == ThreadStates.FAILED) ? ThreadStates.FAILED : ThreadStates.READY;
                }
            }
        }

        /// <summary>
        /// Aborts an asynchronous read operation
        /// </summary>
        public override void Abort()
        {
            // Nothing is done unless a read is in progress.
            if (!TestState.IsWorking(this.state))
            {
                return;
            }

            // Async abort.
            this.abortFlag = true;

            // The flag does not stop the parser. It makes OnReadCompletion set abortCompleted
            // instead of raising OperationDone. The wait is capped at one second. The event is
            // reset so the next abort waits afresh, and the flag is cleared so later reads report
            // completion again.
            if (abortCompleted.WaitOne(1000, false))
            {
                this.abortCompleted.Reset();
            }

            this.abortFlag = false;
        }

        #endregion METHODS

        #region PROPERTIES

        public override IData Data
        {
            get { return this.data; }
        }

        public override ISource Source
        {
            get { return this.source; }
            set
            {
                // Because of the "as" cast, null or any other ISource type leaves source null and
                // then throws.
                this.source = value as SourceGMLFile;

                if (this.source == null)
                {
                    throw new DraneVioException("Invalid source passed.");
                }
            }
        }

        #endregion PROPERTIES

        #region HELPERS

        /// <summary>
        /// Initializes shared objects
        /// </summary>
        private void Initialize()
        {
            try
            {
                this.abortCompleted = new ManualResetEvent(false);
            }
            catch (Exception e)
            {
                throw new DraneVioException("Cannot initialize the GML file handler.", e);
            }
        }

        /// <summary>
        /// Called when data has been obtained
        /// </summary>
        /// <param name="asyncResult"></param>
        private void OnReadCompletion(IAsyncResult asyncResult)
        {
            // This is the AsyncResult of the delegate's BeginInvoke, and it gives back the
            // delegate that EndInvoke must be called on.
            AsyncResult ar = asyncResult as AsyncResult;
            ReadOperation d = ar.AsyncDelegate as ReadOperation;

            // A read that a later ReadGMLFile let go only closes its own file.
            if (!object.ReferenceEquals(d, this.readCall))
            {
                (asyncResult.AsyncState as Stream).Close();
                return;
            }

            try
            {
                this.Progress++;

                // EndInvoke rethrows any exception the parser raised on the worker thread.
                d.EndInvoke(asyncResult);

                this.state = ThreadStates.READY;
            }
            catch (Exception e)
            {
                MessagesLog.Add(e, this, 0);
                this.state = ThreadStates.FAILED;
                this.OnOperationError(new EventArgs());
            }
            finally
            {
                // Data is set even when parsing failed, so it may hold a partial result.
                this.data = this.readData;

                try
                {
                    // Errors from closing are swallowed so that the signalling below still runs.
                    Stream s = asyncResult.AsyncState as Stream;
                    s.Close();
                }
                catch
                {
                }

                this.Progress = this.ProgressMax;

                // Set the completion wait object state to signalled
                if (this.abortFlag)
                {
                    this.abortCompleted.Set();
                }
                else
                {
                    base.OnOperationDone(new EventArgs());
                }
            }

        }

        #endregion HELPERS

        #region IFileReader Members

        /// <summary>
        /// Reads the given FileSource (directory + filename) using the 
        /// Handlers source.
        /// </summary>        
        public void ReadFile()
        {
            this.ReadGMLFile();
        }

        #endregion
    }
}
