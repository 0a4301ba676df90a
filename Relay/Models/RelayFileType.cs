/*
 * Names the kinds of Relay files, with AllFiles standing for every kind at once.
 */
namespace Relay.Models
{
    public enum RelayFileType
    {
        /// <summary>
        ///     All files except non RelayFileTypes.
        /// </summary>
        AllFiles = -1,

        /// <summary>
        /// Numbering restarts at 0 after AllFiles = -1, so ScreenRecordingFile is 0 and ImageFile
        /// is 18.
        /// </summary>
        ScreenRecordingFile,
        TableOfContentsFile,
        LogFile,
        XmlMetadataFile,
        OutputMediaFile,
        DestinationFile,
        TranscriptionInputFile,
        TranscriptionOutputFile,
        AutonomyDictionaryFile,
        AutonomyLanguageModelFile,
        CaptioningDataFile,
        EditorSourceFile,
        XmpFile,
        CameraRecordingFile,
        SystemAudioRecordingFile,
        OutputPlayerFile,
        OutputPlayerSupportFile,
        OutputXmlFile,
        ImageFile
    }
}
