// Compile-only stand-in for the Word and Outlook interop types that WordManager names. There is
// no COM on these machines, so nothing implements them and no word processor can be started.
namespace Microsoft.Office.Interop.Word
{
    public interface _Application
    {
        void Quit(object SaveChanges, object OriginalFormat, object RouteDocument);
        void Activate();
    }

    public interface Application : _Application
    {
        Documents Documents { get; }
        bool Visible { set; }
    }

    public interface Documents
    {
        Document Open(object FileName, object ConfirmConversions, object ReadOnly, object AddToRecentFiles,
            object PasswordDocument, object PasswordTemplate, object Revert, object WritePasswordDocument,
            object WritePasswordTemplate, object Format, object Encoding, object Visible, object OpenAndRepair,
            object DocumentDirection, object NoEncodingDialog, object XMLTransform);

        Document Add(object Template, object NewTemplate, object DocumentType, object Visible);
    }

    public interface _Document
    {
        void Close(object SaveChanges, object OriginalFormat, object RouteDocument);
    }

    public interface Document : _Document
    {
        MsoEnvelope MailEnvelope { get; }
    }

    public interface MsoEnvelope
    {
        object Item { get; }
    }

    public enum WdSaveOptions
    {
        wdDoNotSaveChanges = 0
    }
}

namespace Microsoft.Office.Interop.Outlook
{
    public interface MailItem
    {
        object Copy();
    }
}
