/*
 * Declares parameterless callbacks for MD5 checking and completion, and start and progress
 * callbacks that carry byte sizes.
 */
namespace miniDownloader
{
    public delegate void EventCheckingMd5();
    public delegate void EventDownloadDone();
    public delegate void EventDownloadIng(long curDownloadSize);
    public delegate void EventDownloadStart(long totalSize);
}
