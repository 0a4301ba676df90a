/*
 * Defines output modules, which turn a batch of FileMetadata into a list of OutputResultInfo, plus
 * the listener, menu and result types they use. A subclass declares its capabilities through
 * abstract properties and overrides Output or OutputAsync according to ThreadingMode. Callers go
 * through TryOutput or TryOutputAsync, which convert cancellation into Cancelled results and other
 * exceptions into Failed results. The default menu and options methods throw when the matching
 * flag is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace ObsaDex.ExtensibilityFramework.Plugins.Output
{
    public interface IOutputListener
    {
        void ReportOutputProgress(int progress, int fileIndex);
    }

    public enum OutputResult
    {
        Succeeded,
        Failed,
        Cancelled
    }

    /// <summary>
    /// Chooses whether Output or OutputAsync must be overridden; the default implementations throw
    /// for the wrong pairing.
    /// </summary>
    public enum OutputThreadingMode
    {
        Synchronous,
        OutputOnBackgroundThread,
        OutputUsingAsyncAwait,
    }

    public enum MenuItemOutputTiming
    {
        Never,
        Before,
        After,
    }

    /// <summary>
    /// A clickable menu entry; OutputTiming defaults to Never when not given.
    /// </summary>
    public class ButtonOutputMenuItem : IOutputMenuItem
    {
        public string Text { get; }
        public Action Callback { get; }
        public MenuItemOutputTiming OutputTiming { get; }

        public ButtonOutputMenuItem(string text, Action callback, MenuItemOutputTiming outputTiming = MenuItemOutputTiming.Never)
        {
            Text = text;
            Callback = callback;
            OutputTiming = outputTiming;
        }
    }

    /// <summary>
    /// Carries no data, so only its type tells it apart from a button.
    /// </summary>
    public class SeparatorOutputMenuItem : IOutputMenuItem
    {

    }

    /// <summary>
    /// A mutable struct: default(OutputResultInfo) has Result Succeeded (value 0) and null in every
    /// other property.
    /// </summary>
    public struct OutputResultInfo
    {
        public OutputResult Result { get; set; }
        public string Message { get; set; }
        public string OutputLocation { get; set; }
        public Action OpenOutputDestinationAction { get; set; }
        public object ClipboardData { get; set; }
    }

    public abstract class ObsaDexOutput : PluginModule
    {
        protected ObsaDexOutput(ObsaDexPlugin plugin, IAppContextProvider appContextProvider, string moduleId) : base(plugin, appContextProvider, moduleId)
        {
        }

        public bool SupportsImages
        {
            get
            {
                // Null formats give false; AGIF counts as AnimatedGif, not Image, so on its own it
                // does not make this true.
                return SupportedFileFormats != null && SupportedFileFormats.Any(x => x.IsOfType(FileFormatType.Image));
            }

        }
        public bool SupportsVideos
        {
            get
            {
                return SupportedFileFormats?.Any(x => x.IsOfType(FileFormatType.Video)) == true;
            }
        }

        public bool SupportsAnimatedGifs
        {
            get
            {
                // Checks only AGIF; plain GIF counts as an Image format.
                return SupportedFileFormats?.Contains(FileFormat.AGIF) == true;
            }
        }

        public abstract bool CanCancel { get; }
        public abstract bool CanReportProgress { get; }
        public abstract bool CanShowOptions { get; }
        public abstract bool CanOutputMultiple { get; }
        public abstract bool HasMenu { get; }
        public abstract OutputThreadingMode ThreadingMode { get; }
        public abstract IEnumerable<FileFormat> SupportedFileFormats { get; }

        protected static IEnumerable<OutputResultInfo> FailedResult(string errorMessage)
        {
            return new List<OutputResultInfo> { new OutputResultInfo() { Result = OutputResult.Failed, Message = errorMessage } };
        }

        /// <summary>
        /// Builds a new list on every access.
        /// </summary>
        protected static IEnumerable<OutputResultInfo> CancelledResult => new List<OutputResultInfo> { new OutputResultInfo() { Result = OutputResult.Cancelled } };

        public virtual List<IOutputMenuItem> GetMenu()
        {
            // Subclasses that set HasMenu must override this method; otherwise null means there is
            // no menu.
            if (HasMenu)
            {
                throw new NotImplementedException();
            }
            return null;
        }

        public virtual void ShowOptions()
        {
            if (CanShowOptions)
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Only exceptions raised before Output returns are caught; a lazily yielded sequence that
        /// throws while being enumerated escapes to the caller.
        /// </summary>
        public IEnumerable<OutputResultInfo> TryOutput(IEnumerable<FileMetadata> files, IOutputListener listener, CancellationToken cancelToken)
        {
            try
            {
                return Output(files, listener, cancelToken);
            }
            catch (OperationCanceledException)
            {
                // Cancellation, including TaskCanceledException, lands here because this catch
                // comes before the general one.
                return CancelledResult;
            }
            catch (Exception e)
            {
                // Example: a Synchronous module that never overrides Output reaches this point
                // with the NotImplementedException message and returns one Failed entry.
                return FailedResult(e.Message);
            }
        }

        public async Task<IEnumerable<OutputResultInfo>> TryOutputAsync(IEnumerable<FileMetadata> files, IOutputListener listener, CancellationToken cancelToken)
        {
            try
            {
                return await OutputAsync(files, listener, cancelToken);
            }
            catch (OperationCanceledException)
            {
                return CancelledResult;
            }
            catch (Exception e)
            {
                return FailedResult(e.Message);
            }
        }

        protected virtual IEnumerable<OutputResultInfo> Output(IEnumerable<FileMetadata> files, IOutputListener listener, CancellationToken cancelToken)
        {
            // In OutputUsingAsyncAwait mode this returns one default, Succeeded entry without
            // doing any work; modules in other modes must override it.
            if (ThreadingMode != OutputThreadingMode.OutputUsingAsyncAwait)
            {
                throw new NotImplementedException();
            }
            return new List<OutputResultInfo> { new OutputResultInfo() };
        }

        protected virtual async Task<IEnumerable<OutputResultInfo>> OutputAsync(IEnumerable<FileMetadata> files, IOutputListener listener, CancellationToken cancelToken)
        {
            // Mirror of Output: async-mode modules must override this, while others get one
            // default Succeeded entry from a thread-pool task.
            if (ThreadingMode == OutputThreadingMode.OutputUsingAsyncAwait)
            {
                throw new NotImplementedException();
            }
            // If cancelToken is already cancelled, the task is cancelled and TryOutputAsync
            // reports Cancelled.
            return await Task.Run(() => { return new List<OutputResultInfo> { new OutputResultInfo() }; }, cancelToken);
        }
    }
}
