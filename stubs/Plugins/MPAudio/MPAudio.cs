// Stands in for the MPAudio plug-in: imported by triggerDialogue.cs but nothing of it is used, so
// only the namespace is declared.
namespace MPAudio
{
    internal static class MPAudioPlaceholder { }
}
